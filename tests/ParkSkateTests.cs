using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
using Engine = StandIn.Engine;

// Job tests of the park scene's skating: park start, skating, grinding, run and coffin, warp pads, bots.
public class ParkSkateTests
{
	// Bots off in the settings (a bot riding into the skater stops it), then back to skating.
	const string Start = "click btnMenu\nclick btnSetting\ndown btnBotOff\nup btnBotOff 0 0\nclick Park/btnBack\nclick btnGoMy\nwait 1\n";
	const string Yes = "click Tips/TipsPan/Yes\nframes 5\n";

	// A data folder with a park file: "empty", "quarter" (one quarter pipe), or twelve flat bars (36) sunk to floor level as spokes from 3 to 11 m
	// around the origin ("rails": standing on the floor). The skater starts facing the origin, so riding straight on meets a spoke along its line.
	static string Park(string kind)
	{
		string dir = HostRun.NewDataDir();
		var p = new List<string>();
		Func<int, string, int, string, string> piece = (id, pos, yaw, sca) =>
			"{\"a\":" + id + ",\"b\":" + p.Count + ",\"c\":\"" + pos + "\",\"d\":\"0," + yaw + ",0\",\"e\":\"" + sca + "\",\"f\":-1,\"g\":-1,\"h\":-1,\"i\":-1}";
		if (kind == "quarter") p.Add(piece(9, "0,0,0", 0, "4,1,1"));	// a quarter pipe 16 m wide, its coping along x at z = 2.5
		double y = kind == "rails" ? 0 : -0.4;
		for (int k = 0; kind != "empty" && kind != "quarter" && k < 12; k++)
			p.Add(piece(36, FormattableString.Invariant($"{7 * Math.Sin(k * Math.PI / 6):0.###},{y},{7 * Math.Cos(k * Math.PI / 6):0.###}"), k * 30, "3,1,2"));
		File.WriteAllText(Path.Combine(dir, "park.json"), "{\"idmg\":2,\"parkInfo\":[" + string.Join(",", p) + "]}");
		return dir;
	}

	// The screens ("screen" outputs) of a run, in order; digit-only log lines dropped.
	static string[] Screens(string output)
	{
		return Regex.Split(string.Join("\n", output.Split('\n').Where(l => !Regex.IsMatch(l, @"^\d+$"))), @"audio: \w+\n?");
	}

	[Fact]
	public void ParkIsGeneratedSavedAndLoadedWithWearAndBots()
	{
		string dir = HostRun.NewDataDir();
		string run1 = HostRun.Run("SoloPark", "wait 1\nshow skater(Clone)/txmRank\nclick btnMenu\nclick btnEditSkater\nclick btnPersons\nclick tex1\n" +
			"click Park/btnBack\nclick Park/btnBack\nwait 1\nclick btnSetting\ndown btnBotOff\nup btnBotOff 0 0\nclick Park/btnBack\nframes 2\nshow skater(Clone)/txmRank\n", dir);
		string json = File.ReadAllText(Path.Combine(dir, "park.json"));
		var last = Regex.Matches(json, "\"a\":(\\d+),\"b\":(\\d+)").Last();
		string piece = "ParkEditor/" + int.Parse(last.Groups[2].Value).ToString("000") + "_" + int.Parse(last.Groups[1].Value).ToString("000");
		Assert.Contains("ReservePark", run1);		// generated and saved
		Assert.Contains("error: ambiguous: skater(Clone)/txmRank (4 found)", run1);	// the skater and three bots
		Assert.Contains("skater(Clone)/txmRank: active=false text=1", run1);			// bots off: the skater alone

		string run2 = HostRun.Run("SoloPark", "wait 1\nshow " + piece + "\nshow person_women_t1p1(Clone)\nshow skater(Clone)/txmRank\n", dir);
		Assert.DoesNotContain("ReservePark", run2);
		Assert.Equal(json, File.ReadAllText(Path.Combine(dir, "park.json")));
		Assert.Contains(piece + ": active=true", run2);
		Assert.Contains("person_women_t1p1(Clone): active=true", run2);				// the wear chosen last time
		Assert.Contains("skater(Clone)/txmRank: active=false text=1", run2);
	}

