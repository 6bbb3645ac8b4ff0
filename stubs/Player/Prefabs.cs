// Stands in for the project's prefab assets (Resources/Prefab/..., the jib pieces): built from placeholders, blank art.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Grind = SkaterGrind.GrindType;

static class Prefabs
{
	// JibList's arrays: materials (0-14 bank and edge, 15-27 rail, 28-31 container), pieces 0-69, sections 500-511.
	public static Material[] JibMats;
	public static GameObject[] JibObjects, JibSections;
	static AnimationClip[] clips;

	public static void Register()
	{
		if (JibMats != null) return;
		JibMats = new Material[32];
		for (int i = 0; i < 32; i++)
			JibMats[i] = Mat((i < 15 ? "concrete" : i < 28 ? "rail" : "container") + i.ToString("00"));

		clips = Clips();
		string[] tp = { "t0p0", "t0p1", "t1p0", "t1p1", "t2p0", "t2p1" };
		foreach (string t in tp) {
			Asset(Person("person_man_" + t, null, true), "Prefab/chara/person_man_" + t);
			Asset(Person("person_women_" + t, null, true), "Prefab/chara/person_women_" + t);
		}
		foreach (string n in new[] { "robot", "skeleton", "bear", "man_low", "woman_low" })
			Asset(Person("person_" + n, null, n.EndsWith("low")), "Prefab/chara/person_" + n);

		foreach (string s in new[] { "m", "w" }) {
			for (int i = 0; i < 10; i++)
				for (int t = 0; t < (i == 6 || i == 7 ? 5 : i == 8 ? 3 : 1); t++)
					Wear("head_" + s + i + (i >= 6 && i <= 8 ? "_tp" + t : ""), "hair", 2, null);
			Wear("tops_" + s + "0", "tops", 1, null);
			foreach (int i in new[] { 1, 7, 8, 9 })
				for (int t = 0; t < 5; t++) Wear("tops_" + s + i + "_tp" + t, "tops", i >= 7 ? 2 : 1, null);
			Wear("tops_" + s + "9_tp2s", "tops", 2, null);
			for (int i = 0; i < 4; i++) Wear("pants_" + s + i, "pants", 1, null);
		}

		Asset(Skater(), "Prefab/skater");
		Asset(TrickBar("TrickBar", null).gameObject, "Prefab/ui/TrickBar");
		Asset(VisitorBar(), "Prefab/ui/VisitorBar");
		var thm = Kit.Ui("thmPark", (Transform)null);
		thm.AddComponent<Image>();
		thm.AddComponent<Button>();
		Asset(thm, "Prefab/ui/thmPark");

		JibObjects = new GameObject[70];
		for (int id = 0; id < 70; id++) {
			var go = Kit.Obj(id.ToString("000"), null);
			go.tag = "Jib";
			Piece(go, id, true);
			JibObjects[id] = Asset(go, null);
		}
		JibSections = new GameObject[12];
		for (int i = 0; i < 12; i++) JibSections[i] = Asset(Section(500 + i), null);
	}

	static GameObject Asset(GameObject root, string path)
	{
		var p = Engine.MakePrefab(root);
		if (path != null) Engine.RegisterResource(path, p);
		return p;
	}

	static Material Mat(string name)
	{
		return new Material { name = name };
	}

	static T Ren<T>(GameObject go, params Material[] m) where T : Renderer
	{
		var r = go.AddComponent<T>();
		r.sharedMaterials = m;
		return r;
	}

	// ---- skaters ----

