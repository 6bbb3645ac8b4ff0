// The player's state for the whole run: made on first use, kept across scene loads, saved with ZDatabase
// (one key a value; currencies and owned items encrypted).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class DB {
	public enum GameMode { MYPARK, OTHERPARK, BATTLE }

	static DB inst;
	public static DB instance {
		get {
			if(inst == null) {
				inst = new DB();
			}
			return inst;
		}
	}

	const string KeyUserID = "dbUserID", KeyName = "dbUserName", KeySta = "dbSta", KeyRecover = "dbStartRecover",
		KeyCoin = "dbCoin", KeyEx = "dbEx", KeyFreeX = "dbFreeX", KeyChargedX = "dbChargedX",
		KeyRanks = "dbRankHistory", KeyWear = "dbWear", KeyUnlocks = "dbClothUnlocks",
		KeyLoginDay = "dbLoginDay", KeyLoginCount = "dbLoginCount", KeyNumAsk = "dbNumAsk",
		KeyPhaseRental = "dbPhaseRental", KeyRentalStart = "dbRentalStart", KeyRentalTricks = "dbRentalTricks",
		KeyParkMove = "dbParkMove";
	public const string WearMan = "0,2,1,1,2,0,0,2,2,1,0,0,4,0,0,0,0";
	public const string WearWoman = "1,4,1,1,1,0,0,2,2,1,0,0,4,0,0,0,0";
	// The 17 wear values in Avater.ReserveTextures order, also the keys of Textures.
	public static readonly string[] WearKeys = { "Persons", "TexHeads", "TexTops", "TexTopsInner", "TexPants",
		"TexShoes", "TexDecks", "ColorPerson", "ColorBousi", "ColorHair", "ColorOuter", "ColorInner", "ColorPants",
		"TypeOuter", "TypeInner", "TypeCap", "TypeKnit" };
	// UIClass.StrClasses, lowest first.
	static readonly string[] classes = { "N", "G", "F", "E", "D", "C", "B", "A", "S", "KING" };

	public GameMode gameMode = GameMode.MYPARK;
	public TrickDB dbTrick;
	public JibDB dbJib;

	// Settings, as UIController.back writes them to PlayerPrefs.
	public string Lang;
	public bool IsSound;
	public bool IsBot;
	public bool IsWide;
	public float WideMargin = 100f;

	public string UserID;
	public string UserDisplayName;

	// Stamina 0..100; StartRecover is when it last changed (Skater's recovery and consumption clock).
	public int CurrentSta { get; private set; }
	public DateTime StartRecover { get; private set; }
	int lastPoints;
	float lastExScore;

	int coin, ex, freeX, chargedX;
	public int CurrentCoin { get { return coin; } set { coin = value; ZDatabase.WriteEnc(KeyCoin, value); } }
	public int CurrentEx { get { return ex; } set { ex = value; ZDatabase.WriteEnc(KeyEx, value); } }
	public int CurrentFreeX { get { return freeX; } set { freeX = value; ZDatabase.WriteEnc(KeyFreeX, value); } }
	public int CurrentChargedX { get { return chargedX; } set { chargedX = value; ZDatabase.WriteEnc(KeyChargedX, value); } }

	// The places of the last ten battles, oldest first.
	public List<int> CurrentRankHistory;

	public Hashtable Textures;
	public string StrWear;
	Sprite defaultFace;

	// [category: persons, heads, tops, pants, shoes, decks; item], in X. Items priced 0 start unlocked.
	public int[,] ClothPrices = {
		{ 0, 0, 50, 50, 80, 30, 30, 0, 0, 0 },
		{ 0, 0, 0, 0, 0, 10, 10, 15, 15, 20 },
		{ 0, 0, 0, 0, 10, 10, 15, 15, 20, 20 },
		{ 0, 0, 0, 10, 0, 0, 0, 0, 0, 0 },
		{ 0, 0, 0, 10, 10, 10, 15, 15, 20, 20 },
		{ 0, 0, 0, 10, 10, 15, 15, 20, 20, 25 },
	};
	// 0 = locked.
	public int[,] ClothUnlocks = new int[6, 10];

	// Rental offer: 0 not taken yet, 1 renting, 2 over, -1 declined.
	public int PhaseRental;
	public DateTime RentalStartTime;
	List<int> rentalTricks;
	public int LoginCount;
	public int NumAsk;
	public int ParkMoves;
	public DateTime ParkReleaseTime = DateTime.MinValue;
	public DateTime ParkListTime = DateTime.MinValue;

	List<Skater> skaters = new List<Skater>();
	public List<Vector3> WarpPositions = new List<Vector3>();
	public int ParkID;
	public string CurrentParkOwnerName = string.Empty;

	// Fed by the game's server, which this build no longer reaches.
	public List<VisitorInfo> Visitors = new List<VisitorInfo>();
	public int CurrentVisitor;
	public int VisitAddVisitor;
	public int VisitAddEx;
	public double GapDeviceTime;
	public List<string[]> ListParkInfoNew = new List<string[]>();
	public List<string[]> ListParkInfoPick = new List<string[]>();

	// Battle bots: user name, display name, wear, tricks, class.
	static readonly BotInfo[] bots = {
		new BotInfo("bot_kenta01", "Kenta", "0,3,2,2,1,1,2,3,2,1,4,0,2,0,0,0,0", "50,51,52,24,110,112", "E"),
		new BotInfo("bot_miho02", "Miho", "1,5,4,1,0,2,3,1,2,3,2,5,1,0,0,0,0", "51,53,65,66,113,114", "D"),
		new BotInfo("bot_robo03", "R0B0", "2,0,0,0,0,0,4,2,0,0,0,0,0,0,0,0,0", "8,9,10,17,110", "B"),
		new BotInfo("bot_bones04", "Bones", "3,0,0,0,0,0,9,1,0,0,0,0,0,0,0,0,0", "26,27,28,116", "C"),
		new BotInfo("bot_kuma05", "Kuma", "4,0,0,0,0,0,5,3,0,0,0,0,0,0,0,0,0", "65,67,68,69,110", "F"),
		new BotInfo("bot_taro06", "Taro", WearMan, "80,81,83,50,110", "G"),
		new BotInfo("bot_hana07", "Hana", WearWoman, "80,83,52,112", "N"),
		new BotInfo("bot_shin08", "Shin", "0,7,8,1,3,4,6,5,3,2,7,1,3,1,0,1,0", "0,4,11,12,117,118", "S"),
		new BotInfo("bot_yui09", "Yui", "1,8,9,2,2,5,7,2,4,4,6,2,4,2,1,0,1", "3,5,13,14,120", "A"),
		new BotInfo("bot_jin10", "Jin", "0,1,3,2,1,2,1,4,0,2,1,3,0,0,0,0,0", "36,37,40,41,113", "E"),
		new BotInfo("bot_emi11", "Emi", "1,2,5,1,2,3,8,1,0,3,2,1,4,0,0,0,0", "54,55,56,57,114", "D"),
		new BotInfo("bot_daichi12", "Daichi", "0,9,7,3,1,6,3,4,5,6,8,3,5,2,2,0,0", "20,21,22,23,119", "B"),
	};

	DB() {
		Lang = pref("Language", "en");
		IsSound = pref("Sound", "True") != "False";
		IsBot = pref("Bot", "True") != "False";

		UserID = ZDatabase.ReadString(KeyUserID);
		if(UserID.Length < 10) {
			UserID = Guid.NewGuid().ToString("N");
			ZDatabase.Write(KeyUserID, UserID);
		}
		UserDisplayName = ZDatabase.ReadString(KeyName);
		if(UserDisplayName == string.Empty) {
			ChangeName("skater" + UserID.Substring(0, 4));
		}

		CurrentSta = ZDatabase.ReadInt(KeySta, 100);
		StartRecover = readTime(KeyRecover, DateTime.Now);
		coin = ZDatabase.ReadEncInt(KeyCoin, 500);
		ex = ZDatabase.ReadEncInt(KeyEx, 0);
		freeX = ZDatabase.ReadEncInt(KeyFreeX, 100);
		chargedX = ZDatabase.ReadEncInt(KeyChargedX, 0);

		var ranks = readInts(ZDatabase.ReadString(KeyRanks));
		while(ranks.Count < 10) {
			ranks.Insert(0, 10);
		}
		CurrentRankHistory = ranks.Skip(ranks.Count - 10).ToList();

		StrWear = ZDatabase.ReadString(KeyWear);
		if(StrWear == string.Empty) {
			StrWear = WearMan;
		}
		Textures = GetHashByStrWear(StrWear);

		var unlocks = readInts(ZDatabase.ReadEncString(KeyUnlocks));
		for(int i = 0; i < 60; i++) {
			ClothUnlocks[i / 10, i % 10] = unlocks.Count == 60 ? unlocks[i] : (ClothPrices[i / 10, i % 10] == 0 ? 1 : 0);
		}

		// Days played: counted once for each day the game starts.
		LoginCount = ZDatabase.ReadInt(KeyLoginCount, 0);
		string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		if(ZDatabase.ReadString(KeyLoginDay) != today) {
			LoginCount++;
			ZDatabase.Write(KeyLoginDay, today);
			ZDatabase.Write(KeyLoginCount, LoginCount);
		}
		NumAsk = ZDatabase.ReadInt(KeyNumAsk, 0);
		ParkMoves = ZDatabase.ReadInt(KeyParkMove, 0);
		PhaseRental = ZDatabase.ReadInt(KeyPhaseRental, 0);
		RentalStartTime = new DateTime(readTime(KeyRentalStart, DateTime.MinValue).Ticks, DateTimeKind.Utc);
		rentalTricks = readInts(ZDatabase.ReadString(KeyRentalTricks));

		dbTrick = new TrickDB();
		dbJib = new JibDB();
	}

	static string pref(string key, string def) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : def;
	}

	static List<int> readInts(string csv) {
		var list = new List<int>();
		foreach(string s in csv.Split(',')) {
			int n;
			if(int.TryParse(s, out n)) {
				list.Add(n);
			}
		}
		return list;
	}

	static DateTime readTime(string key, DateTime def) {
		long ticks;
		return long.TryParse(ZDatabase.ReadString(key), out ticks) ? new DateTime(ticks) : def;
	}

	static void writeTime(string key, DateTime t) {
		ZDatabase.Write(key, t.Ticks.ToString(CultureInfo.InvariantCulture));
	}

	public void ChangeName(string newName) {
		UserDisplayName = newName;
		ZDatabase.Write(KeyName, newName);
	}

	// Adds d, kept within 0..100, and restarts the stamina clock.
	public void FluctStamina(int d) {
		CurrentSta = Math.Max(0, Math.Min(100, CurrentSta + d));
		StartRecover = DateTime.Now;
		ZDatabase.Write(KeySta, CurrentSta);
		writeTime(KeyRecover, StartRecover);
	}

	public void consumStamina() {
		FluctStamina(-1);
	}

	// Points and score are the skater's running totals; EX = new points + new score / 1000 since the last call.
	public int AddEx(int points, float sumExScore) {
		int dp = points >= lastPoints ? points - lastPoints : points;
		float ds = sumExScore >= lastExScore ? sumExScore - lastExScore : sumExScore;
		lastPoints = points;
		lastExScore = sumExScore;
		int add = dp + (int)(ds / 1000f);
		if(add > 0) {
			CurrentEx += add;
		}
		return add;
	}

	public int GetTotalX() {
		return CurrentFreeX + CurrentChargedX;
	}

	// Pays amount X, from free X first when freeFirst (else charged X first), then calls ok; short, calls ng.
	public void PayX(int amount, bool freeFirst, Action ok, Action ng) {
		if(amount > GetTotalX()) {
			if(ng != null) {
				ng();
			}
			return;
		}
		int fromFree = freeFirst ? Math.Min(amount, Math.Max(0, freeX)) : amount - Math.Min(amount, Math.Max(0, chargedX));
		CurrentFreeX -= fromFree;
		CurrentChargedX -= amount - fromFree;
		if(ok != null) {
			ok();
		}
	}

	// Sum of the last ten places: 10 (ten wins) to 100.
	public int GetSumRank(List<int> history) {
		return history.Sum();
	}

	// Every 10 below a sum of 100 is one class up: 100..91 N, 90..81 G, ... 20..11 S, 10 KING.
	public string GetClass(List<int> history) {
		return classes[Math.Max(0, Math.Min(9, (100 - GetSumRank(history)) / 10))];
	}

	public int GetLastRank() {
		return CurrentRankHistory[CurrentRankHistory.Count - 1];
	}

	public void UpdRankHistory(int rank) {
		CurrentRankHistory.Add(rank);
		while(CurrentRankHistory.Count > 10) {
			CurrentRankHistory.RemoveAt(0);
		}
		ZDatabase.Write(KeyRanks, string.Join(",", CurrentRankHistory));
	}

	// t: the 17 wear values in WearKeys order.
	public void SetTextures(int[] t) {
		StrWear = string.Join(",", t);
		Textures = GetHashByStrWear(StrWear);
		ZDatabase.Write(KeyWear, StrWear);
	}

	// A wear CSV as the Hashtable of WearKeys to boxed ints.
	public Hashtable GetHashByStrWear(string wear) {
		List<int> v = readInts(wear);
		var h = new Hashtable();
		for(int i = 0; i < WearKeys.Length; i++) {
			h[WearKeys[i]] = v[i];
		}
		return h;
	}

	public bool IsWearDefault(string wear) {
		return wear == WearMan || wear == WearWoman;
	}

	public Sprite GetDefaultFace() {
		if(defaultFace == null) {
			defaultFace = Resources.Load<Sprite>("Texture/face_default");
		}
		return defaultFace;
	}

	// Buys a locked cloth item with X (free X first); short of X, nothing changes.
	public void GetItem(int category, int item) {
		if(ClothUnlocks[category, item] != 0) {
			return;
		}
		PayX(ClothPrices[category, item], true, () => {
			ClothUnlocks[category, item] = 1;
			var all = new List<int>();
			foreach(int u in ClothUnlocks) {
				all.Add(u);
			}
			ZDatabase.WriteEnc(KeyUnlocks, string.Join(",", all));
		}, null);
	}

	// answer 1 takes the offer (the eleven tricks just drawn into GachaResults), -1 declines it for good.
	public void AskRentalSuggest(int answer) {
		if(answer > 0) {
			PhaseRental = 1;
			RentalStartTime = GetUtcTime(false);
			rentalTricks = dbTrick.GachaResults.ToList();
			writeTime(KeyRentalStart, RentalStartTime);
			ZDatabase.Write(KeyRentalTricks, string.Join(",", rentalTricks));
		} else {
			PhaseRental = -1;
		}
		ZDatabase.Write(KeyPhaseRental, PhaseRental);
	}

	// Keeps the rented tricks (the caller has paid X100 with PayX).
	public void EndRentalFix() {
		PhaseRental = 2;
		rentalTricks.Clear();
		ZDatabase.Write(KeyPhaseRental, PhaseRental);
		ZDatabase.RemoveField(KeyRentalTricks);
	}

	// Gives the rented tricks back; ng when nothing is rented.
	public void EndRental(Action ok, Action ng) {
		if(PhaseRental != 1) {
			if(ng != null) {
				ng();
			}
			return;
		}
		foreach(int id in rentalTricks) {
			dbTrick.RemoveTrick(id);
		}
		EndRentalFix();
		if(ok != null) {
			ok();
		}
	}

	public void AskReviewReqest() {
		NumAsk++;
		ZDatabase.Write(KeyNumAsk, NumAsk);
	}

	// Device UTC; server adds the server's lead GapDeviceTime (ms).
	public DateTime GetUtcTime(bool server) {
		return server ? DateTime.UtcNow.AddMilliseconds(GapDeviceTime) : DateTime.UtcNow;
	}

	// The skaters in the park; ones whose objects are gone (a scene load) drop out.
	public List<Skater> Skaters {
		get {
			skaters.RemoveAll(s => s == null);
			return skaters;
		}
	}

	public Skater GetSkater(GameObject go) {
		return Skaters.FirstOrDefault(s => s.gameObject == go);
	}

	public void RemoveBots() {
		foreach(Skater s in Skaters.Where(s => s.IsAi).ToList()) {
			skaters.Remove(s);
			UnityEngine.Object.Destroy(s.gameObject);
		}
	}

	// The bot with this user name; "" (or an unknown name) picks one not already in the park.
	public BotInfo GetBot(string userName) {
		BotInfo bot = bots.FirstOrDefault(b => b.UserName == userName);
		if(bot != null) {
			return bot;
		}
		var free = bots.Where(b => !Skaters.Any(s => s.UserName == b.UserName)).ToList();
		if(free.Count == 0) {
			free = bots.ToList();
		}
		return free[UnityEngine.Random.Range(0, free.Count)];
	}

	// A random point on the park floor (the ground, not a piece), 1 above it.
	public Vector3 GetRandomPosition() {
		while(true) {
			Vector3 p = new Vector3(UnityEngine.Random.Range(-80f, 80f), 50f, UnityEngine.Random.Range(-80f, 80f));
			RaycastHit hit;
			if(Physics.Raycast(p, Vector3.down, out hit, 100f) && hit.transform.tag == "Ground") {
				return hit.point + Vector3.up;
			}
		}
	}

	public void SetWarps(List<Vector3> warps) {
		WarpPositions = new List<Vector3>(warps);
	}

	// Pays cost coins for one more piece idPrefab (the caller then adds it with dbJib.BuyJib).
	public void UnlockJibSave(int idPrefab, int cost, Action ok, Action ng) {
		if(cost > CurrentCoin) {
			if(ng != null) {
				ng();
			}
			return;
		}
		CurrentCoin -= cost;
		if(ok != null) {
			ok();
		}
	}

	public string GetParkJsonPath() {
		return Path.Combine(Application.persistentDataPath, "park.json");
	}

	// Counts the editor actions saved into the park.
	public void SetParkMove(int actionCount) {
		ParkMoves += actionCount;
		ZDatabase.Write(KeyParkMove, ParkMoves);
	}

	// A park may be released once an hour.
	public bool IsParkReleaseDate() {
		return GetUtcTime(true) >= ParkReleaseTime.AddHours(1);
	}

	// Closed until released (releasing went with the server).
	public bool IsParkClose() {
		return ParkReleaseTime == DateTime.MinValue;
	}

	public bool IsTimeUpdateParkList() {
		return GetUtcTime(true) >= ParkListTime.AddMinutes(10);
	}
}
