/*
 * Runs the host's SoloPark scene for the stamina, menu, header, shop, EX-exchange, settings and
 * visitor jobs and checks its printed lines. Starting values come from HostRun.Seed; runs sharing
 * a folder see the previous run's saved state. ParkMenuRules instead calls DB.AddEx in-process,
 * after clearing the DB singleton so it loads from a fresh folder.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Park jobs 6, 8-12 and 17 (stamina, menu, header, shops, EX exchange, settings, visitors) through the host.
public class ParkMenuJobs
{
	[Fact] // Job 6
	public void StaminaRecoversInMenusDropsWhileSkatingAndTiresAtZero()
	{
		// From 50, 1.5 s in the menu is enough to recover one point: 51.
		Assert.Contains("txSta: active=true text=51 / 100", HostRun.Park("click btnMenu\nwait 1.5\nshow txSta", HostRun.Seed("dbSta=50", "dbStartRecover=0")));

		// Starting at 1, two seconds of skating bring stamina to 0; the first landing then asks to
		// buy recovery.
		string d = HostRun.Seed("dbSta=1", "dbStartRecover=0");
		string a = HostRun.Park("wait 2\nshow txSta\nkey F\nwait 1\nclick Tips/TipsPan/Yes\nwait 3\nshow txQuestion\nclick btnNo\nshow btnGoMy", d);
		Assert.Contains("txSta: active=false text=0 / 100", a);
		Assert.Contains("txQuestion: active=true text=精力用完了 | 你想通过购买回复 X 5？", a);
		Assert.Contains("btnGoMy: active=true text=SKATE", a);	// No: to the menu

		// Next start, still at 0: tired at the first landing (after the new-trick tip); Yes pays X5 and refills.
		string b = HostRun.Park("wait 1\nkey F\nwait 1\nclick Tips/TipsPan/Yes\nwait 3\nclick btnYes\nshow txQuestion\nclick btnOk\nclick btnMenu\nshow txSta\nshow txX", d);
		Assert.Contains("txQuestion: active=true text=Recovered stamina.", b);
		Assert.Contains("txSta: active=true text=100 / 100", b);
		Assert.Contains("txX: active=true text=95", b);
	}

	[Fact] // Job 8
	public void MenuShowsHeaderAndClassBackSkatesAndBackAtTheRootQuits()
	{
		string o = HostRun.Park("click btnMenu\nscreen\nclick btnClass\nshow txQuestion\nclick btnOk\nclick btnBack\nshow btnMenu\nshow btnGoMy\n" +
			"key Escape\nshow txQuestion\nclick btnYes");
		// A fresh save's header: 100 stamina, 500 coins, class N.
		Assert.Contains("ui Canvas/Park/Header/goHeader/goSta/txSta: 100 / 100", o);
		Assert.Contains("ui Canvas/Park/Header/goHeader/goCoin/txCoin: 500", o);
		Assert.Contains("ui Canvas/Park/MainMenu/goMainBtns/btnClass/txClass: N", o);
		Assert.Contains("txQuestion: active=true text=S - A - B - C - D - E - F - G - N |  | 根据过去的战斗结果计算出的当前等级。", o);
		Assert.Contains("btnMenu: active=true", o);
		Assert.Contains("btnGoMy: active=false", o);
		Assert.Contains("txQuestion: active=true text=是否要退出？", o);
		Assert.EndsWith("\nquit\n", o);
	}

	[Fact] // Job 9
	public void HeaderRenamesRefillsStaminaForCoinsAndOpensTheShops()
	{
		// 10 coins cannot pay the 50 a refill costs. Buying 500 brings 510, and the refill leaves
		// 460. A second refill at full stamina is refused.
		string d = HostRun.Seed("dbSta=40", "!dbCoin=10");
		string o = HostRun.Park("click btnMenu\nclick btnAddSta\nclick btnYes\nshow txQuestion\nclick btnOk\n" +
			"click btnAddCoin\nshow goXtoCoin\nclick btnCoin500\nclick btnCoinBack\n" +
			"click btnAddSta\nshow txQuestion\nclick btnYes\nshow txQuestion\nshow txSta\nshow txCoin\nclick btnOk\n" +
			"click btnAddSta\nshow txQuestion\nclick btnOk\nclick btnAddX\nshow Dialog/goX\nclick btnXBack\n" +
			"click btnEditSkater\nclick btnName\ntype inputName\nshow txQuestion\nclick btnOk\n" +
			"click btnName\ntype inputName abcdefghij0123456789abcdefghijX\nshow txQuestion\nclick btnOk\n" +
			"click btnName\ntype inputName no:colon\nshow txQuestion\nclick btnOk\n" +
			"click btnName\ntype inputName Rider.one-2_abcdefghij01234567\nshow txName", d);
		Assert.Contains("txQuestion: active=true text=对不起你的金币不足.", o);
		Assert.Contains("goXtoCoin: active=true", o);
		Assert.Contains("txQuestion: active=true text=想要恢复能量嘛 ？ | 它需要50个金币来兑换", o);
		Assert.Contains("txQuestion: active=true text=能量恢复", o);
		Assert.Contains("txSta: active=true text=100 / 100", o);
		Assert.Contains("txCoin: active=true text=460", o);
		Assert.Contains("txQuestion: active=true text=能量满了. | ", o);
		Assert.Contains("Dialog/goX: active=true", o);
		Assert.Contains("txQuestion: active=true text=Invalid string", o);
		Assert.Contains("You exceeds the specified number by 1 characters.", o);
		Assert.Contains("txQuestion: active=true text=It cannot be used except alphanumeric or . - _ characters", o);
		Assert.Contains("txName: active=true text=Rider.one-2_abcdefghij01234567", o);	// 30 characters
		Assert.Contains("txName: active=true text=Rider.one-2_abcdefghij01234567", HostRun.Park("click btnMenu\nshow txName", d));
	}

	[Fact] // Job 10
	public void ShopButtonsPayOutAndVideosPayAfterTheAd()
	{
		// X shop first: the 100 and 3000 coin buttons name an X price that the game never takes (left as is).
		string o = HostRun.Park("click btnMenu\nclick btnAddX\nclick btnX10\nshow txQuestion\nclick btnYes\nshow txX\nclick btnX50\nclick btnYes\nshow txX\n" +
			"click btnX100\nclick btnYes\nshow txX\nclick btnX300\nshow txQuestion\nclick btnYes\nshow txX\nclick btnXBack\nshow Dialog/goX\n" +
			"click btnAddCoin\nclick btnCoin100\nshow txQuestion\nclick btnYes\nshow txCoin\nclick btnCoin500\nshow txCoin\n" +
			"click btnCoin1000\nshow txCoin\nclick btnCoin3000\nclick btnYes\nshow txCoin\nclick btnCoinBack\nshow goXtoCoin");
		Assert.Contains("txQuestion: active=true text=你想要获得25个X现金嘛 ?", o);
		Assert.Contains("txX: active=true text=125", o);
		Assert.Contains("android: CashVideo\ntxX: active=true text=175", o);
		Assert.Contains("txX: active=true text=275\ntxQuestion: active=true text=你想要获得300个X现金嘛  ?\ntxX: active=true text=275\n" +
			"Dialog/goX: active=false", o);	// X300: nothing
		Assert.Contains("txQuestion: active=true text=想要获得100个金币嘛？ |  | 它需要10个现金来兑换", o);
		Assert.Contains("txCoin: active=true text=600", o);
		Assert.Contains("android: CoinChaPing\ntxCoin: active=true text=1100", o);
		Assert.Contains("android: CoinVideo\ntxCoin: active=true text=2100", o);
		Assert.EndsWith("txCoin: active=true text=5100\ngoXtoCoin: active=false text=\n", o);
	}

	[Fact] // Job 11
	public void ExBuysStaminaCoinsAndXOrRefuses()
	{
		// 750 EX covers a stamina refill from 50, +100 coins (500 to 600) and +10 X (100 to 110),
		// but not a second X exchange. The second stamina refill is refused because stamina is
		// full.
		string o = HostRun.Park("click btnMenu\nclick btnEx\nshow Ex/txEx\nclick btnExSta\nshow txSta\nclick btnExSta\nshow txQuestion\nclick btnOk\n" +
			"click btnExCoin\nshow txCoin\nclick btnExX\nshow txX\nclick btnExX\nshow txQuestion", HostRun.Seed("dbSta=50", "!dbEx=750"));
		Assert.Contains("Ex/txEx: active=true text=750 EX", o);
		Assert.Contains("txSta: active=true text=100 / 100", o);
		Assert.Contains("txQuestion: active=true text=活力是满的.", o);
		Assert.Contains("txCoin: active=true text=600", o);
		Assert.Contains("txX: active=true text=110", o);
		Assert.EndsWith("txQuestion: active=true text=对不起你的经验点不足.\n", o);
	}

	[Fact] // Job 12
	public void SettingsSwitchByDragAreKeptOnBackAndBotsComeAndGo()
	{
		string d = HostRun.NewDataDir();
		// Each switch is flipped by pressing it and releasing 100 px away. The run turns the
		// language, sound and bots over, opens the policy three times, and taps DETAIL once.
		string o = HostRun.Park("click btnMenu\nshow skater(Clone)\nclick btnSetting\ndown btnLangEn\nup btnLangEn 100 0\ndown btnSoundOn\nup btnSoundOn 100 0\n" +
			"down btnBotOn\nup btnBotOn 100 0\nclick btnPolicy\nshow goTxPolicyJa\nshow goTxPolicyEn\nclick btnBack\nshow goPolicy\nshow Setting\n" +
			"click btnBack\nshow Setting\nclick btnSetting\nclick btnBack\nclick btnSetting\nclick btnPolicy\nclick btnPolicyDetail\nclick btnBack\nclick btnBack\n" +
			"show skater(Clone)", d);
		// show fails when more than one object matches, and its error gives the count; the test
		// counts skaters this way.
		Assert.Contains("error: ambiguous: skater(Clone) (4 found)", o);	// the player and three bots
		Assert.Contains("goTxPolicyJa: active=true", o);
		Assert.Contains("goTxPolicyEn: active=false", o);
		Assert.Contains("goPolicy: active=false", o);
		Assert.Contains("Setting: active=true", o);
		Assert.Contains("Setting: active=false", o);
		Assert.Single(Regex.Matches(o, "open url:"));	// opened three times, one DETAIL tap opens the page once
		Assert.EndsWith("skater(Clone): active=true text=\n", o);	// the player alone
		string prefs = File.ReadAllText(Path.Combine(d, "PlayerPrefs.txt"));
		// The sound switch is saved as the string False under Sound.
		Assert.Contains("[\"Sound\",\"s\",\"False\"]", prefs);

		string b = HostRun.Park("click btnMenu\nshow skater(Clone)\nclick btnClass\nshow txQuestion\nclick btnOk\n" +
			"click btnSetting\ndown btnBotOff\nup btnBotOff -100 0\nclick btnBack\nshow skater(Clone)", d);
		Assert.Contains("skater(Clone): active=true", b);
		Assert.Contains("現在のあなたの評価です", b);
		Assert.EndsWith("error: ambiguous: skater(Clone) (4 found)\n", b);
	}

	[Fact] // Job 17
	public void VisitorsShowCountAndClosedParkInTheChosenLanguage()
	{
		// First run in the default language, then again after the language drag.
		string o = HostRun.Park("click btnMenu\nclick btnVisitor\nscreen\nclick btnBack\nclick btnSetting\ndown btnLangEn\nup btnLangEn 100 0\n" +
			"click btnBack\nclick btnVisitor\nshow txCloseA\nshow txVisitorNum");
		Assert.Contains("ui Canvas/Park/Visitor/txVisitorNum: 0", o);
		Assert.Contains("ui Canvas/Park/Visitor/goClose/txCloseA: Let's release the park", o);
		// The screen dump of the visitor page has no header stamina line.
		Assert.DoesNotContain("ui Canvas/Park/Header/goHeader/goSta/txSta", o);
		Assert.Contains("txCloseA: active=true text=パークを公開しよう", o);
		Assert.Contains("txVisitorNum: active=true text=0", o);
	}
}

public class ParkMenuRules
{
	[Fact] // Job 6: the award ten stamina points bring is the new points plus the new score / 1000 since the last award
	public void ExAwardCountsOnlyWhatIsNewSinceTheLastAward()
	{
		// Seed with no values only creates a fresh data folder and points the engine at it.
		HostRun.Seed();
		// Clears the private static instance so DB.instance builds a new DB that reads that
		// folder.
		typeof(DB).GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		var db = DB.instance;
		// 1 point plus 2500 / 1000 (whole part 2) = 3.
		Assert.Equal(3, db.AddEx(1, 2500f));
		// Nothing new since the last award: 0.
		Assert.Equal(0, db.AddEx(1, 2500f));
		// 2 new points (3 − 1) plus 2100 new score (4600 − 2500, whole part 2) = 4.
		Assert.Equal(4, db.AddEx(3, 4600f));
		Assert.Equal(2, db.AddEx(2, 0f));	// a new park resets the skater's points: all of them are new
		// 3 + 0 + 4 + 2 = 9.
		Assert.Equal(9, db.CurrentEx);
	}
}