	// Every clip the skater's states play; the evented ones call EventReceiver (push kick, ends of landings, fall and coffin).
	static AnimationClip[] Clips()
	{
		var list = new List<AnimationClip>();
		Action<string, float, string, float> add = (name, len, ev, at) => {
			var c = new AnimationClip { name = name, length = len };
			if (ev != null) c.AddEvent(new AnimationEvent { functionName = ev, time = at });
			list.Add(c);
		};
		// The push loops while the stick is held: clips do not loop here, so one long clip kicks every 0.8 s.
		var push = new AnimationClip { name = "Push", length = 8f };
		for (int i = 0; i < 10; i++) push.AddEvent(new AnimationEvent { functionName = "PushKick", time = 0.32f + i * 0.8f });
		list.Add(push);
		foreach (string n in new[] { "IdleHigh", "IdleMiddle", "IdleLow", "TurnRight", "TurnLowRight", "TurnLeft", "TurnLowLeft",
			"Air", "RunWait", "RunJump", "Coffin", "Ollie", "Grind", "Pose", "PoseTired" })
			add(n, 1f, null, 0f);
		foreach (string n in new[] { "BrakeTail", "BrakeSlide", "Crouch", "CrouchNollie", "RunStart", "RunTurnRight", "RunTurnLeft", "RunEnd" })
			add(n, 0.5f, null, 0f);
		add("Running", 0.7f, null, 0f);
		add("Running2", 0.7f, null, 0f);
		add("Rand", 0.6f, "RandingEnd", 0.58f);
		add("RandShort", 0.3f, "RandingEnd", 0.28f);
		add("RunRand", 0.5f, "RunRandingEnd", 0.48f);
		add("FallOver", 1.5f, "FallOverEnd", 1.48f);
		add("CoffinReturn", 0.5f, "CoffinEnd", 0.48f);
		return list.ToArray();
	}

	// A person model: SkaterState, EventReceiver and the clips on the root; body (two materials for people), Shoes, skateboard.
	static GameObject Person(string name, Transform parent, bool human)
	{
		var root = Kit.Obj(name, parent);
		root.AddComponent<SkaterState>();
		root.AddComponent<EventReceiver>();
		var anim = root.AddComponent<SimpleAnimation>();
		foreach (var c in clips) anim.AddClip(c, c.name);
		Ren<SkinnedMeshRenderer>(Kit.Obj("body", root.transform), human ? new[] { Mat("body"), Mat("face") } : new[] { Mat("body") });
		Ren<SkinnedMeshRenderer>(Kit.Obj("Shoes", root.transform), Mat("shoes"));
		Ren<SkinnedMeshRenderer>(Kit.Obj("skateboard", root.transform), Mat("deck"));
		return root;
	}

	// A wear part: a root named after the prefab with the part's renderer child; a prefab when parent is null.
	static SkinnedMeshRenderer Wear(string name, string part, int mats, Transform parent)
	{
		var root = Kit.Obj(name, parent);
		var m = new Material[mats];
		for (int i = 0; i < mats; i++) m[i] = Mat(part + i);
		var r = Ren<SkinnedMeshRenderer>(Kit.Obj(part, root.transform), m);
		if (parent == null) Asset(root, "Prefab/chara/" + name);
		return r;
	}

	// The model side of a skater (the game's one and the visitor pop-up's): the starting person, the man's and woman's
	// avatars, the default wear (head_m2, tops_m1_tp0, pants_m2) and the thin shoes, wired into its SkaterEdit.
	public static SkaterEdit Rig(GameObject root, bool ui)
	{
		var se = root.AddComponent<SkaterEdit>();
		var person = Person("person_man_t0p0", root.transform, true);
		for (int s = 0; s < 2; s++) {
			var av = Kit.Obj(s == 0 ? "attachAvaterMan" : "attachAvaterWomen", root.transform).AddComponent<Avater>();
			Kit.Set(av, "numThisPerson", s);
			Kit.Set(av, "skaterTr", root.transform);
			Kit.Set(av, "skedi", se);
			if (s == 0) se.avater = av;
			else { av.numCurrentTexHeads = 4; av.numCurrentTexPants = 1; }	// the woman starts in head 4, tops 1, pants 1
		}
		Kit.Set(se, "goPerson", person);
		Kit.Set(se, "defHeads", Wear("head_m2", "hair", 2, root.transform));
		Kit.Set(se, "defTops", Wear("tops_m1_tp0", "tops", 1, root.transform));
		Kit.Set(se, "defPants", Wear("pants_m2", "pants", 1, root.transform));
		var shoes = person.transform.Find("Shoes");
		Kit.Set(se, "defShoes", shoes.GetComponent<SkinnedMeshRenderer>());
		Kit.Set(se, "goShoes", shoes.gameObject);
		Kit.Set(se, "defDecks", person.transform.Find("skateboard").GetComponent<SkinnedMeshRenderer>());
		Kit.Set(se, "ShoesThin", Ren<SkinnedMeshRenderer>(Kit.Obj("shoesThin", root.transform), Mat("shoes")));
		Kit.Set(se, "IsUI", ui);
		return se;
	}

