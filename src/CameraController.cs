using UnityEngine;

// The main camera: one view per mode, following the skater while skating, and the park designer's drag and zoom.
public class CameraController : MonoBehaviour {
	public enum ModeCamera {
		MENU,
		SKATE,
		TABTRICK,
		TABPARK,
		DESIGN,
		GACHA,
		WEARHEADS,
		WEARTOPS,
		WEARPANTS,
		WEARDECKS,
		CAPTUREFACE,
		BATTLEPAUSE,
	}

	public Camera mainCam;
	public ModeCamera mode;
	public float OnGachaEnterSec;	//>0 while the camera comes into the gacha view
	[SerializeField] GameObject goSlider;	//zoom slider of the designer
	[SerializeField] GameObject goGlow;		//glow of the placed pieces
	bool onSlider = true;
	Skater target;
	Vector3 followDir = Vector3.forward;
	Vector3 focus;		//point on the floor the designer looks at
	bool onDrag;
	Vector3 dragStart;
	Vector3 dragLast;

	void Awake() {
		if(mainCam == null) {
			mainCam = GetComponent<Camera>();
		}
	}

	void Update() {
		if(OnGachaEnterSec > 0f) {
			OnGachaEnterSec -= Time.deltaTime;
		}
		if(mode == ModeCamera.SKATE || mode == ModeCamera.GACHA) {
			follow(false);
		}
		if(goSlider != null) {
			goSlider.SetActive(onSlider && mode == ModeCamera.DESIGN);
		}
	}

	public void SetTarget(Skater s) {
		target = s;
		followDir = flat(s.transform.forward);
	}

	public void SetMode(ModeCamera m) {
		mode = m;
		if(m == ModeCamera.SKATE) {
			follow(true);
		}
	}

	public void SetSkatePosition() {
		SetMode(ModeCamera.SKATE);
	}

	public void SetGachaPosition() {
		mode = ModeCamera.GACHA;
		OnGachaEnterSec = 2f;
		follow(true);
	}

	public void SetMenuPosition() {
		place(ModeCamera.MENU, new Vector3(0f, 1.3f, 4f), 1f);
	}

	public void SetTabTrickPosition() {
		place(ModeCamera.TABTRICK, new Vector3(3f, 1.5f, 6f), 1f);
	}

	public void SetWearHeads() {
		place(ModeCamera.WEARHEADS, new Vector3(0f, 1.6f, 1.5f), 1.5f);
	}

	public void SetWearTops() {
		place(ModeCamera.WEARTOPS, new Vector3(0f, 1.2f, 2f), 1.2f);
	}

	public void SetWearPants() {
		place(ModeCamera.WEARPANTS, new Vector3(0f, 0.7f, 2.2f), 0.6f);
	}

	public void SetWearDecks() {
		place(ModeCamera.WEARDECKS, new Vector3(0f, 0.6f, 2f), 0.2f);
	}

	public void SetCaptureFacePosition(int person) {
		float h = person == 4 ? 1.8f : 1.55f;	//the bear is taller
		place(ModeCamera.CAPTUREFACE, new Vector3(0f, h, 0.8f), h);
	}

	public void SetTabParkPosition() {
		mode = ModeCamera.TABPARK;
		look(Vector3.zero, 90f);
	}

	public void SetDesignPosition(float parkExtent) {
		mode = ModeCamera.DESIGN;
		look(Vector3.zero, Mathf.Max(30f, parkExtent * 1.5f));
		onSlider = true;
	}

	//The zoom slider shows in the designer unless a board covers it.
	public void SetSlider(bool on) {
		onSlider = on;
	}

	public void SetGlow(bool on) {
		if(goGlow != null) {
			goGlow.SetActive(on);
		}
	}

	//The designer puts a new piece where the camera looks.
	public void PreparePosAddJib() {
		Vector3 f = transform.forward;
		Vector3 p = transform.position;
		if(f.y < -0.05f && p.y > 0f) {
			focus = p + f * (p.y / -f.y);
		} else {
			focus = new Vector3(p.x, 0f, p.z) + flat(f) * 20f;
		}
	}

	public Vector3 GetFrontPosition(bool isWarp) {
		if(isWarp) {	//the flat warp pad comes halfway nearer, to be seen
			Vector3 p = transform.position;
			return Vector3.Lerp(new Vector3(p.x, 0f, p.z), focus, 0.5f);
		}
		return focus;
	}

	public void SetAutoZoom(float dist) {
		transform.position = focus - transform.forward * dist;
	}

	public float GetCamDist() {
		return Vector3.Distance(transform.position, focus);
	}

	public void SetCameraDrag() {
		onDrag = true;
		dragStart = dragLast = Input.mousePosition;
	}

	//Pans over the floor by the pointer's movement.
	public void DragCameraUpdate() {
		if(!onDrag) {
			return;
		}
		Vector3 d = Input.mousePosition - dragLast;
		dragLast = Input.mousePosition;
		float k = GetCamDist() / Screen.height;
		Vector3 move = -(flat(transform.right) * d.x + flat(transform.forward) * d.y) * k;
		transform.position += move;
		focus += move;
	}

	//Returns how far the pointer moved since SetCameraDrag, in pixels.
	public float EndCameraDrag() {
		if(!onDrag) {
			return 0f;
		}
		onDrag = false;
		return Vector3.Distance(Input.mousePosition, dragStart);
	}

	public Vector3 GetHorizontalPosition() {
		return new Vector3(transform.position.x, 0f, transform.position.z);
	}

	//Behind the skater while skating, beside it in the gacha.
	void follow(bool snap) {
		if(target == null) {
			return;
		}
		Vector3 p = target.transform.position;
		Vector3 to;
		if(mode == ModeCamera.GACHA) {
			to = p + flat(target.transform.right) * 6f + Vector3.up * 2f;
		} else {
			if(target.Rigi != null && flat(target.Rigi.velocity).magnitude > 1f) {
				followDir = flat(target.Rigi.velocity).normalized;
			}
			to = p - followDir * 7f + Vector3.up * 3f;
		}
		transform.position = snap ? to : Vector3.Lerp(transform.position, to, Mathf.Min(1f, 5f * Time.deltaTime));
		transform.LookAt(p + Vector3.up * 1.2f);
	}

	//Fixed view around the skater: offset in its yaw frame, looking at the given height.
	void place(ModeCamera m, Vector3 offset, float lookHeight) {
		mode = m;
		if(target == null) {
			return;
		}
		Vector3 p = target.transform.position;
		transform.position = p + Quaternion.Euler(0f, target.transform.eulerAngles.y, 0f) * offset;
		transform.LookAt(p + Vector3.up * lookHeight);
	}

	//Looks down at a point of the park from behind, 50 degrees high.
	void look(Vector3 point, float dist) {
		focus = point;
		transform.position = point + Quaternion.Euler(50f, 0f, 0f) * Vector3.back * dist;
		transform.LookAt(point);
	}

	static Vector3 flat(Vector3 v) {
		return new Vector3(v.x, 0f, v.z);
	}
}
