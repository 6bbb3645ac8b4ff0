/*
 * Tests the camera, rail-trigger and nose/tail-trigger components on bare GameObjects in an empty
 * registered scene, driving time, the mouse and trigger messages through StandIn.Engine. The
 * constructor runs before every test, so each test gets its own data folder and a freshly loaded
 * empty scene. MiniSkater builds only the skater parts that SkaterGrind reads. The trigger tests
 * call OnTriggerEnter, OnTriggerStay and OnTriggerExit through SendMessage, so no physics step has
 * to bring the colliders together.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Engine = StandIn.Engine;

// Rule tests of the scene classes: camera distance, gacha timer and drag, the rail trigger, the nose/tail trigger.
public class SceneClassTests
{
	/// <summary>
	/// This flag is static because xUnit makes a new instance for each test; it keeps the scene
	/// registration to the first test in the process.
	/// </summary>
	static bool registered;

	public SceneClassTests()
	{
		Engine.DataPath = HostRun.NewDataDir();
		if (!registered) Engine.RegisterScene("SceneClassTests", () => { });
		registered = true;
		// The scene is loaded again on every construction, so objects left by an earlier test are
		// not carried over.
		Engine.LoadScene("SceneClassTests");
	}

	[Fact]
	public void CameraModeAndDrag()
	{
		var cc = new GameObject("cam").AddComponent<CameraController>();
		var sk = new GameObject("sk").AddComponent<Skater>();
		sk.transform.position = new Vector3(10, 0, 5);
		cc.SetTarget(sk);
		cc.SetMenuPosition();
		// From the menu position the camera sits 3 to 6 m from its target.
		Assert.InRange(Vector3.Distance(cc.transform.position, sk.transform.position), 3f, 6f);
		cc.SetGachaPosition();
		Assert.True(cc.OnGachaEnterSec > 0);
		// The gacha timer starts above zero and has run out after 2.1 s of engine time.
		Engine.Run(2.1f);
		Assert.True(cc.OnGachaEnterSec <= 0);

		// Design: the drag pans the camera and returns the pointer's travel in pixels.
		cc.SetDesignPosition(50);
		// The press is stepped in before SetCameraDrag, so the drag starts from pointer (100,
		// 100).
		Engine.Mouse(0, true, new Vector3(100, 100, 0));
		Engine.Step();
		cc.SetCameraDrag();
		Vector3 before = cc.transform.position;
		// A null button state keeps the button held while the pointer moves by (30, 40).
		Engine.Mouse(0, null, new Vector3(130, 140, 0));
		Engine.Step();
		cc.DragCameraUpdate();
		Assert.NotEqual(before, cc.transform.position);
		Engine.Mouse(0, false, new Vector3(130, 140, 0));
		Engine.Step();
		// The pointer moved from (100, 100) to (130, 140), so the travel is the hypotenuse of a 30
		// by 40 step, 50 px. A second call gives 0, so the travel is handed out only once.
		Assert.Equal(50f, cc.EndCameraDrag(), 3);
		Assert.Equal(0f, cc.EndCameraDrag());
	}

	// A skater with just what the grind calls read; it moves at vel.
	static Skater MiniSkater(Vector3 pos, Vector3 vel)
	{
		var go = new GameObject("skater");
		go.transform.position = pos;
		var sk = go.AddComponent<Skater>();
		go.AddComponent<SphereCollider>();
		// The rail test finds the nose by the child name colNose.
		foreach (var n in new[] { "colNose", "colTail" })
			new GameObject(n).AddComponent<NoseTailCol>().transform.parent = go.transform;
		sk.Tra = go.transform;
		sk.Rigi = go.AddComponent<Rigidbody>();
		// With gravity off, only the given velocity is set on the body while the triggers are
		// sent.
		sk.Rigi.useGravity = false;
		sk.Rigi.velocity = vel;
		sk.IsAi = true;
		sk.skrun = go.AddComponent<SkaterRun>();
		go.AddComponent<SimpleAnimation>();
		sk.skst = go.AddComponent<SkaterState>();
		sk.skst.Init();
		sk.score = go.AddComponent<SkaterScore>();
		sk.score.Init();
		sk.grind = go.AddComponent<SkaterGrind>();
		// The private sparks field gets three particle systems by reflection before Init runs.
		typeof(SkaterGrind).GetField("sparks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sk.grind,
			new[] { go.AddComponent<ParticleSystem>(), go.AddComponent<ParticleSystem>(), go.AddComponent<ParticleSystem>() });
		sk.grind.Init();
		return sk;
	}

	[Fact]
	public void RailTriggerGrindsOnlyWhenIsGrindAgrees()
	{
		var rail = new GameObject("col");
		rail.transform.position = new Vector3(0, 1, 0);	// runs along z
		rail.AddComponent<BoxCollider>().isTrigger = true;
		rail.AddComponent<RailCol>().grindType = SkaterGrind.GrindType.RAIL;

		// Along the rail: the skater is put on it, and stays grinding.
		var along = MiniSkater(new Vector3(0.5f, 1.2f, -1), new Vector3(0, 0, 6));
		// Entering the trigger moves the skater onto the rail's line. The x and y values come from
		// the rail at (0, 1), and z stays at −1, giving (0, 1, −1).
		rail.SendMessage("OnTriggerEnter", along.GetComponent<SphereCollider>());
		Assert.Equal(new Vector3(0, 1, -1), along.Tra.position);
		rail.SendMessage("OnTriggerStay", along.GetComponent<SphereCollider>());
		Assert.Equal(SkaterGrind.GrindType.RAIL, along.grind.grindType);

		// Across the rail or too slow (IsGrind says no), or only the nose touching: the skater stays.
		foreach (var (vel, byNose) in new[] { (new Vector3(6, 0, 0), false), (new Vector3(0, 0, 0.5f), false), (new Vector3(0, 0, 6), true) }) {
			// Each case starts at (0.5, 1.2, 3), so an unchanged position shows the trigger
			// ignored the skater.
			var sk = MiniSkater(new Vector3(0.5f, 1.2f, 3), vel);
			// In the nose case, the collider that enters belongs to the colNose child, so the
			// trigger sees the nose and not the body.
			Collider c = byNose ? sk.transform.Find("colNose").gameObject.AddComponent<SphereCollider>() : sk.GetComponent<SphereCollider>();
			rail.SendMessage("OnTriggerEnter", c);
			Assert.Equal(new Vector3(0.5f, 1.2f, 3), sk.Tra.position);
		}
	}

	[Fact]
	public void NoseTailTouchesJibsAndRails()
	{
		var nt = new GameObject("colNose").AddComponent<NoseTailCol>();
		Collider Col(string tag, bool rail = false)
		{
			var g = new GameObject(tag);
			g.tag = tag;
			if (rail) g.AddComponent<RailCol>();
			return g.AddComponent<BoxCollider>();
		}
		var ground = Col("Ground");
		var jib = Col("Jib");
		var rail = Col("Untagged", true);
		// A collider tagged Ground does not count as a touch.
		nt.gameObject.SendMessage("OnTriggerEnter", ground);
		Assert.False(nt.IsTouched);
		nt.gameObject.SendMessage("OnTriggerEnter", jib);
		nt.gameObject.SendMessage("OnTriggerEnter", rail);
		Assert.True(nt.IsTouched);
		// Both the Jib-tagged collider and the RailCol count as touches. The touch lasts until the
		// last of them exits.
		nt.gameObject.SendMessage("OnTriggerExit", jib);
		Assert.True(nt.IsTouched);
		nt.gameObject.SendMessage("OnTriggerExit", rail);
		Assert.False(nt.IsTouched);
	}
}
