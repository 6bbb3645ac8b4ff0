using UnityEngine;

// The nose or tail trigger of the skater: IsTouched while it touches jib or rail colliders.
public class NoseTailCol : MonoBehaviour {
	public bool IsTouched;
	int cntTouch;

	void OnTriggerEnter(Collider c) {
		if(isJib(c)) {
			cntTouch++;
			IsTouched = true;
		}
	}

	void OnTriggerExit(Collider c) {
		if(isJib(c)) {
			cntTouch = Mathf.Max(0, cntTouch - 1);
			IsTouched = cntTouch > 0;
		}
	}

	bool isJib(Collider c) {
		return c.tag == "Jib" || c.tag == "JibChild" || c.tag == "JibRail" || c.tag == "GrindCollider" || c.GetComponent<RailCol>() != null;
	}
}
