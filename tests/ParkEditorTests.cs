using System.IO;
using System.Linq;
using Xunit;

public class ParkEditorTests
{
	static string Park(int pieces)
	{
		string dir = HostRun.NewDataDir();
		var jj = Enumerable.Range(0, pieces).Select(i =>
			"{\"a\":0,\"b\":" + i + ",\"c\":\"" + i % 15 * 5 + ",0," + i / 15 * 5 + "\",\"d\":\"0,0,0\",\"e\":\"1,1,1\",\"f\":-1,\"g\":-1,\"h\":-1,\"i\":-1}");
		File.WriteAllText(Path.Combine(dir, "park.json"), "{\"idmg\":2,\"parkInfo\":[" + string.Join(",", jj) + "]}");
		return dir;
	}

	// Job 16 on an empty park: a new piece appears at the screen centre, selected; the cursors sit 140 px right of it
	// (colMoveX/colRotX/colScaleX); a drag of 100 px scales, turns and moves it. Then copy, remove, undo, redo; a locked
	// piece (unlock panel, free the first time, 100 coins the second); save; back twice leaves the editor. Then a
	// seeded park of 150 pieces, the most a park holds. Last, a copy, Escape and save on a piece with its own material.
	[Fact]
	public void EditPark_AddSelectDragCopyRemoveUndoRedoBuySaveBack()
	{
		string dir = Park(0);
		string drag = "mouse down 1100 540\nmouse move 1200 540\n";
		string o = HostRun.Run("SoloPark", "wait 1\nclick btnMenu\nclick btnEditPark\n" +
			"click btnAdd\nclick thm0\nclick btnAddPopYes\n" +
			"mouse down 300 300\nmouse up 300 300\nshow onSelectBoard\n" +
			"mouse down 960 545\nmouse up 960 545\nshow onSelectBoard\n" +
			"click btnScale\n" + drag + "show txScale\nmouse up 1200 540\n" +
			"click btnRot\n" + drag + "show txAngle\nmouse up 1200 540\n" +
			"click btnMove\n" + drag + "mouse up 1200 540\n" +
			"click btnCopy\nclick btnRemove\nclick btnUndo\nshow onSelectBoard\nclick btnRedo\nshow onSelectBoard\n" +
			"click btnAdd\nclick thm15\nshow UnlockPan\nclick btnUnlockYes\nshow txAddPopCoinNum\nclick btnAddPopYes\n" +
			"click btnAdd\nclick thm15\nshow UnlockPan\nshow txAddPopCoinNum\nclick btnAddPopYes\n" +
			"click btnAdd\nshow txCoinHeaderNum\nclick btnAdd\n" +
			"click btnReserve\nshow txQuestion\nclick btnOk\nkey Escape\nkey Escape\nshow btnEditPark\n", dir);
		string[] shown = o.Split('\n').Where(l => l.Contains(": active=")).Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] {
			"onSelectBoard: active=false text=", "onSelectBoard: active=true text=MOVE",
			"txScale: active=true text=230%", "txAngle: active=true text=45°",
			"onSelectBoard: active=true text=MOVE", "onSelectBoard: active=false text=",
			"UnlockPan: active=true text=Watch a video to unlock this piece?", "txAddPopCoinNum: active=false text=0",
			"UnlockPan: active=false text=", "txAddPopCoinNum: active=true text=100",
			"txCoinHeaderNum: active=true text=400",
			"txQuestion: active=true text=The current park has been saved.",
			"btnEditPark: active=true text=EDIT PARK" }, shown);
		Assert.DoesNotContain("error", o);
		// the saved park: the dragged piece (moved right, turned 45°, 230 % wide) and the two locked ones; no copy
		string json = File.ReadAllText(Path.Combine(dir, "park.json"));
		Assert.Contains("{\"a\":0,\"b\":0,\"c\":\"6.7", json);
		Assert.Contains("\"d\":\"0,45,0\",\"e\":\"2.3", json);
		Assert.Equal(2, json.Split("\"a\":15,").Length - 1);
		Assert.Equal(3, json.Split("\"a\":").Length - 1);

		// 150 pieces is the most a park holds: ADD refuses
		o = HostRun.Run("SoloPark", "wait 1\nclick btnMenu\nclick btnEditPark\nclick btnAdd\nshow txQuestion\nshow AddBoard\n", Park(150));
		Assert.Contains("txQuestion: active=true text=You cannot increase more than this. The number of objects is maximum.", o);
		Assert.Contains("AddBoard: active=false", o);

		// a piece of material 3: Escape closes the add board (not an undo); after save no redo is left; its copy keeps material 3
		dir = HostRun.NewDataDir();
		File.WriteAllText(Path.Combine(dir, "park.json"), "{\"idmg\":2,\"parkInfo\":[{\"a\":0,\"b\":0,\"c\":\"0,0,0\",\"d\":\"0,0,0\",\"e\":\"1,1,1\",\"f\":3,\"g\":-1,\"h\":-1,\"i\":-1}]}");
		string tap = "mouse down 960 545\nmouse up 960 545\n";
		o = HostRun.Run("SoloPark", "wait 1\nclick btnMenu\nclick btnEditPark\n" + tap + "click btnCopy\nclick btnAdd\nkey Escape\nshow AddBoard\n" +
			"click btnUndo\nclick btnReserve\nclick btnOk\n" + tap + "show btnRedo\nclick btnCopy\nclick btnReserve\nclick btnOk\n", dir);
		Assert.Contains("AddBoard: active=false", o);
		Assert.Contains("btnRedo: active=false", o);
		Assert.Contains("\"c\":\"1,0,1\",\"d\":\"0,0,0\",\"e\":\"1,1,1\",\"f\":3,", File.ReadAllText(Path.Combine(dir, "park.json")));
	}
}
