/*
 * Builds the park from JSON and runs the park designer. Init deploys the player's own park from
 * the saved file, or a generated park when there is no file, or the battle park from dbJib;
 * deployPark places each piece through AppearJib, which reuses a stored piece from jibList or
 * instantiates a new one. In design mode, Update turns presses, drags and releases into selecting
 * a piece, moving, rotating or scaling it with cursor handles, panning the camera, or asking
 * uiEditPark to add a piece. SelectTransform, SelectIdp, modeCursor, startHit and the def* values
 * carry the gesture state from the press to the release. A removed piece is kept inactive at y =
 * -100, and undo/redo reads that height to tell removed pieces from placed ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Piece objects are named "ddd_ppp" (deploy id, then prefab id, each three digits), so
/// Substring(4, 3) reads the prefab id back from any piece or JibChild name.
/// </summary>
public class ParkEditor : MonoBehaviour {
	/// <summary>
	/// DIRECT is set by marking when a piece is selected and shows the move cursor; the axis modes
	/// are set when a press lands on the cursor collider of that name.
	/// </summary>
	public enum ModeCursor {
		NONE,
		DIRECT,
		MOVE_X,
		MOVE_Y,
		MOVE_Z,
		ROT_X,
		ROT_Y,
		ROT_Z,
		SCALE_X,
		SCALE_Y,
		SCALE_Z
	}
	[SerializeField]
	CameraController cameraController;
	[SerializeField]
	UIEditPark uiEditPark;
	[SerializeField]
	ParkGenerator generator;
	[SerializeField]
	LineRenderer warpLine;
	[SerializeField]
	GameObject cursorMove;
	[SerializeField]
	GameObject cursorRot;
	[SerializeField]
	GameObject cursorRotHoriz;
	[SerializeField]
	TextMesh txAngle;
	[SerializeField]
	TextMesh txAngleHoriz;
	[SerializeField]
	GameObject cursorScale;
	[SerializeField]
	GameObject cursorScaleAll;
	[SerializeField]
	TextMesh txScale;
	[SerializeField]
	TextMesh txScaleAll;
	[SerializeField]
	GameObject goCys;
	[SerializeField]
	GameObject goCyXinc;
	[SerializeField]
	GameObject goCyZinc;
	[SerializeField]
	GameObject goCyYinc;

	/// <summary>
	/// NONE when nothing is selected, when a press misses every cursor, and after each release.
	/// </summary>
	public ModeCursor modeCursor;
	public JibList jibList;
	public bool OnDesign;
	bool onUiPush;
	Ray ray;
	RaycastHit hit = new RaycastHit(),
				startHit = new RaycastHit();
	Transform touchTransform;	//現在タッチしているTransform
	/// <summary>
	/// The piece being edited, or null; the drag code and the cursor placement both read it.
	/// </summary>
	public Transform SelectTransform;  //選択中のもの
	/// <summary>
	/// Prefab id of the selected piece, parsed from its name; 59 is a warp pad and 500 and up are
	/// sections whose parts are JibChild children.
	/// </summary>
	public int SelectIdp;
	/// <summary>
	/// Transform at the press or the selection; each drag frame adds the whole offset to these, so
	/// the offset never builds up from frame to frame.
	/// </summary>
	Vector3 defPos;
	Vector3 defRot;
	Vector3 defScale;
	/// <summary>
	/// World point of the press; a release on the ground within 0.5 of it counts as a tap and
	/// deselects.
	/// </summary>
	Vector3 defPointGround;
	Vector3 localHitPoint;
	/// <summary>
	/// The sentinel (-1000,-1000,-1000) means "not set yet"; the first drag frame that hits the
	/// guide cylinder adopts its hit point as the start.
	/// </summary>
	Vector3 localStartPoint;   //ドラッグ開始点
	Vector3 npos;   //タッチ移動で、行き先位置をすでに決めておく必要がある
	Vector3 nsca;   //スケール
	/// <summary>
	/// The second pad made by setWarpTwin; the next prefab-59 entry in deployPark takes it instead
	/// of placing a new pad, so each pair in the JSON becomes one linked pair.
	/// </summary>
	Transform pendingWarp;
	float ratioCursorMove; //カーソル移動時のカメラとのズレ位置の距離比
	/// <summary>
	/// Drag offsets, cleared on every drag frame before they are read again.
	/// </summary>
	float dragX = 0, dragY = 0, dragZ = 0, dragGround = 0;
	float maxScale = 10f;
	/// <summary>
	/// In the player's own park, entries past this count are dropped while deploying.
	/// </summary>
	public int NumJibMax = 150;

	/// <summary>
	/// Must run before design use, since it sets jibList. In OTHERPARK mode nothing is deployed
	/// here; the touch colliders end up off and the ground tiling is set to 100 for play.
	/// </summary>
	public void Init() {
		jibList = GetComponent<JibList>();
		if (DB.instance.gameMode == DB.GameMode.MYPARK) {
			if (System.IO.File.Exists(DB.instance.GetParkJsonPath())) {
				string json = System.IO.File.ReadAllText(DB.instance.GetParkJsonPath());
				DB.instance.dbJib.JsonParkMy = json;
				deployPark(json);
				jibList.ReserveAllJib();
			}
			else {
				// No saved park: the generator builds one, and ReservePark writes it out so that
				// the next start loads it from the file.
				generator.Generate(false);
				ReservePark();
			}
		}
		else if (DB.instance.gameMode == DB.GameMode.BATTLE) {
			string json = DB.instance.dbJib.GetJsonPark(DB.instance.ParkID);
			deployPark(json);
		}
		jibList.ResetAction();
		activateTouch();
		changeGroundTilling(100);
	}
	/// <summary>
	/// Records every placed piece in jibList and writes the park JSON.
	/// </summary>
	public void ReservePark() {
		Debug.Log("ReservePark");
		jibList.ReserveAllJib();
		jibList.FileJson();
	}
	/// <summary>
	/// Every placed piece is sent to storage and the stock returns to full, so deployPark can count
	/// the new park's pieces against the stock again.
	/// </summary>
	public void ChangePark() {
		//前の
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Jib");
		foreach(GameObject go in gos) {
			activateTouchSingle(go);
			removeJib(go.transform);
		}
		jibList.ClearAllMatTex();
		DB.instance.dbJib.ResetDeployNum();

		//新しいやつ配置
		deployPark(DB.instance.dbJib.GetJsonPark(DB.instance.ParkID));
		activateTouch();

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	/// <summary>
	/// Reads the fields of JJ: a is the prefab id, c/d/e hold position, euler angles and scale as
	/// "x,y,z", and f..i hold the material ids for bank, edge, rail and container.
	/// </summary>
	void deployPark(string json) {
		var list = JsonUtility.FromJson<JibListForJson>(json);
		bool Rejson = false;
		foreach(var jj in list.parkInfo) {	//jj.aとSelectIdpが同じ
											//ワープ
			if(jj.a == 59 && pendingWarp != null) {
				SelectTransform = pendingWarp;
				pendingWarp = null;
			}
			else {
				//自分のパークは最大数超えに対策、出たら再Json
				if(DB.instance.gameMode == DB.GameMode.MYPARK) {
					// A piece with no stock left, or one past NumJibMax, is skipped together with
					// its transform and materials, and Rejson makes the saved file get rewritten
					// without it.
					if(DB.instance.dbJib.GetStockInfo(jj.a).Remain <= 0
						|| jibList.GetJibsCount() >= NumJibMax) {
						Debug.Log("----------rejson: " + jj.a + " remain:" + DB.instance.dbJib.GetStockInfo(jj.a).Remain);
						Rejson = true;
						continue;
					}
				}
				AppearJib(jj.a);
			}
			// SelectTransform is the piece AppearJib just placed, or the waiting warp twin.
			SelectTransform.position = jibList.strToVec(jj.c);
			SelectTransform.eulerAngles = jibList.strToVec(jj.d);
			SelectTransform.localScale = jibList.strToVec(jj.e);
			//子も
			if (jj.a < 500) {
				setMatToTra(jj.a, SelectTransform, new int[] { jj.f, jj.g, jj.h, jj.i });
			}
			else {
				for(int i=0; i<SelectTransform.childCount;++i) {
					Transform t = SelectTransform.GetChild(i);
					if (t.tag == "JibChild") {
						// Each part of a section uses its own prefab id from its name, so that
						// setMatToTra's exclusions apply part by part.
						setMatToTra(int.Parse(t.name.Substring(4, 3)), t, new int[] { jj.f, jj.g, jj.h, jj.i });
					}
				}
			}
		}
		//グラウンドのテクスチャ
		changeGround(list.idmg);
		// Clears the selection left by the loop without touching layers or the UI.
		SelectTransform = null;
		jibList.ResetAction();
		//もし取れなくなった設置あったら記録しなおす
		if (Rejson) {
			ReservePark();
		}
	}
	/// <summary>
	/// matIds are in the order bank, edge, rail, container, and -1 means "keep". GetMatIdsByTra
	/// returns the piece's current ids, and a slot is only changed where that id is 0 or more; glow
	/// pads and prefabs 63, 64 and 67..69 are never changed.
	/// </summary>
	void setMatToTra(int idp, Transform tra, int[] matIds) {
		if (!IsGlowPrefab(idp) && idp != 63 && idp != 64 && idp != 67 && idp != 68 && idp != 69) {
			int[] ids = jibList.GetMatIdsByTra(tra);
			// Renderer.sharedMaterials returns a copy of the array, so the edited array is
			// assigned back at the end.
			Material[] mats = tra.GetComponent<Renderer>().sharedMaterials;
			//材質が1つ
			if (mats.Length == 1) {
				// One material: the first slot that applies wins, in the order bank, rail,
				// container; the edge id is ignored.
				if (ids[0] >= 0 && matIds[0] >= 0)
					mats[0] = jibList.GetMaterial(matIds[0]);
				else if (ids[2] >= 0 && matIds[2] >= 0)
					mats[0] = jibList.GetMaterial(matIds[2]);
				else if (ids[3] >= 0 && matIds[3] >= 0)
					mats[0] = jibList.GetMaterial(matIds[3]);
			}
			//材質が2つ、ステッカーは無視する
			else {
				// Two materials: bank goes to the first; edge and then rail go to the second, so
				// rail wins when both are given; container is ignored.
				if (ids[0] >= 0 && matIds[0] >= 0)
					mats[0] = jibList.GetMaterial(matIds[0]);
				if (ids[1] >= 0 && matIds[1] >= 0)
					mats[1] = jibList.GetMaterial(matIds[1]);
				if (ids[2] >= 0 && matIds[2] >= 0)
					mats[1] = jibList.GetMaterial(matIds[2]);
			}
			tra.GetComponent<Renderer>().sharedMaterials = mats;
		}
	}
	/// <summary>
	/// Prefabs 59..62, which includes the warp pad, are drawn on the Glow layer when not selected.
	/// </summary>
	public bool IsGlowPrefab(int idp) {
		if (idp >= 59 && idp <= 62) {
			return true;
		}
		else {
			return false;
		}
	}
	/// <summary>
	/// Turns the touch colliders of every piece on and tightens the ground tiling from 100 to 10
	/// for the designer view.
	/// </summary>
	public void InitDesign() {
		activateTouch(true);
		OnDesign = true;
		changeGroundTilling(10);
	}
	/// <summary>
	/// Turns the touch colliders off again and restores the play tiling.
	/// </summary>
	public void End() {
		activateTouch();

		OnDesign = false;
		changeGroundTilling(100);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	/// <summary>
	/// Example: pieces at (12, 0, -30) and (-20, 0, 5) give an x reach of 20 and a z reach of 30,
	/// so the result is 30. As a side effect it also turns the touch colliders of every piece on.
	/// </summary>
	public float GetDistancePark() {	//ある点から見て、原点周りで固まってるジブのうち、一番端のやつまで。ｘｚそれぞれの長さを比べて大きいほうを取る
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Jib");
		float xdist = 0, zdist = 0;
		float tx = 0, tz = 0;
		foreach(GameObject go in gos) {
			activateTouchSingle(go, true);
			tx = Mathf.Abs(go.transform.position.x);
			tz = Mathf.Abs(go.transform.position.z);
			if(tx > xdist) {
				xdist = tx;
			}
			if (tz > zdist) {
				zdist = tz;
			}
		}
		if(xdist > zdist) {
			return xdist;
		}
		else {
			return zdist;
		}
	}
	/// <summary>
	/// idp is the prefab id. The result is left in SelectTransform and SelectIdp, which callers
	/// such as deployPark and Duplicate then set up further.
	/// </summary>
	public void AppearJib(int idp, bool zoom = false) {
		onUiPush = false;
		//リサイクル
		int idd = jibList.IsExistJibUnder(idp);
		// Must run before GetFrontPosition, which returns the focus point computed here.
		cameraController.PreparePosAddJib();

		GameObject copy;
		// -1 from IsExistJibUnder means there is nothing to reuse: a new instance is parented
		// here, AddJib gives it a deploy id, and its name is built from that id.
		if(idd == -1) {
			copy = Instantiate(jibList.GetPrefab(idp), transform);
			if (OnDesign) {
				copy.transform.position = cameraController.GetFrontPosition(idp == 59);
			}

			idd = jibList.AddJib(copy.transform, idp);
			copy.name = getJibName(idd, idp);
		}
		else {
			copy = transform.Find(getJibName(idd, idp)).gameObject;
			if (OnDesign) {
				copy.transform.position = cameraController.GetFrontPosition(idp == 59);
			}
			else {
				//デバッグ時になぜかあるはずのないリサイクルが起きて、でもリサイクル元がそもそもなんか床に埋まってたのでちょっと上に上げる、あるはずのないCylinderが出だしたりもしてた、大きさも巨大だった
				Transform t = copy.transform;
				// A reused piece comes out of storage at y = -100; adding 100 raises it, and
				// deployPark then sets the saved position anyway.
				t.position = t.position + new Vector3(0, 100, 0);
			}
			activateTouchSingle(copy, true);
			jibList.AddJib(copy.transform, idp, idd);
		}
		copy.SetActive(true);
		SelectTransform = copy.transform;
		SelectIdp = idp;
		//自分のパークは
		if (DB.instance.gameMode == DB.GameMode.MYPARK) {
			// Only the player's own park spends stock; battle parks deploy without counting.
			DB.instance.dbJib.DecrementUnlockJib(idp);
		}

		// A warp pad always comes with its partner pad.
		if (idp == 59) {
			setWarpTwin();
		}
		// Called from the designer with zoom: the camera moves to 40 from the focus, the new piece
		// is selected with the move cursor, and the cursors are scaled for that distance.
		if (OnDesign && zoom) {
			cameraController.SetAutoZoom(40);
			marking();
			activateTouchSingle(copy, true);
			CursorScaling(cameraController.GetCamDist());
		}
	}
	/// <summary>
	/// Returns false, and deselects, for glow pads, 511, 42, 43 and 63..69. Otherwise the copy is
	/// placed 1 along x and z from the original with the same rotation, scale and materials, and is
	/// left selected.
	/// </summary>
	public bool Duplicate() {
		if (!IsGlowPrefab(SelectIdp) && SelectIdp != 511 && SelectIdp != 42 && SelectIdp != 43) {//光るのとかブレチャはだめ
			if(SelectIdp < 63 || SelectIdp > 69) {
				Vector3 pos = SelectTransform.position + new Vector3(1f, 0, 1f);
				Quaternion rot = SelectTransform.rotation;
				Vector3 sca = SelectTransform.localScale;
				int[] matIds = jibList.GetMatIdsByTra(SelectTransform);
				int idp = SelectIdp;
				// Deselecting first restores the original's layer before AppearJib replaces
				// SelectTransform with the new piece.
				SelectEnd();

				AppearJib(idp);

				SelectTransform.position = pos;
				SelectTransform.rotation = rot;
				SelectTransform.localScale = sca;
				if (SelectIdp < 500) {
					setMatToTra(SelectIdp, SelectTransform, matIds);
				}
				marking();
				activateTouchSingle(SelectTransform.gameObject, true);
				CursorScaling(cameraController.GetCamDist());
				return true;
			}
		}
		SelectEnd();
		return false;
	}
	/// <summary>
	/// Places the partner at the selected pad's position, links the two through WarpCol.ToWarp in
	/// both directions, and keeps the partner in pendingWarp.
	/// </summary>
	void setWarpTwin() {
		//リサイクル
		int idd = jibList.IsExistJibUnder(59);

		GameObject copy;
		if (idd == -1) {
			copy = Instantiate(jibList.GetPrefab(59), transform);
			copy.transform.position = SelectTransform.position;
			copy.layer = 10;
			idd = jibList.AddJib(copy.transform, 59);
			copy.name = getJibName(idd, 59);
		}
		else {
			copy = transform.Find(getJibName(idd, 59)).gameObject;
			Transform t = copy.transform;
			t.position = SelectTransform.position;
			copy.transform.position = SelectTransform.position;
			activateTouchSingle(copy, true);
			jibList.AddJib(copy.transform, 59, idd);
		}
		copy.SetActive(true);
		activateTouchSingle(copy, true);

		//つなげる
		SelectTransform.GetComponentInChildren<WarpCol>().ToWarp = copy.transform;
		copy.GetComponentInChildren<WarpCol>().ToWarp = SelectTransform;
		//ラインを引く
		if (OnDesign) {
			warpLine.SetPosition(0, copy.transform.position);
		}
		pendingWarp = copy.transform;
	}
	/// <summary>
	/// Pads each id to three digits: idd 7 and idp 59 give "007_059".
	/// </summary>
	string getJibName(int idd, int idp) {
		string sd = idd.ToString();
		string sp = idp.ToString();
		if (idd < 10) {
			sd = "00" + sd;
		}
		else if (idd < 100) {
			sd = "0" + sd;
		}
		if (idp < 10) {
			sp = "00" + sp;
		}
		else if (idp < 100) {
			sp = "0" + sp;
		}
		return sd + "_" + sp;
	}
	/// <summary>
	/// ist true turns the touch colliders of every placed piece on; the default false turns them
	/// off.
	/// </summary>
	void activateTouch(bool ist = false) {	//タッチ判定
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Jib");
		foreach(GameObject go in gos) {
			activateTouchSingle(go, ist);
		}
	}
	void activateTouchSingle(GameObject go, bool ist = false) {
		int idp = int.Parse(go.name.Substring(4, 3));
		// Sections and warp pads are touched through the collider on their root; other pieces are
		// touched only through their touchCol children.
		if(idp >= 500 || idp == 59) {		//親
			go.GetComponent<Collider>().enabled = ist;
		}
		if(go.transform.Find("touchCol") != null) {		//子
			for (int i = 0; i < go.transform.childCount; ++i) {
				GameObject touchGo = go.transform.GetChild(i).gameObject;
				if (touchGo.name == "touchCol") {
					touchGo.SetActive(ist);
				}
			}
		}
	}
	/// <summary>
	/// Only runs while designing. Presses with two or more touches are ignored. The press picks a
	/// target, the hold drags it, and the release decides between selecting, deselecting and
	/// tapping the ground.
	/// </summary>
	void Update() {
		if (OnDesign) {

			if (Input.GetKeyUp(KeyCode.R) && SelectTransform != null) {
				ToRemove();
			}

			if (Input.touchCount < 2) {
				if (Input.GetMouseButtonDown(0)) {		//カメラが動いてるときは除く
					if(Input.touchCount > 0) {
						// A press on the UI is marked so that the hold and the release ignore it,
						// and the rest of this frame is skipped.
						if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
							onUiPush = true;
							return;
						}
					}
					ray = cameraController.mainCam.ScreenPointToRay(Input.mousePosition);
					RaycastHit[] cs = Physics.RaycastAll(ray, Mathf.Infinity);
					startHit = new RaycastHit();
					if (cs.Length > 0) {
						// With a piece selected, a cursor handle takes priority over anything
						// behind it; only when the press misses every cursor and hits the ground
						// does the camera start to drag.
						if (SelectTransform != null) {
							//現在選択しているTransform以外にはヒットさせない（ジブ選択済みのときにカーソルがジブにかぶってもカーソル優先にする）
							//指の押してる場所にあるカーソルを優先

							if(cs.Where(h => h.transform.tag=="Cursor").Count() > 0) {
								startHit = (from h in cs where h.transform.tag == "Cursor" select h).FirstOrDefault();
							}
							else if(cs.Where(h => h.transform.tag == "Ground").Count() > 0) {
								startHit = (from h in cs where h.transform.tag == "Ground" select h).FirstOrDefault();
								cameraController.SetCameraDrag();
							}
						}
						else {
							// With nothing selected, a press counts only when the ray also reaches
							// the ground. The camera drag starts anyway, and the target is then
							// narrowed to a rail (its parent is the piece) or else to the jib
							// nearest the camera.
							if (cs.Where(h => h.transform.tag == "Ground").Count() > 0) {
								startHit = (from h in cs where h.transform.tag == "Ground" select h).FirstOrDefault();
								cameraController.SetCameraDrag();

								if (cs.Where(h => h.transform.tag == "JibRail").Count() > 0) {
									startHit = (from h in cs where h.transform.tag == "JibRail" select h).LastOrDefault();
								}else if(cs.Where(h => h.transform.tag == "Jib").Count() > 0) {
									startHit = (from h in cs where h.transform.tag == "Jib" orderby Vector3.Distance(h.point, cameraController.mainCam.transform.position) select h).FirstOrDefault();
								}
							}
						}

						if (startHit.transform != null) {
							//カーソルだったら
							if (startHit.transform.tag == "Cursor") {
								//どこのカーソル
								if (startHit.transform.name == "colMoveX") {
									modeCursor = ModeCursor.MOVE_X;
								}
								else if (startHit.transform.name == "colMoveY") {
									modeCursor = ModeCursor.MOVE_Y;
								}
								else if (startHit.transform.name == "colMoveZ") {
									modeCursor = ModeCursor.MOVE_Z;
								}
								else if (startHit.transform.name == "colRotX") {
									modeCursor = ModeCursor.ROT_X;
								}
								else if (startHit.transform.name == "colRotY") {
									modeCursor = ModeCursor.ROT_Y;
								}
								else if (startHit.transform.name == "colRotZ") {
									modeCursor = ModeCursor.ROT_Z;
								}
								else if (startHit.transform.name == "colScaleX") {
									modeCursor = ModeCursor.SCALE_X;
								}
								else if (startHit.transform.name == "colScaleY") {
									modeCursor = ModeCursor.SCALE_Y;
								}
								else if (startHit.transform.name == "colScaleZ") {
									modeCursor = ModeCursor.SCALE_Z;
								}

								//④-⑤ タッチ状態で位置を記録
								if (modeCursor == ModeCursor.MOVE_X || modeCursor == ModeCursor.ROT_X || modeCursor == ModeCursor.SCALE_X) {
									// Shows the guide cylinder for the handle's axis; drags are
									// measured where the ray meets it.
									goCyXinc.SetActive(true);
								}
								else if (modeCursor == ModeCursor.MOVE_Z || modeCursor == ModeCursor.ROT_Z || modeCursor == ModeCursor.SCALE_Z) {
									goCyZinc.SetActive(true);
								}
								else if (modeCursor == ModeCursor.MOVE_Y || modeCursor == ModeCursor.ROT_Y || modeCursor == ModeCursor.SCALE_Y) {
									goCyYinc.SetActive(true);
								}

								// Move guides follow the move cursor's orientation, while rotate
								// and scale guides follow the piece's own rotation.
								goCys.transform.position = startHit.point;
								if (modeCursor == ModeCursor.MOVE_X || modeCursor == ModeCursor.MOVE_Z || modeCursor == ModeCursor.MOVE_Y) {
									goCys.transform.rotation = cursorMove.transform.rotation;
								}
								else {
									goCys.transform.rotation = SelectTransform.transform.rotation;
								}
								cursorScalingCys();
								//10ユニットごとに変える数字
								if (modeCursor == ModeCursor.ROT_X || modeCursor == ModeCursor.ROT_Y || modeCursor == ModeCursor.ROT_Z) {
									if (cursorRotHoriz.activeSelf) {
										txAngleHoriz.gameObject.SetActive(true);
									}
									else {
										txAngle.gameObject.SetActive(true);
									}
								}
								//10パーセントごとに変える数字
								else if (modeCursor == ModeCursor.SCALE_X || modeCursor == ModeCursor.SCALE_Y || modeCursor == ModeCursor.SCALE_Z) {
									if (cursorScaleAll.activeSelf) {
										txScaleAll.gameObject.SetActive(true);
									}
									else {
										txScale.gameObject.SetActive(true);
									}
								}
								defPos = SelectTransform.position;
								defRot = SelectTransform.rotation.eulerAngles;
								defScale = SelectTransform.localScale;

								// Casts again to meet the guide cylinder. When it is not hit, the
								// sentinel makes the first drag frame that does hit it set the
								// start point.
								cs = Physics.RaycastAll(ray, Mathf.Infinity);
								startHit = (from h in cs where h.transform.tag == "CursorCys" select h).FirstOrDefault();
								if (startHit.transform == null) {
									startHit = (from h in cs where h.transform.tag == "Cursor" select h).FirstOrDefault();
									localStartPoint = new Vector3(-1000, -1000, -1000);
									defPointGround = startHit.point;
								}
								else {
									defPointGround = startHit.point;
									// Local points are scaled by 1000, so a drag offset of 1 unit
									// comes from 0.005 in cylinder space after the divide by 5.
									localStartPoint = startHit.transform.InverseTransformPoint(defPointGround) * 1000;
								}
							}
							//カーソルじゃなかったら
							else {
								// A press on the ground or on a jib pans the camera while held and
								// is only resolved at release.
								modeCursor = ModeCursor.NONE;
								//アングル
								defPointGround = startHit.point;
								localStartPoint = new Vector3(-1000, -1000, -1000);
							}
						}

					}
				}
				else if (Input.GetMouseButtonUp(0)) {
					goCyXinc.SetActive(false);
					goCyZinc.SetActive(false);
					goCyYinc.SetActive(false);
					if (onUiPush) {
						onUiPush = false;
					}
					else if(startHit.transform != null) {
						//どのぐらいドラッグしたか
						float dist = cameraController.EndCameraDrag();
						//⑥-1 ジブの上で離し、かつ何もカーソルが選択されてなかったら、そのジブを選択状態に
						if ((startHit.transform.tag == "Jib" || startHit.transform.tag == "JibRail") && SelectTransform == null && dist < 3) {
							//	マーキングしてレイヤー変更、選択済みにする
							if (!uiEditPark.OnCapture()) {
								if (startHit.transform.tag == "JibRail") {
									SelectTransform = startHit.transform.parent;
								}
								else {
									SelectTransform = startHit.transform;
								}
								SelectIdp = int.Parse(SelectTransform.name.Substring(4, 3));
								cursorRot.transform.rotation = SelectTransform.rotation;
								cursorRotHoriz.transform.rotation = SelectTransform.rotation;
								cursorScale.transform.rotation = SelectTransform.rotation;
								cursorScaleAll.transform.rotation = SelectTransform.rotation;
								marking();
								uiEditPark.EndTex();
								//もしブレチャだったら
								if (SelectIdp == 59) {
									warpLine.gameObject.SetActive(true);
									warpLine.SetPosition(0, SelectTransform.GetComponentInChildren<WarpCol>().ToWarp.position);
									warpLine.SetPosition(1, SelectTransform.position);
								}
							}
						}
						else {
							//⑥-2 グラウンドの上で離し、かつ何もジブが選択されてなかったらジブ追加へ
							if (SelectTransform == null) {
								// A tap under 2 px on bare ground with no selection hands over to
								// uiEditPark to add a piece.
								if (startHit.transform.tag == "Ground" && dist < 2) {
									uiEditPark.TapGround();
								}
							}
							//⑥-3 ジブかグラウンドの上で離し、かつ何かジブが選択されてたら選択していたカーソルを非選択へ
							else {
								txAngle.gameObject.SetActive(false);
								txAngleHoriz.gameObject.SetActive(false);
								txScale.gameObject.SetActive(false);
								txScaleAll.gameObject.SetActive(false);
								//カーソルによる移動したのを記録
								if (modeCursor != ModeCursor.NONE) {
									// Records the handle change in jibList, then turns the rotate
									// and scale cursors to the piece's new rotation.
									jibList.SetInfo(SelectTransform);
									//回転をそろえる
									cursorRot.transform.rotation = SelectTransform.rotation;
									cursorRotHoriz.transform.rotation = SelectTransform.rotation;
									cursorScale.transform.rotation = SelectTransform.rotation;
									cursorScaleAll.transform.rotation = SelectTransform.rotation;
								}
								// The cursor mode returns to NONE after every release; the next
								// press on a handle sets it again.
								modeCursor = ModeCursor.NONE;
								//もしもドラッグされてなかったら、選択を解除する
								ray = cameraController.mainCam.ScreenPointToRay(Input.mousePosition);
								RaycastHit[] cs = Physics.RaycastAll(ray, Mathf.Infinity);
								if (cs.Length > 0) {
									if ((from h in cs where h.transform.tag == "Cursor" select h).Count() <= 0) {
										//グラウンドに当たっていて、かつ移動してないなら
										if ((from h in cs where h.transform.tag == "Ground" select h).Count() > 0) {
											hit = (from h in cs where h.transform.tag == "Ground" select h).FirstOrDefault();
											// A release on the ground close to the press point
											// deselects; the same happens when the release ray
											// hits nothing at all.
											if (Vector3.Distance(defPointGround, hit.point) < .5f) {
												SelectEnd();
											}
										}
									}
								}
								else {
									SelectEnd();
								}
							}
						}
					}
				}

				// Runs on the press frame as well as on later frames.
				if (Input.GetMouseButton(0) && !onUiPush) {
					//ジブかグラウンドをタッチしてたら
					if (startHit.transform != null) {
						ray = cameraController.mainCam.ScreenPointToRay(Input.mousePosition);
						RaycastHit[] cs = Physics.RaycastAll(ray, Mathf.Infinity);
						if (cs.Length > 0) {
							dragX = dragY = dragZ = 0;

							if ((from h in cs where h.transform.tag == "CursorCys" select h).Count() > 0) {
								hit = (from h in cs where h.transform.tag == "CursorCys" select h).LastOrDefault();
								localHitPoint = hit.transform.InverseTransformPoint(hit.point) * 1000;
								if (localStartPoint == new Vector3(-1000, -1000, -1000)) {
									localStartPoint = localHitPoint;
								}
								//移動　位置、角度、大きさ
								if (modeCursor == ModeCursor.DIRECT || modeCursor == ModeCursor.MOVE_X || modeCursor == ModeCursor.ROT_X || modeCursor == ModeCursor.SCALE_X) {
									Vector3 nowPointer = (localStartPoint - localHitPoint);
									// The X handle reads the inverted local y, so dragging one way
									// along the cylinder moves the other way than the Z and Y
									// handles.
									dragX = nowPointer.y / 5;
								}
								else if (modeCursor == ModeCursor.DIRECT || modeCursor == ModeCursor.MOVE_Z || modeCursor == ModeCursor.ROT_Z || modeCursor == ModeCursor.SCALE_Z) {
									Vector3 nowPointer = (localHitPoint - localStartPoint);
									dragZ = nowPointer.y / 5;
								}
								else if (modeCursor == ModeCursor.MOVE_Y || modeCursor == ModeCursor.ROT_Y || modeCursor == ModeCursor.SCALE_Y) {
									Vector3 nowPointer = (localHitPoint - localStartPoint);
									dragY = nowPointer.y / 5;
								}
							}
							//調整
							//角度は1.5で割る
							if(modeCursor == ModeCursor.ROT_X) {
								dragX /= 1.5f;
							}
							else if (modeCursor == ModeCursor.ROT_Z) {
								dragZ /= 1.5f;
							}
							else if(modeCursor == ModeCursor.ROT_Y) {
								dragY /= 1.5f;
							}
							//大きさは%なので5で割ってあげる
							if(modeCursor == ModeCursor.SCALE_X) {
								dragX /= 5;
							}
							else if(modeCursor == ModeCursor.SCALE_Z) {
								dragZ /= 5;
							}
							else if(modeCursor == ModeCursor.SCALE_Y) {
								dragY /= 5;
							}

							// When the guide cylinder is not hit, the offsets stay 0 and the piece
							// goes back to defPos.
							if (modeCursor == ModeCursor.DIRECT || modeCursor == ModeCursor.MOVE_X || modeCursor == ModeCursor.MOVE_Y || modeCursor == ModeCursor.MOVE_Z) {
								npos = new Vector3(defPos.x + dragX, defPos.y + dragY, defPos.z + dragZ);
								if (modeCursor == ModeCursor.DIRECT) {
									npos = new Vector3(defPos.x + dragX, defPos.y + dragY, defPos.z + dragZ);
								}
								if(modeCursor == ModeCursor.MOVE_Y) {
									// Height is kept between -10 and 100, and it snaps to exactly
									// 0 within ±0.1 only when the piece has no x or z tilt.
									if (npos.y < -10) {
										npos = new Vector3(npos.x, -10f, npos.z);
									}else if(npos.y > 100) {
										npos = new Vector3(npos.x, 100f, npos.z);
									}
									//地面にぴったりのときだけ高さを補正
									else if (npos.y < 0.1 && npos.y > -0.1) {
										if (SelectTransform.eulerAngles.x == 0) {
											if (SelectTransform.eulerAngles.z == 0) {
												npos = new Vector3(npos.x, 0, npos.z);
											}
										}
									}
								}
								SelectTransform.position = npos;
								cursorMove.transform.position = SelectTransform.position;
								CursorScaling(cameraController.GetCamDist());
							}
							//角度変更
							else if (modeCursor == ModeCursor.ROT_X || modeCursor == ModeCursor.ROT_Y || modeCursor == ModeCursor.ROT_Z) {
								if(dragX != 0) {
									// Steps of 0.5 become 5° steps after the times 10.
									dragX = Mathf.Round(dragX / .5f) * .5f;
								}
								else if(dragY != 0) {
									dragY = Mathf.Round(dragY / .5f) * .5f;
								}
								else if(dragZ != 0) {
									dragZ = Mathf.Round(dragZ / .5f) * .5f;
								}
								// dragZ drives the x angle, dragX the yaw, and dragY the z angle,
								// which is why each readout below shows a different angle per
								// handle.
								SelectTransform.rotation = Quaternion.Euler(defRot.x + dragZ * 10, defRot.y + dragX * 10, defRot.z + dragY * 10);
								//横置き
								if (txAngleHoriz.gameObject.activeSelf) {
									txAngleHoriz.text = (Mathf.RoundToInt(SelectTransform.eulerAngles.y)).ToString() + "°";
								}
								else {
									//カーソルごとに参照を変えてあげる
									if (modeCursor == ModeCursor.ROT_X)
										txAngle.text = (Mathf.RoundToInt(SelectTransform.eulerAngles.y)).ToString() + "°";
									else if (modeCursor == ModeCursor.ROT_Y)
										txAngle.text = (Mathf.RoundToInt(SelectTransform.eulerAngles.z)).ToString() + "°";
									else if (modeCursor == ModeCursor.ROT_Z)
										txAngle.text = (Mathf.RoundToInt(SelectTransform.eulerAngles.x)).ToString() + "°";
								}
							}
							//大きさ変更
							else if (modeCursor == ModeCursor.SCALE_X || modeCursor == ModeCursor.SCALE_Y || modeCursor == ModeCursor.SCALE_Z) {
								//小数点を切る
								if(dragX != 0) {
									// Steps of 0.1 in scale, which the readout shows as steps of
									// 10%.
									dragX = Mathf.Round(dragX / .1f) * .1f;
								}
								else if(dragY != 0) {
									dragY = Mathf.Round(dragY / .1f) * .1f;
								}
								else if(dragZ != 0) {
									dragZ = Mathf.Round(dragZ / .1f) * .1f;
								}
								if (cursorScaleAll.activeSelf) {
									//ｙｚがｘと同じ値で変化するように
									dragY = dragX;
									dragZ = -dragX;
								}
								nsca = new Vector3(defScale.x + dragX, defScale.y + dragY, defScale.z - dragZ);
								// A negative scale is mirrored back to positive.
								if (nsca.x < 0) {
									nsca = new Vector3(nsca.x * -1, nsca.y, nsca.z);
								}
								if (nsca.y < 0) {
									nsca = new Vector3(nsca.x, nsca.y * -1, nsca.z);
								}
								if (nsca.z < 0) {
									nsca = new Vector3(nsca.x, nsca.y, nsca.z * -1);
								}
								//全方向対応で、もし１０以上になるようだったら制御する
								if (cursorScaleAll.activeSelf && nsca.x > maxScale) {
									nsca = new Vector3(maxScale, maxScale, maxScale);
								}
								else {
									if (nsca.x > maxScale) {
										nsca = new Vector3(maxScale, defScale.y + dragY, defScale.z - dragZ);
									}
									if (nsca.y > maxScale) {
										nsca = new Vector3(defScale.x + dragX, maxScale, defScale.z - dragZ);
									}
									if (nsca.z > maxScale) {
										nsca = new Vector3(defScale.x + dragX, defScale.y + dragY, maxScale);
									}
								}
								SelectTransform.localScale = nsca;
								if (cursorScaleAll.activeSelf) {
									//カーソルごとに参照を変えてあげる
									if (modeCursor == ModeCursor.SCALE_X)
										txScaleAll.text = (Mathf.RoundToInt(SelectTransform.localScale.x * 10).ToString()) + "0%";
									else if (modeCursor == ModeCursor.SCALE_Y)
										txScaleAll.text = (Mathf.RoundToInt(SelectTransform.localScale.y * 10).ToString()) + "0%";
									else if (modeCursor == ModeCursor.SCALE_Z)
										txScaleAll.text = (Mathf.RoundToInt(SelectTransform.localScale.z * 10).ToString()) + "0%";
								}
								else {
									//カーソルごとに参照を変えてあげる
									if (modeCursor == ModeCursor.SCALE_X)
										txScale.text = (Mathf.RoundToInt(SelectTransform.localScale.x * 10).ToString()) + "0%";
									else if (modeCursor == ModeCursor.SCALE_Y)
										txScale.text = (Mathf.RoundToInt(SelectTransform.localScale.y * 10).ToString()) + "0%";
									else if (modeCursor == ModeCursor.SCALE_Z)
										txScale.text = (Mathf.RoundToInt(SelectTransform.localScale.z * 10).ToString()) + "0%";
								}
							}
							//カメラ自体を移動
							else {
								// With no handle mode, the hold pans the camera; DragCameraUpdate
								// does nothing unless SetCameraDrag ran at the press.
								cameraController.DragCameraUpdate();
							}
							//もしブレチャだったらラインも引く
							if (SelectIdp == 59 && SelectTransform != null) {
								warpLine.SetPosition(1, SelectTransform.position);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Example: a camera 40 away gives handles of scale 2; only the cursors that are shown change,
	/// unless all is set.
	/// </summary>
	public void CursorScaling(float dis,bool all = false) {	//scale毎フレームやるのはやっぱ重かった
		float scale = dis / 20;
		if (cursorMove.activeSelf || all) {
			cursorMove.transform.localScale = new Vector3(scale, scale, scale);
		}
		if (cursorRot.activeSelf || all) {
			cursorRot.transform.localScale = new Vector3(scale, scale, scale);
		}
		if (cursorRotHoriz.activeSelf || all) {
			cursorRotHoriz.transform.localScale = new Vector3(scale, scale, scale);
		}
		if (cursorScale.activeSelf || all) {
			cursorScale.transform.localScale = new Vector3(scale, scale, scale);
		}
		if (cursorScaleAll.activeSelf || all) {
			cursorScaleAll.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	void cursorScalingCys() {
		float dis = 0;
		if (SelectTransform == null) {
			dis = Vector3.Distance(cameraController.mainCam.transform.position, Vector3.zero);
		}
		else {
			dis = Vector3.Distance(cameraController.mainCam.transform.position, SelectTransform.position);
		}
		// Example: 40 away gives a radius scale of 10, with a fixed length of 100.
		float scale = 5 * dis / 20;
		goCyXinc.transform.localScale = new Vector3(scale, 100, scale);
		goCyZinc.transform.localScale = new Vector3(scale, 100, scale);
		goCyYinc.transform.localScale = new Vector3(scale, 100, scale);
	}
	/// <summary>
	/// Needs SelectTransform and SelectIdp to be set. It moves the piece, or each JibChild of a
	/// section, to TransparentFX, saves the def values and shows the move cursor.
	/// </summary>
	void marking() {
		if (SelectIdp < 500) {
			SelectTransform.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
		}
		else {
			for (int i = 0; i < SelectTransform.childCount; ++i) {
				GameObject child = SelectTransform.GetChild(i).gameObject;
				if (child.tag == "JibChild") {
					child.layer = LayerMask.NameToLayer("TransparentFX");
				}
			}
		}
		uiEditPark.Select();
		
		defPos = SelectTransform.position;
		defRot = SelectTransform.rotation.eulerAngles;
		defScale = SelectTransform.localScale;
		modeCursor = ModeCursor.DIRECT;
		setCursor(modeCursor);
	}
	/// <summary>
	/// Safe to call with nothing selected: the UI and the cursors are reset in every case.
	/// </summary>
	public void SelectEnd() {
		if(SelectTransform != null) {
			//レイヤー設定
			if (SelectIdp < 500) {
				// Glow pads go back to the Glow layer and other pieces to Default; a section
				// decides this part by part by each child's prefab id.
				if (IsGlowPrefab(SelectIdp)) {
					SelectTransform.gameObject.layer = LayerMask.NameToLayer("Glow");
				}
				else {
					SelectTransform.gameObject.layer = LayerMask.NameToLayer("Default");
				}
			}
			else {
				for (int i = 0; i < SelectTransform.childCount; ++i) {
					GameObject child = SelectTransform.GetChild(i).gameObject;

					if (child.tag == "JibChild") {
						int idp = int.Parse(child.name.Substring(4, 3));
						if (IsGlowPrefab(idp)) {
							child.layer = LayerMask.NameToLayer("Glow");
						}
						else {
							child.layer = LayerMask.NameToLayer("Default");
						}
					}
				}
			}
			//もしブレチャだったらラインをなくす
			if (SelectIdp == 59) {
				warpLine.SetPosition(0, Vector3.zero);
				warpLine.SetPosition(1, Vector3.zero);
				warpLine.gameObject.SetActive(false);
			}
			SelectTransform = null;
		}
		uiEditPark.SelectEndUI();
		modeCursor = ModeCursor.NONE;
		setCursor(modeCursor);
	}
	/// <summary>
	/// Hides every cursor, then shows at most one at the selected piece. Only DIRECT, MOVE_X, ROT_X
	/// and SCALE_X show anything; the ToMove/ToRot/ToScale buttons pass the X modes.
	/// </summary>
	void setCursor(ModeCursor m) {
		cursorMove.SetActive(false);
		cursorRot.SetActive(false);
		cursorRotHoriz.SetActive(false);
		cursorScale.SetActive(false);
		cursorScaleAll.SetActive(false);

		if(m != ModeCursor.NONE) {
			if (SelectTransform != null) {
				cursorMove.transform.position = SelectTransform.position;
				cursorRot.transform.position = SelectTransform.position;
				cursorRotHoriz.transform.position = SelectTransform.position;
				cursorScale.transform.position = SelectTransform.position;
				cursorScaleAll.transform.position = SelectTransform.position;
			}
			switch (m) {
				case ModeCursor.DIRECT:
				case ModeCursor.MOVE_X:
					cursorMove.SetActive(true);
					break;
				case ModeCursor.ROT_X:
					// Prefabs 65, 66 and sections get the horizontal-only rotate cursor.
					if (isRestrictRotate(SelectIdp)) {
						cursorRotHoriz.SetActive(true);
					}
					else {
						cursorRot.SetActive(true);
					}
					break;
				case ModeCursor.SCALE_X:
					// The listed prefabs and sections get the uniform scale cursor.
					if (isRestrictScale(SelectIdp)) {
						cursorScaleAll.SetActive(true);
					}
					else {
						cursorScale.SetActive(true);
						StartCoroutine(logSwitchToScale());
					}
					break;
			}
			CursorScaling(cameraController.GetCamDist());
		}
	}
	IEnumerator logSwitchToScale() {
		yield return new WaitForSeconds(10f);
		print("switchtoScale");
	}
	//モード変更ボタンに
	public void ToMove() {
		if (!cursorMove.activeSelf) {
			setCursor(ModeCursor.MOVE_X);
		}
	}
	public void ToRot() {
		if (!cursorRot.activeSelf && !cursorRotHoriz.activeSelf) {
			setCursor(ModeCursor.ROT_X);
		}
	}
	public void ToScale() {
		if (!cursorScale.activeSelf && !cursorScaleAll.activeSelf) {
			setCursor(ModeCursor.SCALE_X);
		}
	}
	/// <summary>
	/// Needs a selection. A warp pad takes its partner into storage with it; the stock count gains
	/// one for SelectIdp.
	/// </summary>
	public void ToRemove() {
		if (SelectIdp == 59) {
			removeJib(SelectTransform.GetComponentInChildren<WarpCol>().ToWarp);
		}
		removeJib(SelectTransform);
		DB.instance.dbJib.IncrementUnlockJib(SelectIdp);
		uiEditPark.UpdateAddBoardInfo(SelectIdp);
		SelectEnd();
	}
	/// <summary>
	/// Stores the piece: y = -100 with a reset rotation and scale, inactive, and recorded in
	/// jibList. ToUnRedo reads that height as "removed".
	/// </summary>
	void removeJib(Transform t) {
		t.position = new Vector3(t.position.x, -100, t.position.z);
		t.eulerAngles = Vector3.zero;
		t.localScale = Vector3.one;
		t.gameObject.SetActive(false);
		jibList.SetInfo(t);
	}
	/// <summary>
	/// tab 0 sets the floor texture id; tabs 1..4 set the bank, edge, rail or container material.
	/// The new material goes on the selected piece, or on every piece when nothing is selected.
	/// </summary>
	public void ToChangeTex(int tab, int id) {
		if (tab == 0) {
			changeGround(id);
		}
		else {
			int[] numMat = new int[4] { -1, -1, -1, -1 };
			numMat[tab - 1] = id;
			if (SelectTransform == null) {
				GameObject[] jibs = GameObject.FindGameObjectsWithTag("Jib");
				foreach (var go in jibs) {
					int idPrefab = int.Parse(go.name.Substring(4, 3));
					toChangeTexEach(idPrefab, go.transform, numMat);
				}
			}
			else {
				toChangeTexEach(SelectIdp, SelectTransform, numMat);
			}
		}
	}
	/// <summary>
	/// Example: id 7 loads "floor_07". The texture is set on the shared materials of both the
	/// ground and the backfield.
	/// </summary>
	void changeGround(int id) {
		Material mat = transform.Find("ground").GetComponent<MeshRenderer>().sharedMaterial;
		Material matBack = transform.Find("backfield").GetComponent<MeshRenderer>().sharedMaterial;

		string floorNo = id.ToString();
		if (id < 10) {
			floorNo = "0" + floorNo;
		}
		matBack.mainTexture = mat.mainTexture = Resources.Load<Texture>("Texture/jib/floor_" + floorNo);
	}
	/// <summary>
	/// Only the ground material is retiled; the backfield keeps its tiling.
	/// </summary>
	void changeGroundTilling(float s) {
		Material mat = transform.Find("ground").GetComponent<MeshRenderer>().sharedMaterial;
		mat.mainTextureScale = new Vector2(s,s);
	}
	void toChangeTexEach(int idp, Transform tra, int[] ids) {
		if(idp < 500) {	//マテリアルを一括
			setMatToTra(idp, tra, ids);
		}
		else {
			for (int i = 0; i < tra.childCount; ++i) {
				Transform t = tra.GetChild(i);
				if (t.tag == "JibChild") {
					setMatToTra(int.Parse(t.name.Substring(4, 3)), t, ids);
				}
			}
		}
	}
	/// <summary>
	/// Collects the positions of the pads whose WarpCol has no ToWarp, ordered by the deploy id in
	/// the first three characters of each pad's name.
	/// </summary>
	public List<Vector3> GetAllWarps() {
		List<Vector3> warps = new List<Vector3>();
		//to.warpが入っていないやつ
		IEnumerable<WarpCol> wa = from c in GetComponentsInChildren<WarpCol>() where c.ToWarp == null select c;
		//数字順に
		var orderdWa = from c in wa orderby int.Parse(c.transform.parent.name.Substring(0, 3)) select c;
		foreach (var w in orderdWa) {
			warps.Add(w.transform.parent.position);
		}
		return warps;
	}
	bool isRestrictRotate(int idp) {
		if (idp == 65 || idp == 66 || idp >= 500) {
			return true;
		}
		else {
			return false;
		}
	}
	bool isRestrictScale(int idp) {
		if (idp == 30 || idp == 31 || idp == 32
			|| idp == 33 || idp == 34 || idp == 40
			|| idp == 63 || idp == 64
			|| idp == 65 || idp == 66
			|| idp >= 500) {
			return true;
		}
		else {
			return false;
		}
	}
	/// <summary>
	/// Stores every piece and refills the stock without deploying anything new; AppearPark deploys
	/// the current ParkID again.
	/// </summary>
	public void HidePark() {
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Jib");
		foreach (GameObject go in gos) {
			activateTouchSingle(go);
			removeJib(go.transform);
		}
		DB.instance.dbJib.ResetDeployNum();
	}
	public void AppearPark() {
		deployPark(DB.instance.dbJib.GetJsonPark(DB.instance.ParkID));
		activateTouch();
	}
	/// <summary>
	/// The Jib returned by jibList holds the state to restore. The piece is found by name, and the
	/// stock is moved when the piece crosses the -100 storage height in either direction.
	/// </summary>
	public void ToUnRedo(bool isUndo) {
		Jib j;
		if (isUndo) {
			j = jibList.Undo();
		}
		else {
			j = jibList.Redo();
		}
		//nullにはなってないはず
		if(j != null) {
			//選択解除
			SelectEnd();

			//階層で探してきて、
			Transform t = transform.Find(getJibName(j.idDeploy, j.idPrefab));
			// Read before the transform is overwritten, so that a piece coming back from storage
			// can be charged to the stock.
			bool isDead = false;
			if (t.position.y == -100) {
				isDead = true;
			}
			//トランスフォーム変更
			t.position = j.pos;
			t.eulerAngles = j.rot;
			t.localScale = j.sca;
			//SelectTransformと同じように取り扱って、トランプの最後の後始末に渡す
			SelectTransform = t;
			SelectIdp = int.Parse(SelectTransform.name.Substring(4, 3));
			// marking also resets the def values to the restored transform.
			marking();

			//アクティベート
			if (j.pos.y == -100) {
				// The restored state is "removed", so the piece goes back to storage inactive and
				// its stock is returned.
				SelectTransform.gameObject.SetActive(false);
				DB.instance.dbJib.IncrementUnlockJib(SelectIdp);
				uiEditPark.UpdateAddBoardInfo(SelectIdp);
				SelectEnd();
			}
			else {
				//死んだやつだったら設置数を増やさないと
				if (isDead) {
					DB.instance.dbJib.DecrementUnlockJib(SelectIdp);
					uiEditPark.UpdateAddBoardInfo(SelectIdp);
				}
				SelectTransform.gameObject.SetActive(true);
			}
		}
	}
}