	// The skater: a 60 kg body on a sphere at its feet, balance spheres, the penetrate guard, nose and tail, name and rank
	// text meshes, gacha effects and grind sparks. Its colliders are on Ignore Raycast, so its own rays pass them. Only
	// what the prefab's inspector holds is set; the rest the skater finds itself at run time.
	static GameObject Skater()
	{
		var root = Kit.Obj("skater", null);
		root.tag = "Skater";
		root.AddComponent<Rigidbody>().mass = 60f;
		Ball(root, 0.3f, 0.3f, false);
		var sk = root.AddComponent<Skater>();
		var grind = root.AddComponent<SkaterGrind>();
		root.AddComponent<SkaterScore>();
		root.AddComponent<SkaterRun>();
		Rig(root, false).skater = sk;
		root.AddComponent<SkaterAI>();
		Ball(Kit.Obj("CenterOfBalance", root.transform, new Vector3(0, 0.9f, 0)), 0f, 0.25f, true);
		var under = Ball(Kit.Obj("UnderOfBalance", root.transform, new Vector3(0, 0.25f, 0)), 0f, 0.35f, true).gameObject.AddComponent<UnderCol>();
		Kit.Set(under, "skater", sk);
		var guard = Kit.Obj("penetrateGuard", root.transform, new Vector3(0, 1.1f, 0));
		var cap = guard.AddComponent<CapsuleCollider>();
		cap.radius = 0.25f;
		cap.height = 0.9f;
		cap.isTrigger = true;
		Kit.Set(guard.AddComponent<PenetrateGuard>(), "skater", sk);
		foreach (var (n, z) in new[] { ("colNose", 0.45f), ("colTail", -0.45f) }) {
			var c = Kit.Obj(n, root.transform, new Vector3(0, 0.15f, z));
			Kit.Box(c, Vector3.zero, Vector3.one * 0.25f, true);
			c.AddComponent<NoseTailCol>();
		}
		sk.txmName = Kit.Obj("txmName", root.transform, new Vector3(0, 2.2f, 0)).AddComponent<TextMesh>();
		sk.txmRank = Kit.Obj("txmRank", root.transform, new Vector3(0, 2.6f, 0)).AddComponent<TextMesh>();
		var eff = Kit.Obj("effectsGacha", root.transform);
		eff.SetActive(false);
		sk.effectsGacha = new ParticleSystem[3];
		var sparks = new ParticleSystem[3];
		for (int i = 0; i < 3; i++) {
			sk.effectsGacha[i] = Kit.Obj("effect" + i, eff.transform).AddComponent<ParticleSystem>();
			sparks[i] = Kit.Obj("spark" + i, root.transform).AddComponent<ParticleSystem>();
		}
		Kit.Set(grind, "sparks", sparks);
		foreach (var c in root.GetComponentsInChildren<Collider>(true)) c.gameObject.layer = 2;
		return root;
	}

	static SphereCollider Ball(GameObject go, float y, float r, bool trigger)
	{
		var c = go.AddComponent<SphereCollider>();
		c.center = new Vector3(0, y, 0);
		c.radius = r;
		c.isTrigger = trigger;
		return c;
	}

	// ---- UI bars ----

