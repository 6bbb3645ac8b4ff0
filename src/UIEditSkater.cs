/*
 * Drives the skater dressing screen: six category buttons open a thumbnail panel whose texture,
 * color and type buttons restyle the model through uiController.skater.skedi, while per-person
 * selector arrays remember each choice. Opening a panel with a to* method and true shows the
 * matching lists, moves the eachSelectors markers onto the saved choices and fills price tags from
 * DB.instance.ClothUnlocks and ClothPrices; the same method with false, or BackRoot, closes it.
 * Each accepted texture change records the cost of still-locked picks in cordinatePrices and shows
 * the total on BtnCheck, and check buys them through DB.instance.GetItem after a yes/no dialog.
 * ShowRootMenu(true) snapshots the outfit so ShowRootMenu(false) can put back unpaid picks when
 * the editor is left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIEditSkater : MonoBehaviour {

	[SerializeField] UIController uiController;
	[SerializeField] GameObject goWearRoot;
	[SerializeField] GameObject goThms;

	/// <summary>
	/// Category buttons in the order persons, heads, tops, pants, shoes, decks; indices 1 to 4 are
	/// shown only while the person index is 0 or 1, so heads to shoes are edited only for those two
	/// persons.
	/// </summary>
	[SerializeField] Button[] btnsWearSelect;

	[SerializeField] GameObject goListTexPersons;
	[SerializeField] GameObject goListTexHeadsMan;
	[SerializeField] GameObject goListTexHeadsWomen;
	[SerializeField] GameObject goListTexTops;
	[SerializeField] GameObject goListTexPantsMan;
	[SerializeField] GameObject goListTexPantsWomen;
	[SerializeField] GameObject goListTexDecks;
	[SerializeField] GameObject goListTexShoes;
	[SerializeField] GameObject goListColor;
	[SerializeField] GameObject goListColorHair;
	[SerializeField] GameObject goListColorSkin;
	[SerializeField] GameObject goListColorRSB;
	[SerializeField] GameObject[] goListTypeTops;
	[SerializeField] GameObject[] goListTypeHeads;
	[SerializeField] GameObject goWakuBtnsTex;
	[SerializeField] GameObject goWakuBtnsColors;
	[SerializeField] GameObject goWakuBtnsType;

	[SerializeField] Button[] btnsTex;
	[SerializeField] Button[] btnsColor;
	[SerializeField] Button[] btnsType;
	[SerializeField] Button btnInnerSelector;

	[SerializeField] GameObject[] priceTags;
	[SerializeField] Text[] prices;
	[SerializeField] Transform[] eachSelectors;

	[SerializeField] GameObject priceTagSelect;
	[SerializeField] Text priceSelect;

	[SerializeField] Transform innerSelector;
	[SerializeField] GameObject priceTagSelectInner;
	[SerializeField] Text priceSelectInner;

	public Button BtnCheck;
	[SerializeField] Text txCheckNum;

	/// <summary>
	/// Row index into the per-person arrays, taken from personsSelector[0]; heads, tops, pants and
	/// shoes arrays have two rows, which matches their panels being reachable only for persons 0
	/// and 1.
	/// </summary>
	int sex;
	/// <summary>
	/// Element 0 is the chosen person texture, which also serves as sex, and element 1 its color.
	/// </summary>
	int[] personsSelector = new []{0,2,0};
	/// <summary>
	/// Each row holds {texture, color, type} for one person; SetAllSelector overwrites the row of
	/// the loaded person.
	/// </summary>
	int[,] headsSelector = new int[,]{{2,1,0},{4,1,0}};
	int[,] topsSelector = new int[,]{{1,0,0},{1,0,0}};
	int[,] pantsSelector = new int[,]{{2,4,0},{1,4,0}};
	/// <summary>
	/// Five rows because the deck button stays visible for every person index; only column 0 is
	/// used.
	/// </summary>
	int[,] decksSelector = new int[5,3];
	int[,] shoesSelector = new int[2,3];
	/// <summary>
	/// Texture per category (persons, heads, tops, pants, shoes, decks) captured when the root menu
	/// opens, and restored for unpaid categories on leaving.
	/// </summary>
	int[] defaultCordinate = new int[6];

	int defaultInner = 1;
	/// <summary>
	/// -1 when no locked inner is pending, otherwise the still-locked inner texture shown under an
	/// open outer top; lockInnerPrice is its price, added to the tops cost in setCheckBtn.
	/// </summary>
	int lockInnerId = 0;
	int lockInnerPrice = 0;

	/// <summary>
	/// Pending price by person row and category column; a nonzero cell means that category holds a
	/// locked, unpaid pick.
	/// </summary>
	int[,] cordinatePrices = new int[5,6];

	/// <summary>
	/// Wires every button once; each loop copies i into ic so every lambda captures its own index
	/// instead of the final loop value.
	/// </summary>
	void Awake () {
		btnsWearSelect [0].onClick.AddListener (()=>{ toPersons(true);});
		btnsWearSelect [1].onClick.AddListener (()=>{ toHeads(true);});
		btnsWearSelect [2].onClick.AddListener (()=>{ toTops(true);});
		btnsWearSelect [3].onClick.AddListener (()=>{ toPants(true);});
		btnsWearSelect [4].onClick.AddListener (()=>{ toShoes(true);});
		btnsWearSelect [5].onClick.AddListener (()=>{ toDecks(true);});

		for (int i = 0; i < btnsTex.Length; i++) {
			int ic = i;
			btnsTex [i].onClick.AddListener (()=>{ changeTex(ic);});
		}

		for (int i = 0; i < btnsColor.Length; i++) {
			int ic = i;
			btnsColor [i].onClick.AddListener (()=>{ changeColor(ic);});
		}

		for (int i = 0; i < btnsType.Length; i++) {
			int ic = i;
			btnsType [i].onClick.AddListener (()=>{ changeType(ic);});
		}

		// The inner marker sits on one of the first ten texture buttons; clicking it finds which
		// by comparing positions and reselects that texture through changeTex.
		btnInnerSelector.onClick.AddListener (()=>{ 
			for (int i = 0; i < 10; i++) {
				if (innerSelector.position == btnsTex [i].transform.position) {
					changeTex (i);
					break;
				}
			}
		});
			
		BtnCheck.onClick.AddListener (check);

	}
	
	/// <summary>
	/// On wide screens the thumbnail panel is shifted left by DB.instance.WideMargin.
	/// </summary>
	void Start () {
		if (DB.instance.IsWide) {
			RectTransform goThmsRect = goThms.GetComponent<RectTransform>();
			goThmsRect.anchoredPosition = new Vector2 (goThmsRect.anchoredPosition.x - DB.instance.WideMargin, goThmsRect.anchoredPosition.y);  
		}
	}

	/// <summary>
	/// Loads a saved outfit from a table whose values must be boxed ints, since each is unboxed
	/// with (int). The deck is stored under the raw person index before sex is clamped to 0 for
	/// persons above 1, so the two-row arrays are never indexed past row 1 here.
	/// </summary>
	public void SetAllSelector(Hashtable texs){
		sex = (int)texs ["Persons"]; 
		decksSelector[sex,0] = (int)texs ["TexDecks"];
		if (sex > 1) sex = 0;
		personsSelector [0] = (int)texs ["Persons"];
		personsSelector [1] = (int)texs ["ColorPerson"];
		headsSelector [sex, 0] = (int)texs ["TexHeads"];
		// Head textures above 5 take the cap color, lower ones the hair color; tops above 6 below
		// likewise take the outer color and type instead of the inner ones.
		if (headsSelector [sex, 0] > 5) {
			headsSelector [sex, 1] = (int)texs ["ColorBousi"];
		} else {
			headsSelector [sex, 1] = (int)texs ["ColorHair"];
		}
		headsSelector [sex, 2] = (int)texs ["TypeCap"];
		topsSelector [sex, 0] = (int)texs ["TexTops"];
		if (topsSelector [sex, 0] > 6) {
			topsSelector [sex, 1] = (int)texs ["ColorOuter"];
			topsSelector [sex, 2] = (int)texs ["TypeOuter"];
		} else {
			topsSelector [sex, 1] = (int)texs ["ColorInner"];
			topsSelector [sex, 2] = (int)texs ["TypeInner"];
		}
		pantsSelector [sex, 0] = (int)texs ["TexPants"];
		pantsSelector [sex, 1] = (int)texs ["ColorPants"];
		shoesSelector [sex, 0] = (int)texs ["TexShoes"];
	}

	/// <summary>
	/// With true, shows the root menu and snapshots the outfit; with false, hides it and rolls back
	/// any unpaid picks first.
	/// </summary>
	public void ShowRootMenu(bool isStart){
		goWearRoot.SetActive (isStart);
		if (isStart) {
			if (sex > 1) sex = 0;
			defaultCordinate = new []{ personsSelector [0], headsSelector [sex, 0], topsSelector [sex, 0], pantsSelector [sex, 0], shoesSelector [sex, 0], decksSelector [sex, 0]};
			// A pending locked inner becomes the texture the inner marker returns to on rollback.
			if (lockInnerId >= 0) defaultInner = lockInnerId; 
		}
		// Leaving while BtnCheck is visible means unpaid items: each category with a nonzero
		// pending price goes back to its snapshot texture.
		if (!isStart && BtnCheck.gameObject.activeSelf) {
			if (cordinatePrices [sex, 0] != 0) {
				personsSelector [0] = defaultCordinate [0];
				// Restoring the person also resets sex, so the later checks and the clearing loop
				// read the restored person's row.
				sex = personsSelector [0];
			} 
			if (cordinatePrices [sex, 1] != 0) {
				headsSelector [sex, 0] = defaultCordinate [1];
			} 
			if (cordinatePrices [sex, 2] != 0) {
				topsSelector [sex, 0] = defaultCordinate [2];
				innerSelector.position = btnsTex [defaultInner].transform.position;
			} 
			if (cordinatePrices [sex, 3] != 0) {
				pantsSelector [sex, 0] = defaultCordinate [3];
			} 
			if (cordinatePrices [sex, 4] != 0) {
				shoesSelector [sex, 0] = defaultCordinate [4];
			} 
			if (cordinatePrices [sex, 5] != 0) {
				decksSelector [sex, 0] = defaultCordinate [5];
			} 

			// Reapplies DB.instance.Textures to the model so the rolled-back choices show, then
			// clears all purchase state and rebuilds the body.
			uiController.skater.skedi.SetAllTex (DB.instance.Textures);
			resetPriceTag ();
			innerSelector.gameObject.SetActive (false);
			txCheckNum.text = "0";
			BtnCheck.gameObject.SetActive (false);
			for (int i = 0; i < 6; i++) {
				cordinatePrices [sex, i] = 0;
			}
			uiController.skater.skedi.DesideBody ();
		}

		// Heads to shoes buttons stay visible only for persons 0 and 1.
		for (int i = 1; i < 5; i++) {
			btnsWearSelect [i].gameObject.SetActive ((personsSelector [0] <= 1));
		}

		sex = personsSelector [0];




	}

	/// <summary>
	/// Zeroes and hides both the selected-item tag and the inner tag.
	/// </summary>
	void resetPriceTag(){
		priceSelect.text = "0";
		priceTagSelect.SetActive (false);
		priceSelectInner.text = "0";
		priceTagSelectInner.SetActive (false);
	}

	public bool IsActive(){
		return goWearRoot.activeSelf;
	}

	public bool IsThmActive(){
		return goWakuBtnsTex.activeSelf;
	}

	/// <summary>
	/// Closes whichever category list is open; if none is, only the price tags are reset.
	/// </summary>
	public void BackRoot(){
		UnityEngine.Debug.Log ("1111111111");
		resetPriceTag ();
			if (goListTexPersons.activeSelf) {
				toPersons (false);
			} else if (goListTexHeadsMan.activeSelf || goListTexHeadsWomen.activeSelf) {
				toHeads (false);
			} else if (goListTexTops.activeSelf) {
				toTops (false);
			} else if (goListTexPantsMan.activeSelf || goListTexPantsWomen.activeSelf) {
				toPants (false);
			} else if (goListTexShoes.activeSelf) {
				toShoes (false);
			} else if (goListTexDecks.activeSelf) {
				toDecks (false);
			}

	}

	/// <summary>
	/// Handles both opening and closing: isshow swaps the root menu for the thumbnail panel or
	/// back.
	/// </summary>
	public void toPersons(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		goListTexPersons.SetActive (isshow);
		// Persons 0 and 1 use the skin palette, higher persons the RSB palette.
		if (personsSelector[0] <= 1) {
			goListColorSkin.SetActive (isshow);
		} else {
			goListColorRSB.SetActive (isshow);
		}
		goWakuBtnsTex.SetActive (isshow);
		goWakuBtnsColors.SetActive (isshow);
		for (int i = 0; i < btnsTex.Length; i++) {
			// Only the first five texture buttons are persons, so the rest are hidden while this
			// panel is open and shown again on close. Color buttons from index 5 are hidden for
			// persons 2 and above and kept for 0 and 1.
			if (i >= 5) {
				btnsTex [i].gameObject.SetActive (!isshow);
				if (personsSelector [0] >= 2) {
					btnsColor [i].gameObject.SetActive (!isshow);
				} else {
					btnsColor [i].gameObject.SetActive (true);
				}
			}
		}
		// Markers move onto the saved texture and color buttons so the current choice is
		// highlighted.
		eachSelectors [0].position = btnsTex [personsSelector [0]].transform.position;
		eachSelectors [1].position = btnsColor [personsSelector [1]].transform.position;
		for (int i = 1; i < 5; i++) {
			btnsWearSelect [i].gameObject.SetActive ((personsSelector [0] <= 1));
		}

		// The person index becomes the row used by the other panels.
		sex = personsSelector [0];

		if (isshow) {
			setPriceTags(0);
		}
	}
	/// <summary>
	/// Chooses the man or women list by numCurrentPerson. Example: head 6 or 7 shows type list 0
	/// with type buttons 3 and 4; head 8 shows list 1 without them; heads 0 to 5 hide the type
	/// frame and use hair colors.
	/// </summary>
	public void toHeads(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		if(uiController.skater.skedi.numCurrentPerson == 0) //マン
			goListTexHeadsMan.SetActive (isshow);
		else
			goListTexHeadsWomen.SetActive (isshow);
		goWakuBtnsTex.SetActive (isshow);
		goWakuBtnsColors.SetActive (isshow);
		goWakuBtnsType.SetActive (isshow);

		if (isshow) {
			if (headsSelector [sex, 0] == 6 || headsSelector [sex, 0] == 7) {
				goListTypeHeads [0].SetActive (true);
			} else if (headsSelector [sex, 0] == 8) {
				goListTypeHeads [1].SetActive (true);
			}

			if (headsSelector [sex, 0] >= 6 && headsSelector [sex, 0] <= 8) {
				goWakuBtnsType.SetActive (true);
			} else {
				goWakuBtnsType.SetActive (false);
			}

			if (headsSelector [sex, 0] == 6 || headsSelector [sex, 0] == 7) {
				btnsType [3].gameObject.SetActive (true);
				btnsType [4].gameObject.SetActive (true);
			} else if (headsSelector [sex, 0] == 8) {
				btnsType [3].gameObject.SetActive (false);
				btnsType [4].gameObject.SetActive (false);
			}

			goListColor.SetActive (headsSelector [sex, 0] >= 6);
			goListColorHair.SetActive (headsSelector [sex, 0] <= 5);
			uiController.cameraController.SetWearHeads ();
		} else {
			goListColor.SetActive (false);
			goListColorHair.SetActive (false);
			goListTypeHeads [0].SetActive (false);
			goListTypeHeads [1].SetActive (false);
			uiController.cameraController.SetMenuPosition ();
		}
		// The saved color and type indices must be within btnsColor and btnsType, since they index
		// those arrays directly.
		eachSelectors [0].position = btnsTex [headsSelector [sex, 0]].transform.position;
		eachSelectors [1].position =btnsColor [headsSelector [sex, 1]].transform.position;
		eachSelectors [2].position = btnsType [headsSelector [sex, 2]].transform.position;

		if (isshow) {
			setPriceTags(1);
		}
	}
	/// <summary>
	/// Tops always show the color list and the parent of the type lists, with one type list picked
	/// by texture.
	/// </summary>
	public void toTops(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		goListTexTops.SetActive (isshow);
		goListColor.SetActive (isshow);

		goListTypeTops[0].transform.parent.gameObject.SetActive (isshow);

		// Textures 1 to 6 share type list 0, while 7, 8 and 9 each have their own; texture 0 shows
		// none.
		if (topsSelector[sex,0] >= 1 && topsSelector[sex,0] <= 6) {
			goListTypeTops [0].SetActive (isshow);
		} else if (topsSelector[sex,0] == 7) {
			goListTypeTops [1].SetActive (isshow);
		} else if (topsSelector [sex, 0] == 8) {
			goListTypeTops [2].SetActive (isshow);
		} else if (topsSelector [sex, 0] == 9) {
			goListTypeTops [3].SetActive (isshow);
		}

		// Type buttons 3 and 4 are hidden for tops in every case.
		btnsType [3].gameObject.SetActive (false);
		btnsType [4].gameObject.SetActive (false);	
		goWakuBtnsTex.SetActive (isshow);
		goWakuBtnsColors.SetActive (isshow);
		goWakuBtnsType.SetActive (isshow);
		if (!isshow) {
			innerSelector.gameObject.SetActive (false);
			priceTagSelectInner.SetActive (false);
			priceSelectInner.text = "0";
		} else if ((topsSelector [sex, 0] >= 7 && topsSelector [sex, 2] == 2) || (topsSelector [sex, 0] == 9 && topsSelector [sex, 2] == 1)) {
			if (DB.instance.ClothUnlocks [2, uiController.skater.skedi.avater.InnerTexture] == 0) {
				innerSelector.gameObject.SetActive (true);
				innerSelector.position = btnsTex [lockInnerId].transform.position; 
			}
		}
		if (isshow) {
			uiController.cameraController.SetWearTops ();
		} else {
			uiController.cameraController.SetMenuPosition ();
		}
		eachSelectors [0].position = btnsTex [topsSelector[sex,0]].transform.position;
		eachSelectors [1].position = btnsColor [topsSelector[sex,1]].transform.position;
		eachSelectors [2].position = btnsType [topsSelector[sex,2]].transform.position;

		if (isshow) {
			setPriceTags(2);
		}
	}
	/// <summary>
	/// Pants come as a man or women list, chosen like heads.
	/// </summary>
	public void toPants(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		if(uiController.skater.skedi.numCurrentPerson == 0) //マン
			goListTexPantsMan.SetActive (isshow);
		else
			goListTexPantsWomen.SetActive (isshow);
		goListColor.SetActive (isshow);
		goWakuBtnsTex.SetActive (isshow);
		goWakuBtnsColors.SetActive (isshow);
		// Only four pants textures exist here, so texture buttons from index 4 are hidden while
		// open.
		for(int i = 0;i < btnsTex.Length;i++){ 
			if (i >= 4) {
				btnsTex [i].gameObject.SetActive (!isshow);
			}
		}
		if (isshow) {
			uiController.cameraController.SetWearPants ();
		} else {
			uiController.cameraController.SetMenuPosition ();
		}
		eachSelectors [0].position = btnsTex [pantsSelector[sex,0]].transform.position;
		eachSelectors [1].position = btnsColor [pantsSelector[sex,1]].transform.position;
		if (isshow) {
			setPriceTags(3);
		}
	}
	/// <summary>
	/// Decks have only textures, so color and type frames stay hidden.
	/// </summary>
	public void toDecks(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		goListTexDecks.SetActive (isshow);
		goWakuBtnsTex.SetActive (isshow);
		if (isshow) {
			uiController.cameraController.SetWearDecks ();
		} else {
			uiController.cameraController.SetMenuPosition ();
		}
		eachSelectors [0].position = btnsTex [decksSelector[sex,0]].transform.position;
		if (isshow) {
			setPriceTags(5);
		}
	}
	/// <summary>
	/// Shoes reuse the deck camera position.
	/// </summary>
	public void toShoes(bool isshow=true){
		goWearRoot.SetActive (!isshow);
		goThms.SetActive (isshow);
		goListTexShoes.SetActive (isshow);
		goWakuBtnsTex.SetActive (isshow);
		if (isshow) {
			uiController.cameraController.SetWearDecks ();
		} else {
			uiController.cameraController.SetMenuPosition ();
		}
		eachSelectors [0].position = btnsTex [shoesSelector[sex,0]].transform.position;
		if (isshow) {
			setPriceTags(4);
		}
	}

	/// <summary>
	/// ind is the category row of ClothUnlocks and ClothPrices; each texture button gets a tag when
	/// its unlock flag is 0, and priceTags and prices must be at least as long as btnsTex.
	/// </summary>
	void setPriceTags(int ind){
		for (int i = 0; i < btnsTex.Length; i++) {
			priceTags [i].SetActive (DB.instance.ClothUnlocks [ind, i] == 0);
			prices [i].text = DB.instance.ClothPrices [ind, i].ToString ();
		}
	}

	/// <summary>
	/// Stores the cost of texture n in category ind for the current person, 0 when already
	/// unlocked, then shows the sum of that person's six categories on BtnCheck.
	/// </summary>
	void setCheckBtn(int ind,int n){
		if (DB.instance.ClothUnlocks [ind, n] == 0) {
			cordinatePrices [sex, ind] = DB.instance.ClothPrices [ind, n];
		} else {
			cordinatePrices [sex, ind] = 0;
		}
		// An outer top (texture 7 and up) also carries the pending locked inner, e.g. top 300 plus
		// inner 100 puts 400 in the tops column; with a deck at 200 the total reads 600.
		if (lockInnerId != -1 && ind == 2 && n >= 7) {
			cordinatePrices [sex, ind] += lockInnerPrice;
		}
		int totalPrice = 0;
		for (int i = 0; i < 6; i++) {
			totalPrice += cordinatePrices [sex, i];
		}
		txCheckNum.text = totalPrice.ToString ();
		// BtnCheck is visible only while something is unpaid, which other methods use as the
		// unpaid-items flag.
		BtnCheck.gameObject.SetActive (totalPrice>0);

	}

	/// <summary>
	/// Applies texture n to whichever category list is open and updates markers, selector arrays
	/// and pending price.
	/// </summary>
	void changeTex(int n){
		// Marker positions identify the current choice, so clicking the selected button does
		// nothing.
		if (eachSelectors [0].position == btnsTex [n].transform.position) {
			return;
		}
		// While items are unpaid, persons 0 and 1 cannot switch person: a localized OK dialog is
		// shown and nothing changes, since the pending prices live in that person's row.
		if (goListTexPersons.activeSelf && BtnCheck.gameObject.activeSelf) {
			if (uiController.skater.skedi.numCurrentPerson == 0 || uiController.skater.skedi.numCurrentPerson == 1) {
				if (DB.instance.Lang == "ja") {
					uiController.dialog.PutDialogOk ("変更出来ません\n未会計のアイテムがあります");
				} else {
					uiController.dialog.PutDialogOk ("你不能保存更改,装饰中带有未解锁道具.");	
				}
				return;
			}
		}
			eachSelectors[0].position = btnsTex [n].transform.position;
		int ind = 0;
		// Changing person also changes sex and thus which rows the other panels use; the color
		// marker follows the model's main color after the change.
		if (goListTexPersons.activeSelf) {
			uiController.skater.skedi.ChangePersons (n, "keep"); 
			eachSelectors [1].position = btnsColor [uiController.skater.skedi.GetMainColorPersons ()].transform.position;
			personsSelector [0] = n;
			sex = personsSelector [0];
			goListColorSkin.SetActive (n <= 1);
			goListColorRSB.SetActive (n >= 2);
			for (int i = 0; i < btnsColor.Length; i++) {
				if (i >= 5) {
					btnsColor [i].gameObject.SetActive (sex<=1);
				}
			}
			ind = 0;
			uiController.skater.skedi.DesideBody ();
		} else if (goListTexHeadsMan.activeSelf || goListTexHeadsWomen.activeSelf) {
			uiController.skater.skedi.ChangeHeads (n);

			// Same type-list and color-list rules as toHeads, now keyed on the new texture n.
			foreach (GameObject go in goListTypeHeads) {
				go.SetActive (false);
			}
			if (n == 6 || n == 7) {
				goListTypeHeads [0].SetActive (true);
			} else if (n == 8) {
				goListTypeHeads [1].SetActive (true);
			}
			if (n >= 6 && n <= 8) {
				goWakuBtnsType.SetActive (true);
			} else {
				goWakuBtnsType.SetActive (false);
			}
			if (n == 6 || n == 7) {
				btnsType [3].gameObject.SetActive (true);
				btnsType [4].gameObject.SetActive (true);
			} else if (n == 8) {
				btnsType [3].gameObject.SetActive (false);
				btnsType [4].gameObject.SetActive (false);
			}
			goListColor.SetActive (n>=6);
			goListColorHair.SetActive (n<=5);
			// Color and type markers follow the model rather than the saved row, since ChangeHeads
			// may have changed them.
			eachSelectors [1].position = btnsColor [uiController.skater.skedi.GetMainColorHeads ()].transform.position;
			eachSelectors [2].position = btnsType [uiController.skater.skedi.GetCurrentTypeHeads ()].transform.position;
			


			headsSelector [sex, 0] = n;
			ind = 1; 
		} else if (goListTexTops.activeSelf) {
			uiController.skater.skedi.ChangeTops (n);
			foreach (GameObject go in goListTypeTops) {
				go.SetActive (false);
			}
			if (n >= 1 && n <= 6) {
				goListTypeTops [0].SetActive (true);
			} else if (n == 7) {
				goListTypeTops [1].SetActive (true);
			} else if (n == 8) {
				goListTypeTops [2].SetActive (true);
			}else if (n == 9) {
				goListTypeTops [3].SetActive (true);
			}

			// Each new top drops any earlier locked inner before deciding again.
			lockInnerId = -1;
			lockInnerPrice = 0;

			// The inner shows only under outer tops whose worn inner is locked, and only for type
			// 2, or type 1 on texture 9; its price goes to the inner tag.
			if (n >= 7 && DB.instance.ClothUnlocks [2, uiController.skater.skedi.avater.InnerTexture] == 0) {
				if ((n == 9 && topsSelector [sex, 2] == 1) || (n >= 7 && topsSelector [sex, 2] == 2)) {

					lockInnerId = uiController.skater.skedi.avater.InnerTexture;
					lockInnerPrice = DB.instance.ClothPrices[2,lockInnerId];
					innerSelector.gameObject.SetActive (true);
					innerSelector.position = btnsTex [lockInnerId].transform.position;
					priceTagSelectInner.SetActive (true);
					priceSelectInner.text = lockInnerPrice.ToString ();
				} else {
					innerSelector.gameObject.SetActive (false);
					priceTagSelectInner.SetActive (false);
					priceSelectInner.text = "0";
				}
				setCheckBtn(2,n);
			} else {
				innerSelector.gameObject.SetActive (false);
				priceTagSelectInner.SetActive (false);
				priceSelectInner.text = "0";
			}
			// Texture 0 has no type list, so the type frame is hidden for it.
			if (n == 0) {
				goWakuBtnsType.SetActive (false);
			} else {
				goWakuBtnsType.SetActive (true);
			}
			eachSelectors [1].position = btnsColor [uiController.skater.skedi.GetMainColorTops ()].transform.position;
			eachSelectors [2].position = btnsType [uiController.skater.skedi.GetCurrentTypeTops ()].transform.position;
			topsSelector [sex, 0] = n;
			ind = 2;
			uiController.skater.skedi.DesideBody ();
		} else if (goListTexPantsMan.activeSelf || goListTexPantsWomen.activeSelf) {
			uiController.skater.skedi.ChangePants (n);
			eachSelectors [1].position = btnsColor [uiController.skater.skedi.GetMainColorPants ()].transform.position;

			pantsSelector [sex, 0] = n;
			ind = 3;
			uiController.skater.skedi.DesideBody ();
		} else if (goListTexDecks.activeSelf) {
			uiController.skater.skedi.ChangeDecks (n);
			decksSelector [sex, 0] = n;
			ind = 5;
		} else if (goListTexShoes.activeSelf) {
			uiController.skater.skedi.ChangeShoes (n);
			shoesSelector [sex, 0] = n;
			ind = 4;
		}
		// Shows the price of the picked item, tagged only while it is locked, then records it in
		// the pending totals.
		priceSelect.text = DB.instance.ClothPrices [ind, n].ToString ();
		priceTagSelect.SetActive (DB.instance.ClothUnlocks [ind, n] == 0);
		setCheckBtn (ind, n);
	}



	/// <summary>
	/// Colors carry no price, so pending totals and BtnCheck are untouched; decks and shoes have no
	/// color branch.
	/// </summary>
	void changeColor(int n){
		if (eachSelectors [1].position == btnsColor [n].transform.position) {
			return;
		}
		eachSelectors[1].position = btnsColor [n].transform.position;
		if (goListTexPersons.activeSelf) {
			uiController.skater.skedi.ChangeColorPersons (n);
			personsSelector [1] = n;
		} else if (goListTexHeadsMan.activeSelf || goListTexHeadsWomen.activeSelf) {
			uiController.skater.skedi.ChangeColorHeads (n);
			headsSelector [sex, 1] = n;
		} else if (goListTexTops.activeSelf) { 
			uiController.skater.skedi.ChangeColorTops (n);
			topsSelector [sex, 1] = n;
		} else if (goListTexPantsMan.activeSelf || goListTexPantsWomen.activeSelf) {
			uiController.skater.skedi.ChangeColorPants (n);
			pantsSelector [sex, 1] = n;
		}
	}
	/// <summary>
	/// Applies type n to heads or tops; other lists ignore it apart from moving the marker.
	/// </summary>
	void changeType(int n){
		if (eachSelectors [2].position == btnsType [n].transform.position) {
			return;
		}
		eachSelectors[2].position = btnsType [n].transform.position;
		if (goListTexHeadsMan.activeSelf || goListTexHeadsWomen.activeSelf) {
			uiController.skater.skedi.ChangeTypeHeads (n);
			headsSelector [sex, 2] = n;
		} else if (goListTexTops.activeSelf) { 
			uiController.skater.skedi.ChangeTypeTops (n);
			topsSelector [sex, 2] = n;

			// On an outer top with a locked worn inner, the new type decides whether the inner
			// shows; on tops below 7 any pending inner is cleared. Both paths refresh the tops
			// cost, while an unlocked inner leaves it as it was.
			if (topsSelector [sex, 0] >= 7) {
				if (DB.instance.ClothUnlocks [2, uiController.skater.skedi.avater.InnerTexture] == 0) {
					if ((topsSelector [sex, 0] == 9 && n == 1) || (topsSelector [sex, 0] >= 7 && n== 2)) {
						lockInnerId = uiController.skater.skedi.avater.InnerTexture;
						lockInnerPrice = DB.instance.ClothPrices [2, lockInnerId];
						innerSelector.gameObject.SetActive (true);
						innerSelector.position = btnsTex [lockInnerId].transform.position;
						priceTagSelectInner.SetActive (true);
						priceSelectInner.text = lockInnerPrice.ToString ();
					} else {
						lockInnerId = -1;
						lockInnerPrice = 0;
						innerSelector.gameObject.SetActive (false);
						priceTagSelectInner.SetActive (false);
						priceSelectInner.text = "0";
					} 
					setCheckBtn (2, topsSelector [sex, 0]);
				}
			}else{
				lockInnerId = -1;
				lockInnerPrice = 0;
				innerSelector.gameObject.SetActive (false);
				priceTagSelectInner.SetActive (false);
				priceSelectInner.text = "0";
				setCheckBtn (2, topsSelector [sex, 0]);
		}
			// Rebuilds the body so the new top type takes effect.
			uiController.skater.skedi.DesideBody ();

		}
	}

	/// <summary>
	/// Parses the total from txCheckNum, so that text must hold an integer, and compares it with
	/// DB.instance.GetTotalX before offering the purchase.
	/// </summary>
	void check(){
		int price = int.Parse (txCheckNum.text);
		if (DB.instance.GetTotalX () >= price) {
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogYesNo ("購入しますか？");
			} else {
				uiController.dialog.PutDialogYesNo ("确定要购买嘛 ?");	
			}
			// The Yes callback reads these fields when pressed, not when the dialog opens.
			sex = personsSelector [0];
			uiController.dialog.ActYes = ()=> {
				// Person and deck picks are passed for every person; heads, tops, pants and shoes
				// only for persons 0 and 1, and the inner only when lockInnerId is above 0.
				DB.instance.GetItem (0, sex);
				DB.instance.GetItem (5, decksSelector [sex, 0]);
				if (sex <= 1) {
					DB.instance.GetItem (1, headsSelector [sex, 0]);
					DB.instance.GetItem (2, topsSelector [sex, 0]);
					if(lockInnerId > 0)
						DB.instance.GetItem (2, lockInnerId);
					DB.instance.GetItem (3, pantsSelector [sex, 0]);
					DB.instance.GetItem (4, shoesSelector [sex, 0]);
				}
				if (sex <= 1 && lockInnerId > 0) {
					lockInnerId=-1;
					lockInnerPrice=0;
				}


				priceSelect.text = "0";
				priceTagSelect.SetActive (false);
				innerSelector.gameObject.SetActive (false);
				priceTagSelectInner.SetActive (false);
				priceSelectInner.text = "0";
				txCheckNum.text = "0";
				BtnCheck.gameObject.SetActive (false);

				// Clears the person's pending row so the next change starts from zero.
				for (int i = 0; i < 6; i++) {
					cordinatePrices [sex, i] = 0;
				}

				// Refreshes the tags of the list still open, so bought items lose their tag.
				setPriceTags(getCurrentType());

				uiController.uiHeader.ResetHeaderInfo ();
				uiController.dialog.RemoveDialog ();
			};
		} else {
			// Not enough coins: a localized OK dialog is shown and nothing is bought.
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("コインが足りません");
			} else {
				uiController.dialog.PutDialogOk ("对不起, 你的现金不足.");	
			}
		}
	}

	/// <summary>
	/// Maps the open list to its category row in ClothUnlocks and ClothPrices; returns 0 for
	/// persons and also when no list is open.
	/// </summary>
	int getCurrentType(){
		if (goListTexHeadsMan.activeSelf || goListTexHeadsWomen.activeSelf) 
			return 1;
		if (goListTexTops.activeSelf) 
			return 2;
		if (goListTexPantsMan.activeSelf || goListTexPantsWomen.activeSelf) 
			return 3;
		if (goListTexShoes.activeSelf) 
			return 4;
		if (goListTexDecks.activeSelf) 
			return 5;
		return 0;
	}
}
