using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIEditPark : MonoBehaviour {
	[SerializeField] CameraController cameraController;
	[SerializeField] UIController uiController;
	[SerializeField] GameObject goOutline;
	[SerializeField] GameObject RightBoard;
	[SerializeField] GameObject onNoSelectBoard;
	[SerializeField] GameObject onSelectBoard;
	[SerializeField] GameObject AddBoard;
	[SerializeField] GameObject TextureBoard;
	[SerializeField] GameObject texBankBoard;
	[SerializeField] GameObject texRailBoard;
	[SerializeField] GameObject texCtnBoard;
	[SerializeField] GameObject UndoRedoBoard;
	[SerializeField] GameObject captureBoard;
	[SerializeField] RectTransform rectBlackL;
	[SerializeField] RectTransform rectBlackR;
	[SerializeField] Button btnAdd;
	[SerializeField] Button btnMove;
	[SerializeField] Button btnRot;
	[SerializeField] Button btnScale;
	[SerializeField] Button btnReserve;
	[SerializeField] Button btnRemove;
	[SerializeField] Button btnCopy;
	[SerializeField] Button btnUndo;
	[SerializeField] Button btnRedo;
	[SerializeField] Button btnEnd;
	[SerializeField] Button btnCapture;
	[SerializeField] Button btnCaptureCancel;
	[SerializeField] Button[] btnsThmObject;
	[SerializeField] Button[] btnsTabTex;
	[SerializeField] Image[] imgsTabTex;
	[SerializeField] Button[] btnsThmTex;
	[SerializeField] Text txCoinHeaderNum;
	[SerializeField] Button btnCoinHeader;
	[SerializeField] GameObject addPop;
	[SerializeField] Image imgAddPopThm;
	[SerializeField] GameObject goAddPopCoinThm;
	[SerializeField] Text txAddPop;
	[SerializeField] Text txAddPopCoinNum;
	[SerializeField] Button btnAddPopYes;
	[SerializeField] Button btnAddPopNo;
	public ParkEditor parkEditor;
	int nowTabTex = 0;
	int idAdd;        // 追加
	bool isChangeTex = false;
	UIParkJibAddThm[] thmsAddSection = new UIParkJibAddThm[100];
	UIParkJibAddThm[] thmsAddObject = new UIParkJibAddThm[100];
	public GameObject UnlockPan;
	int index;
    #region init
	public void Init() {
		// Button Tap Event
		btnMove.onClick.AddListener (toMove);
		btnRot.onClick.AddListener (toRot);
		btnScale.onClick.AddListener (toScale);
		btnAdd.onClick.AddListener (toAdd);
		btnRemove.onClick.AddListener (toRemove);
		btnCopy.onClick.AddListener (toCopy);
		btnReserve.onClick.AddListener (toReserve);
		btnUndo.onClick.AddListener (toUndo);
		btnRedo.onClick.AddListener (toRedo);
		btnEnd.onClick.AddListener (toEnd);
		btnCapture.onClick.AddListener (toCapture);
		btnCaptureCancel.onClick.AddListener (toCaptureCancel);

		btnAddPopYes.onClick.AddListener (toAddPopYes);
		btnAddPopNo.onClick.AddListener (toAddPopNo);

		btnCoinHeader.onClick.AddListener (() => {
			uiController.uiHeader.ShowAddCoin();
		});

		for (int i = 0; i < btnsTabTex.Count (); i++) {
			int idxTab = i;
			btnsTabTex [i].onClick.AddListener (() => {
				toChangeTexTab (idxTab);
			});
		}
		for (int i = 0; i < btnsThmTex.Count (); i++) {
			int idxThm = i;
			btnsThmTex [i].onClick.AddListener (() => {
				toChangeTex (idxThm);              // 切り替え
			});
		}

		for (int i = 0; i < btnsThmObject.Count (); i++) {
			int idxThm = i;
			btnsThmObject [i].onClick.AddListener (() => {
				addJibSelect(idxThm);
			});
			thmsAddObject [i] = btnsThmObject [i].gameObject.GetComponent<UIParkJibAddThm> ();
			int _id = i;
			if (idxThm >= 45 && idxThm <= 55) {
				//レール
				_id = 500 + (i - 45);
			} else if (idxThm == 58) {
				_id = 511;
			}


			thmsAddObject [i].SetNum (DB.instance.dbJib.GetStockInfo (_id));
		}
	}
    #endregion

    #region UIMethod
	void Start () {
		if (DB.instance.IsWide) {
			// レイアウトがズレる要素をここで処理する
			RectTransform rectRightBoard = RightBoard.GetComponent<RectTransform> ();
			RectTransform rectAddBoard = AddBoard.GetComponent<RectTransform> ();
			RectTransform rectEndUI = btnUndo.gameObject.GetComponent<RectTransform> ();
			RectTransform rectRedoUI = btnRedo.gameObject.GetComponent<RectTransform> ();

			rectRightBoard.anchoredPosition = new Vector2 (rectRightBoard.anchoredPosition.x - DB.instance.WideMargin, rectRightBoard.anchoredPosition.y);
			rectAddBoard.anchoredPosition = new Vector2 (rectAddBoard.anchoredPosition.x - DB.instance.WideMargin, rectAddBoard.anchoredPosition.y);
			rectEndUI.anchoredPosition = new Vector2 (rectEndUI.anchoredPosition.x + DB.instance.WideMargin, rectEndUI.anchoredPosition.y);
			rectRedoUI.anchoredPosition = new Vector2 (rectRedoUI.anchoredPosition.x - DB.instance.WideMargin, rectRedoUI.anchoredPosition.y);
		}
		float aspect = (float)Screen.width / Screen.height;
		if (aspect < 1.777f) {
			float co = 1.777f - aspect;
			rectBlackR.anchoredPosition = new Vector2 (rectBlackR.anchoredPosition.x*(1+(co/2f)), rectBlackR.anchoredPosition.y);
			rectBlackL.anchoredPosition = new Vector2 (rectBlackL.anchoredPosition.x*(1+(co/2f)), rectBlackL.anchoredPosition.y);
		}
	}
	void Update () {
		// PCデバッグのため
		if (Input.GetKeyDown (KeyCode.Z)) {
			toRemove ();
		}
	}

	public void StartDesign(){
		// 設計開始
		RightBoard.SetActive (true);
		onNoSelectBoard.SetActive (true);
		onSelectBoard.SetActive (false);
		UndoRedoBoard.SetActive (true);
		parkEditor.InitDesign ();
		goOutline.SetActive (false);
		showButtons (true);
		if (isChangeTex || parkEditor.jibList.IsUndo()) {
			btnReserve.gameObject.SetActive (true);
		} else {
			btnReserve.gameObject.SetActive (false);
		}
		cameraController.SetDesignPosition (parkEditor.GetDistancePark ());
		if (DB.instance.Lang == "ja") {
			txAddPop.text = "配置しますか？";
		} else {
			txAddPop.text = "确定要放置在这 ?";
		}
	}
	public bool IsActive(){
		return cameraController.mode == CameraController.ModeCamera.DESIGN;
	}
	public void BackAction () {
		if (captureBoard.activeSelf) {
			toCaptureCancel ();
		}
		else if (AddBoard.activeSelf) {
			toAdd ();
		}else if (TextureBoard.activeSelf) {
			EndTex ();
		}else if (btnUndo.gameObject.activeSelf) {
			toUndo ();
		}else if (onSelectBoard.activeSelf) {
			SelectEndUI ();
		} else {
			toEnd ();
		}
	}
	// 終了
	public void toEnd () {
		Debug.Log("toEnd");
		TextureBoard.SetActive (false);
		AddBoard.SetActive (false);
		RightBoard.SetActive (false);
        goOutline.SetActive(false);
		UndoRedoBoard.SetActive (false);

		cameraController.SetMenuPosition ();


		parkEditor.End ();
		uiController.OpenEditPark (false);
	}
	// 保存
	void toReserve(){
		parkEditor.ReservePark ();
		DB.instance.SetParkMove ( parkEditor.jibList.GetActionCount () );
		parkEditor.jibList.ResetAction ();             // 操作リセット
		btnReserve.gameObject.SetActive (false);
		btnUndo.gameObject.SetActive (false);
		btnRedo.gameObject.SetActive (false);
		isChangeTex = false;
		if (DB.instance.Lang == "ja") {
			uiController.dialog.PutDialogOk ("保存しました");
		} else {
			uiController.dialog.PutDialogOk ("The current park has been saved.");
		}
	}
	// 公開
	void toRelease(){
		if (DB.instance.IsParkReleaseDate ()) {
			RightBoard.SetActive (false);
			goOutline.SetActive (false);
			UndoRedoBoard.SetActive (false);
			cameraController.SetSlider (false);
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("サムネイルを撮影します\nその後自動で公開されます");
			} else {
				uiController.dialog.PutDialogOk ("Please take capture for a thumbnail. It will be published automatically afterwards");
			}
			uiController.dialog.ActOk = () => {
				captureBoard.SetActive (true);
			};
		} else {
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("パークの公開は1時間に1回までです。前回の公開から1時間経つまでお待ち下さい");
			} else {
				uiController.dialog.PutDialogOk ("Release is up to once per hour. Please wait until one hour has passed since the last release.");
			}
		}
	}
	void toCapture () {
		capturePark ();
	}
	void capturePark () {
		// キャプチャー
		uiController.pictureController.TakePark ();
		Invoke ("endRelease", 1);
	}
	void endRelease () {
		RightBoard.SetActive (true);
		UndoRedoBoard.SetActive (true);
		cameraController.SetSlider (true);
		captureBoard.SetActive (false);
		if (DB.instance.Lang == "ja") {
			uiController.dialog.PutDialogOk ("公開しました");
		} else {
			uiController.dialog.PutDialogOk ("Park was released.");
		}
	}


	void toCaptureCancel () {
		captureBoard.SetActive (false);
		RightBoard.SetActive (true);
		UndoRedoBoard.SetActive (true);
		cameraController.SetSlider (true);
	}
	public bool OnCapture(){
		return captureBoard.activeSelf;
	}
    #endregion Methods

    #region UpdateMethods
	public void Select (){
		if (parkEditor.SelectIdp < 0) {
			return;
		}
		onNoSelectBoard.SetActive (false);
		onSelectBoard.SetActive (true);
		goOutline.SetActive (true);
		cameraController.SetGlow (false);

		btnRot.gameObject.SetActive (true);
		btnScale.gameObject.SetActive (!parkEditor.IsGlowPrefab(parkEditor.SelectIdp) && !(parkEditor.SelectIdp == 511));
		btnUndo.gameObject.SetActive (parkEditor.jibList.IsUndo ());
		btnRedo.gameObject.SetActive (parkEditor.jibList.IsRedo ());
	}
	public void SelectEndUI (){
		if (onNoSelectBoard.activeSelf) {
			return;
		}
		onNoSelectBoard.SetActive (true);
		onSelectBoard.SetActive (false);
		goOutline.SetActive (false);
		cameraController.SetGlow (true);
		if (parkEditor.SelectIdp > -1) {
			if (texBankBoard.activeSelf || texRailBoard.activeSelf || texCtnBoard.activeSelf) {
				TapGround ();
			}
		}

		parkEditor.SelectEnd ();
		btnUndo.gameObject.SetActive (parkEditor.jibList.IsUndo ());
		btnRedo.gameObject.SetActive (parkEditor.jibList.IsRedo ());
		if (isChangeTex || parkEditor.jibList.IsUndo()) {
			btnReserve.gameObject.SetActive (true);
		} else {
			btnReserve.gameObject.SetActive (true);
		}
	}
	// シーンを完全につかむ場合はいらない
	public void TapGround (){
		if (TextureBoard.activeSelf) {
			EndTex ();
		}
		btnUndo.gameObject.SetActive (parkEditor.jibList.IsUndo ());
		btnRedo.gameObject.SetActive (parkEditor.jibList.IsRedo ());
    }

	// 移動
	void toMove () {
		parkEditor.ToMove ();
	}
	// 回転
	void toRot () {
		parkEditor.ToRot ();
	}
	// スケール
	void toScale () {
		parkEditor.ToScale ();
	}
	// コピー
	void toCopy () {
		if (parkEditor.jibList.GetJibsCount() >= (parkEditor.NumJibMax)) {
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("オブジェクトの数が最大値です\nこれ以上は増やせません");
			} else {
				uiController.dialog.PutDialogOk ("You cannot increase more than this. The number of objects is maximum.");
			}
			return;
		}

		if (!parkEditor.Duplicate ()) {
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("これはコピー出来ません\n[ADD]ボタンから追加して下さい");
			} else {
				uiController.dialog.PutDialogOk ("This can not be copied. Please use the [ADD] button.");
			}
		}
	}
	// 追加
	void toAdd () {
		if (parkEditor.jibList.GetJibsCount() >= (parkEditor.NumJibMax)) {
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("オブジェクトの数が最大値です\nこれ以上は増やせません");
			} else {
				uiController.dialog.PutDialogOk ("You cannot increase more than this. The number of objects is maximum.");
			}
			return;
		}
		cameraController.SetSlider (AddBoard.activeSelf);
		ResetHeaderCoin ();
		showButtons (AddBoard.activeSelf);
		btnAdd.gameObject.SetActive (true);
		AddBoard.SetActive (!AddBoard.activeSelf);
	}
	void addJibSelect (int id) {
		if (id >= 10 && PlayerPrefs.GetInt ("id" + id.ToString (), 0) != 1) {
			UnlockPan.SetActive (true);
			index = id;
		}else{
			imgAddPopThm.sprite = btnsThmObject[id].gameObject.GetComponent<Image> ().sprite;
			idAdd = int.Parse(imgAddPopThm.sprite.name.Substring(3, 3));
			JibStockInfo info = DB.instance.dbJib.GetStockInfo(idAdd);
			txAddPopCoinNum.text = info.Cost.ToString();
			if (info.Remain > 0 || info.Stock == JibDB.Unlimited) {
				txAddPopCoinNum.text = "0";
			}
			if (info.Stock < JibDB.Unlimited){
				goAddPopCoinThm.SetActive((info.Remain <= 0));
				txAddPopCoinNum.gameObject.SetActive((info.Remain <= 0));
			}else{
				goAddPopCoinThm.SetActive (false);
				txAddPopCoinNum.gameObject.SetActive (false);
			}
			addPop.SetActive (true);
		}
	}

	public void UnlockYes(){
		int id = index;
		PlayerPrefs.SetInt ("id" + id.ToString (), 1);
		imgAddPopThm.sprite = btnsThmObject[id].gameObject.GetComponent<Image> ().sprite;
		idAdd = int.Parse(imgAddPopThm.sprite.name.Substring(3, 3));
		JibStockInfo info = DB.instance.dbJib.GetStockInfo(idAdd);
		txAddPopCoinNum.text = info.Cost.ToString();
		if (info.Remain > 0 || info.Stock == JibDB.Unlimited) {
			txAddPopCoinNum.text = "0";
		}
		if (info.Stock < JibDB.Unlimited){
			goAddPopCoinThm.SetActive((info.Remain <= 0));
			txAddPopCoinNum.gameObject.SetActive((info.Remain <= 0));
		}else{
			goAddPopCoinThm.SetActive (false);
			txAddPopCoinNum.gameObject.SetActive (false);
		}
		addPop.SetActive (true);
        UnlockPan.SetActive(false);
		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			activity.Call ("UnlockVideo");
		}
		#endif
	}
	public void UnlockNo(){
		UnlockPan.SetActive (false);
	}

	void toAddPopYes () {
		int pc = int.Parse (txAddPopCoinNum.text);
		if ( pc > DB.instance.CurrentCoin) {
			// 足りない
			if (DB.instance.Lang == "ja") {
				uiController.dialog.PutDialogOk ("コインが足りません");
			} else {
				uiController.dialog.PutDialogOk ("对不起你的金币不足");
			}
			return;
		} else if (pc > 0) {
			// 購入
			DB.instance.UnlockJibSave (idAdd, pc, ()=>{
				uiController.dialog.RemoveDialog ();
				uiController.uiHeader.ResetHeaderInfo ();
				DB.instance.dbJib.BuyJib (idAdd);
				exeAddJib ();
			},()=>{
				if (DB.instance.Lang == "ja") {
					uiController.dialog.PutDialogOk ("通信に失敗しました");
				} else {
					uiController.dialog.PutDialogOk ("Failed to data connection.");
				}
			});
		} else {
			// 無料
			exeAddJib ();
		}

	}
	void exeAddJib () {
		parkEditor.AppearJib (idAdd, true);
		addPop.SetActive (false);
		AddBoard.SetActive (false);
		showButtons (true);
		btnAdd.gameObject.SetActive (true);
		cameraController.SetSlider (true);

		UpdateAddBoardInfo (idAdd);
	}
	public void ResetHeaderCoin () {
		txCoinHeaderNum.text = DB.instance.CurrentCoin.ToString ();
	}
	public void UpdateAddBoardInfo (int idp) {
		for (int i = 0; i < thmsAddObject.Count (); i++) {
			if (thmsAddObject [i] != null) {
				if (thmsAddObject [i].id == idp) {
					thmsAddObject [i].SetNum (DB.instance.dbJib.GetStockInfo (idp));
				}
			}
		}
	}
	void toAddPopNo () {
		addPop.SetActive (false);
	}
	// 削除
	void toRemove () {
		parkEditor.ToRemove ();
	}
	// やり直し
	void toUndo () {
		parkEditor.ToUnRedo (true);
	}
	// やり直し
	void toRedo () {
		parkEditor.ToUnRedo (false);
	}
	// テクスチャ全体から
	void toTexAll () {
		if (TextureBoard.activeSelf) {
			EndTex ();
		} else {
			toTex ();
		}
	}
	// テクスチャ個別から
	void toTexEach () {
		if (TextureBoard.activeSelf) {
			EndTex ();
		} else {
			toTex ();
		}
	}
	void toTex () {
		showButtons (false);
		TextureBoard.SetActive (true);
		foreach (Button btn in btnsTabTex) {
			btn.gameObject.SetActive (true);
		}
		toChangeTexTab (1);
	}
	// テクスチャ終了
	public void EndTex () {
		if (!TextureBoard.activeSelf) {
			return;
		}
		showButtons (true);
		TextureBoard.SetActive (false);
	}

	// テクスチャ切り替えタブ
	void toChangeTexTab (int ti) {
		if (ti == nowTabTex) {
			return;
		}
		for (int i = 0; i < imgsTabTex.Count (); i++) {
			if (i == ti) {
				imgsTabTex [i].color = new Color (0f, 0.02f, 0.08f, 0.71f);
			} else {
				imgsTabTex [i].color = new Color (0f, 0.02f, 0.08f, 0.55f);
			}
		}

		texBankBoard.SetActive (ti <= 2);     // 地面系テクスチャ切り替え
		texRailBoard.SetActive (ti == 3);
		texCtnBoard.SetActive (ti == 4);
		nowTabTex = ti;
	}
	// テクスチャ切り替え
	void toChangeTex (int id) {
		parkEditor.ToChangeTex (nowTabTex, id);
		isChangeTex = true;
	}
	// 表示系
	void showButtons (bool isshow) {
		btnEnd.gameObject.SetActive (isshow);
		btnAdd.gameObject.SetActive (isshow);
		btnRemove.gameObject.SetActive (isshow);
		btnMove.gameObject.SetActive (isshow);
		btnRot.gameObject.SetActive (isshow);
		btnCopy.gameObject.SetActive (isshow);
		UndoRedoBoard.SetActive (isshow);
		if (isshow) {
			btnScale.gameObject.SetActive (!parkEditor.IsGlowPrefab(parkEditor.SelectIdp) && !(parkEditor.SelectIdp == 511)); 	// スケールは選択中物体により変更（レールはスケールしない、バンクもしない）
			if (isChangeTex || parkEditor.jibList.IsUndo()) {
				btnReserve.gameObject.SetActive (true);
			} else {
				btnReserve.gameObject.SetActive (true);
			}
		} else {
			btnScale.gameObject.SetActive (false);
			btnReserve.gameObject.SetActive (false);
		}

	}
    #endregion Methods
}