	// A trick row (the edit trick lists and the gacha results): type, stars, name, score bonus and score, tap to switch.
	public static UITrickBar TrickBar(string name, Transform parent, float y = 0)
	{
		var root = Kit.Ui(name, parent, 0, y);
		root.AddComponent<Image>();
		root.AddComponent<Button>();
		Kit.Ui("goTutaOn", root);
		Kit.Ui("goTutaOff", root, 0, 0, false);
		foreach (string t in new[] { "txIconType", "txStar", "txTrickName", "txScoreAdd", "txScore" }) Kit.Text(t, root);
		var bar = root.AddComponent<UITrickBar>();
		Kit.Set(bar, "colorAdd", new Color(0.4f, 1f, 0.4f, 1f));
		Kit.Set(bar, "colorMinus", new Color(1f, 0.4f, 0.4f, 1f));
		Binder.BindTree(root);
		return bar;
	}

	static GameObject VisitorBar()
	{
		var root = Kit.Ui("VisitorBar", (Transform)null);
		root.AddComponent<Image>();
		root.AddComponent<Button>();
		Kit.Image("imgFace", root);
		foreach (string t in new[] { "txName", "txTime", "txEx" }) Kit.Text(t, root);
		root.AddComponent<UIVisitorBar>();
		Binder.BindTree(root);
		return root;
	}

	// ---- jib pieces ----

	// One piece below 500 built on go (a prefab root tagged Jib, or a section's child tagged JibChild): a renderer with
	// JibList's materials and colliders. Boxes carry their collider; ramps a slope child; rails are "col" children.
	static void Piece(GameObject go, int id, bool touch)
	{
		if (id == 59) { Warp(go); return; }
		if (id >= 20 && id <= 24) {			// handrails, two rails side by side
			Ren<MeshRenderer>(go, JibMats[16]);
			float h = new[] { 1f, 0.8f, 0.6f, 1.2f, 0.9f }[id - 20];
			Rail(go, "col", new Vector3(-0.5f, h, 0), 0, 4f, Grind.RAIL, true);
			Rail(go, "col (1)", new Vector3(0.5f, h, 0), 0, 4f, Grind.RAIL, true);
			if (touch) Touch(go, new Vector3(1.6f, h + 0.3f, 4.2f));
		}
		else if (id >= 35 && id <= 39) {	// flat bars
			Ren<MeshRenderer>(go, JibMats[17]);
			Rail(go, "col", new Vector3(0, 0.3f + (id - 35) * 0.1f, 0), 0, 4f, Grind.RAIL, true);
			if (touch) Touch(go, new Vector3(0.6f, 1f, 4.2f));
		}
		else if (id >= 25 && id <= 29) {	// ledges with an edge
			Block(go, 1f, 0.4f + (id - 25) * 0.1f, 4f, 5, 1);
			Rail(go, "col", new Vector3(0.5f, 0.4f + (id - 25) * 0.1f, 0), 0, 4f, Grind.EDGE, false);
		}
		else if (id == 40) {				// funbox with a rail on top
			Block(go, 4f, 1f, 8f, 1, 3);
			Rail(go, "col", new Vector3(0, 1.3f, 0), 0, 8f, Grind.RAIL, true);
		}
		else if ((id >= 5 && id <= 19 && id != 15 && id != 16) || (id >= 30 && id <= 34) || id == 42 || id == 43 || id == 56 || id == 57) {
			// banks and quarters: the generator puts their top edge this far (local z) from their origin, at the box's side
			float top = id == 8 || id == 9 ? 2.5f : id == 10 ? 1.5f : id == 17 || id == 32 ? 4f : 2f;
			float run = id == 8 || id == 17 ? 4f : id == 32 ? 5.4f : id >= 12 && id <= 14 ? 1.5f : 8f / 3f;
			bool pipe = (id >= 8 && id <= 14 && id != 11) || id == 42 || id == 43;
			Ramp(go, 4f, id >= 42 ? 2f : 1f, run, top, pipe, touch);
		}
		else if (id >= 60 && id <= 62) {	// glowing cubes
			Block(go, 1f, 1f, 1f, 30, 30);
			go.layer = LayerMask.NameToLayer("Glow");
		}
		else {
			// boxes 0-4 (2 is the generator's 12 x 12 base), then plain blocks in three sizes
			var b = id <= 4 ? new[] { new Vector3(2, 0.5f, 2), new Vector3(4, 1, 4), new Vector3(12, 1, 12), new Vector3(8, 0.5f, 2),
				new Vector3(4, 0.5f, 4) }[id] : new[] { new Vector3(2, 1, 2), new Vector3(4, 0.5f, 4), new Vector3(3, 1.5f, 3) }[id % 3];
			Block(go, b.x, b.y, b.z, id >= 63 ? 28 + id % 4 : 1, 3);
			if (id <= 3) {					// boxes: edges all round
				Rail(go, "col", new Vector3(b.x / 2, b.y, 0), 0, b.z, Grind.EDGE, false);
				Rail(go, "col (1)", new Vector3(-b.x / 2, b.y, 0), 0, b.z, Grind.EDGE, false);
				Rail(go, "col (2)", new Vector3(0, b.y, b.z / 2), 90, b.x, Grind.EDGE, false);
				Rail(go, "col (3)", new Vector3(0, b.y, -b.z / 2), 90, b.x, Grind.EDGE, false);
			}
		}
	}

