// The trick table, the tricks the player owns (kept with ZDatabase) and the queues the skaters draw from.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrickDB {
	const TrickInfo.TrickType F = TrickInfo.TrickType.FLIP, G = TrickInfo.TrickType.GRAB,
		O = TrickInfo.TrickType.ONEFOOT, N = TrickInfo.TrickType.NOLLIE, R = TrickInfo.TrickType.GRIND;
	const string KeyTricks = "dbTricks";
	// With fewer active air tricks than this, each missing one takes 10 % off every active air trick.
	const int ActiveAirFree = 6;
	// Limited tricks start here; the gacha draws only from the ids before it.
	public const int IdLimited = 123;

	// Rows: id, star, type, score, name (the name is also the animation state). The non-grind tricks
	// before 123 go from star 5 down to 1, the grinds follow them, and 123 and up are the limited ones.
	public TrickInfo[] TrickInfoes = {
		T(0, 5, F, 1000, "Triple Kickflip"),
		T(1, 5, F, 980, "540 Flip"),
		T(2, 5, F, 960, "Nightmare Flip"),
		T(3, 5, F, 940, "Laser Flip"),
		T(4, 5, N, 920, "Tre Flip"),
		T(5, 5, F, 900, "360 Hardflip"),
		T(6, 5, O, 880, "Christ Air"),
		T(7, 5, G, 860, "Kickflip Indy"),
		T(8, 4, F, 700, "Double Kickflip"),
		T(9, 4, F, 690, "Double Heelflip"),
		T(10, 4, F, 680, "Tre Flip"),
		T(11, 4, F, 670, "Hardflip"),
		T(12, 4, F, 660, "Inward Heelflip"),
		T(13, 4, F, 650, "Bigspin Flip"),
		T(14, 4, F, 640, "Ghetto Bird"),
		T(15, 4, F, 630, "Hospital Flip"),
		T(16, 4, F, 620, "Dolphin Flip"),
		T(17, 4, N, 610, "Hardflip"),
		T(18, 4, N, 600, "Varial Heelflip"),
		T(19, 4, G, 590, "Rocket Air"),
		T(20, 4, G, 580, "Japan Air"),
		T(21, 4, O, 570, "Judo Air"),
		T(22, 4, O, 560, "Benihana"),
		T(23, 4, G, 550, "Heelflip Indy"),
		T(24, 3, F, 450, "Varial Flip"),
		T(25, 3, F, 445, "Varial Heelflip"),
		T(26, 3, F, 440, "Frontside Flip"),
		T(27, 3, F, 435, "Backside Flip"),
		T(28, 3, F, 430, "Frontside Heelflip"),
		T(29, 3, F, 425, "Backside Heelflip"),
		T(30, 3, F, 420, "Bigspin"),
		T(31, 3, F, 415, "360 Shove-it"),
		T(32, 3, F, 410, "Impossible"),
		T(33, 3, F, 405, "Casper Flip"),
		T(34, 3, F, 400, "Late Flip"),
		T(35, 3, F, 395, "Sex Change"),
		T(36, 3, N, 390, "Kickflip"),
		T(37, 3, N, 385, "Heelflip"),
		T(38, 3, N, 380, "Varial Flip"),
		T(39, 3, N, 375, "360 Shove-it"),
		T(40, 3, G, 370, "Stalefish"),
		T(41, 3, G, 365, "Method Air"),
		T(42, 3, O, 360, "Madonna"),
		T(43, 3, G, 355, "Crail Grab"),
		T(44, 3, G, 350, "Lien Air"),
		T(45, 3, G, 345, "Roastbeef"),
		T(46, 3, O, 340, "Airwalk"),
		T(47, 3, F, 335, "Frontside 360"),
		T(48, 3, F, 330, "Backside 360"),
		T(49, 3, O, 325, "Sal Flip"),
		T(50, 2, F, 250, "Kickflip"),
		T(51, 2, F, 247, "Heelflip"),
		T(52, 2, F, 244, "Pop Shove-it"),
		T(53, 2, F, 241, "Frontside Shove-it"),
		T(54, 2, F, 238, "Frontside 180"),
		T(55, 2, F, 235, "Backside 180"),
		T(56, 2, F, 232, "Half Cab"),
		T(57, 2, F, 229, "Full Cab"),
		T(58, 2, F, 226, "Pressure Flip"),
		T(59, 2, F, 223, "Fingerflip"),
		T(60, 2, F, 220, "Forward Flip"),
		T(61, 2, N, 217, "Pop Shove-it"),
		T(62, 2, N, 214, "Frontside Shove-it"),
		T(63, 2, N, 211, "Frontside 180"),
		T(64, 2, N, 208, "Backside 180"),
		T(65, 2, G, 205, "Indy"),
		T(66, 2, G, 202, "Melon"),
		T(67, 2, G, 199, "Mute"),
		T(68, 2, G, 196, "Nosegrab"),
		T(69, 2, G, 193, "Tailgrab"),
		T(70, 2, G, 190, "Stiffy"),
		T(71, 2, G, 187, "Seatbelt"),
		T(72, 2, G, 184, "Tuck Knee"),
		T(73, 2, O, 181, "One Foot Ollie"),
		T(74, 2, O, 178, "Boneless"),
		T(75, 2, O, 175, "Fastplant"),
		T(76, 2, O, 172, "No Comply"),
		T(77, 2, O, 169, "Beanplant"),
		T(78, 2, O, 166, "Pogo"),
		T(79, 2, O, 163, "Wallie"),
		T(80, 1, F, 120, "Ollie"),
		T(81, 1, N, 118, "Ollie"),
		T(82, 1, F, 116, "Fakie Ollie"),
		T(83, 1, F, 114, "Shove-it"),
		T(84, 1, N, 112, "Shove-it"),
		T(85, 1, F, 110, "Frontside Ollie"),
		T(86, 1, F, 108, "Backside Ollie"),
		T(87, 1, O, 106, "Ollie North"),
		T(88, 1, O, 104, "Ollie South"),
		T(89, 1, F, 102, "Switch Ollie"),
		T(90, 1, O, 100, "Hippie Jump"),
		T(91, 1, F, 98, "Body Varial"),
		T(92, 1, N, 96, "Body Varial"),
		T(93, 1, G, 94, "Nose Bone"),
		T(94, 1, G, 92, "Tail Bone"),
		T(95, 1, G, 90, "Slob Air"),
		T(96, 1, G, 88, "Frontside Grab"),
		T(97, 1, G, 86, "Backside Grab"),
		T(98, 1, F, 84, "Shifty"),
		T(99, 1, N, 82, "Shifty"),
		T(100, 1, F, 80, "Frontside Pop"),
		T(101, 1, F, 78, "Backside Pop"),
		T(102, 1, G, 76, "Crossbone"),
		T(103, 1, O, 74, "Kickback"),
		T(104, 1, O, 72, "Footplant"),
		T(105, 1, O, 70, "Step Off"),
		T(106, 1, F, 68, "Pivot Ollie"),
		T(107, 1, F, 66, "Mini Ollie"),
		T(108, 1, F, 64, "Hop"),
		T(109, 1, N, 62, "Hop"),
		T(110, 1, R, 120, "50-50"),
		T(111, 1, R, 120, "5-0 Grind"),
		T(112, 1, R, 130, "Noseslide"),
		T(113, 2, R, 180, "Tailslide"),
		T(114, 1, R, 110, "Boardslide"),
		T(115, 2, R, 160, "Nosegrind"),
		T(116, 2, R, 200, "Crooked Grind"),
		T(117, 3, R, 260, "Smith Grind"),
		T(118, 3, R, 260, "Feeble Grind"),
		T(119, 2, R, 170, "Lipslide"),
		T(120, 3, R, 300, "Bluntslide"),
		T(121, 3, R, 320, "Nose Bluntslide"),
		T(122, 3, R, 350, "Darkslide"),
		T(123, 5, F, 1130, "Dragon Flip"),
		T(124, 5, F, 1140, "Sunset Flip"),
		T(125, 4, F, 760, "Snow Flip"),
		T(126, 4, G, 770, "Blossom Air"),
		T(127, 5, F, 1120, "Firework Flip"),
		T(128, 4, G, 790, "Pumpkin Grab"),
		T(129, 3, F, 520, "Lantern Flip"),
		T(130, 4, F, 760, "Winter Twist"),
		T(131, 3, G, 490, "Reindeer Air"),
		T(132, 5, F, 1120, "Star Flip"),
		T(133, 4, O, 790, "Moonwalk Air"),
		T(134, 4, N, 800, "Rainbow Flip"),
		T(135, 3, G, 480, "Comet Grab"),
		T(136, 5, F, 1110, "Thunder Flip"),
		T(137, 3, F, 500, "Summer Varial"),
		T(138, 3, O, 510, "Beach Air"),
		T(139, 5, F, 1140, "New Year Flip"),
		T(140, 4, G, 760, "Festival Grab"),
		T(141, 4, F, 770, "Typhoon Spin"),
		T(142, 4, N, 780, "Sakura Flip"),
		T(143, 3, F, 510, "Autumn Heelflip"),
		T(144, 3, G, 520, "Winter Indy"),
		T(145, 3, F, 480, "Spring Shove-it"),
		T(146, 5, F, 1110, "Golden Kickflip"),
		T(147, 5, N, 1120, "Golden Heelflip"),
	};
	// Grind ids by contact: 0 straight, 1 nose only, 2 tail only, 3 sideways.
	static readonly int[][] grindsByContact = {
		new[] { 110, 111, 115, 116, 117, 118 },
		new[] { 112, 121 },
		new[] { 113, 120 },
		new[] { 114, 119, 122 },
	};
	// Owned at the start: Ollie, Nollie, Shove-it, Kickflip, Heelflip, Pop Shove-it and a grind a contact.
	static readonly int[] startTricks = { 80, 81, 83, 50, 51, 52, 110, 112, 113, 114 };
	readonly TrickInfo coffinGrind = new TrickInfo(998, 1, TrickInfo.TrickType.OTHER, 150, "Coffin Grind", "Coffin");
	readonly TrickInfo coffinAir = new TrickInfo(999, 1, TrickInfo.TrickType.OTHER, 200, "Coffin Air", "Coffin");

	// Per id: 0 not owned, otherwise the number of copies, negative while inactive.
	public int[] Tricks;
	public List<TrickInfo> queueTrickA = new List<TrickInfo>();
	public int[] GachaResults = new int[11];
	int posA;
	int[] posG = new int[4];

	static TrickInfo T(int id, int star, TrickInfo.TrickType type, int score, string name) {
		return new TrickInfo(id, star, type, score, name, name);
	}

	public TrickDB() {
		Tricks = new int[TrickInfoes.Length];
		string saved = ZDatabase.ReadEncString(KeyTricks);
		if(saved == string.Empty) {
			foreach(int id in startTricks) {
				Tricks[id] = 1;
			}
		} else {
			string[] parts = saved.Split(',');
			for(int i = 0; i < Tricks.Length && i < parts.Length; i++) {
				int.TryParse(parts[i], out Tricks[i]);
			}
		}
		SetQueueTrick();
	}

	public TrickInfo GetTrickInfo(int id) {
		if(id >= 0 && id < TrickInfoes.Length) {
			return TrickInfoes[id];
		}
		if(id == 998) {
			return coffinGrind;
		}
		return id == 999 ? coffinAir : null;
	}

	bool isAir(int id) {
		var t = TrickInfoes[id].Type;
		return t != TrickInfo.TrickType.GRIND && t != TrickInfo.TrickType.OTHER;
	}

	int countActiveAir() {
		int n = 0;
		for(int i = 0; i < Tricks.Length; i++) {
			if(Tricks[i] > 0 && isAir(i)) {
				n++;
			}
		}
		return n;
	}

	// Keeps one active air trick: the first owned one. Giving back a rental takes away a rented
	// trick that may have been left as the only active one.
	void ensureActiveAir() {
		if(countActiveAir() > 0) {
			return;
		}
		for(int i = 0; i < Tricks.Length; i++) {
			if(Tricks[i] != 0 && isAir(i)) {
				Tricks[i] = Math.Abs(Tricks[i]);
				return;
			}
		}
	}

	void save() {
		ZDatabase.WriteEnc(KeyTricks, string.Join(",", Tricks));
	}

	// The air queue: the active air tricks in table order; the place in it is kept.
	public void SetQueueTrick() {
		var q = new List<TrickInfo>();
		for(int i = 0; i < Tricks.Length; i++) {
			if(Tricks[i] > 0 && isAir(i)) {
				q.Add(TrickInfoes[i]);
			}
		}
		queueTrickA = q;
		posA %= q.Count;
	}

	// The trick the next ollie does; advance takes it and moves the queue on.
	public TrickInfo GetTrickNextA(bool advance = false) {
		if(queueTrickA.Count == 0) {
			SetQueueTrick();
		}
		posA %= queueTrickA.Count;
		TrickInfo t = queueTrickA[posA];
		if(advance) {
			posA = (posA + 1) % queueTrickA.Count;
		}
		return t;
	}

	// Shown as "next" after a landing: the one the following ollie will do, the queue already moved on.
	public TrickInfo GetTrickNextNext() {
		return GetTrickNextA();
	}

	// An active grind for the contact (in turn), else the contact's first grind.
	public TrickInfo GetTrickNextG(int contact) {
		var act = new List<int>();
		foreach(int id in grindsByContact[contact]) {
			if(Tricks[id] > 0) {
				act.Add(id);
			}
		}
		if(act.Count == 0) {
			return TrickInfoes[grindsByContact[contact][0]];
		}
		TrickInfo t = TrickInfoes[act[posG[contact] % act.Count]];
		posG[contact]++;
		return t;
	}

	// Score as the trick bars show it: +10 % a copy beyond the first, -10 % a step of GetMinusNum on active air tricks.
	public float GetScore(int id) {
		TrickInfo ti = GetTrickInfo(id);
		if(ti == null) {
			return 0f;
		}
		int steps = 0;
		if(id < Tricks.Length && Tricks[id] != 0) {
			steps = Math.Abs(Tricks[id]) - 1;
			if(Tricks[id] > 0 && isAir(id)) {
				steps -= GetMinusNum();
			}
		}
		return Mathf.RoundToInt(ti.Score * (1f + steps * 0.1f));
	}

	public int GetMinusNum() {
		return Math.Max(0, ActiveAirFree - countActiveAir());
	}

	public bool IsCanTrickDeactive(int id) {
		if(id < 0 || id >= Tricks.Length || Tricks[id] <= 0 || !isAir(id)) {
			return true;
		}
		return countActiveAir() > 1;
	}

	public void TrickActivate(int index, bool active) {
		if(Tricks[index] == 0 || (!active && !IsCanTrickDeactive(index))) {
			return;
		}
		Tricks[index] = active ? Math.Abs(Tricks[index]) : -Math.Abs(Tricks[index]);
	}

	// Keeps the active/inactive signs; requeue also rebuilds the air queue now.
	public void SaveInactives(bool requeue) {
		save();
		if(requeue) {
			SetQueueTrick();
		}
	}

	// The gacha list's odds in percent: star 5 0.33, star 4 0.55, others 0.85 (draws are weighted by them).
	public static float GachaOdds(int star) {
		return star == 5 ? 0.33f : star == 4 ? 0.55f : 0.85f;
	}

	// Draws n tricks from the gacha list (non-grind tricks before 123) and adds them, active when new.
	public void GetGachaResult(int n) {
		float total = 0f;
		for(int i = 0; i < IdLimited; i++) {
			if(isAir(i)) {
				total += GachaOdds(TrickInfoes[i].Star);
			}
		}
		GachaResults = new int[n];
		for(int k = 0; k < n; k++) {
			float r = UnityEngine.Random.value * total;
			int pick = 0;
			for(int i = 0; i < IdLimited; i++) {
				if(isAir(i)) {
					pick = i;
					r -= GachaOdds(TrickInfoes[i].Star);
					if(r < 0f) {
						break;
					}
				}
			}
			GachaResults[k] = pick;
			AddTrick(pick);
		}
		save();
	}

	public void AddTrick(int id) {
		Tricks[id] = Tricks[id] == 0 ? 1 : Tricks[id] + Math.Sign(Tricks[id]);
	}

	// Takes one copy away (a returned rental) and saves.
	public void RemoveTrick(int id) {
		Tricks[id] -= Math.Sign(Tricks[id]);
		ensureActiveAir();
		save();
	}

	// "id,id,..." (bots, visitors) to tricks; unknown ids are skipped.
	public List<TrickInfo> GetTrickQueueByStr(string tricks) {
		var list = new List<TrickInfo>();
		foreach(string s in (tricks ?? string.Empty).Split(',')) {
			int id;
			if(int.TryParse(s.Trim(), out id) && GetTrickInfo(id) != null) {
				list.Add(GetTrickInfo(id));
			}
		}
		return list;
	}
}
