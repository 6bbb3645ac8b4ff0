/*
 * Drives the host's SoloPark scene with scripted commands through HostRun.Park and checks the
 * lines it prints for skater editing, trick editing, the gacha, the play timer and rentals. Each
 * test uses a fresh, seeded or copied data folder. A later run on the same folder starts from what
 * the earlier run saved in PlayerPrefs.txt. Several tests split the output on "audio: " and index
 * the pieces in order, so a sound that plays more or fewer times shifts every index.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Park jobs 13 (edit skater), 14 (edit tricks), 15 (gacha), 19 (play timer), 20 (rental), run through the host.
public class ParkEditTests
{
	/// <summary>
	/// Prefix of a trick name in the air list; Assert.Contains with this plus a name passes if any
	/// bar in the output carries that name.
	/// </summary>
	const string List = "goListContentAir/TrickBar(Clone)/txTrickName: ";
	// Taps the gacha's cards as they come; the play timer's 50 s tip may show on the way and is closed.
	static readonly string Taps = string.Concat(Enumerable.Repeat("wait 4\nclick btnTap\nclick btnCloseTip2\n", 12)) + "wait 4\nscreen\n";

	/// <summary>
	/// Collects the trick names of the result bars in output order, keeping duplicates, and fails
	/// unless there are exactly eleven, the size of a multi-draw.
	/// </summary>
	static string[] Results(string o)
	{
		var names = Regex.Matches(o, @"goResult/bar\d+/txTrickName: (.+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(11, names.Length);
		return names;
	}

	[Fact] // Job 13
	public void EditSkaterChangesEachPartBuysWithXAndKeepsTheWear()
	{
		// The expected wear is seventeen comma-separated values, compared as one string after each
		// run on this folder.
		string d = HostRun.NewDataDir(), wear = "1,6,7,1,3,3,3,2,3,1,4,0,5,0,0,1,0";
		// Takes the last dbWear match, so if the file holds the key more than once, the newest
		// record is the one compared.
		Func<string, string> saved = dir => Regex.Matches(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")), "dbWear\",\"s\",\"([^\"]*)").Last().Groups[1].Value;
		string a = HostRun.Park("wait 1\nclick btnMenu\nclick btnEditSkater\nclick btnPersons\nclick tex1\nclick color2\nclick btnBack\n"
			+ "click btnHeads\nclick tex6\nclick color3\nclick type1\nclick btnBack\nclick btnTops\nclick tex7\nclick color4\nclick btnBack\n"
			+ "click btnPants\nclick tex3\nclick color5\nclick btnBack\nclick btnShoes\nclick tex3\nclick btnBack\nclick btnDecks\nclick tex3\nscreen\n"
			+ "click BtnCheck\nshow txQuestion\nclick btnYes\nclick btnBack\nclick btnBack\nwait 1\nshow txX", d);
		// The tag and selection prices feed the 55 on the check button; paying it leaves the 45 X
		// asserted below.
		Assert.Contains("tex9/priceTag9/price9: 25", a);
		Assert.Contains("priceSelect: 10", a);
		Assert.Contains("BtnCheck/txCheckNum: 55", a);
		Assert.Contains("txQuestion: active=true text=确定要购买嘛 ?", a);
		Assert.Contains("Capture Face", a);
		Assert.Contains("txX: active=true text=45", a);
		byte[] png = File.ReadAllBytes(Path.Combine(d, "face.png"));	// a PNG of the size the face capture asks for
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 0, 0, 0, 1, 0 }, png.Take(24));
		// The bought wear was saved before the restart below, which must leave it unchanged.
		Assert.Equal(wear, saved(d));

		// Restarted: the woman with the bought cap; more than the 45 X left is refused; leaving unpaid puts the wear back.
		string b = HostRun.Park("wait 1\nclick btnMenu\nclick btnEditSkater\nclick btnHeads\nshow goListTexHeadsWomen\nshow goWakuBtnsType\n"
			+ "screen\nclick tex9\nclick btnBack\nclick btnTops\nclick tex9\nclick btnBack\nclick btnShoes\nclick tex9\nclick BtnCheck\nshow txQuestion\n"
			+ "click btnOk\nclick btnBack\nclick btnBack\nshow txQuestion\nclick btnYes\nwait 1\nshow btnEditSkater", d);
		Assert.Contains("goListTexHeadsWomen: active=true", b);
		Assert.Contains("goWakuBtnsType: active=true", b);
		Assert.Contains("price5: 10", b);
		Assert.DoesNotContain("price6:", b);
		// The second run asks for more than the 45 X left, so the purchase is refused.
		Assert.Contains("txQuestion: active=true text=对不起, 你的现金不足.", b);
		// Leaving with unpaid items asks first; Yes restores the saved wear, so no face capture
		// happens and the saved wear still matches.
		Assert.Contains("txQuestion: active=true text=这里有未解锁的道具", b);
		Assert.Contains("btnEditSkater: active=true", b);
		Assert.DoesNotContain("Capture Face", b);
		Assert.Equal(wear, saved(d));

		// The woman starts in her own wear, head 4 (a tap on it changes nothing), tops 1, pants 1.
		string w = HostRun.NewDataDir();
		HostRun.Park("wait 1\nclick btnMenu\nclick btnEditSkater\nclick btnPersons\nclick tex1\nclick btnBack\nclick btnHeads\nclick tex4\nclick btnBack\nclick btnBack\nwait 1", w);
		// Only the first five fields are compared, so the rest of the woman's starting wear can
		// change without failing this.
		Assert.StartsWith("1,4,1,1,1,", saved(w));
	}

	[Fact] // Job 14
	public void EditTricksTapsDeactivateAndActivateWithThePenaltyAndKeepItOnBack()
	{
		// Bar #1 is tapped three times (off, on, off) with a screen dump after the first two and
		// after switching to the grind tab. The editor is then reopened to confirm the off state
		// was kept, and a jump is made in the park.
		string o = HostRun.Park("wait 1\nclick btnMenu\nclick btnEditTrick\nclick goListContentAir/TrickBar(Clone)#1\nscreen\n"
			+ "click goListContentAir/TrickBar(Clone)#1\nscreen\nclick goListContentAir/TrickBar(Clone)#1\nclick btnTabGrind\nscreen\n"
			+ "click btnBack\nclick btnEditTrick\nclick btnTabAir\nshow TrickBar(Clone)/goTutaOff#1\nclick btnBack\nclick btnGoMy\nwait 5\nkey F\nwait 3\nshow txTrick");
		string[] s = o.Split("audio: ");
		foreach (string n in new[] { "Kickflip", "Heelflip", "Pop Shove-it", "Ollie", "Shove-it" })
			Assert.Contains(List + n, s[0]);
		// The penalty is 10 %: 247 × 0.9 = 222.3, shown as 222.
		Assert.Contains("TrickBar(Clone)/txScoreAdd: 247 -10%", s[0]);   // Kickflip off: five active air tricks
		Assert.Contains("TrickBar(Clone)/txScore: 222", s[0]);
		// After the second tap the penalty is gone from the next screen.
		Assert.DoesNotContain("-10%", s[1]);
		foreach (string n in new[] { "50-50", "Noseslide", "Tailslide", "Boardslide" })
			Assert.Contains("goListContentGrind/TrickBar(Clone)/txTrickName: " + n, s[2]);
		Assert.Contains("goTutaOff#1: active=true", o);
		Assert.Matches("txTrick: active=true text=.*Heelflip", o);
	}

	[Fact] // Job 15
	public void GachaDrawsOneForTenXAndElevenForHundredXOrRefuses()
	{
		// A seeded save gives these runs the default 100 X with bots turned off.
		string d = HostRun.Seed("Bot=False");
		string a = HostRun.Park("wait 1\nclick btnMenu\nclick btnEditTrick\nclick btnNewTrick1\nclick btnYes\nwait 4\nclick btnTap\n"
			+ "show goCard/txTrick\nwait 4\nclick btnOkSingle\nscreen\nclick btnNewTrick11\nshow txQuestion", d);
		// The optional NOLLIE prefix is left out of the capture so the name can be found in the
		// air list, which the assertion expects it to join.
		string card = Regex.Match(a, "goCard/txTrick: active=true text=(?:NOLLIE )?(.+)").Groups[1].Value;
		Assert.Contains(List + card, a);
		// 100 − 10 for the single draw = 90.
		Assert.Contains("txX: 90", a);
		// 90 X is less than the 100 the eleven-card draw costs, so it is refused.
		Assert.Contains("txQuestion: active=true text=对不起你的X现金不足", a);

		// Same folder, starting at 90: buying 50 X gives 140, and the eleven-card draw leaves 40.
		string b = HostRun.Park("wait 1\nclick btnMenu\nclick btnEditTrick\nclick btnAddX\nclick btnX50\nclick btnYes\nframes 2\n"
			+ "click btnXBack\nclick btnNewTrick11\nclick btnYes\n" + Taps + "click btnOkResult\nwait 1\nscreen", d);
		foreach (string n in Results(b))
			Assert.Contains(List + n, b);
		Assert.Contains("txX: 40", b);
	}

	[Fact] // Job 19
	public void PlayTimerCountsDownPausesForTipsAndEndsWithTheTimePanel()
	{
		// The 41 s wait is just past the first tip at 40 ticks of 1.02 s (40.8 s). The later waits
		// step through the next tip, the trick tip and the time-up. The run then watches the ad,
		// lets that time run out, and leaves and restarts.
		string o = HostRun.Park("wait 41\nscreen\nwait 2\nshow mTimeText\nclick btnCloseTip2\nshow mTimeText\nwait 20\nscreen\n"
			+ "click btnCloseTip3\nwait 20\nscreen\nclick Tips/TipsPan/Yes\nwait 10\nscreen\nclick btnWatchAd\nwait 2\nshow mTimeText\n"
			+ "wait 90\nclick btnGoBack\nclick Start\nwait 41\nshow mTimeText\nshow TipsPan2", HostRun.Seed("Bot=False"));
		string[] s = o.Split("audio: ");
		Assert.Contains("TipsPan2/txTip: Tip: hold the ollie", s[0]);
		Assert.Contains("mTimeText: 00:50", s[0]);
		// While the tip is open the clock holds at 00:50; it moves on only after the tip is
		// closed.
		Assert.Contains("mTimeText: active=true text=00:50\nmTimeText: active=true text=00:49", s[1]);
		Assert.Contains("TipsPan3/txTip", s[1]);
		Assert.Contains("mTimeText: 00:30", s[1]);
		Assert.Contains("Tips/TipsPan/TipsText: 刚刚的动作", s[2]);
		Assert.Contains("TimePan/txTimeUp: TIME UP", s[3]);
		Assert.Contains("mTimeText: 00:00", s[3]);
		Assert.Contains("android: TimeVideo\nmTimeText: active=true text=01:29", s[4]);
		// Going back reloads the park through Splash, so Start begins a new clock that reaches the
		// first tip again at 00:50.
		Assert.Contains("GoBack\nandroid: ChaPing\nscene: Splash\nscene: SoloPark\n", s[4]);
		Assert.EndsWith("mTimeText: active=true text=00:50\nTipsPan2: active=true text=Tip: hold the ollie button to crouch, let go to jump.\n", s[4]);	// Start again: a new clock
	}

	[Fact] // Job 20
	public void RentalOfferFromTheFifthDayThenKeepForHundredXOrGiveBack()
	{
		string d = HostRun.Seed("dbLoginCount=4", "Bot=False");   // started on four other days: today is the fifth
		// Opening the menu offers the rental on the fifth day. Yes draws eleven cards, and the
		// offer does not reappear.
		string a = HostRun.Park("wait 1\nclick btnMenu\nshow txQuestion\nclick btnYes\n" + Taps + "click btnOkResult\nwait 1\nshow txQuestion", d);
		Assert.Contains("txQuestion: active=true text=RENTAL TRICK", a);
		Assert.Matches("txQuestion: active=false.*\n$", a);   // back in the menu: nothing more until a day has passed
		string[] rented = Results(a);

		// Copies the saved state so keeping and giving back can each be tried from the same point.
		string d2 = HostRun.NewDataDir();   // a day later, twice: keep, give back
		File.Copy(Path.Combine(d, "PlayerPrefs.txt"), Path.Combine(d2, "PlayerPrefs.txt"));
		// Appends a rental start 1.1 days back in both folders, after the saved value, so the
		// period counts as over.
		foreach (string f in new[] { d, d2 })
			File.AppendAllText(Path.Combine(f, "PlayerPrefs.txt"), "[\"dbRentalStart\",\"s\",\"" + DateTime.UtcNow.AddDays(-1.1).Ticks + "\"]\n");
		string keep = HostRun.Park("wait 1\nclick btnMenu\nshow txQuestion\nclick btnYes\nshow txQuestion\nclick btnOk\nclick btnEditTrick\nscreen", d);
		Assert.Contains("txQuestion: active=true text=The rental period has ended. | You can get the 11 tricks you rented by X100.", keep);
		Assert.Contains("txQuestion: active=true text=You got 11 tricks.", keep);
		// Keeping pays 100 of the 100 X this save holds, leaving 0.
		Assert.Contains("txX: 0", keep);
		foreach (string n in rented)
			Assert.Contains(List + n, keep);

		string back = HostRun.Park("wait 1\nclick btnMenu\nclick btnNo\nshow txQuestion\nclick btnYes\nshow txQuestion\nclick btnOk\n"
			+ "click btnEditTrick\nscreen", d2);
		Assert.Contains("txQuestion: active=true text=You will lose 11 tricks you've rented.", back);
		Assert.Contains("txQuestion: active=true text=Rental has ended.", back);
		// Giving back costs nothing: X stays at 100.
		Assert.Contains("txX: 100", back);
		// With the rented tricks gone, the air list shows six bar names.
		Assert.Equal(6, Regex.Matches(back, Regex.Escape(List)).Count);
	}
}
