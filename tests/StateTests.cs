/*
 * Tests DB and its trick and jib tables directly. Every test starts from Fresh, which points the
 * engine at a new data folder and clears DB's static inst field by reflection, so that DB.instance
 * returns a DB built over that folder. ThreeActive then rewrites the trick table to a fixed set
 * and rebuilds the air queue. This lets the queue, score and deactivation tests work from known
 * counts instead of the starting table.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

// Rule tests of the game's state classes: DB, its trick table (TrickDB) and jib stock (JibDB).
public class StateTests
{
	// A new DB over a fresh data folder.
	DB Fresh()
	{
		StandIn.Engine.DataPath = HostRun.NewDataDir();
		typeof(DB).GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return DB.instance;
	}

	[Fact]
	public void StaminaClampsAndRestartsItsClock()
	{
		var db = Fresh();
		DateTime before = DateTime.Now;
		// A drop below zero clamps the stamina at 0 and restarts the recovery clock from now.
		db.FluctStamina(-500);
		Assert.Equal(0, db.CurrentSta);
		Assert.True(db.StartRecover >= before);
		db.FluctStamina(40);
		// Adding 40 and then calling consumStamina once leaves 39, so one consume takes one point.
		db.consumStamina();
		Assert.Equal(39, db.CurrentSta);
		// Stamina added past the top clamps at 100.
		db.FluctStamina(500);
		Assert.Equal(100, db.CurrentSta);
	}

	[Fact]
	public void PayXPaysFreeFirstWhenAskedAndRefusesWhenShort()
	{
		var db = Fresh();
		db.CurrentFreeX = 5; db.CurrentChargedX = 20;
		int ok = 0, ng = 0;
		// Free currency is used first: 5 free and then 5 of the 20 charged pay the 10, leaving (0,
		// 15).
		db.PayX(10, true, () => ok++, () => ng++);
		Assert.Equal((0, 15), (db.CurrentFreeX, db.CurrentChargedX));
		db.CurrentFreeX = 5;
		// With false, only the charged 15 pays, leaving (5, 5) and the free 5 untouched.
		db.PayX(10, false, () => ok++, () => ng++);
		Assert.Equal((5, 5), (db.CurrentFreeX, db.CurrentChargedX));
		// A cost of 11 is more than the 10 held in total, so it is refused. The fail callback runs
		// and nothing is taken.
		db.PayX(11, true, () => ok++, () => ng++);
		Assert.Equal((2, 1, 10), (ok, ng, db.GetTotalX()));
	}

	[Fact]
	public void GetItemUnlocksAndPaysOrRefuses()
	{
		var db = Fresh();
		Assert.Equal(0, db.ClothUnlocks[0, 4]);
		db.CurrentFreeX = 100; db.CurrentChargedX = 0;
		db.GetItem(0, 4);
		Assert.Equal(1, db.ClothUnlocks[0, 4]);
		Assert.Equal(100 - db.ClothPrices[0, 4], db.GetTotalX());
		// Getting an already unlocked item again takes nothing.
		db.GetItem(0, 4);
		Assert.Equal(100 - db.ClothPrices[0, 4], db.GetTotalX());
		db.CurrentFreeX = 0;
		// With nothing left to pay, item (0, 2) stays locked and the total stays 0.
		db.GetItem(0, 2);
		Assert.Equal(0, db.ClothUnlocks[0, 2]);
		Assert.Equal(0, db.GetTotalX());
	}

	[Fact]
	public void RankHistoryGivesSumAndClass()
	{
		var db = Fresh();
		Assert.Equal((100, "N", 10), (db.GetSumRank(db.CurrentRankHistory), db.GetClass(db.CurrentRankHistory), db.GetLastRank()));
		// The history keeps ten entries, and each update pushes out an old one. Five ranks of 1
		// bring the sum from 100 to 55, and ten bring it to 10 with class KING.
		for (int i = 0; i < 5; i++)
			db.UpdRankHistory(1);
		Assert.Equal(10, db.CurrentRankHistory.Count);
		Assert.Equal((55, "D"), (db.GetSumRank(db.CurrentRankHistory), db.GetClass(db.CurrentRankHistory)));
		for (int i = 0; i < 5; i++)
			db.UpdRankHistory(1);
		Assert.Equal((10, "KING", 1), (db.GetSumRank(db.CurrentRankHistory), db.GetClass(db.CurrentRankHistory), db.GetLastRank()));
	}

	// Only 50 (Kickflip), 52 (Pop Shove-it) and 80 (Ollie) active; 51 inactive, grinds owned.
	TrickDB ThreeActive(DB db)
	{
		var tdb = db.dbTrick;
		// Array.Clear zeroes every entry, so only the tricks set on the next line are owned. The
		// sign marks active or inactive and the size is the copy count, as the later tests read
		// them.
		Array.Clear(tdb.Tricks);
		tdb.Tricks[50] = 1; tdb.Tricks[51] = -2; tdb.Tricks[52] = 3; tdb.Tricks[80] = 1; tdb.Tricks[110] = 1;
		// SetQueueTrick rebuilds the air queue from the rewritten table.
		tdb.SetQueueTrick();
		return tdb;
	}

	[Fact]
	public void AirQueueCyclesActiveTricksAndAdvancesOnlyWhenAsked()
	{
		var tdb = ThreeActive(Fresh());
		Assert.All(Enumerable.Range(0, 148), i => Assert.Equal(i, tdb.TrickInfoes[i].ID));
		// Without true, the next trick is only peeked at, so two calls both give 50.
		Assert.Equal(50, tdb.GetTrickNextA().ID);
		Assert.Equal(50, tdb.GetTrickNextA().ID);
		// With true, each call moves the queue on. It cycles through the active air tricks 50, 52
		// and 80 and wraps around; 51 is inactive and 110 is a grind.
		var seen = Enumerable.Range(0, 6).Select(_ => tdb.GetTrickNextA(true).ID).ToArray();
		Assert.Equal(new[] { 50, 52, 80, 50, 52, 80 }, seen);
		// Neither GetTrickNextNext nor a plain GetTrickNextA moves the queue.
		Assert.Equal(50, tdb.GetTrickNextNext().ID);
		Assert.Equal(50, tdb.GetTrickNextA().ID);
	}

	[Fact]
	public void ScoreFollowsCopiesAndTheActiveCountPenalty()
	{
		var tdb = ThreeActive(Fresh());
		Assert.Equal(3, tdb.GetMinusNum());
		int s52 = tdb.GetTrickInfo(52).Score, s51 = tdb.GetTrickInfo(51).Score;
		Assert.Equal((float)Math.Round(s52 * 0.9), tdb.GetScore(52));   // 3 copies: +20 %, 3 missing actives: -30 %
		Assert.Equal((float)Math.Round(s51 * 1.1), tdb.GetScore(51));   // inactive: copies only
		// Making tricks 0 to 5 active clears the penalty, leaving 52 at its copy bonus alone: 1.2
		// times its score.
		for (int id = 0; id < 6; id++)
			tdb.Tricks[id] = 1;
		Assert.Equal(0, tdb.GetMinusNum());
		Assert.Equal((float)Math.Round(s52 * 1.2), tdb.GetScore(52));
		// Trick 110 has one copy and no penalty, so it scores its table value unchanged.
		Assert.Equal((float)tdb.GetTrickInfo(110).Score, tdb.GetScore(110));
	}

	[Fact]
	public void LastActiveAirTrickCannotBeDeactivated()
	{
		var tdb = ThreeActive(Fresh());
		tdb.TrickActivate(50, false);
		tdb.TrickActivate(52, false);
		// With 80 the only active air trick left, deactivating it is refused and its entry stays
		// at 1. The grind 110 can still be deactivated.
		Assert.False(tdb.IsCanTrickDeactive(80));
		tdb.TrickActivate(80, false);
		Assert.Equal((-1, -3, 1), (tdb.Tricks[50], tdb.Tricks[52], tdb.Tricks[80]));
		Assert.True(tdb.IsCanTrickDeactive(110));
		tdb.TrickActivate(110, false);
		Assert.Equal(-1, tdb.Tricks[110]);
		// Activation flips the sign back and keeps the copy count, so −3 returns to 3.
		tdb.TrickActivate(52, true);
		Assert.Equal(3, tdb.Tricks[52]);
	}

	[Fact]
	public void GachaDrawAddsItsTricks()
	{
		var tdb = Fresh().dbTrick;
		int[] before = (int[])tdb.Tricks.Clone();
		// The draw gives 11 results. Each drawn id is an air trick below 123, and the size of its
		// count grows by the number of times it was drawn.
		tdb.GetGachaResult(11);
		Assert.Equal(11, tdb.GachaResults.Length);
		foreach (int id in tdb.GachaResults.Distinct()) {
			var ti = tdb.GetTrickInfo(id);
			Assert.True(id < 123 && ti.Type != TrickInfo.TrickType.GRIND && ti.Type != TrickInfo.TrickType.OTHER);
			int n = tdb.GachaResults.Count(g => g == id);
			Assert.Equal(Math.Abs(before[id]) + n, Math.Abs(tdb.Tricks[id]));
		}
	}

	[Fact]
	public void EachGrindContactGivesItsTrick()
	{
		var tdb = Fresh().dbTrick;
		string[] names = { "50-50", "Noseslide", "Tailslide", "Boardslide" };
		for (int c = 0; c < 4; c++) {
			var ti = tdb.GetTrickNextG(c);
			Assert.Equal((TrickInfo.TrickType.GRIND, names[c]), (ti.Type, ti.Name));
		}
		// Deactivating 110 and owning 117 changes contact 0's trick from 50-50 to Smith Grind.
		tdb.TrickActivate(110, false);
		tdb.Tricks[117] = 1;
		Assert.Equal("Smith Grind", tdb.GetTrickNextG(0).Name);
		// An id past the table still gives an info, typed OTHER.
		Assert.Equal(TrickInfo.TrickType.OTHER, tdb.GetTrickInfo(998).Type);
	}

	[Fact]
	public void JibStockGoesDownUpBackToFullAndGrowsWhenBought()
	{
		var jdb = Fresh().dbJib;
		// The info is read once and still shows the later changes, so GetStockInfo returns the
		// stored entry.
		var info = jdb.GetStockInfo(14);
		Assert.Equal((1, 1), (info.Stock, info.Remain));
		jdb.DecrementUnlockJib(14);
		// Remain does not go below 0, and the two increments take it no higher than the stock of
		// 1.
		jdb.DecrementUnlockJib(14);
		Assert.Equal(0, info.Remain);
		jdb.IncrementUnlockJib(14);
		jdb.IncrementUnlockJib(14);
		Assert.Equal(1, info.Remain);
		jdb.DecrementUnlockJib(14);
		// ResetDeployNum puts remain back to the full stock.
		jdb.ResetDeployNum();
		Assert.Equal(1, info.Remain);
		jdb.BuyJib(14);
		Assert.Equal((2, 2), (info.Stock, info.Remain));
		// Jib 2 shows 999 for both stock and remain, even after a decrement.
		jdb.DecrementUnlockJib(2);
		Assert.Equal((999, 999), (jdb.GetStockInfo(2).Stock, jdb.GetStockInfo(2).Remain));
	}
}