	[Fact]
	public void PushOllieLandBrakeAndFall()
	{
		var s = Screens(HostRun.Run("SoloPark", Start + "stick Vertical 1\nwait 2\nstick Vertical 0\ndown btnOllie\nframes 10\nup btnOllie 0 0\nscreen\n" +
			"wait 1.5\nscreen\n" + Yes + "screen\nstick Vertical -1\nwait 1.5\nstick Vertical 0\nkeydown F\nframes 10\nkeyup F\nwait 1.5\n" + Yes +
			"screen\nstick VerticalOllie 0.4\nkeydown F\nframes 10\nkeyup F\nstick VerticalOllie 0\nscreen\nwait 1.5\nscreen\n", Park("empty")));
		Assert.Contains("txTrick:  + 250   Kickflip", s[0]);		// the next active trick, its score
		Assert.Contains("txTrickNext: >>  Heelflip", s[1]);		// landed: the next trick, with the first-time tip
		Assert.Contains("TipsPan/TipsText", s[1]);
		double pushed = double.Parse(Regex.Match(s[2], @"txTrick:  x ([\d.]+)").Groups[1].Value);
		double braked = double.Parse(Regex.Match(s[3], @"txTrick:  x ([\d.]+)").Groups[1].Value);
		Assert.InRange(pushed, 1.7, 2.5);	// the bonus counts the speed the push kicks gave
		Assert.InRange(braked, 1.2, 1.5);	// braked to a stop: air only
		Assert.Contains("txTrick:  + 244   Pop Shove-it", s[4]);
		Assert.DoesNotContain("txTrick", s[5]);	// the flip landed on its side: fell over, no score
	}

	[Fact]
	public void GrindingASpokeScoresItsTrick()
	{
		var s = Screens(HostRun.Run("SoloPark", Start + "stick Vertical 1\nwait 2\nstick Vertical 0\nwait 11\nscreen\n" + Yes + "wait 1.5\nscreen\n", Park("spokes")));
		Assert.Matches(@"txTrick:  \+ \d+   50-50", s[0]);	// straight on the rail: 50-50
		Assert.Matches(@"txTrick:  x [\d.]+ ", s[1]);		// off the rails (the spoke across the middle too): landed, the bonus

		// A pipe: the start is random, so in process the skater pushes from 17 m off, 45° across the quarter, up its steep
		// top and along its coping; the landing after it pauses on a tip with the grind's trick still shown.
		string trick = null;
		InPark(Park("quarter"), false, () => {
			var sk = DB.instance.Skaters.First(b => !b.IsAi);
			sk.transform.position = new UnityEngine.Vector3(-12, 0, -12);
			sk.yy = 45;
			Engine.SetAxis("Vertical", 1);
			Engine.Run(1.5f);
			Engine.SetAxis("Vertical", 0);
			Engine.Run(3);
			trick = Engine.SceneObjects().First(o => o.name == "txTrick").GetComponent<UnityEngine.UI.Text>().text;
		});
		Assert.Matches(@"^ \+ \d+   \S", trick);
	}

	[Fact]
	public void RunAndCoffinAndBack()
	{
		var s = Screens(HostRun.Run("SoloPark", Start + "click btnRun\nshow RunPlate0\nscreen\nclick btnSkateBack\nshow RunPlate0\nscreen\n" +
			"click btnCoffin\nkeydown F\nframes 5\nkeyup F\nscreen\nwait 1.5\n" + Yes + "click btnSkateBack\nwait 1\nscreen\n", Park("empty")));
		Assert.Contains("RunPlate0: active=true", s[0]);
		Assert.Contains("btnSkateBack/Text: SKATE", s[0]);
		Assert.DoesNotContain("btnRun/", s[0]);
		Assert.Contains("RunPlate0: active=false", s[1]);
		Assert.Contains("btnRun/Text: RUN", s[1]);
		Assert.Contains("txTrick:  + 200   Coffin Air", s[2]);
		Assert.DoesNotContain("btnCoffin/", s[2]);
		Assert.Contains("btnCoffin/Text: COFFIN", s[3]);
		Assert.DoesNotContain("btnSkateBack/", s[3]);
	}

	[Fact]
	public void WarpPadSendsTheSkaterToItsTwin()
	{
		// Through the editor: ADD the pad (it comes with its twin), drag it 28 m along x by its move handle, SAVE; back on
		// the board, ride into the twin and come out at the pad.
		string dir = Park("empty");
		InPark(dir, false, () => {
			var run = Assembly.Load("Player").GetType("Program").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
			foreach (string c in ("click btnMenu\nclick btnEditPark\nclick btnAdd\nclick thm59\nclick btnUnlockYes\nclick btnAddPopYes\n" +
				"click btnMove\nmouse down 1126 335\nmouse move 1600 335\nmouse up 1600 335\nclick btnReserve\nclick btnOk\n" +
				"key Escape\nkey Escape\nclick Park/btnBack\nclick btnGoMy").Split('\n'))
				run.Invoke(null, new object[] { c });
			var pads = Engine.SceneObjects().Where(g => g.GetComponent<WarpCol>() != null).Select(g => g.transform.position).OrderBy(p => p.x).ToList();
			var sk = DB.instance.Skaters.First(b => !b.IsAi);
			sk.transform.position = pads[0] + new UnityEngine.Vector3(0, 1, -10);
			sk.yy = 0;
			Engine.SetAxis("Vertical", 1);
			float nearest = float.MaxValue;
			for (int f = 0; f < 200; f++) {
				Engine.Step();
				nearest = Math.Min(nearest, UnityEngine.Vector3.Distance(sk.transform.position, pads[1]));
			}
			Assert.InRange(pads[1].x - pads[0].x, 25f, 30f);
			Assert.InRange(nearest, 0f, 3f);
		});
		// the saved park holds both pads at their two places
		string json = File.ReadAllText(Path.Combine(dir, "park.json"));
		Assert.Matches("\"a\":59,\"b\":\\d+,\"c\":\"0,0,", json);
		Assert.Matches("\"a\":59,\"b\":\\d+,\"c\":\"27\\.7", json);
	}

