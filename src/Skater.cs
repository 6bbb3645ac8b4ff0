/*
 * Drives one skateboarder rigid body in a Unity park. The same component serves the local player,
 * a bot and a remote network peer. StartSkater must run first, once the skater is listed in
 * DB.instance.Skaters, and then SetMySkater or SetOtherPeer decides whether physics runs here.
 * Input handlers (OllieBtnDown/OllieBtnUp, the Spin helpers, VecPush and VecOllie) set shared
 * state: yy (heading), spinType, the two spin rates, TimeOllieBtn and DisHigh. FixedUpdate reads
 * that state to steer, align the board to surfaces by raycasts and spin it in the air. When
 * DisHigh drops below 0.4 it calls Randing, which starts a short Invoke chain that ends the trick
 * and posts its score.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Works with sibling components (SkaterState for animation state, SkaterGrind, SkaterRun,
/// SkaterScore, SkaterAI) and with the DB singleton for stamina, tricks and mode.
/// </summary>
public class Skater : MonoBehaviour {
	/// <summary>
	/// Direction chosen from the stick at takeoff. RIGHT and LEFT use only spinForceSide, FRONT and
	/// BACK use only spinForceFlip, and the four diagonal values drive both rates in onAirRotation.
	/// </summary>
	public enum SpinType:int {NONE = 0, RIGHT = 1, LEFT = 2, FRONT = 3, BACK = 4, FRONTRIGHT = 5, FRONTLEFT = 6, BACKRIGHT = 7, BACKLEFT = 8}

	public CameraController cameraController;
	public UIController uiController;
	public BattleManager battleManager;
	public Transform Tra;
	public Rigidbody Rigi;
	public SkaterState skst;
	public SkaterGrind grind;
	public SkaterRun skrun;
	public SkaterEdit skedi;
	public UISkate skeui;
	public SkaterAI skai;
	public GameSound sound;
	public SkaterScore score;
	public EventReceiver eventReceiver;
	public Transform CenterOfBalance;
	private Transform UnderOfBalance;

	public TextMesh txmRank;
	public TextMesh txmName;
	public string UserName;
	public string UserClass;
	public string UserWear;

	public SpinType spinType;
	/// <summary>
	/// Base air spin rate in degrees per second (RotateAround takes degrees), scaled by stick
	/// strength. For example, a stick magnitude of 0.75 gives spinPower 0.5 and a rate of 170.
	/// </summary>
	private float spin_force = 340f;
	public UnityAction ActRanding;
	
	public float yy;  //If the skater is stopped, the skater is pointing at this angle. Left stick changes this value. 
	private float lerpX;
	private float lerpZ;
	public float DisHigh;	//This is the distance from the ground.
	public Vector3 VelocityHoriz;	//The velocity of plane only x and z.
	private Vector3 axisAirUp;  //Only height axis
	private Vector3 axisAirRight;	//Only width axis
	private float spinForceSide;	//Velocity of spin.
	/// <summary>
	/// Signed rotation rate about axisAirRight. Positive values come from forward stick sectors and
	/// negative values from backward ones.
	/// </summary>
	private float spinForceFlip;
	public Vector2 VecOllie;		//Left stick value.
	public Vector2 VecPush;		//Right stick value.
	/// <summary>
	/// Velocity kept from the previous physics step, so that a sudden loss of speed can be
	/// detected.
	/// </summary>
	public Vector3 PreVel;
	/// <summary>
	/// Scales the ollie force. It is set to 0.6 on press, grows by 3 per second in FixedUpdate
	/// while it lies between 0 and 1, and is clamped to 0.7–1 in Ollie. A 0.1 s hold gives 0.6 +
	/// 0.3 = 0.9.
	/// </summary>
	public float TimeOllieBtn;
	/// <summary>
	/// Countdown. While it is positive, onAirRotation does not turn the board toward a surface
	/// ahead.
	/// </summary>
	private float timeNoWallRide;
	/// <summary>
	/// Push-kick cooldown. The kick handler sets it to 0.5 s and ignores kicks until it reaches
	/// zero.
	/// </summary>
	private float timeBufPush;
	/// <summary>
	/// Counts down by the frame time in each physics step until it reaches zero or below.
	/// </summary>
	public float TimeBufWarp;
	public bool IsNollie;  //If you are nollie, this is true.
	public bool IsAi;  //If you are ai, this is true.
	public bool IsOtherPeer = true;  //If the skater is other multi play user, this is true.
	public int Pid;	//player id
	/// <summary>
	/// Trick list used by a bot, stepped through with cntQueueBot and wrapped back to the start.
	/// </summary>
	private List<TrickInfo> queueBotAir;
	private int cntQueueBot;
	public ParticleSystem[] effectsGacha;

	/// <summary>
	/// Stamina timing scratch values, filled from DB.instance.StartRecover on each check.
	/// </summary>
	private System.DateTime staTime;
	private System.TimeSpan staLastTime;
	private int cntCheckSpan;
	/// <summary>
	/// Number of stamina deductions since the last experience award. It triggers AddEx at 10 and is
	/// cleared by ChangePark.
	/// </summary>
	private int consumptionStaminaOnePark;
	/// <summary>
	/// Physics steps spent slowing down in TIRED, capped at 100 before the skater is stopped.
	/// </summary>
	private int cntTired;
	private float angleStickPush;
	private float angleStickOllie;
	private float transformInclinationX;
	private float transformInclinationZ;
	private float spinPower;
	/// <summary>
	/// Scratch rotation and raycast results, reused every step instead of being allocated each
	/// time.
	/// </summary>
	private Quaternion q;
	private RaycastHit hit;
	private RaycastHit hitFO;

	/// <summary>
	/// Runs only for skaters already in DB.instance.Skaters, and only once, because skedi doubles
	/// as the started flag. It faces the park origin, loads the model-side components, sets up bots
	/// by game mode and, in battle mode, finds the BattleManager on the "Attach" object.
	/// </summary>
	public void StartSkater() {
		if(!DB.instance.Skaters.Contains(this)) {
			return;
		}
        // SetMySkater and SetOtherPeer call StartSkater only while skedi is null, so this check
        // stops a second setup.
        if(skedi != null) {
            return;
        }
        // The heading is taken from the new facing so that ground alignment, which rebuilds
        // rotation from yy, does not turn the skater back.
        transform.LookAt(Vector3.zero);
        yy = transform.eulerAngles.y;
        
        // Settings that have a model.
        skedi = GetComponent<SkaterEdit>();
		skedi.SetSkater();
		skst = skedi.GetComponentByModel<SkaterState>();
		skst.Init();
		// Settings that have a model.

		if(IsAi) {
			// skedi is already assigned at this point, so SetMySkater does not re-enter
			// StartSkater. It enables physics before the AI is initialised.
			SetMySkater();
			skai = GetComponent<SkaterAI>();
			skai.Init();

			if(DB.instance.gameMode != DB.GameMode.BATTLE) {
				if(DB.instance.gameMode == DB.GameMode.MYPARK) {
					skai.SetAvatarRandom();
					// In MYPARK the bot reuses the player's own trick queue A.
					queueBotAir = DB.instance.dbTrick.queueTrickA;

				} else if(DB.instance.gameMode == DB.GameMode.OTHERPARK) {
					skai.SetAvatar(uiController.uiPopGoPark.CurrentStrWear);
					queueBotAir = DB.instance.dbTrick.GetTrickQueueByStr(uiController.uiPopGoPark.CurrentStrTrick);
				}

				// Outside battle mode, bot name and rank labels are hidden.
				txmRank.gameObject.SetActive(false);
				txmName.gameObject.SetActive(false);

			} else {
				skai.botInfo = DB.instance.GetBot(string.Empty);
				// In battle, bots take their trick list from the bot record with GRIND tricks
				// removed, so an air ollie never picks a grind entry.
				queueBotAir = DB.instance.dbTrick.GetTrickQueueByStr(skai.botInfo.StrTrick).Where(t => t.Type != TrickInfo.TrickType.GRIND).ToList();
				txmName.text = skai.botInfo.UserDisplayName;
				skai.SetAvatar(skai.botInfo.StrWear);
				UserWear = skai.botInfo.StrWear;
				UserName = skai.botInfo.UserName;
				UserClass = skai.botInfo.Class;
			}
		}

		if(DB.instance.gameMode == DB.GameMode.BATTLE) {
			battleManager = GameObject.Find("Attach").GetComponent<BattleManager>();
		}
	}

	/// <summary>
	/// Turns an already started remote-peer skater into a locally simulated bot. It relies on skedi
	/// from the earlier StartSkater, fetches the bot record by UserName and finishes with
	/// SetMySkater, which turns physics and colliders back on.
	/// </summary>
	public void ReStartAsBot() {
		IsOtherPeer = false;
		yy = transform.eulerAngles.y;
		skst = skedi.GetComponentByModel<SkaterState>();
		skst.Init();
		battleManager = GameObject.Find("Attach").GetComponent<BattleManager>();

		skai = GetComponent<SkaterAI>();
		skai.Init();

		skai.botInfo = DB.instance.GetBot(UserName);
		queueBotAir = DB.instance.dbTrick.GetTrickQueueByStr(skai.botInfo.StrTrick).Where(t => t.Type != TrickInfo.TrickType.GRIND).ToList();

		SetMySkater();
	}

	/// <summary>
	/// Caches components, initialises grind, score and run, and finds the balance child transforms.
	/// Both SetMySkater and SetOtherPeer call it before they toggle those transforms' colliders.
	/// SetReceiver runs last because the handlers need eventReceiver.
	/// </summary>
	private void Init() {
		Tra = transform;
        Rigi = GetComponent<Rigidbody>();
		grind = GetComponent<SkaterGrind>();
		grind.Init();
		score = GetComponent<SkaterScore>();
		score.Init();
		skrun = GetComponent<SkaterRun>();
		skrun.Init();
		eventReceiver = skedi.GetComponentByModel<EventReceiver>();
		sound = GameObject.Find("Attach").GetComponent<GameSound>();
		CenterOfBalance = Tra.Find("CenterOfBalance");
		UnderOfBalance = Tra.Find("UnderOfBalance");
		
		SetReceiver();
	}

	/// <summary>
	/// Makes this skater simulated on this device (player or bot). It enables all colliders, a
	/// dynamic rigidbody with gravity, and the grind, score and this component. For a human player
	/// it also copies identity and wear from DB.
	/// </summary>
	public void SetMySkater() {
		IsOtherPeer = false;
		if(skedi == null) {
			StartSkater();
		}
        Init();

        //--- Active colliders
        Transform tra = transform.Find("penetrateGuard");
        tra.GetComponent<CapsuleCollider>().enabled = true;
        tra.gameObject.SetActive(true);
		UnderOfBalance.gameObject.SetActive(true);
		UnderOfBalance.GetComponent<SphereCollider>().enabled = true;
		CenterOfBalance.gameObject.SetActive(true);
		CenterOfBalance.GetComponent<SphereCollider>().enabled = true;
		GetComponent<SphereCollider>().enabled = true;
		//--- Active colliders

		//--- Initialize rigidbody.
		Rigi.isKinematic = false;
		Rigi.useGravity = true;
		//--- Initialize rigidbody.
		grind.enabled = true;
		score.enabled = true;
		enabled = true;
		txmRank.text = DB.instance.Skaters.Count.ToString();	//AI have a rank text. But SetMySkater() called when the AI set to DB.instance.Skaters. This moment count of skaters isn't complite.

		if(!IsAi) {
			UserName = DB.instance.UserID;
			UserClass = DB.instance.GetClass(DB.instance.CurrentRankHistory);
			txmName.text = DB.instance.UserDisplayName;
			txmRank.gameObject.SetActive(false);
			txmName.gameObject.SetActive(false);
			skedi.SetAllTex(DB.instance.Textures);
			UserWear = DB.instance.StrWear;

			// The selector UI is set up only outside battle mode.
			if(DB.instance.gameMode != DB.GameMode.BATTLE) {
				uiController.SetSelector();
			}
		}
	}

	public void SetTxmRank(int num) {
		txmRank.text = num.ToString();
	}

	/// <summary>
	/// skeui.Init receives this skater, so a player's UI is bound here rather than in SetMySkater.
	/// </summary>
	public void SetData(CameraController cc, UIController uic, UISkate uis) {
		cameraController = cc;
		uiController = uic;
		skeui = uis;
		skeui.Init(this);
	}

	public void SetUic(UIController uic) {
		uiController = uic;
	}

	/// <summary>
	/// Shows a remote player whose pose arrives over the network. The rigidbody becomes kinematic
	/// without gravity, colliders and the penetrate guard are switched off, and the grind, score
	/// and this component stop updating.
	/// </summary>
	public void SetOtherPeer() {
		IsOtherPeer = true;
		if(skedi == null) {
			StartSkater();
		}
        Init();
        
        //--- Deactive colliders
        Rigi.useGravity = false;
		Rigi.isKinematic = true;
		GetComponent<SphereCollider>().enabled = false;
		CenterOfBalance.GetComponent<SphereCollider>().enabled = false;
		CenterOfBalance.gameObject.SetActive(false);
		UnderOfBalance.GetComponent<SphereCollider>().enabled = false;
		UnderOfBalance.gameObject.SetActive(false);
		//--- Deactive colliders

		//--- Deactive pennetrate guard
		Transform tra = transform.Find("penetrateGuard");
        tra.GetComponent<CapsuleCollider>().enabled = false;
        tra.gameObject.SetActive(false);
		//--- Deactive pennetrate guard

		grind.enabled = false;		//For spark effects
		score.enabled = false;		//UI
		enabled = false;	//Update() and onEnable is not called.
	}


	//### Synchros ###
	public void SyncAnmation(string name, float time) {
	}
	/// <summary>
	/// Network call that plays an animation cross-fade. It is ignored until skst exists and runs
	/// after five current frame times, for example 5 × 0.016 ≈ 0.08 s.
	/// </summary>
	[PunRPC]
	private void receiveAnimation(string name, float time) {
		if(skst == null) {
			return;
		}
		//--- Little DELAY
		StartCoroutine(DelayMethod(Time.deltaTime * 5f, () => {
			skst.toCrossFade(name, time);
		}));
	}

	/// <summary>
	/// Coroutine helper that waits the given seconds on scaled time and then invokes the action.
	/// </summary>
	private IEnumerator DelayMethod(float waitTime, UnityAction action) {
		yield return new WaitForSeconds(waitTime);
		action();
	}

	public void SyncEditSkater() {
	}

	public void SyncMineSkater() {
	}

	[PunRPC]
	private void receiveEditSkater(string wear, string dname, string uname, string c, int index, int p, bool isai) {
		Debug.Log("receiveEditSkater() " + gameObject.name + "   dname: " + dname + "   index: " + index + "pid: " + p + " isai: " + isai);
		if(DB.instance.Skaters.IndexOf(this) > -1) {
			return;
		}
		if(index < 0) {
			return;
		}
		if(DB.instance.Skaters.Count <= index) {
			// Adding to Skaters must come before SetOtherPeer, because StartSkater returns early
			// for skaters not in the list.
			DB.instance.Skaters.Add(this);
		} else {
			Debug.Log(DB.instance.Skaters.Count);
			DB.instance.Skaters[index] = this;
		}
		SetOtherPeer();
		skedi.SetAllTex(DB.instance.GetHashByStrWear(wear));
		UserWear = wear;
		txmName.text = dname;
		txmRank.text = (index + 1).ToString();
		UserName = uname;
		UserClass = c;
		Pid = p;
		IsAi = isai;

		battleManager.Entry(index, dname);
	}

	[PunRPC]
	private void prepareBattle() {
		Debug.Log("prepareBattle()");
		if(!IsAi) {
			if(!IsOtherPeer) {
				battleManager.PrepareBattle();
			}
		}
	}

	[PunRPC]
	private void startBattle() {
		Debug.Log("startBattle()");
		if(!IsAi) {
			if(!IsOtherPeer) {
				battleManager.StartBattle();
			}
		}
	}
	//### Synchros ###

	private void OnDestroy() {
	}
	

	//### Receiver ###

	public void SetReceiver() {
		if(eventReceiver == null) {
			return;
		}

		// Kick speeds are set along the facing: below 5 the speed becomes 6, from 5 up to 11 it
		// becomes 10, and at 11 or more it is left unchanged. A speed of 7 therefore jumps to 10.
		eventReceiver.actPushKick = () => {
			if(timeBufPush > 0f) {
				return;
			}

			timeBufPush = 0.5f;
			soundPushAdjust(Rigi.velocity.magnitude);

			if(Rigi.velocity.magnitude < 5f) {
				Rigi.velocity = new Vector3(Tra.forward.x, Tra.forward.y, Tra.forward.z) * 6f;
			} else if(Rigi.velocity.magnitude < 11f) {
				Rigi.velocity = new Vector3(Tra.forward.x, Tra.forward.y, Tra.forward.z) * 10f;
			}
		};

		// When the landing animation ends outside AIR or CROUCH, the skater returns to IDLE. The
		// exception is the local human on the SKATE camera with zero stamina, who goes to TIRED
		// and has the skate UI hidden.
		eventReceiver.actRandingEnd = () => {
			if(skst.state != SkaterState.State.AIR && skst.state != SkaterState.State.CROUCH) {
				if(!IsAi) {
					if(cameraController.mode == CameraController.ModeCamera.SKATE && DB.instance.CurrentSta == 0) {
						// Reset so that the TIRED slow-down in FixedUpdate counts its 100 steps
						// from the start.
						cntTired = 0;
						skst.ToState(SkaterState.State.TIRED, true);
						uiController.ShowSkateUI(false);
					} else {
						skst.ToState(SkaterState.State.IDLE, true);
					}
				} else {
					skst.ToState(SkaterState.State.IDLE, true);
				}
			}
		};

		eventReceiver.actRunRandingEnd = () => {
			skst.ToState(SkaterState.State.RUNWAIT, false);
		};

		eventReceiver.actFallOverEnd = () => {
			Rigi.velocity = Vector3.zero;
			DisHigh = 0f;		//In this time, if the skater on railing you are hopefull that the skater does not refer the DisHigh.
			skst.ToState(SkaterState.State.IDLE);
		};

		// Coffin animation end returns to IDLE with the default ToState option.
		eventReceiver.actCoffinEnd = () => skst.ToState(SkaterState.State.IDLE);
	}

	//### Receiver ###



	public void OllieBtnDown(TrickInfo trickInfo = null) {
		if(skst.state == SkaterState.State.AIR ||
			skst.state == SkaterState.State.OLLIE ||
			skst.state == SkaterState.State.FALLOVER ||
			skst.state == SkaterState.State.RUNJUMP ||
			skst.state == SkaterState.State.COFFINJUMP) {
			return;
		}

		if(!skrun.OnRun &&
			skst.state != SkaterState.State.COFFIN) {
			if(trickInfo == null) {
				if(IsAi) {
					// Wraps the index before reading, so with 3 tricks an index of 3 becomes 0.
					// OllieBtnUp reads the same slot and then advances.
					if(queueBotAir.Count <= cntQueueBot) {
						cntQueueBot = 0;
					}
					trickInfo = queueBotAir[cntQueueBot];

				} else {
		        	trickInfo = DB.instance.dbTrick.GetTrickNextA();
				}
			}
			// Set now so the crouch already knows whether the upcoming jump is a nollie.
			IsNollie = trickInfo.Type == TrickInfo.TrickType.NOLLIE;
            skst.ToState(SkaterState.State.CROUCH);
			if(!IsAi) {
				if(Rigi.velocity.magnitude < 10f && cameraController.mode == CameraController.ModeCamera.SKATE) {
					Rigi.velocity *= 1.2f;
				}
			}
        }
		if(grind.railSlowTime > 0f) {
			grind.railSlowTime = 0f;
		}
		TimeOllieBtn = 0.6f;
    }

    /// <summary>
    /// Has two roles. In OLLIE, a release adds stick spin to the spin already running. Otherwise it
    /// performs the jump: a run jump, or a trick ollie with scoring and stick-chosen spin, and it
    /// also leaves any grind.
    /// </summary>
    public void OllieBtnUp() {
		if(skst.state == SkaterState.State.RUNJUMP ||
			skst.state == SkaterState.State.COFFINJUMP ||
			skst.state == SkaterState.State.FALLOVER) {
			return;
		}
		grind.StopSparks();

		// Mid-air: if the existing rate already points the stick's way, it is reset to full
		// strength. Otherwise half is added. With spinPower 1 and a flip rate of -100, a forward
		// stick gives -100 + 170 = 70. With a flip rate of 50 it gives 340.
		if(skst.state == SkaterState.State.OLLIE) {
			if(VecOllie.magnitude > 0.3f) {
                // Atan2(x, y) measures the stick angle from straight up: 0 is up, 90 is right, -90
                // is left and ±180 is down. The 30° bands map to the SpinType sectors. spinPower
                // is magnitude / 1.5 capped at 1, so a magnitude of 0.9 gives 0.6, or 204 deg/s.
                angleStickOllie = Mathf.Atan2(VecOllie.x, VecOllie.y) * Mathf.Rad2Deg;
                spinPower = VecOllie.magnitude / 1.5f;
                if(spinPower > 1f) {
                    spinPower = 1f;
                }
                    if(angleStickOllie <= 30f && angleStickOllie >= -30f) {
						if(spinForceFlip > 0f) {
							spinForceFlip = spin_force * spinPower;
						} else {
							spinForceFlip += spin_force * spinPower / 2;
						}
                        // spinType changes only from NONE, so the first direction chosen in the
                        // air decides how onAirRotation applies the rates.
                        if(spinType == SpinType.NONE) {
                            spinType = SpinType.FRONT;
                        }
                    } else if(angleStickOllie >= 150f || angleStickOllie <= -150f) {
						if(spinForceFlip < 0f) {
							spinForceFlip = -spin_force * spinPower;
						} else {
							spinForceFlip -= spin_force * spinPower / 2;
						}
                        if(spinType == SpinType.NONE) {
							spinType = SpinType.BACK;
                        }
                    } else if(angleStickOllie >= 60f && angleStickOllie <= 120f) {
						if(spinForceSide > 0f) {
							spinForceSide = spin_force * spinPower;
						} else {
							spinForceSide += spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.RIGHT;
						}
					} else if(angleStickOllie <= -60f && angleStickOllie >= -120f) {
						if(spinForceSide < 0f) {
							spinForceSide = -spin_force * spinPower;
						} else {
							spinForceSide -= spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.LEFT;
						}
					} else if(angleStickOllie > 30f && angleStickOllie < 60f) {
						if(spinForceFlip > 0f) {
							spinForceFlip = spin_force * spinPower;
						} else {
							spinForceFlip += spin_force * spinPower / 2;
						}
						if(spinForceSide > 0f) {
							spinForceSide = spin_force * spinPower;
						} else {
							spinForceSide += spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.FRONTRIGHT;
						}
					} else if(angleStickOllie > 120f && angleStickOllie < 150f) {
						if(spinForceFlip < 0f) {
							spinForceFlip = -spin_force * spinPower;
						} else {
							spinForceFlip -= spin_force * spinPower / 2;
						}
						if(spinForceSide > 0f) {
							spinForceSide = spin_force * spinPower;
						} else {
							spinForceSide += spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.BACKRIGHT;
						}
					} else if(angleStickOllie < -30f && angleStickOllie > -60f) {
						if(spinForceFlip > 0f) {
							spinForceFlip = spin_force * spinPower;
						} else {
							spinForceFlip += spin_force * spinPower / 2;
						}
						if(spinForceSide < 0f) {
							spinForceSide = -spin_force * spinPower;
						} else {
							spinForceSide -= spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.FRONTLEFT;
						}
					} else if(angleStickOllie < -120f && angleStickOllie > -150f) {
						if(spinForceFlip < 0f) {
							spinForceFlip = -spin_force * spinPower;
						} else {
							spinForceFlip -= spin_force * spinPower / 2;
						}
						if(spinForceSide < 0f) {
							spinForceSide = -spin_force * spinPower;
						} else {
							spinForceSide -= spin_force * spinPower / 2;
						}
						if(spinType == SpinType.NONE) {
							spinType = SpinType.BACKLEFT;
						}
					}
            }
			return;
		}

		//OllieFun
		if(skrun.OnRun) {
			//RunJump
			skst.ToState(SkaterState.State.RUNJUMP, false);
			Rigi.AddForce(Vector3.up * 15000f);
			return;
        } 

		TrickInfo trickInfo;
        // A coffin jump always uses the trick record with id 999.
        if(skst.state == SkaterState.State.COFFIN) {
			trickInfo = DB.instance.dbTrick.GetTrickInfo(999);
        } else if(IsAi) {
			trickInfo = queueBotAir[cntQueueBot];
			cntQueueBot++;
			if(cntQueueBot >= queueBotAir.Count) {
				cntQueueBot = 0;
			}
		} else {
        	trickInfo = DB.instance.dbTrick.GetTrickNextA(true);
        }
		// Ollie switches the state to OLLIE first, and only then is the trick recorded for scoring
		// and shown in the player's UI.
		Ollie(trickInfo);

		score.SetTrick(trickInfo);
		if(!IsAi) {
			skeui.SetTrick(trickInfo, score.CurrentScore);
		}
		// At takeoff the stick sets the spin outright, replacing spinType and rates, unlike the
		// blending used mid-air.
		if(VecOllie.magnitude > 0.3f) {
			angleStickOllie = Mathf.Atan2(VecOllie.x, VecOllie.y) * Mathf.Rad2Deg;
			spinPower = VecOllie.magnitude / 1.5f;
			if(spinPower > 1f) {
				spinPower = 1f;
			}
			if(angleStickOllie <= 30f && angleStickOllie >= -30f) {
				spinType = SpinType.FRONT;
				spinForceFlip = spin_force * spinPower;
            } else if(angleStickOllie >= 150f || angleStickOllie <= -150f) {
                spinType = SpinType.BACK;
				spinForceFlip = -spin_force * spinPower;
			} else if(angleStickOllie >= 60f && angleStickOllie <= 120f) {
				spinType = SpinType.RIGHT;
				spinForceSide = spin_force * spinPower;
			} else if(angleStickOllie <= -60f && angleStickOllie >= -120f) {
				spinType = SpinType.LEFT;
				spinForceSide = -spin_force * spinPower;
			} else if(angleStickOllie > 30f && angleStickOllie < 60f) {
				spinType = SpinType.FRONTRIGHT;
				spinForceSide = spin_force * spinPower;
				spinForceFlip = spin_force * spinPower;
			} else if(angleStickOllie > 120f && angleStickOllie < 150f) {
				spinType = SpinType.BACKRIGHT;
				spinForceSide = spin_force * spinPower;
				spinForceFlip = -spin_force * spinPower;
			} else if(angleStickOllie < -30f && angleStickOllie > -60f) {
				spinType = SpinType.FRONTLEFT;
				spinForceSide = -spin_force * spinPower;
				spinForceFlip = spin_force * spinPower;
			} else if(angleStickOllie < -120f && angleStickOllie > -150f) {
				spinType = SpinType.BACKLEFT;
				spinForceSide = -spin_force * spinPower;
				spinForceFlip = -spin_force * spinPower;
			}
        }

		// Captured at takeoff so flips turn about a fixed sideways axis even while the transform
		// itself rotates.
		axisAirUp = Tra.up;                 
		axisAirRight = Tra.right;            

		if(grind.grindType != SkaterGrind.GrindType.NONE) {
			grind.grindType = SkaterGrind.GrindType.NONE;
		}
		if(grind.railSlowTime > 0f) {
			grind.railSlowTime = 0f;
		}
	}

	/// <summary>
	/// Performs the jump for a trick. It sets the motion name, handles the nollie turn, enters
	/// OLLIE or COFFINJUMP, applies the upward force and plays a sound.
	/// </summary>
	public void Ollie(TrickInfo trickInfo) {
		skst.TrickName = trickInfo.MotionName;
		IsNollie = (trickInfo.Type == TrickInfo.TrickType.NOLLIE);
		if(skst.state == SkaterState.State.COFFIN) {
			IsNollie = false;
		}
		// A nollie turns the body 180° and mirrors the x scale. Randing switches stance back when
		// the trick lands.
		if(IsNollie) {
			yy += 180f;
			Tra.Rotate(0f, 180, 0f);
			if(Tra.localScale.x == 1f) {
				Tra.localScale = new Vector3(-1f, 1f, 1f);
			} else {
				Tra.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		if(skst.state == SkaterState.State.COFFIN) {
			skst.ToState(SkaterState.State.COFFINJUMP);
		} else {
			skst.ToState(SkaterState.State.OLLIE);
		}
		// When the roll is near 90° or 270°, the board is on its side (a wall). The jump pushes
		// along its local up plus some world up.
		if((Tra.eulerAngles.z > 89 && Tra.eulerAngles.z < 91) || (Tra.eulerAngles.z > 269 && Tra.eulerAngles.z < 271)) {
			Rigi.AddForce(Tra.up * 8000f + Vector3.up * 4000f);
		} else {
			// Extra lift shrinks as the skater already rises. With a vertical speed of 2, v = 8
			// and the force is (9000 + 7200) × TimeOllieBtn, which is 14580 at 0.9. At a vertical
			// speed of 10 or more, only 9000 × TimeOllieBtn remains.
			var v = 10f - Rigi.velocity.y;
			if(v < 0f) {
				v = 0f;
			}
			if(TimeOllieBtn > 1f) {
				TimeOllieBtn = 1f;
			} else if(TimeOllieBtn < 0.7f) {
				TimeOllieBtn = 0.7f;
			}
			if(skst.state == SkaterState.State.COFFIN) {
				TimeOllieBtn = 0.7f;
			}
			Rigi.AddForce((Vector3.up * 9000f + Vector3.up * 900f * v) * TimeOllieBtn);
		}
		
		if(grind.grindType != SkaterGrind.GrindType.NONE) {
			SoundPut("railto");
		} else {
			if(skst.state != SkaterState.State.COFFINJUMP) {
				SoundPut("ollie", 0.5f);
			}
		}
	}

	/// <summary>
	/// Preset spin helpers that fire only on the ground. They set a full-strength spin and jump
	/// through OllieBtnUp, where a stick tilted past 0.3 replaces the preset.
	/// </summary>
	public void SpinRight() {
		if(skst.state == SkaterState.State.OLLIE ||
			skst.state == SkaterState.State.AIR ||
			skst.state == SkaterState.State.RUNJUMP ||
			skst.state == SkaterState.State.COFFINJUMP
		) {
			return;
		}
		spinType = SpinType.RIGHT;
		spinForceSide = spin_force;
		OllieBtnUp();
	}

	public void SpinBack() {
		if(skst.state == SkaterState.State.OLLIE ||
			skst.state == SkaterState.State.AIR ||
			skst.state == SkaterState.State.RUNJUMP ||
			skst.state == SkaterState.State.COFFINJUMP
		) {
			return;
		}
		spinType = SpinType.BACK;
		spinForceFlip = -spin_force;
		OllieBtnUp();
	}

	public void SpinBackRight() {
		if(skst.state == SkaterState.State.OLLIE ||
			skst.state == SkaterState.State.AIR ||
			skst.state == SkaterState.State.RUNJUMP ||
			skst.state == SkaterState.State.COFFINJUMP
		) {
			return;
		}
		spinType = SpinType.BACKRIGHT;
		spinForceSide = spin_force;
		spinForceFlip = -spin_force;
		OllieBtnUp();
	}

	/// <summary>
	/// Calls the Android activity method "ChaPing", then stops all motion and drops the skater at a
	/// random park position facing the origin.
	/// </summary>
	public void ToEntry() {
		using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject curAct = actClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				curAct.Call("ChaPing");
			}
		}
		Rigi.velocity = Vector3.zero;
		Rigi.angularVelocity = Vector3.zero;
		Tra.position = DB.instance.GetRandomPosition();
		Tra.LookAt(Vector3.zero);
	}

	public void ToMenu() {
		Rigi.velocity = Vector3.zero;
		uiController.OpenMenu();
		skst.ToState(SkaterState.State.POSE);
		using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject curAct = actClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				curAct.Call("ChaPing");
			}
		}
	}

	public void MenuToSkate() {
        skst.ToState(SkaterState.State.IDLE);
		SetReceiver();
	}

	/// <summary>
	/// Turns the model 40° for the menu view. PoseOnMenu(true) turns it back by the same amount.
	/// </summary>
	public void IdleOnMenu() {
		skst.ToState(SkaterState.State.IDLE);
		Tra.Rotate(0f, 40f, 0f);
		SetReceiver();
	}

	public void PoseOnMenu(bool returnRot = false) {
		if(returnRot) {
			Tra.Rotate(0f, -40f, 0f);
		}
		skst.ToState(SkaterState.State.POSE);
		SetReceiver();
	}

	/// <summary>
	/// Entering a coffin while airborne goes straight to COFFINJUMP.
	/// </summary>
	public void Coffin(bool isStart) {
		if(isStart) {
			if(skst.state == SkaterState.State.OLLIE ||
				skst.state == SkaterState.State.AIR
			) {
				skst.ToState(SkaterState.State.COFFINJUMP);
			} else {
				skst.ToState(SkaterState.State.COFFIN);
			}
		} else {
			skst.ToState(SkaterState.State.COFFINRETURN);
		}
	}

	
	/// <summary>
	/// Per-physics-step driver, skipped entirely for remote peers. Bots run their AI and players
	/// run stamina timing, then both share the same physics. Grinding and running each hand off to
	/// their own component and return early. Otherwise it handles push and turn input, slope
	/// steering, ground raycasts, side-slip removal and automatic stance switching.
	/// </summary>
	private void FixedUpdate() {
		if(IsOtherPeer) {
			return;
		}
		if(IsAi) {
			skai.ToFixedUpdate();
		} else {
			if(uiController != null && DB.instance.gameMode != DB.GameMode.BATTLE) {
				if(uiController.IsMenu()) {
					// The counter lets this check run on every 51st step, which is about once a
					// second at the default 0.02 s step.
					if(cntCheckSpan >= 50) {
						
						cntCheckSpan = 0;

						staTime = DB.instance.StartRecover;
			 			// This is the time left until one minute after StartRecover. Both parts
			 			// being ≤ 0 means the minute has passed. With a start of 10:00:00 and now
			 			// 10:01:05, the result is -5 s, so 1 stamina is recovered.
			 			staLastTime = System.DateTime.Now.Subtract(staTime.AddMinutes(1)).Negate();

						if(staLastTime.Minutes <= 0 && staLastTime.Seconds <= 0) {
							DB.instance.FluctStamina(1);
							uiController.uiHeader.ResetHeaderInfo();
						}
						
					} else {
						cntCheckSpan++;
					}
					return;
				}
				// While skating outside gacha, stamina is deducted once 6 s have passed since
				// StartRecover, judged by the seconds part alone. Every 10th deduction awards
				// experience from the park points and extra score.
				if(cameraController.mode != CameraController.ModeCamera.GACHA) {
					if(cntCheckSpan >= 50) {
						
						cntCheckSpan = 0;

						staTime = DB.instance.StartRecover;
			 			staLastTime = System.DateTime.Now.Subtract(staTime.AddSeconds(6)).Negate();
						
						if(staLastTime.Seconds <= 0) {
							DB.instance.consumStamina();
							consumptionStaminaOnePark++;
							if(consumptionStaminaOnePark == 10) {
								var apt = DB.instance.AddEx(score.Points, score.SumExScore);
								if(apt > 0) {
									skeui.PutAddEx(apt, score.Points, (int)score.SumExScore);
								}
								consumptionStaminaOnePark = 0;
							}
						}
						
					} else {
						cntCheckSpan++;
					}
				}
			}
			// In the gacha view the skater wraps by mirroring its position past ±400, so x = 401
			// becomes -401.
			if(cameraController.mode == CameraController.ModeCamera.GACHA) {
				if(Tra.position.x > 400f || Tra.position.x < -400f) {
					Tra.position = new Vector3(Tra.position.x * -1f, Tra.position.y, Tra.position.z);
				}
				if(Tra.position.z > 400f || Tra.position.z < -400f) {
					Tra.position = new Vector3(Tra.position.x, Tra.position.y, Tra.position.z * -1f);
				}
			}
		}
		// Rises by 3 per second, so from 0.6 it passes 1 after about 0.13 s and then stays put.
		if(TimeOllieBtn > 0f && TimeOllieBtn < 1f) {
			TimeOllieBtn += Time.deltaTime * 3f;
		}
		if(timeNoWallRide > 0f) {
			timeNoWallRide -= Time.deltaTime;
		}
		if(timeBufPush > 0f) {
			timeBufPush -= Time.deltaTime;
		}
		if(TimeBufWarp > 0f) {
			TimeBufWarp -= Time.deltaTime;
		}

		// The ride sound plays only while moving above 1 and in ground states. Turning plays it
		// 30% louder, and a coffin plays it only within 0.4 of the ground.
		if(Rigi.velocity.magnitude > 1f) {
			if(skst.state == SkaterState.State.IDLE || skst.state == SkaterState.State.PUSH || skst.state == SkaterState.State.CROUCH || skst.state == SkaterState.State.RANDING) {
				soundSwitchRide(true, Rigi.velocity.magnitude);
			} else if(DisHigh < 0.4f && (skst.state == SkaterState.State.COFFIN || skst.state == SkaterState.State.COFFINRETURN)) {
				soundSwitchRide(true, Rigi.velocity.magnitude);
			} else if(skst.state == SkaterState.State.TURNRIGHT || skst.state == SkaterState.State.TURNLEFT) {
				soundSwitchRide(true, Rigi.velocity.magnitude * 1.3f);
			} else {
				soundSwitchRide(false);
			}
		} else {
			soundSwitchRide(false);
		}

		//Remove
		if(Rigi.angularVelocity.magnitude > 1f) {
			Debug.Log("REMOVE ANGULAR VELOCITY");
			Rigi.angularVelocity = Vector3.zero;
		}
		//Remove

		if(skst.state == SkaterState.State.FALLOVER) {
			Rigi.velocity /= 1.05f;
			if(Physics.Raycast(CenterOfBalance.position, Vector3.down, out hitFO, 1f)) {
				q = Quaternion.FromToRotation(Vector3.up, hitFO.normal);
				q *= Quaternion.Euler(0f, yy, 0f);
				Tra.rotation = q;
			}
			return;
		} else if(skst.state == SkaterState.State.TIRED) {
			if(Rigi.velocity.magnitude > 1f && cntTired < 100) {
				Rigi.velocity /= 1.02f;
				cntTired++;
			} else {
				Rigi.velocity = Vector3.zero;
				if(!uiController.dialog.IsDialogActive() && !uiController.IsMenu()) {
					if(DB.instance.GetTotalX() >= 5) {
						uiController.dialog.ActYes = () => {
							DB.instance.PayX(5, true, () => {
								skst.ToState(SkaterState.State.IDLE);
								DB.instance.FluctStamina(100);
								uiController.uiHeader.ShowHeader(false);
								uiController.ShowSkateUI(true);
								if(DB.instance.Lang == "ja") {
									uiController.dialog.PutDialogOk("スタミナを回復しました");
								} else {
									uiController.dialog.PutDialogOk("Recovered stamina.");
								}
							}, () => {
								uiController.dialog.ActOk = () => {
									ToMenu();
								};
								if(DB.instance.Lang == "ja") {
									uiController.dialog.PutDialogOk("通信に失敗しました\nメニューに戻ります");
								} else {
									uiController.dialog.PutDialogOk("Failed to data connection.");
								}
							});
						};
						uiController.dialog.ActNo = () => {
							ToMenu();
						};
						if(DB.instance.Lang == "ja") {
                            uiController.dialog.PutDialogYesNo("スタミナが切れました。\nX5消費して回復しますか？");
						} else {
							uiController.dialog.PutDialogYesNo("精力用完了\n你想通过购买回复 X 5？");
						}
						uiController.uiHeader.ShowHeader(true);
					} else {
						uiController.dialog.ActOk = () => {
							ToMenu();
						};
						if(DB.instance.Lang == "ja") {
							uiController.dialog.PutDialogOk("スタミナが切れました\nメニューに戻ります");
						} else {
							uiController.dialog.PutDialogOk("Stamina has run out.");
						}
					}
				}
			}
		}
		
		// While grinding, SkaterGrind drives motion and the rest of the step is skipped.
		if(grind.grindType != SkaterGrind.GrindType.NONE) {
			grind.OnGrind();
			soundSwitchGrind(Rigi.velocity.magnitude);
			return;
		}
        if(skrun.OnRun) {
            skrun.RunUpdate();
            return;
        }
        
		// On flat ground while idle or turning, a speed loss of more than 2 in one step, for
		// example 8 down to 5, pushes with 800 × PreVel in the opposite direction. Euler angles
		// range from 0 to 360 here, so only the "< 1" parts restrict the check.
		if(skst.state == SkaterState.State.IDLE ||
			skst.state == SkaterState.State.TURNRIGHT ||
			skst.state == SkaterState.State.TURNLEFT) {
			if(Rigi.velocity.magnitude - PreVel.magnitude < -2f) {
				if(Tra.rotation.eulerAngles.x < 1f && Tra.rotation.eulerAngles.x > -1f &&
					Tra.rotation.eulerAngles.z < 1f && Tra.rotation.eulerAngles.z > -1f) {
					Rigi.AddForce(PreVel * -800f);
				}
			}
		}
        // Stored after that comparison so the next step compares against this step's velocity.
        PreVel = Rigi.velocity;

		//Push
        
		if(VecPush.magnitude > 0.1f) {
            angleStickPush = Mathf.Atan2(VecPush.x, VecPush.y) * Mathf.Rad2Deg;
            if(angleStickPush < 30f && angleStickPush > -30f) {
                skst.ToState(SkaterState.State.PUSH);
                yy += angleStickPush / 100f;
				if(skst.state == SkaterState.State.RUNJUMP) {
					Rigi.AddForce(Tra.forward * 10f);
				} 
				if(skst.state == SkaterState.State.COFFIN) {
					if(Rigi.velocity.magnitude < 10f) {
						Rigi.AddForce(Tra.forward * 100f);
					}
				}
            } else {
                // Braking divides speed by 1.1 each step except during OLLIE or RANDING.
                if((angleStickPush > 150f || angleStickPush < -150f) && Rigi.velocity.magnitude > 0f) {
                    skst.ToState(SkaterState.State.BRAKE);
                    if(skst.state != SkaterState.State.OLLIE && skst.state != SkaterState.State.RANDING) {
                        Rigi.velocity /= 1.1f;
                    }
                }
				else if(skst.state == SkaterState.State.OLLIE || skst.state == SkaterState.State.RUNJUMP) {
					if(angleStickPush > 0f) {
						Rigi.AddForce(Quaternion.Euler(0f, 90f, 0f) * Rigi.velocity.normalized * 200f);
					} else {
						Rigi.AddForce(Quaternion.Euler(0f, 90f, 0f) * Rigi.velocity.normalized * -200f);
					}
				}
				else {
                    // Turning changes the heading by angle / 50 per step, so 90° gives 1.8°. A
                    // mirrored x scale (switch stance) swaps which turn state matches a stick
                    // side.
                    yy += angleStickPush / 50f;
                    if(Tra.localScale.x == 1f) {
                        if(angleStickPush > 0f) {
                            skst.ToState(SkaterState.State.TURNRIGHT);
                        } else {
                            skst.ToState(SkaterState.State.TURNLEFT);
                        }
                    } else {
                        if(angleStickPush > 0f) {
                            skst.ToState(SkaterState.State.TURNLEFT);
                        } else {
                            skst.ToState(SkaterState.State.TURNRIGHT);
                        }
                    }
                }
            }
			if(grind.railSlowTime > 0f) {
				grind.railSlowTime = 0f;
			}
        } else if(grind.grindType == SkaterGrind.GrindType.NONE) {
            skst.ToDefault();
        }
		//Push
		
		if((skst.state == SkaterState.State.IDLE || skst.state == SkaterState.State.PUSH || skst.state == SkaterState.State.TURNRIGHT || skst.state == SkaterState.State.TURNLEFT) &&
			(Tra.up.y < 0.9 && Tra.up.y > 0.1)) {
			//Inclination
			transformInclinationX = Tra.rotation.eulerAngles.x;
			transformInclinationZ = Tra.rotation.eulerAngles.z;
			// Euler angles are moved into the -180..180 range, so 350 becomes -10 and the sign
			// shows the side of the tilt.
			if(transformInclinationX > 180f) {
				transformInclinationX -= 360f;
			}
			if(transformInclinationZ > 180f) {
				transformInclinationZ -= 360f;
			}
			if(Mathf.Abs(transformInclinationX) < Mathf.Abs(transformInclinationZ)) {
				yy -= transformInclinationZ / (3f * Rigi.velocity.magnitude + 1f);
			}
			//Inclination
		} else if((skst.state == SkaterState.State.IDLE || skst.state == SkaterState.State.PUSH || skst.state == SkaterState.State.TURNRIGHT || skst.state == SkaterState.State.TURNLEFT) &&
			(Tra.up.y <= 0.1 && Tra.up.y >= -0.1)) {
			//Inclination
			transformInclinationX = Tra.rotation.eulerAngles.x;
			transformInclinationZ = Tra.rotation.eulerAngles.z;
			if(transformInclinationX > 180f) {
				transformInclinationX -= 360f;
			}
			if(transformInclinationZ > 180f) {
				transformInclinationZ -= 360f;
			}
			if(Mathf.Abs(transformInclinationX) < Mathf.Abs(transformInclinationZ)) {
				yy -= transformInclinationZ / (20f * Rigi.velocity.magnitude + 1f);
			}
			//Inclination
		}

		// Looks along local down for up to 100 units. Only surfaces tagged Ground, Jib,
		// GrindCollider or JibChild count. An untagged hit leaves the rotation unchanged for this
		// step.
		if(Physics.Raycast(CenterOfBalance.position, -Tra.up, out hit, 100f)) {
			if(hit.transform.tag == "Ground" || hit.transform.tag == "Jib" || hit.transform.tag == "GrindCollider" || hit.transform.tag == "JibChild") {
				//--- At aerial state. skater is rotated smoothly.
				if(hit.distance > 1.2f ||
					skst.state == SkaterState.State.OLLIE ||
					skst.state == SkaterState.State.AIR ||
					skst.state == SkaterState.State.RUNJUMP ||
					skst.state == SkaterState.State.COFFINJUMP) {
					if(hit.distance > 1.5f &&
						skst.state != SkaterState.State.OLLIE &&
						skst.state != SkaterState.State.RUNJUMP &&
						skst.state != SkaterState.State.COFFIN &&
						skst.state != SkaterState.State.COFFINJUMP) {
						skst.ToState(SkaterState.State.AIR);
					}
					if(hit.distance > 1.5f &&
						skst.state == SkaterState.State.COFFIN) {
						skst.ToState(SkaterState.State.COFFINJUMP);
					}
					onAirRotation(hit.distance);
					return;
				//--- At landed state.
				} else {
					// On the ground, up is matched to the surface normal and heading to yy,
					// closing 30% of the gap each step.
					q = Quaternion.FromToRotation(Vector3.up, hit.normal);
					if(yy == float.NegativeInfinity || yy == float.PositiveInfinity) {
						Debug.Log("yy is infinity");
					}
					q *= Quaternion.Euler(0f, yy, 0f);
					Tra.rotation = Quaternion.Lerp(Tra.rotation, q, .3f);
					if(DisHigh != 0f) {
						DisHigh = 0f;
					}
				}
			}
		//--- Not have get ground. Enter at aerial.
		} else {
			// With nothing below within 100 units, the skater is treated as airborne and spun with
			// distance 100.
			if(skst.state != SkaterState.State.OLLIE && skst.state != SkaterState.State.AIR) {
				skst.ToState(SkaterState.State.AIR);
			}
			onAirRotation(100f);
		}

		if(skst.state != SkaterState.State.OLLIE && skst.state != SkaterState.State.AIR) {
			// Removes the sideways part of velocity. With velocity (3, 0, 4) and right (1, 0, 0),
			// velocity becomes (0, 0, 4).
			float pp = Vector3.Dot(Rigi.velocity, Tra.right);
			Rigi.velocity -= (Tra.right * pp);		//No side slip
		}
		// Switches stance when rolling backwards against the facing. cos and sin of the yaw are
		// the forward z and x. At yaw 180 (cos -1) while moving with z velocity 2, the first test
		// matches.
		if(Rigi.velocity.magnitude > 0.01f) {
			if(skst.state == SkaterState.State.IDLE || skst.state == SkaterState.State.RANDING) {
				if(IsAi || cameraController.mode != CameraController.ModeCamera.GACHA) {
					var sin = Mathf.Sin(Tra.rotation.eulerAngles.y * Mathf.Deg2Rad);
					var cos = Mathf.Cos(Tra.rotation.eulerAngles.y * Mathf.Deg2Rad);
					bool b = (Mathf.Abs(Rigi.velocity.x) > Mathf.Abs(Rigi.velocity.z));
					if((!b && (Rigi.velocity.z > 1f && cos < -0.5f)) ||
						(!b && (Rigi.velocity.z < -1f && cos > 0.5f)) ||
						(b && (Rigi.velocity.x > 1f && sin < 0.5f)) ||
						(b && (Rigi.velocity.x < -1f && sin > 0.5f))) {
						SwitchStance();
					}
				}
			}
		}
	}

	/// <summary>
	/// Adding or subtracting 180 keeps yy near the 0–360 range, so 200 becomes 20 and 90 becomes
	/// 270. The x scale is mirrored as well.
	/// </summary>
	public void SwitchStance() {
		if(yy < 180f) {
			yy += 180f;
			Tra.Rotate(0f, 180, 0f);
		} else {
			yy -= 180f;
			Tra.Rotate(0f, -180, 0f);
		}
		if(Tra.localScale.x == 1f) {
			Tra.localScale = new Vector3(-1f, 1f, 1f);
		} else {
			Tra.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Acts when pitch or roll lies between 60° and 300° (180 excluded) and ground is within 0.8
	/// below the center. Off OLLIE the skater is lifted by (up + world up) / 4. In OLLIE it falls
	/// over, all spin and trick input is cleared and the trick score is dropped.
	/// </summary>
	public void TouchBalance() {
		Vector3 eTRA = Tra.eulerAngles;
		if((eTRA.x > 180f && eTRA.x < 300f) ||
			(eTRA.x < 180f && eTRA.x > 60f) ||
			(eTRA.z > 180 && eTRA.z < 300f) ||
			(eTRA.z < 180 && eTRA.z > 60f)) {
			if(Physics.Raycast(CenterOfBalance.position, Vector3.down, out hitFO, .8f)) {
				if(skst.state != SkaterState.State.OLLIE) {
					Tra.position += (Tra.up + Vector3.up) / 4f;
				} else {
					q = Quaternion.FromToRotation(Vector3.up, hitFO.normal);
					q *= Quaternion.Euler(0f, yy, 0f);
					Tra.rotation = q;
					skst.ToState(SkaterState.State.FALLOVER);
					spinForceSide = 0f;
					spinForceFlip = 0f;
					TimeOllieBtn = 0f;
					VecOllie = Vector2.zero;
					grind.ResetOneTrick();
					if(!IsAi) {
						skeui.RemoveScore();
					}
					score.Reset();
				}
			}
		}
	}
	
	/// <summary>
	/// Air step: applies the spin for this step, updates DisHigh from raycasts, turns the board
	/// toward a surface ahead and calls Randing once DisHigh is below 0.4. Landing animation frames
	/// are left alone.
	/// </summary>
	private void onAirRotation(float dis) {
		if(skst.state == SkaterState.State.RANDING) {
			return;
		}
		// Side spin turns about local up through the body center. yy follows, so ground alignment
		// keeps the landed heading. Each step removes dt × rate / 2, so 340 becomes about 336.6 at
		// a 0.02 s step. Decay stops within ±10.
		if(spinType == SpinType.RIGHT || spinType == SpinType.LEFT) {
			Tra.RotateAround(GetCenterOfBodyPosition(), Tra.up, spinForceSide * Time.deltaTime);
			yy += spinForceSide * Time.deltaTime;
			score.SetSpin(spinForceSide * Time.deltaTime);
			if(spinForceSide > 10f || spinForceSide < -10f) {
				spinForceSide -= Time.deltaTime * spinForceSide / 2f;
			}
		} else if(spinType == SpinType.BACK || spinType == SpinType.FRONT) {
			// Flips do not run during COFFINJUMP. A nollie reverses the flip direction because the
			// body was turned 180° at takeoff.
			if(skst.state != SkaterState.State.COFFINJUMP) {
				if(IsNollie) {
					Tra.RotateAround(GetCenterOfBodyPosition(), axisAirRight, -spinForceFlip * Time.deltaTime);
				} else {
					Tra.RotateAround(GetCenterOfBodyPosition(), axisAirRight, spinForceFlip * Time.deltaTime);
				}
				score.SetSpin(spinForceFlip * Time.deltaTime, true);
				if(spinForceFlip < -10f || spinForceFlip > 10f) {
					spinForceFlip -= Time.deltaTime * spinForceFlip / 2f;
				}
			}
        } else if(spinType == SpinType.FRONTRIGHT || spinType == SpinType.BACKRIGHT || spinType == SpinType.FRONTLEFT || spinType == SpinType.BACKLEFT) {
			if(skst.state != SkaterState.State.COFFINJUMP) {
				if(IsNollie) {
					Tra.RotateAround(GetCenterOfBodyPosition(), axisAirRight, -spinForceFlip * Time.deltaTime);
				} else {
					Tra.RotateAround(GetCenterOfBodyPosition(), axisAirRight, spinForceFlip * Time.deltaTime);
				}
				Tra.RotateAround(GetCenterOfBodyPosition(), Tra.up, spinForceSide * Time.deltaTime);
				yy += spinForceSide * Time.deltaTime;
				score.SetSpin(spinForceSide * Time.deltaTime);
				score.SetSpin(spinForceFlip * Time.deltaTime, true);
				if(spinForceSide != 0f) {
					spinForceSide -= Time.deltaTime * spinForceSide / 2f;
				}
				if(spinForceFlip != 0f) {
					spinForceFlip -= Time.deltaTime * spinForceFlip / 2f;
				}
			}
		}
		DisHigh = dis;	//Current this.DisHigh is on every time. Minimum value is 0.
		// With no spin or only side spin, the raycast looks 8 units along the velocity. On a hit
		// facing up, or when not diving steeply, and with no wall-ride timer, the board turns by
		// 0.2 / distance: at 2 units that is 0.1, and at 0.2 units or closer Lerp clamps it to 1.
		if(spinType == SpinType.NONE || spinType == SpinType.RIGHT || spinType == SpinType.LEFT) {
			//We near the raycast forward. skater.
			if(Physics.Raycast(UnderOfBalance.position, Rigi.velocity.normalized, out hit, 8f)) {
				if(hit.transform.tag == "Ground" || hit.transform.tag == "Jib" || hit.transform.tag == "JibChild") {
					DisHigh = hit.distance;
					if(Rigi.velocity.normalized.y > -0.2f || hit.normal.y > 0.4f) {
						if(timeNoWallRide <= 0f && DisHigh > 0.1f) {
							q = Quaternion.FromToRotation(Vector3.up, hit.normal);
							q *= Quaternion.Euler(0f, yy, 0f);
							Tra.rotation = Quaternion.Lerp(Tra.rotation, q, .2f / DisHigh);
						}
					}
				}
			} else {
				// With nothing ahead and moving faster than 1 but not straight up, the board
				// levels toward upright at heading yy by 2% per step.
				if(Rigi.velocity.magnitude > 1f) {
					if(Rigi.velocity.normalized.y < 0.98f) {
						q = Quaternion.Euler(0f, 0f, 0f);
						q *= Quaternion.Euler(0f, yy, 0f);
						if(DisHigh > 0.1f) {
							Tra.rotation = Quaternion.Lerp(Tra.rotation, q, .02f);
						}
					}
				}
			}
		} else if(Physics.Raycast(CenterOfBalance.position, -Vector3.up, out hit, 1.2f)) {
			//We near the raycast under skater.
			if(hit.transform.tag == "Ground" || hit.transform.tag == "Jib" || hit.transform.tag == "JibChild") {
				TouchBalance();		//For not landed. There are get up when the skater stands 90 degree.
				DisHigh = hit.distance;
			} 
		} else if(Physics.Raycast(UnderOfBalance.position, Rigi.velocity.normalized, out hit, 8f)) {
			//We near the raycast forward. skater.
			if(hit.transform.tag == "Ground" || hit.transform.tag == "Jib" || hit.transform.tag == "JibChild") {
				DisHigh = hit.distance;
			}
		}
		//Linear force
		if(Rigi.velocity.magnitude > 1f) {
			if(Rigi.velocity.normalized.y > 0.98f) {
				if(Rigi.velocity.normalized.y < 1f) {
					Rigi.velocity = new Vector3(0f, Rigi.velocity.y, 0f);
				}
			}
		}
		//Linear force

		if(DisHigh < 0.4f) {
			Randing();
		}
	}

	/// <summary>
	/// Handles a landing. It returns early while already landing or fallen, while rising faster
	/// than 3, or while the score chain is still pending. Otherwise it records the impact speed,
	/// clears all spin and trick input, and schedules scoreEndTrick, which schedules putScore 0.03
	/// s after it.
	/// </summary>
	public void Randing() {
		if(skst.state == SkaterState.State.RANDING ||
			skst.state == SkaterState.State.RUNRANDING ||
			skst.state == SkaterState.State.FALLOVER) {
			return;
		}
		//We need the velocity of y when the skater landed.
		if(Rigi.velocity.y > 3f) {			//High. Skater is not randing. Skater is bouncing the half pipe.
		    return;	
		}
		// The Invoke chain takes about 0.06 s in total. This check keeps a second touch-down
		// inside that window from scoring twice.
		if(IsInvoking("scoreEndTrick") || IsInvoking("putScore")) {
			return;
		}
		// Keeps the most negative vertical speed, so a stored -5 followed by -8 becomes -8.
		if(skst.VelRandY > Rigi.velocity.y) {
			skst.VelRandY = Rigi.velocity.y;
		}
		DisHigh = 0f;
		spinType = SpinType.NONE;
		spinForceSide = 0f;
		spinForceFlip = 0f;
		TimeOllieBtn = 0f;
		VecOllie = Vector2.zero;
		Rigi.angularVelocity = Vector3.zero;
		grind.ResetOneTrick();
		//We need the time of for flipping trick score.
		Invoke("scoreEndTrick", 0.03f);
		// Undoes the nollie turn made in Ollie, so the skater rides away in the stance it started
		// in.
		if(IsNollie) {
			SwitchStance();
			IsNollie = false;
		}
		if(ActRanding != null) {
			ActRanding();
		}
	}

	/// <summary>
	/// Does nothing if a grind began during the delay. Otherwise a scoring player is shown the next
	/// trick (the id 999 record after a coffin jump), and putScore follows after 0.03 s.
	/// </summary>
	private void scoreEndTrick() {
		if(grind.grindType != SkaterGrind.GrindType.NONE) {
			return;
		}
		if(!IsAi && score.CurrentScore > 0f) {
			if(skst.state == SkaterState.State.COFFINJUMP) {
				skeui.SetTrickNext(DB.instance.dbTrick.GetTrickInfo(999));
            } else {
				skeui.SetTrickNext(DB.instance.dbTrick.GetTrickNextNext());
			}
		}
		score.EndTrick();
		Invoke("putScore", 0.03f);
	}

	/// <summary>
	/// Sets the landing state, posts and then resets the score, and picks the landing sound:
	/// smooth, run or normal.
	/// </summary>
	private void putScore() {
		if(skrun.OnRun) {
			skst.ToState(SkaterState.State.RUNRANDING);
		} else {
			skst.ToState(SkaterState.State.RANDING);
		}

		score.PutScore();
		if(!IsAi) {
			skeui.PutScore(score.IsSmooth, score.CurrentBonus, score.CurrentScore);
		}
		score.Reset();

		if(DB.instance.gameMode == DB.GameMode.BATTLE) {
			if(score.OnBattle) {
			}
		}
        
        if(score.IsSmooth) {
			SoundPut("randingForward", 0.2f);
        } else {
            if(skrun.OnRun) {
				SoundPut("rand", 0.8f);
            } else {
				SoundPut("randing");
			}
        }
		
	}

	/// <summary>
	/// Network call that passes a peer's score to SkaterScore.
	/// </summary>
	[PunRPC]
	private void receiveScore(float sc) {
		score.ReceivePeerScore(sc);
	}

    public void Warp(Vector3 topos) {
        Tra.position = topos;
	}
	
	/// <summary>
	/// Warp points form pairs: an even index goes to the next point and an odd one to the previous,
	/// so 2 goes to 3 and 5 to 4. If fromPos is not in the list, IndexOf gives -1, and -1 % 2 is -1
	/// in C#, so the target is index 0. With one point or fewer, the skater is launched upward
	/// instead.
	/// </summary>
	public void SeekAndWarp(Vector3 fromPos) {
		if(DB.instance.WarpPositions.Count <= 1) {
			Rigi.AddForce(0f, 30000f, 0f);
		} else {
			var indexWP = DB.instance.WarpPositions.IndexOf(fromPos);
			var indexWPNext = indexWP + 1;
			if(indexWP % 2 == 1) {
				indexWPNext = indexWP - 1;
			}
			transform.position = DB.instance.WarpPositions[indexWPNext];
		}
    }
    
    /// <summary>
    /// Clears per-park points and the stamina counter, resets step plates and drops the skater at a
    /// random position in AIR state.
    /// </summary>
    public void ChangePark() {
        score.Points = 0;
		consumptionStaminaOnePark = 0;
        skrun.InitStepPlate();
		Tra.position = DB.instance.GetRandomPosition();
        skst.ToState(SkaterState.State.AIR);
	}

	public Vector3 GetCenterOfBodyPosition() {
		// The pivot for air spins sits 1 / 1.5 ≈ 0.67 units along local up from the board
		// position.
		return Tra.position + Tra.up / 1.5f;
	}

	public Vector3 GetHorizVelocity() {
		return new Vector3(Rigi.velocity.x, 0f, Rigi.velocity.z);
	}
	
	/// <summary>
	/// The sound wrappers play only for non-AI skaters, so bots stay silent.
	/// </summary>
	private void soundPushAdjust(float vel) {
		if(!IsAi) {
			sound.pushAdjust(vel);
		}
	}

	public void SoundPut(string clip, float v = 1f) {
		if(!IsAi) {
			sound.put(clip, v);
		}
	}

	private void soundSwitchRide(bool isr, float vel = 1f) {
		if(!IsAi) {
			sound.switchRide(isr, vel);
		}
	}

	private void soundSwitchGrind(float vel = 1f) {
		if(!IsAi) {
			sound.switchGrind(vel);
		}
	}

	/// <summary>
	/// Demonstration jump with no scoring. It crouches and then ollies after 0.4 s for a nollie or
	/// 0.3 s otherwise, without going through OllieBtnUp. It is ignored during OLLIE or GRIND.
	/// </summary>
	public void ShowTrick(string name, bool isn = false) {
		if(skst.state == SkaterState.State.OLLIE || skst.state == SkaterState.State.GRIND) {
			return;
		}
		skst.TrickName = name;
		IsNollie = isn;
        skst.ToState(SkaterState.State.CROUCH);
		if(isn) {
			Invoke("ShowTrickOllie", 0.4f);
		} else {
			Invoke("ShowTrickOllie", 0.3f);
		}
	}

	/// <summary>
	/// Repeats Ollie's nollie turn, then jumps with a fixed force that does not use TimeOllieBtn.
	/// </summary>
	private void ShowTrickOllie() {
		if(IsNollie) {
			yy += 180f;
			Tra.Rotate(0f, 180, 0f);
			if(Tra.localScale.x == 1f) {
				Tra.localScale = new Vector3(-1f, 1f, 1f);
			} else {
				Tra.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		skst.ToState(SkaterState.State.OLLIE);
		SoundPut("ollie", 0.5f);
		Rigi.AddForce(Vector3.up * 17000f);
	}

	/// <summary>
	/// Demonstration grind chain: crouch, ollie after 0.3 s, grind pose 0.15 s later held for 1 s,
	/// then EndGrind pops the skater off.
	/// </summary>
	public void ShowTrickGrind(string name) {
		if(skst.state == SkaterState.State.OLLIE || skst.state == SkaterState.State.GRIND) {
			return;
		}
		skst.TrickName = "Ollie";
		skst.GrindName = name;
        skst.ToState(SkaterState.State.CROUCH);
		Invoke("ShowTrickGrindOllie", 0.3f);
	}

	private void ShowTrickGrindOllie() {
		skst.ToState(SkaterState.State.OLLIE);
		Rigi.AddForce(Vector3.up * 15000f);
		Invoke("ShowGrind", 0.15f);
	}

	/// <summary>
	/// Zero velocity and no gravity hold the skater in the air for the grind pose until EndGrind
	/// restores gravity.
	/// </summary>
	private void ShowGrind() {
		skst.ToState(SkaterState.State.GRIND);
		Rigi.velocity = Vector3.zero;
		Rigi.useGravity = false;
		Invoke("EndGrind", 1f);
	}

	/// <summary>
	/// Gravity is restored before the upward force, so the skater falls back after the pop.
	/// </summary>
	private void EndGrind() {
		Rigi.useGravity = true;
		if(skst.state == SkaterState.State.COFFIN) {
			skst.ToState(SkaterState.State.COFFINJUMP);
		} else {
			skst.ToState(SkaterState.State.OLLIE);
		}
		Rigi.AddForce(Vector3.up * 10000f);
	}
}
