// Stands in for the BattlePark scene (Unity scene file): the park's objects and UI shared with SoloPark, plus the battle's.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static class BattlePark
{
	public static void Build()
	{
		DB.instance.gameMode = DB.GameMode.BATTLE;	// as the menu's (disabled) online-battle button did before loading
		var attach = Obj("Attach", null);
		attach.AddComponent<BattleManager>();
		attach.AddComponent<ProgressManager>();
		var tm = attach.AddComponent<TimeManager>();
		attach.AddComponent<GameSound>();

		// UIBattle on goUiBattle (UIController.ShowBattleUI shows it): the live ranking, the results, the entry list,
		// the message, the end and leave buttons; TimeManager's timer and countdown.
		var b = SoloPark.Objects();
		var ub = b.AddComponent<UIBattle>();
		var list = Ui("goRankList", b, -750, 200);
		var res = Ui("goRankListR", b, 0, 0, false);
		var entry = Ui("goEntryList", b, 0, 0, false);
		Text("txTitle", entry, "ENTRY", 0, 450);
		var t = new Text[8, 10];	// ranks, names, scores; result names, scores, classes; entry names, classes
		var faces = new Image[2, 10];	// result, entry
		for (int i = 0; i < 10; i++) {
			var row = Ui("row" + i, list, 0, -i * 40);
			t[0, i] = Text("txRank", row, "", -100);
			t[1, i] = Text("txName", row);
			t[2, i] = Text("txScore", row, "", 150);
			var r = Ui("row" + i, res, 0, 350 - i * 70);
			Text("txPlace", r, (i + 1).ToString(), -400);
			faces[0, i] = Image("imgFace", r, -300);
			t[3, i] = Text("txName", r, "", -100);
			t[4, i] = Text("txScore", r, "", 150);
			t[5, i] = Text("txClass", r, "", 300);
			var e = Ui("entry" + i, entry, -600 + i % 5 * 300, i < 5 ? 200 : -100);
			faces[1, i] = Image("imgFace", e);
			t[6, i] = Text("txName", e, "", 0, -60);
			t[7, i] = Text("txClass", e, "", 0, -90);
		}
		string[] fields = { "txRanks", "txNames", "txScores", "txNamesR", "txScoresR", "txResultClass", "txEntryNames", "txEntryClass" };
		for (int k = 0; k < 8; k++) Set(ub, fields[k], Row(t, k));
		Set(ub, "imgResultFaces", Row(faces, 0));
		Set(ub, "imgEntryFaces", Row(faces, 1));
		Text("txAchieveTitle", entry, "EX FOR 1ST / 2ND / 3RD", 0, -300);
		Set(ub, "txAchieves", new[] { Text("txAchieve1", entry, "", -200, -350), Text("txAchieve2", entry, "", 0, -350), Text("txAchieve3", entry, "", 200, -350) });
		var msg = Ui("goMessage", b, 0, 300, false);
		Set(ub, "goMessage", msg);
		Set(ub, "txMessage", Text("txMessage", msg));
		Set(ub, "btnEnd", Button("btnEnd", b, "END", null, 0, -450, false));
		Set(ub, "btnLeave", Button("btnLeave", b, "LEAVE", null, -850, 350));
		var timer = Ui("goTimer", b, 0, 450, false);
		Set(tm, "goTimer", timer);
		Set(tm, "txLastSec", Text("txLastSec", timer));
		Set(tm, "txCountDown", Text("txCountDown", b, "", 0, 100, false));

		Binder.BindScene();
	}

	static T[] Row<T>(T[,] a, int k)
	{
		var r = new T[10];
		for (int i = 0; i < 10; i++) r[i] = a[k, i];
		return r;
	}
}
