using System.Collections.Generic;
using UnityEngine;

// The grind trigger on the rails, edges and pipes of the jib pieces; the rail runs along its forward axis, as SkaterAI reads the `col` rails.
public class RailCol : MonoBehaviour {
	public SkaterGrind.GrindType grindType;
	List<SkaterGrind> riders = new List<SkaterGrind>();	//skaters whose entry IsGrind agreed to

	//IsGrind takes the yaw across the rail (it checks the speed against it).
	void OnTriggerEnter(Collider c) {
		SkaterGrind g = grindOf(c);
		if(g != null && g.IsGrind(transform.eulerAngles.y + 90f, grindType)) {
			Vector3 p = transform.position;
			Vector3 f = transform.forward;
			riders.Add(g);
			g.SetRailContactPoint(p + f * Vector3.Dot(c.transform.position - p, f), grindType);
		}
	}

	void OnTriggerStay(Collider c) {
		SkaterGrind g = grindOf(c);
		if(g != null && riders.Contains(g)) {
			g.OnRail(grindType);
		}
	}

	void OnTriggerExit(Collider c) {
		SkaterGrind g = grindOf(c);
		if(g != null && riders.Remove(g)) {
			g.ExitRail(grindType);
		}
	}

	//Only the skater's own body collider counts, not its nose, tail or balance colliders.
	SkaterGrind grindOf(Collider c) {
		Skater s = c.GetComponent<Skater>();
		if(s == null || s.grind == null || !s.grind.enabled) {
			return null;
		}
		return s.grind;
	}
}
