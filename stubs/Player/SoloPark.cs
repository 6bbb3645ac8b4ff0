// Stands in for the SoloPark scene (Unity scene file): the park's objects and UI, wired as its inspector would, blank art.
using GlobalSnowEffect;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static class SoloPark
{
	/// <summary>
	/// The Unity player loads this scene's objects and their inspector references from a scene
	/// file, while this stub builds every object in code when the scene is loaded.
	/// </summary>
	public static void Build()
	{
		var attach = Obj("Attach", null);
		attach.AddComponent<ProgressManager>();
		attach.AddComponent<GameSound>();
		Objects();
		Binder.BindScene();
	}

	// The park's objects and UI besides "Attach" (BattlePark shares them); returns the battle UI's place, goUiBattle.
	internal static GameObject Objects()
	{
		var cam = MainCamera();
		Editor();
		for (int i = 0; i < 3; i++) {		// steps for run mode, shown while running
			var plate = Obj("RunPlate" + i, null, new Vector3(26 + i * 3, 0.4f + i * 0.8f, 26 + i * 3));
			plate.tag = "RunPlate";
			Box(plate, Vector3.zero, new Vector3(3, 0.8f, 3));
		}
		var pop = Obj("popSkater", null, new Vector3(0, -50, 0));		// the visitor pop-up's model
		Prefabs.Rig(pop, true);

		var canvas = Ui("Canvas", (Transform)null);
		var uic = canvas.AddComponent<UIController>();
		var park = Ui("Park", canvas);
		var skate = Skate(park);
		Set(uic, "goUiOnSkate", skate);
		Set(uic, "btnMenu", skate.transform.Find("btnMenu").GetComponent<Button>());
		var js = Ui("goUiJs", park);
		Ui("rectUiJoyStick", js, -700, -350);
		Ui("rectUiJoyStickOllie", js, 700, -350);
		var battle = Ui("goUiBattle", park, 0, 0, false);
		Button("btnBack", park, "BACK", null, -900, 500);
		Header(park);
		MainMenu(park);
		Gacha(park);
		var cls = Ui("Class", park, 0, 0, false).AddComponent<UIClass>();
		Ui("goLine", cls.gameObject);
		Text("txName", cls.gameObject);
		Text("txNum", cls.gameObject);
		Ui("Rank", park, 0, 0, false).AddComponent<UIRank>();
		Visitor(park);
		Ex(park);
		Setting(park);
		EditSkater(park);
		EditTrick(park);
		Set(cam.GetComponent<CameraController>(), "goSlider", EditPark(park));
		OtherPark(park);
		PopGoPark(park, pop);
		Dialog(canvas);

		var tips = Ui("Tips", canvas);
		tips.tag = "Tips";
		var tipsPan = Ui("TipsPan", tips, 0, 0, false);
		Text("TipsText", tipsPan);
		Button("Yes", tipsPan, "OK");
		Tip(canvas, "TipsPan2", "Tip: hold the ollie button to crouch, let go to jump.", uic.CloseTip2);
		Tip(canvas, "TipsPan3", "Tip: land on a rail or an edge to grind it.", uic.CloseTip3);
		var time = Ui("TimePan", canvas, 0, 0, false);
		Text("txTimeUp", time, "TIME UP");
		Button("btnGoBack", time, "TITLE", uic.GoBack, -200, -100);
		Button("btnWatchAd", time, "WATCH AD +90 s", uic.WatchAd, 200, -100);
		Text("mTimeText", canvas, "01:30", 0, 500);
		return battle;
	}

	static GameObject MainCamera()
	{
		var cam = Obj("Main Camera", null, new Vector3(0, 3, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraController>();
		cam.AddComponent<GlobalSnow>();
		cam.AddComponent<PictureController>();
		return cam;
	}

	// The park editor: ParkEditor, JibList, ParkGenerator; the floor (ground, tagged Ground, with the collider) and the
	// backfield; the cursors with their colMove/colRot/colScale colliders, the drag cylinders, the warp line, the texts.
	static void Editor()
	{
		var go = Obj("ParkEditor", null);
		go.AddComponent<ParkEditor>();
		var list = go.AddComponent<JibList>();
		Set(list, "JibMats", Prefabs.JibMats);
		Set(list, "JibObjectPrefabs", Prefabs.JibObjects);
		Set(list, "JibSectionPrefabs", Prefabs.JibSections);
		go.AddComponent<ParkGenerator>();
		var floor = Resources.Load<Texture>("Texture/jib/floor_02");
		var ground = Obj("ground", go.transform);
		ground.tag = "Ground";
		// The Unity Material constructors all take a shader or a material to copy, so a Material
		// built here without one has no Unity counterpart.
		ground.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "ground", mainTexture = floor };
		Box(ground, new Vector3(0, -0.5f, 0), new Vector3(2000, 1, 2000));
		Obj("backfield", go.transform, new Vector3(0, -0.05f, 0)).AddComponent<MeshRenderer>().sharedMaterial =
			new Material { name = "backfield", mainTexture = floor };

		string[] axes = { "X", "Y", "Z" };
		foreach (var (name, col, n) in new[] { ("cursorMove", "colMove", 3), ("cursorRot", "colRot", 3), ("cursorRotHoriz", "colRot", 1),
			("cursorScale", "colScale", 3), ("cursorScaleAll", "colScale", 1) }) {
			var cur = Obj(name, go.transform);
			for (int i = 0; i < n; i++) {
				var c = Obj(col + axes[i], cur.transform, new Vector3(i == 0 ? 3 : 0, i == 1 ? 3 : 0, i == 2 ? 3 : 0));
				c.tag = "Cursor";
				Box(c, Vector3.zero, Vector3.one * 1.5f, true);
			}
			cur.SetActive(false);
		}
		// drag cylinders, long along local y: ParkEditor reads X drags as start - hit, Y and Z as hit - start, so X points to -x
		var cys = Obj("goCys", go.transform);
		foreach (var (name, rot) in new[] { ("goCyXinc", new Vector3(0, 0, 90)), ("goCyYinc", Vector3.zero), ("goCyZinc", new Vector3(90, 0, 0)) }) {
			var c = Obj(name, cys.transform);
			c.transform.localRotation = Quaternion.Euler(rot);
			c.tag = "CursorCys";
			Box(c, Vector3.zero, Vector3.one, true);
			c.SetActive(false);
		}
		Obj("warpLine", go.transform).AddComponent<LineRenderer>().gameObject.SetActive(false);
		foreach (string t in new[] { "txAngle", "txAngleHoriz", "txScale", "txScaleAll" })
			Obj(t, go.transform).AddComponent<TextMesh>().gameObject.SetActive(false);
	}

	// The skating UI (UISkate): menu, return, run, coffin, back from run/coffin, the ollie pad, score and trick names.
	static GameObject Skate(GameObject park)
	{
		var s = Ui("Skate", park);
		s.AddComponent<UISkate>();
		Button("btnMenu", s, "MENU", null, -850, 450);
		Button("btnReturn", s, "RETURN", null, -650, 450);
		Button("btnRun", s, "RUN", null, 650, 450);
		Button("btnCoffin", s, "COFFIN", null, 850, 450);
		Button("btnSkateBack", s, "SKATE", null, 850, 450, false);
		Pad("btnOllie", s, "OLLIE", 800, -350);
		Text("txScore", Ui("goScore", s, 0, 300, false));
		Ui("goBgTrickName", s, 0, 200, false);
		Text("txTrick", s, "", 0, 200, false);
		Ui("goBgTrickNameNext", s, 0, 120, false);
		Text("txTrickNext", s, "", 0, 120, false);
		Text("txSmooth", Ui("goSmooth", s, 0, 250, false), "SMOOTH");
		var ex = Ui("goEx", s, 0, 350, false);
		Text("txEx", ex);
		Text("txExDetail", ex);
		return s;
	}

	// The header (UIHeader): name, rename, and X, coin and stamina with their add buttons.
	static void Header(GameObject park)
	{
		var h = Ui("Header", park);
		h.AddComponent<UIHeader>();
		var g = Ui("goHeader", h, 0, 500);
		Text("txName", g, "", -700);
		Button("btnName", g, "RENAME", null, -500, 0, false);
		Ui("inputName", g, -700, 0, false).AddComponent<InputField>();
		foreach (var (n, x, label) in new[] { ("X", 200f, "+X"), ("Coin", 450f, "+COIN"), ("Sta", 700f, "+STAMINA") }) {
			var part = Ui("go" + n, g, x);
			Text("tx" + n, part);
			Button("btnAdd" + n, part, label, null, 100);
		}
	}

	// The main menu (UIMainMenu): its buttons, with the class, visitor and EX figures on theirs.
	static void MainMenu(GameObject park)
	{
		var m = Ui("MainMenu", park);
		m.AddComponent<UIMainMenu>();
		var b = Ui("goMainBtns", m, 0, 0, false);
		Button("btnGoMy", b, "SKATE", null, 0, 200);
		Button("btnEditSkater", b, "EDIT SKATER", null, 0, 100);
		Button("btnEditTrick", b, "EDIT TRICK", null, 0, 0);
		Button("btnEditPark", b, "EDIT PARK", null, 0, -100);
		Text("txClass", Button("btnClass", b, "CLASS", null, -800, 200).gameObject);
		Button("btnSetting", b, "SETTING", null, -800, -300);
		Text("txVisitor", Button("btnVisitor", b, "VISITORS", null, -800, 100).gameObject);
		Text("txEx", Button("btnEx", b, "EX", null, -800, 0).gameObject);
		var info = Ui("goInfoVisit", m, 0, 0, false);
		Text("txInfoVisit", info);
		Button("btnCloseInfoVisit", info, "CLOSE", null, 0, -100);
	}

	// The dialog (UIDialog): question with yes/no/ok, the coin shop, the X shop and the review panel.
	static void Dialog(GameObject canvas)
	{
		var d = Ui("Dialog", canvas);
		d.AddComponent<UIDialog>();
		var q = Ui("goDialog", d, 0, 0, false);
		Text("txQuestion", q);
		Button("btnYes", q, "YES", null, -150, -150);
		Button("btnNo", q, "NO", null, 150, -150);
		Button("btnOk", q, "OK", null, 0, -150);
		var coin = Ui("goXtoCoin", d, 0, 0, false);
		Text("txTitle", coin, "COIN SHOP", 0, 250);
		Button("btnCoin100", coin, "100 COIN (X 10)", null, -300, 100);
		Button("btnCoin500", coin, "500 COIN", null, 300, 100);
		Button("btnCoin1000", coin, "1000 COIN (VIDEO)", null, -300, -50);
		Button("btnCoin3000", coin, "3000 COIN (X 300)", null, 300, -50);
		Button("btnCoinBack", coin, "BACK", null, 0, -200);
		var x = Ui("goX", d, 0, 0, false);
		Text("txTitle", x, "X SHOP", 0, 250);
		Button("btnX10", x, "X 25", null, -300, 100);
		Button("btnX50", x, "X 50 (VIDEO)", null, 300, 100);
		Button("btnX100", x, "X 100", null, -300, -50);
		Button("btnX300", x, "X 300", null, 300, -50);
		Button("btnXBack", x, "BACK", null, 0, -200);
		var r = Ui("goReview", d, 0, 0, false);
		foreach (string t in new[] { "txReview01", "txReview02", "txScore", "txCoin" }) Text(t, r);
		Text("txBtnReviewYes", Button("btnReviewYes", r).gameObject);
		Text("txBtnReviewNo", Button("btnReviewNo", r).gameObject);
	}

	// The trick gacha (UIGacha): the card, the eleven results, tap and ok buttons.
	static void Gacha(GameObject park)
	{
		var g = Ui("Gacha", park);
		var ug = g.AddComponent<UIGacha>();
		var card = Ui("goCard", g, 0, 0, false);
		foreach (string t in new[] { "txStar", "txTrick", "txScore", "txCount" }) Text(t, card);
		var res = Ui("goResult", g, 0, 0, false);
		var bars = new UITrickBar[11];
		for (int i = 0; i < 11; i++) bars[i] = Prefabs.TrickBar("bar" + i, res.transform, 400 - i * 80);
		Set(ug, "resultBars", bars);
		Button("btnOkResult", res, "OK", null, 0, -500);
		Button("btnTap", g, "TAP", null, 0, -300, false);
		Button("btnOkSingle", g, "OK", null, 0, -400, false);
	}

	static void Visitor(GameObject park)
	{
		var v = Ui("Visitor", park, 0, 0, false);
		v.AddComponent<UIVisitor>();
		Text("txVisitorNum", v, "", 0, 400);
		Ui("goListContent", v);
		var close = Ui("goClose", v, 0, 0, false);
		Text("txCloseA", close);
		Text("txCloseB", close);
	}

	static void Ex(GameObject park)
	{
		var e = Ui("Ex", park, 0, 0, false);
		e.AddComponent<UIEx>();
		Text("txEx", e, "", 0, 300);
		Button("btnExSta", e, "STAMINA (150 EX)", null, 0, 100);
		Button("btnExCoin", e, "100 COIN (300 EX)", null, 0, 0);
		Button("btnExX", e, "X 10 (300 EX)", null, 0, -100);
	}

	// Settings (UISetting): id, and language, sound and bot switches (two drag pads and a knob each), the policy panel.
	static void Setting(GameObject park)
	{
		var s = Ui("Setting", park, 0, 0, false);
		s.AddComponent<UISetting>();
		Text("txId", s, "", 0, 400);
		foreach (var (n, a, b, y) in new[] { ("Lang", "Ja", "En", 200f), ("Sound", "On", "Off", 0f), ("Bot", "On", "Off", -200f) }) {
			Text("tx" + n, s, n.ToUpper(), -300, y);
			Pad("btn" + n + a, s, a.ToUpper(), 0, y);
			Pad("btn" + n + b, s, b.ToUpper(), 200, y);
			Ui("rect" + n, s, 45, y);
		}
		Button("btnPolicy", s, "PRIVACY POLICY", null, 0, -400);
		var p = Ui("goPolicy", s, 0, 0, false);
		Text("goTxPolicyJa", p, "プライバシーポリシー: 広告のためにデータを使います。", 0, 0, false);	// "en" by default
		Text("goTxPolicyEn", p, "Privacy policy: this app uses data for ads.");
		Button("btnPolicyDetail", p, "DETAIL", null, 0, -200);
	}

	// Edit skater (UIEditSkater): the six part buttons, the thumbnail lists and the ten/ten/five selector buttons with
	// price tags, the selectors, and the buy check. Buttons stand apart so the selectors can tell them by position.
	static void EditSkater(GameObject park)
	{
		var e = Ui("EditSkater", park);
		var ue = e.AddComponent<UIEditSkater>();
		var root = Ui("goWearRoot", e, 0, 0, false);
		var wear = new Button[6];
		string[] parts = { "Persons", "Heads", "Tops", "Pants", "Shoes", "Decks" };
		for (int i = 0; i < 6; i++) wear[i] = Button("btn" + parts[i], root, parts[i].ToUpper(), null, 800, 300 - i * 100);
		Set(ue, "btnsWearSelect", wear);
		var thms = Ui("goThms", e, 0, 0, false);
		foreach (string l in new[] { "Persons", "HeadsMan", "HeadsWomen", "Tops", "PantsMan", "PantsWomen", "Decks", "Shoes" })
			Ui("goListTex" + l, thms, 0, 0, false);
		foreach (string l in new[] { "", "Hair", "Skin", "RSB" }) Ui("goListColor" + l, thms, 0, 0, false);
		var typeTops = Ui("typeTops", thms, 0, 0, false);
		var tt = new GameObject[4];
		for (int i = 0; i < 4; i++) tt[i] = Ui("typeTops" + i, typeTops, 0, 0, false);
		Set(ue, "goListTypeTops", tt);
		Set(ue, "goListTypeHeads", new[] { Ui("typeHeads0", thms, 0, 0, false), Ui("typeHeads1", thms, 0, 0, false) });
		var tex = Ui("goWakuBtnsTex", thms, 0, 0, false);
		var col = Ui("goWakuBtnsColors", thms, 0, 0, false);
		var typ = Ui("goWakuBtnsType", thms, 0, 0, false);
		var bt = new Button[10];
		var bc = new Button[10];
		var tags = new GameObject[10];
		var prices = new Text[10];
		for (int i = 0; i < 10; i++) {
			bt[i] = Button("tex" + i, tex, null, null, -450 + i * 100, -200);
			bc[i] = Button("color" + i, col, null, null, -450 + i * 100, -300);
			tags[i] = Ui("priceTag" + i, bt[i].gameObject, 0, 0, false);
			prices[i] = Text("price" + i, tags[i]);
		}
		var by = new Button[5];
		for (int i = 0; i < 5; i++) by[i] = Button("type" + i, typ, null, null, -450 + i * 100, -400);
		Set(ue, "btnsTex", bt);
		Set(ue, "btnsColor", bc);
		Set(ue, "btnsType", by);
		Set(ue, "priceTags", tags);
		Set(ue, "prices", prices);
		var sel = new Transform[3];
		for (int i = 0; i < 3; i++) sel[i] = Ui("selector" + i, thms, -2000, -2000).transform;
		Set(ue, "eachSelectors", sel);
		var inner = Button("innerSelector", thms, null, null, -2000, -2000, false);
		Set(ue, "btnInnerSelector", inner);
		Text("priceSelect", Ui("priceTagSelect", thms, 0, -500, false));
		Text("priceSelectInner", Ui("priceTagSelectInner", thms, 200, -500, false));
		Text("txCheckNum", Button("BtnCheck", e, "BUY", null, 800, -400, false).gameObject, "0");
	}

	// Edit tricks (UIEditTrick): gacha buttons, air and grind tabs with their lists, the gacha line-up, the explanation.
	static void EditTrick(GameObject park)
	{
		var e = Ui("EditTrick", park);
		var ut = e.AddComponent<UIEditTrick>();
		var g = Ui("goTrick", e, 0, 0, false);
		Button("btnGachaList", g, "GACHA LIST", null, 600, 400);
		Button("btnNewTrick1", g, "1 TRICK (X 10)", null, 600, 300);
		Button("btnNewTrick11", g, "11 TRICKS (X 100)", null, 600, 200);
		var air = Button("btnTabAir", g, "AIR", null, -400, 400);
		var grind = Button("btnTabGrind", g, "GRIND", null, -200, 400);
		Set(ut, "imgTabAir", air.GetComponent<Image>());
		Set(ut, "imgTabGrind", grind.GetComponent<Image>());
		Ui("goListContentAir", Ui("viewport", Ui("scrollAir", g)));
		Ui("goListContentGrind", Ui("viewport", Ui("scrollGrind", g, 0, 0, false)));
		var list = Ui("goGachaList", g, 0, 0, false);
		Text("txGachaList", list);
		Button("btnGachaListClose", list, "CLOSE", null, 0, -450);
		var ex = Ui("goExplain", g, 0, -450, false);
		Text("txExplainJa", ex, "エアートリックが多いと、それぞれのスコアが下がります");
		Text("txExplainEn", ex, "Many active air tricks lower the score of each one.");
	}

	// Edit park (UIEditPark): the right board (add, save, end; move, rotate, scale, remove, copy), undo and redo, the add
	// board's thumbnails (sprite "thm" + jib id, as Init maps button index to id), texture boards, add and unlock pop-ups.
	// Returns the designer's zoom slider (CameraController shows it).
	static GameObject EditPark(GameObject park)
	{
		var e = Ui("EditPark", park);
		var ue = e.AddComponent<UIEditPark>();
		Ui("goOutline", e, 0, 0, false);
		var right = Ui("RightBoard", e, 750, 0, false);
		Button("btnAdd", right, "ADD", null, 0, 400);
		Button("btnReserve", right, "SAVE", null, 0, 300);
		Button("btnEnd", right, "END", null, 0, 200);
		Text("txHint", Ui("onNoSelectBoard", right), "TAP A PIECE TO SELECT IT", 0, 0);
		var one = Ui("onSelectBoard", right, 0, 0, false);
		string[] ops = { "Move", "Rot", "Scale", "Remove", "Copy" };
		for (int i = 0; i < 5; i++) Button("btn" + ops[i], one, ops[i].ToUpper(), null, 0, 50 - i * 100);
		var ur = Ui("UndoRedoBoard", e, 0, -450, false);
		Button("btnUndo", ur, "UNDO", null, -100, 0, false);
		Button("btnRedo", ur, "REDO", null, 100, 0, false);
		var cap = Ui("captureBoard", e, 0, 0, false);
		Button("btnCapture", cap, "CAPTURE", null, -100);
		Button("btnCaptureCancel", cap, "CANCEL", null, 100);
		Ui("rectBlackL", e, -960);
		Ui("rectBlackR", e, 960);

		var add = Ui("AddBoard", e, 0, 0, false);
		Text("txCoinHeaderNum", Button("btnCoinHeader", add, "+COIN", null, 600, 450).gameObject);
		var thms = new Button[60];
		for (int i = 0; i < 60; i++) {
			int id = i >= 45 && i <= 55 ? 500 + i - 45 : i == 58 ? 511 : i;
			thms[i] = Button("thm" + i, add, null, null, -800 + i % 10 * 160, 350 - i / 10 * 140);
			thms[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/thm/thm" + id.ToString("000"));
			var c = Ui("goCoin", thms[i].gameObject, 0, -40, false);
			Text("txCoinNum", c);
			Text("txHaveNum", thms[i].gameObject, "", 0, -40);
			thms[i].gameObject.AddComponent<UIParkJibAddThm>();
		}
		Set(ue, "btnsThmObject", thms);

		var texb = Ui("TextureBoard", e, 0, 0, false);
		var tabs = new Button[5];
		for (int i = 0; i < 5; i++) tabs[i] = Button("tabTex" + i, texb, new[] { "FLOOR", "BANK", "EDGE", "RAIL", "CONTAINER" }[i], null, -400 + i * 200, 300);
		Set(ue, "btnsTabTex", tabs);
		Set(ue, "imgsTabTex", System.Array.ConvertAll(tabs, t => t.GetComponent<Image>()));
		var boards = new[] { Ui("texBankBoard", texb), Ui("texRailBoard", texb, 0, 0, false), Ui("texCtnBoard", texb, 0, 0, false) };
		var texs = new Button[32];
		for (int i = 0; i < 32; i++)
			texs[i] = Button("thmTex" + i, boards[i < 15 ? 0 : i < 28 ? 1 : 2], null, null, -700 + i % 15 * 100, 100);
		Set(ue, "btnsThmTex", texs);

		var pop = Ui("addPop", e, 0, 0, false);
		Image("imgAddPopThm", pop, 0, 100);
		Ui("goAddPopCoinThm", pop, -50, 0);
		Text("txAddPop", pop, "", 0, 200);
		Text("txAddPopCoinNum", pop, "0");
		Button("btnAddPopYes", pop, "YES", null, -150, -150);
		Button("btnAddPopNo", pop, "NO", null, 150, -150);
		var unlock = Ui("UnlockPan", e, 0, 0, false);
		Text("txUnlock", unlock, "Watch a video to unlock this piece?");
		Button("btnUnlockYes", unlock, "YES", ue.UnlockYes, -150, -150);
		Button("btnUnlockNo", unlock, "NO", ue.UnlockNo, 150, -150);
		return Ui("goSlider", e, -900, 0, false);
	}

	static void OtherPark(GameObject park)
	{
		var o = Ui("OtherPark", park);
		o.AddComponent<UIOtherPark>();
		var g = Ui("goOther", o, 0, 0, false);
		Text("txTabNew", Button("btnTabNew", g, null, null, -200, 450).gameObject, "NEW");
		Text("txTabPick", Button("btnTabPick", g, null, null, 200, 450).gameObject, "PICK UP");
		Ui("goContentNew", Ui("goNew", g, 0, 0, false));
		Ui("goContentPick", Ui("goPick", g));
	}

	static void PopGoPark(GameObject park, GameObject model)
	{
		var p = Ui("PopGoPark", park);
		var up = p.AddComponent<UIPopGoPark>();
		Set(up, "skaterEdit", model.GetComponent<SkaterEdit>());
		var g = Ui("goPop", p, 0, 0, false);
		Text("txName", g, "", 0, 300);
		Text("rectTxPark", g, "'s PARK", 0, 300);
		Image("imgPark", g);
		Button("btnGoPark", g, "GO PARK", null, 0, -300);
		Text("goNotOpen", g, "NOT OPEN", 0, -300);
	}

	static void Tip(GameObject canvas, string name, string text, UnityEngine.Events.UnityAction close)
	{
		var t = Ui(name, canvas, 0, 0, false);
		Text("txTip", t, text);
		Button("btnCloseTip" + name.Substring(7), t, "OK", close, 0, -150);
	}
}