	static void Block(GameObject go, float w, float h, float d, int mat, int edge)
	{
		Ren<MeshRenderer>(go, JibMats[mat], JibMats[edge]);
		Kit.Box(go, new Vector3(0, h / 2, 0), new Vector3(w, h, d));
	}

	// A ramp rising toward +z: from height 0 at z = top - run to height h at z = top; quarters have a pipe coping on top
	// and end steep, as a quarter's transition does: a 30° bend, then the last 60 % of the height at 60°.
	static void Ramp(GameObject go, float w, float h, float run, float top, bool pipe, bool touch)
	{
		Ren<MeshRenderer>(go, JibMats[2], JibMats[4]);
		var pts = pipe ? new[] { new Vector2(top - run, 0), new Vector2(top - 0.78f * h, 0.15f * h), new Vector2(top - 0.35f * h, 0.4f * h), new Vector2(top, h) }
			: new[] { new Vector2(top - run, 0), new Vector2(top, h) };
		for (int i = 1; i < pts.Length; i++) {			// a slope box under each part, its top face from (z, height) a to b
			Vector2 a = pts[i - 1], b = pts[i];
			float ang = Mathf.Atan2(b.y - a.y, b.x - a.x), t = 0.5f;
			var n = new Vector3(0, Mathf.Cos(ang), -Mathf.Sin(ang));
			var slope = Kit.Obj(i == 1 ? "slope_a" : "slope_a" + i, go.transform, new Vector3(0, (a.y + b.y) / 2, (a.x + b.x) / 2) - n * (t / 2));
			slope.tag = "JibChild";
			slope.transform.localRotation = Quaternion.Euler(-ang * Mathf.Rad2Deg, 0, 0);
			Kit.Box(slope, Vector3.zero, new Vector3(w, t, (b - a).magnitude));
		}
		var back = Kit.Obj("slope_b", go.transform);		// the upright back under the top
		back.tag = "JibChild";
		Kit.Box(back, new Vector3(0, h / 2, top + 0.1f), new Vector3(w, h, 0.2f));
		if (pipe) Rail(go, "col", new Vector3(0, h, top), 90, w, Grind.PIPE, false);
		if (touch) Touch(go, new Vector3(w, h, run), new Vector3(0, h / 2, top - run / 2));
	}