	// Loads the host's SoloPark over a data folder in this process (the host's classes are internal: by reflection).
	static void InPark(string dir, bool bots, Action body)
	{
		Engine.DataPath = dir;
		typeof(DB).GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		DB.instance.IsBot = bots;
		var host = Assembly.Load("Player");
		host.GetType("Prefabs").GetMethod("Register").Invoke(null, null);
		Engine.RegisterScene("SoloPark", () => host.GetType("SoloPark").GetMethod("Build").Invoke(null, null));
		var outp = Engine.Out;
		Engine.Out = _ => { };
		try {
			Engine.LoadScene("SoloPark");
			Engine.Step();
			body();
		}
		finally {
			Engine.Out = outp;
			Engine.SetAxis("Horizontal", 0);
			Engine.SetAxis("Vertical", 0);
			UnityEngine.Time.timeScale = 1;	// a tip may have paused the park
		}
	}

	[Fact]
	public void BotsRideAimOllieAndGrind()
	{
		// The solo park hides the bots' name tags, so nothing on its screen follows them: watch them in process.
		var seen = new HashSet<string>();
		InPark(Park("rails"), true, () => {
			var bots = DB.instance.Skaters.Where(b => b.IsAi).ToList();
			var from = bots.Select(b => b.transform.position).ToList();
			Assert.Equal(3, bots.Count);
			for (int f = 0; f < 1500; f++) {
				Engine.Step();
				for (int i = 0; i < 3; i++)
					seen.UnionWith(new[] { i + " aims " + bots[i].skai.targetType, i + " " + bots[i].skst.state, i + " " + bots[i].grind.grindType,
						i + (UnityEngine.Vector3.Distance(from[i], bots[i].transform.position) > 10 ? " moved" : "") });
			}
		});
		for (int i = 0; i < 3; i++)
			foreach (string s in new[] { " moved", " aims GRIND", " OLLIE", " RAIL" })
				Assert.Contains(i + s, seen);
	}

	[Fact]
	public void BotHeadingAtARunPlateTurnsWithoutAnError()
	{
		// Run mode shows the run plates, scene objects with no parent: a bot heading at one turns away.
		var log = new List<string>();
		var bot = (Skater)null;
		InPark(Park("rails"), true, () => {
			DB.instance.Skaters.First(b => !b.IsAi).skrun.RunStart();
			bot = DB.instance.Skaters.First(b => b.IsAi);
			Engine.Out = log.Add;
			for (int f = 0; f < 50; f++) {
				bot.transform.position = new UnityEngine.Vector3(26, 0.1f, 20);
				bot.transform.rotation = UnityEngine.Quaternion.identity;
				bot.yy = 0;
				bot.Rigi.velocity = new UnityEngine.Vector3(0, 0, 5);
				Engine.Step();
			}
		});
		Assert.DoesNotContain(log, l => l.Contains("Exception"));
		Assert.Contains("TURN", bot.skst.state.ToString());
	}

	[Fact]
	public void ParkSavedUnderADecimalCommaCultureKeepsThreeNumbersAVector()
	{
		string dir = HostRun.NewDataDir();
		var was = CultureInfo.CurrentCulture;
		try {
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			InPark(dir, false, () => { });
		}
		finally {
			CultureInfo.CurrentCulture = was;
		}
		var vectors = Regex.Matches(File.ReadAllText(Path.Combine(dir, "park.json")), "\"[cde]\":\"([^\"]*)\"");
		Assert.NotEmpty(vectors);
		Assert.All(vectors, m => Assert.Equal(3, m.Groups[1].Value.Split(',').Length));
	}

	[Fact]
	public void StickSideTurnsTheSkaterAndItsTravel()
	{
		// Turning shows nothing on the screen: the stick's side turns the skater, and the travel follows (no side slip).
		InPark(Park("empty"), false, () => {
			var sk = DB.instance.Skaters.First(b => !b.IsAi);
			Engine.Run(10);
			Engine.SetAxis("Vertical", 1);
			Engine.Run(2);
			float yaw = sk.transform.eulerAngles.y;
			Engine.SetAxis("Vertical", 0);
			Engine.SetAxis("Horizontal", 1);
			Engine.Run(1);
			var v = sk.Rigi.velocity;
			Assert.InRange(UnityEngine.Mathf.DeltaAngle(yaw, sk.transform.eulerAngles.y), 60f, 120f);
			Assert.True(v.magnitude > 5f && UnityEngine.Vector3.Angle(v, sk.transform.forward) < 5f);
		});
	}
}
