using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Engine = StandIn.Engine;

// Job 21 (the battle, through the host) and the rule it rests on: every bot the room can draw enters.
public class BattleTests
{
	// The player's saved park (the battle is held in it, DB.ParkID 0): a base box, a hip, a corner and a section of hips,
	// pieces the bots don't aim at. So the bots stay where they entered, score nothing, and the player's place is sure.
	const string Park = "{\"idmg\":2,\"parkInfo\":[" +
		"{\"a\":2,\"b\":0,\"c\":\"0,0,0\",\"d\":\"0,0,0\",\"e\":\"1,1.5,3\",\"f\":1,\"g\":3,\"h\":-1,\"i\":-1}," +
		"{\"a\":30,\"b\":1,\"c\":\"53,0,12\",\"d\":\"0,0,0\",\"e\":\"3,2.5,2.5\",\"f\":2,\"g\":4,\"h\":-1,\"i\":-1}," +
		"{\"a\":6,\"b\":2,\"c\":\"75,0,-23\",\"d\":\"0,90,0\",\"e\":\"2.5,2.5,2.5\",\"f\":2,\"g\":4,\"h\":-1,\"i\":-1}," +
		"{\"a\":510,\"b\":3,\"c\":\"55,0,-55\",\"d\":\"0,0,0\",\"e\":\"1,1,1\",\"f\":1,\"g\":3,\"h\":-1,\"i\":-1}]}";

	[Fact]
	public void BattleFromEntryToResults()
	{
		string data = HostRun.NewDataDir();
		File.WriteAllText(Path.Combine(data, "park.json"), Park);
		// Entries take 55-145 s (10 s, then 5-15 s a bot), the battle 3.4 + 100 + 3 s after the list's 6 s + 5 s: it
		// ends by 264 s (the ollie's 2 s aside). The play timer's tips (at 40, 59 and 78 ticks of 1.02 s) and time-ups (then every 90 ticks)
		// pause it until their buttons are clicked; the clicks come 1 s late, which the pause absorbs.
		var c = new StringBuilder("show txMessage\nkey Escape\nshow goDialog/txQuestion\nclick btnNo\nclick btnLeave\nshow goDialog\nclick btnNo\n");
		double g = 0;
		int n = 0;
		void Poll(double dt)
		{
			for (double end = g + dt; g < end - 1e-6; g += 0.5) {
				c.Append("wait 0.5\nshow txMessage\nshow txCountDown\n");
				if (++n % 5 == 0) c.Append("screen\nshow goRankList/row0/txName\n");
				if (Math.Abs(g - 164) < 0.25)	// an ollie in any battle; its landing tells the next trick, once paused
					c.Append("keydown F\nwait 0.4\nkeyup F\nwait 3\nshow Skate/txTrick\nclick Tips/TipsPan/Yes\n");
			}
		}
		foreach (var (t, click) in new[] { (40.8, "btnCloseTip2"), (19.38, "btnCloseTip3"), (19.38, "Tips/TipsPan/Yes"),
			(9.18, "btnWatchAd"), (91.8, "btnWatchAd") }) {
			Poll(t);
			c.Append("wait 1\nclick " + click + "\n");
		}
		Poll(265 - g);
		c.Append("screen\nshow goRankListR/row0/txName\nclick btnEnd\nshow goDialog/txQuestion\nclick btnOk\nframes 2\nclick Park/Skate/btnMenu\nshow btnEx/txEx\n");
		string o = HostRun.Run("BattlePark", c.ToString(), data);

		// The player enters first, then nine bots one at a time, each announced; the leave button and Escape ask first.
		var entered = Regex.Matches(o, @"txMessage: active=true text=(\S+) is come in\.").Select(m => m.Groups[1].Value).Distinct().ToList();
		Assert.Equal(10, entered.Count);
		string me = entered[0];
		Assert.StartsWith("skater", me);
		Assert.Equal(2, Regex.Matches(o, "goDialog.*: active=true text=确定要退出公园嘛？").Count);
		Assert.Contains("txMessage: active=true text=Start the battle.", o);
		// The entry list with the ten and their classes, and the EX for the top three.
		for (int i = 0; i < 10; i++)
			Assert.Matches("goEntryList/entry" + i + "/txName: " + Regex.Escape(entered[i]) + "\n.*entry" + i + "/txClass: class - [A-Z]", o);
		Assert.Contains("goEntryList/txAchieve1: 30EX", o);
		// Lead-in digits, GO, the clock, the live ranking with the player's row in cyan, the red 3-2-1 and FINISH.
		string cyan = " color=" + Color.cyan, red = " color=" + Color.red;
		var shown = Regex.Matches(o, "txCountDown: active=true text=(.+)").Select(m => m.Groups[1].Value).ToList();
		Assert.True(InOrder(shown, "3", "2", "1", "GO!", "3" + red, "2" + red, "1" + red, "FINISH!"), string.Join(",", shown.Distinct()));
		Assert.Matches("goTimer/txLastSec: 9[0-9]\n", o);
		Assert.Contains("goRankList/row0/txName: active=true text=" + me + cyan, o);
		Assert.Matches("goRankList/row0/txScore: [1-9][0-9]*\n", o);
		// The results with the places; the player won: 30 EX announced and added; END returns to the park.
		Assert.Matches("goRankListR/row0/txPlace: 1\n.*row0/txName: " + me + "\n", o);
		Assert.Contains("goRankListR/row9/txPlace: 10", o);
		Assert.Contains("goRankListR/row0/txName: active=true text=" + me + cyan, o);
		Assert.Contains("goDialog/txQuestion: active=true text=Got 30 EX", o);
		Assert.Contains("scene: SoloPark", o);
		Assert.Contains("btnEx/txEx: active=true text=30", o);
		Assert.DoesNotContain("\nerror", o);
	}

	static bool InOrder(List<string> seen, params string[] want)
	{
		int k = 0;
		foreach (string s in seen) if (k < want.Length && s == want[k]) k++;
		return k == want.Length;
	}

	// Any bot may be drawn (GetBot("")): each of them must dress and enter, or the room never fills.
	[Fact]
	public void EveryBotEnters()
	{
		Engine.DataPath = HostRun.NewDataDir();
		Type.GetType("Prefabs, Player").GetMethod("Register").Invoke(null, null);
		Engine.RegisterScene("BattleTests", () => new GameObject("Attach").AddComponent<GameSound>());
		DB.instance.gameMode = DB.GameMode.BATTLE;
		var seen = new HashSet<string>();
		for (int round = 0; round < 10 && seen.Count < 12; round++) {
			Engine.LoadScene("BattleTests");
			for (int i = 0; i < 10; i++) {
				var s = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/skater")).GetComponent<Skater>();
				s.IsAi = true;
				DB.instance.Skaters.Add(s);
				s.StartSkater();
				seen.Add(s.UserName);
			}
			DB.instance.Skaters.Clear();
		}
		DB.instance.gameMode = DB.GameMode.MYPARK;
		Assert.Equal(12, seen.Count);
	}
}