	// A rail: a trigger along its forward axis (length in localScale.z, as the bots read it) with RailCol, and a solid
	// bar under the line when it stands free.
	static void Rail(GameObject go, string name, Vector3 pos, float yaw, float len, Grind type, bool solid)
	{
		var c = Kit.Obj(name, go.transform, pos);
		c.tag = "GrindCollider";
		c.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		c.transform.localScale = new Vector3(1, 1, len);
		// a pipe's trigger hugs the coping: reaching out over the transition, it would be what IsGrind's forward-down ray meets
		float s = type == Grind.PIPE ? 0.2f : 0.6f;
		Kit.Box(c, new Vector3(0, type == Grind.PIPE ? 0 : 0.1f, 0), new Vector3(s, s, 1), true);
		if (solid) Kit.Box(c, new Vector3(0, -0.05f, 0), new Vector3(0.1f, 0.1f, 1));
		c.AddComponent<RailCol>().grindType = type;
	}

	// The editor's tap target on pieces without a root collider (shown only while designing).
	static void Touch(GameObject go, Vector3 size, Vector3 center = default(Vector3))
	{
		var t = Kit.Obj("touchCol", go.transform);
		t.tag = "JibRail";
		Kit.Box(t, center == default(Vector3) ? new Vector3(0, size.y / 2, 0) : center, size, true);
		t.SetActive(false);
	}

	// The warp pad (59): a flat root collider for the editor's taps and a WarpCol trigger child.
	static void Warp(GameObject go)
	{
		Ren<MeshRenderer>(go, JibMats[29]);
		Kit.Box(go, new Vector3(0, 0.05f, 0), new Vector3(3, 0.1f, 3), true);
		go.layer = LayerMask.NameToLayer("Glow");
		var w = Kit.Obj("warp", go.transform);
		Kit.Box(w, new Vector3(0, 1, 0), new Vector3(2.5f, 2, 2.5f), true);
		w.AddComponent<WarpCol>();
	}

	// Sections (500-511): a root tagged Jib whose collider the editor taps, holding pieces tagged JibChild named "NNN_PPP".
	static GameObject Section(int id)
	{
		var root = Kit.Obj(id.ToString(), null);
		root.tag = "Jib";
		Kit.Box(root, new Vector3(0, 1, 0), new Vector3(12, 2, 12), true);
		float[][] r = {
			new float[] { 2, 0, 0, 0, 5, 0, -4.5f, 0, 5, 0, 4.5f, 180 },
			new float[] { 15, 0, 0, 0, 24, 4, 0, 0 },
			new float[] { 29, -2, 0, 0, 38, 2, 0, 0 },
			new float[] { 25, -3, 0, 0, 26, 0, 0, 0, 27, 3, 0, 0 },
			new float[] { 20, -2, 0, 0, 21, 2, 0, 0 },
			new float[] { 1, 0, 0, 0, 5, 0, -4, 0, 22, 3, -3, 0 },
			new float[] { 35, -3, 0, 0, 36, 0, 0, 0, 37, 3, 0, 0 },
			new float[] { 12, 0, -4, 180, 13, 0, 4, 0 },
			new float[] { 1, 0, 0, 0, 5, 0, -4, 0, 5, 0, 4, 180, 5, -4, 0, 90, 5, 4, 0, 270 },
			new float[] { 40, 0, 0, 0, 28, 4, 0, 0 },
			new float[] { 30, -3, 0, 0, 31, 3, 0, 180 },
			new float[] { 14, 0, -4, 180, 14, 0, 4, 0, 14, -4, 0, 270, 14, 4, 0, 90 },
		};
		float[] p = r[id - 500];
		for (int i = 0; i < p.Length; i += 4) {
			var c = Kit.Obj((i / 4).ToString("000") + "_" + ((int)p[i]).ToString("000"), root.transform, new Vector3(p[i + 1], 0, p[i + 2]));
			c.tag = "JibChild";
			c.transform.localRotation = Quaternion.Euler(0, p[i + 3], 0);
			if (p[i] == 2) c.transform.localScale = new Vector3(0.5f, 1, 0.5f);
			Piece(c, (int)p[i], false);
		}
		return root;
	}
}
