/*
 * Holds the skater's movement state and turns requested state changes into animation clips and
 * sounds. ToState rejects transitions that are not allowed from the current state unless forced.
 * It then derives an effective speed, VelMove, from velocity plus penalties for pitch, height and
 * sideways roll, and uses it to choose the clip. toCrossFade plays the clip, mirrors it to the
 * peer in battle mode, and remembers it in nextCurrentClip. Update counts down timeFade, which
 * blocks most unforced transitions until 0.1 s after a fade ends, re-picks the idle clip as speed
 * changes, and advances the run start clip into the running loop.
 */
using UnityEngine;

public class SkaterState : MonoBehaviour
{
	public enum State
	{
		DEFAULT,
		IDLE,
		PUSH,
		TURNRIGHT,
		TURNLEFT,
		AIR,
		BRAKE,
		CROUCH,
		OLLIE,
		RANDING,
		GRIND,
		FALLOVER,
		RUN,
		RUNWAIT,
		RUNTURNRIGHT,
		RUNTURNLEFT,
		RUNRANDING,
		RUNJUMP,
		RUNEND,
		POSE,
		COFFIN,
		COFFINJUMP,
		COFFINRETURN,
		TIRED,
	}

	public State state;

	private Skater Sk;
	private SimpleAnimation Anm;
	/// <summary>
	/// Set to the fade length on each crossfade and counted down in Update, stopping just below
	/// -0.1.
	/// </summary>
	private float timeFade;
	/// <summary>
	/// Name of the last requested clip. Idle logic compares against it instead of querying the
	/// animator.
	/// </summary>
	private string nextCurrentClip;

	private float rotX;

	public float VelRandY;
	public string TrickName = "Ollie";
	public string GrindName = "Grind";

	public void Init()
	{
		Sk = GetComponentInParent<Skater>();
		Anm = GetComponent<SimpleAnimation>();
	}

	/// <summary>
	/// A time of zero restarts the clip from its beginning with no blend.
	/// </summary>
	public void toCrossFade(string name, float t)
	{
		if (Sk == null)
			return;
		
		if (DB.instance.gameMode == DB.GameMode.BATTLE && Sk.IsOtherPeer == false)
		{
			Sk.SyncAnmation(name, t);
		}
		
		if (t == 0)
		{
			toPlayImmediate(name);
		}
		else
		{
			timeFade = t;
			Anm.CrossFade(name, t);

			// Moving from a lower idle pose to a higher one kicks the local skater forward when
			// slower than 12. For example, going from IdleLow to IdleHigh at speed 10 raises it to
			// 13.
			if (Sk.IsOtherPeer == false)
			{
				if ((nextCurrentClip == "IdleLow" || nextCurrentClip == "IdleMiddle") && name == "IdleHigh")
				{
					if (Sk.Rigi.velocity.magnitude < 12)
						Sk.Rigi.velocity *= 1.3f;
				}
				else
				if (nextCurrentClip == "IdleLow" && (name == "IdleMiddle" || name == "IdleHigh"))
				{
					if (Sk.Rigi.velocity.magnitude < 12)
						Sk.Rigi.velocity *= 1.3f;
				}
			}
		}
		
		nextCurrentClip = name;
	}

	private void toPlayImmediate(string name)
	{
		Anm.GetState(name).normalizedTime = 0;
		Anm.Play(name);
		
		nextCurrentClip = name;
	}

	/// <summary>
	/// Returns the normalized time of the last requested clip, or 0 if none has been requested yet.
	/// </summary>
	public float GetClipTime()
	{
		if (nextCurrentClip == null)
			return 0;
        
		return Anm.GetState(nextCurrentClip).normalizedTime;
	}

	public void ToDefault()
	{
		if (state == State.IDLE)
			return;
        
		// A human player whose camera is in GACHA mode is left in its current state.
		if (Sk.IsAi == false && Sk.cameraController.mode == CameraController.ModeCamera.GACHA)
			return;

		if (state == State.PUSH || state == State.TURNRIGHT || state == State.TURNLEFT ||
            state == State.BRAKE || state == State.PUSH || state == State.GRIND
            || state == State.RUNWAIT || state == State.RUNEND)
        {
            ToState(State.IDLE);
        }
	}

	public void ToState(State s, bool isForced = false)
	{
		if (s == state || Sk.Rigi == null)
			return;

		bool debug = false;
		// Unforced requests pass through these gates in order. Push and brake are ignored while
		// crouching, in the air from an ollie, landing or ending a run. Landing is allowed only
		// from an airborne state. A turn is allowed only from idle, push, brake or the opposite
		// turn. A grind can end only in ollie, air or idle, and coffin states lead only to each
		// other, landing or grind.
		if (isForced == false)
		{
			if (debug) Debug.Log("a: " + s);
			if ((s == State.PUSH || s == State.BRAKE)
				&& (state == State.CROUCH || state == State.OLLIE || 
	                state == State.RANDING || state == State.RUNEND))
			{
				return;
			}

			if (debug) Debug.Log("b: " + s);
			if (s == State.RANDING && 
				state != State.OLLIE && state != State.AIR && 
				state != State.RUNJUMP && state != State.COFFINJUMP)
			{
				return;
			}

			if (debug) Debug.Log("c: " + s);
			if (s == State.TURNRIGHT
				&& (state != State.IDLE && state != State.PUSH && 
					state != State.BRAKE && state != State.TURNLEFT))
			{
				return;
			}
			if (s == State.TURNLEFT
				&& (state != State.IDLE && state != State.PUSH && 
					state != State.BRAKE && state != State.TURNRIGHT))
			{
				return;
			}

			if (debug) Debug.Log("d: " + s);
			if (state == State.GRIND && 
				(s != State.OLLIE && s != State.AIR && s != State.IDLE))
			{
				return;
			}

			if (state == State.COFFIN && 
				(s != State.COFFINRETURN && s != State.COFFINJUMP && s != State.RANDING && s != State.GRIND))
			{
				return;
			}
			if (state == State.COFFINJUMP && 
				(s != State.COFFINRETURN && s != State.COFFIN && s != State.RANDING && s != State.GRIND))
			{
				return;
			}

			if (s == State.RUN &&
				state != State.IDLE && state != State.PUSH && 
				state != State.TURNRIGHT && state != State.TURNLEFT && 
				Sk.skrun.OnRun == false)
			{
				return;
			}

			if (debug) Debug.Log("e: " + s + " disHigh: " + Sk.DisHigh);
			// Above 0.1 of height, only airborne, landing, fall and grind states are accepted.
			if (Sk.DisHigh > 0.1f &&
				s != State.AIR && s != State.OLLIE && s != State.COFFINJUMP && 
				s != State.COFFINRETURN && 
				s != State.RUNJUMP && s != State.RANDING && 
				s != State.RUNRANDING && s != State.FALLOVER &&
				s != State.GRIND)
			{
				return;
			}

			if (debug) Debug.Log("f: " + s);
			// While a fade is still running, or within 0.1 s after it ends, only the listed states
			// can interrupt it.
			if (timeFade > -0.1f && 
				s != State.OLLIE && s != State.GRIND && s != State.RANDING && 
				s != State.FALLOVER && s != State.RUN && s != State.RUNEND && 
				s != State.RUNRANDING && s != State.RUNJUMP &&
				s != State.POSE && s != State.CROUCH &&
				s != State.COFFIN && s != State.COFFINRETURN)
			{
				return;
			}
		}

		if (debug) Debug.Log("g: " + s);
		float VelMove = Sk.Rigi.velocity.magnitude;
		rotX = Sk.Tra.localEulerAngles.x;
		// localEulerAngles.x lies in 0 to 360, so a value over 180 is folded to its distance from
		// 360. For example, 350 becomes 10, and the test below treats it as 10 degrees of pitch.
		if (rotX > 180)
			rotX = 360 - rotX;
		else
			if (rotX < -180)
			rotX = 360 + rotX;

		// Example: speed 4 on a 15 degree slope becomes 9, which picks IdleMiddle instead of
		// IdleHigh.
		if (rotX < -10 || rotX > 10)
			VelMove += 5;

		if (Sk.DisHigh > 0.4f || state == State.RUNEND)
			VelMove += 12;

		// A roll near 90 or 270 degrees adds 12, which forces the low idle and low turn clips.
		if (Sk.Tra.eulerAngles.z > 89 && Sk.Tra.eulerAngles.z < 91 ||
			Sk.Tra.eulerAngles.z > 269 && Sk.Tra.eulerAngles.z < 271)
		{
			VelMove += 12;
		}

		// Leaving a grind for anything but an ollie plays the rail exit sound.
		if (state == State.GRIND && s != State.OLLIE)
		{
			Sk.SoundPut("railto", 0.01f);
		}

		if (s == State.IDLE)
		{
			if (VelMove < 5)
			{
				toCrossFade("IdleHigh", 0.2f);
			}
			else
			if (VelMove >= 5 && VelMove < 12)
			{
				toCrossFade("IdleMiddle", 0.2f);
			}
			else
			{
				toCrossFade("IdleLow", 0.2f);
			}
		}
		else if (s == State.PUSH)
		{
			Anm.GetState("Push").normalizedTime = 0;
			toCrossFade("Push", 0.2f);
		}
		else if (s == State.TURNRIGHT)
		{
			if (VelMove < 12)
				toCrossFade("TurnRight", 0.2f);
			else
				toCrossFade("TurnLowRight", 0.2f);
		}
		else if (s == State.TURNLEFT)
		{
			if (VelMove < 12)
				toCrossFade("TurnLeft", 0.2f);
			else
				toCrossFade("TurnLowLeft", 0.2f);
		}
		else if (s == State.AIR)
		{
			toCrossFade("Air", 0.1f);
		}
		else if (s == State.BRAKE)
		{
			if (Sk.Rigi.velocity.magnitude < 5)
			{
				toCrossFade("BrakeTail", 0.2f);
				if (Sk.Rigi.velocity.magnitude > 1)
					Sk.SoundPut("brake", 0.3f);
			}
			else
			{
				toCrossFade("BrakeSlide", 0.2f);
				Sk.SoundPut("brake", 0.7f);
			}
		}
		else if (s == State.CROUCH)
		{
			if (Sk.IsNollie)
				toCrossFade("CrouchNollie", 0.2f);
			else
				toCrossFade("Crouch", 0.2f);
		}
		else if (s == State.OLLIE)
		{
			toCrossFade(TrickName, 0f);
		}
		else if (s == State.RANDING)
		{
			if (state == State.COFFIN || state == State.COFFINJUMP)
			{
				// Landing or grinding from a coffin keeps the coffin state and plays no clip. It
				// returns before the final assignment.
				state = State.COFFIN;
				return;
			}

			// A downward speed faster than 8 selects the full landing. The value is cleared so
			// each landing needs a fresh one.
			if (VelRandY < -8)
				toCrossFade("Rand", 0f);
			else
				toCrossFade("RandShort", 0f);

			VelRandY = 0;
		}
		else if (s == State.GRIND)
		{
			if (state == State.COFFIN || state == State.COFFINJUMP)
			{
				state = State.COFFIN;
				return;
			}

			// Only a local human player in TABTRICK camera mode blends into the grind. Everyone
			// else snaps to it.
			if (Sk.IsAi == false && Sk.IsOtherPeer == false && 
				Sk.cameraController.mode == CameraController.ModeCamera.TABTRICK)
			{
				toCrossFade(GrindName, 0.2f);
			}
			else
			{
				toCrossFade(GrindName, 0f);
			}

			if (Sk.grind.grindType == SkaterGrind.GrindType.PIPE)
			{
				// On a pipe, speeds above 4.5 play the slide sound, and slower ones play the
				// no-slide sound.
				if (Sk.Rigi.velocity.magnitude > 4.5f)
					Sk.SoundPut("slide", 0.5f);
				else
					Sk.SoundPut("noslide", 1);
			}
			else
			if (Sk.grind.grindType == SkaterGrind.GrindType.EDGE)
			{
				Sk.SoundPut("edge", 1);
			}
			else
			{
				Sk.SoundPut("rail", 1);
			}
		}
		else if (s == State.FALLOVER)
		{
			toCrossFade("FallOver", 0f);
			Sk.SoundPut("fallover", 1f);
		}
		else if (s == State.RUN)
		{
			// A skater already running blends into Running2. Otherwise RunStart plays, and Update
			// later swaps it for Running.
			if (Sk.skrun.OnRun == true)
				toCrossFade("Running2", 0.2f);
			else
				toCrossFade("RunStart", 0f);
            
			Sk.SoundPut("run", 0.05f);
		}
		else if (s == State.RUNWAIT)
		{
			toCrossFade("RunWait", 0.2f);
			Sk.sound.stop();
		}
		else if (s == State.RUNTURNRIGHT)
		{
			toCrossFade("RunTurnRight", 0.1f);
			Sk.sound.stop();
		}
		else if (s == State.RUNTURNLEFT)
		{
			toCrossFade("RunTurnLeft", 0.1f);
			Sk.sound.stop();
		}
		else if (s == State.RUNJUMP)
		{
			toCrossFade("RunJump", 0f);
			Sk.sound.stop();
		}
		else if (s == State.RUNEND)
		{
			toCrossFade("RunEnd", 0f);
			Sk.sound.stop();
		}
		else if (s == State.RUNRANDING)
		{
			Anm.GetState("RunRand").normalizedTime = 0;
			toCrossFade("RunRand", 0.2f);
		}
		else if (s == State.POSE)
		{
			toCrossFade("Pose", 0f);
		}
		else if (s == State.COFFIN)
		{
			Anm.GetState("Coffin").normalizedTime = 0;
			toCrossFade("Coffin", 0.1f);
		}
		else if (s == State.COFFINJUMP)
		{
			toCrossFade("Coffin", 0.1f);
		}
		else if (s == State.COFFINRETURN)
		{
			Anm.GetState("CoffinReturn").normalizedTime = 0;
			toCrossFade("CoffinReturn", 0.1f);
		}
		else if (s == State.TIRED)
		{
			toCrossFade("PoseTired", 0.1f);
		}

		state = s;
	}

	private void Update()
	{
		if (timeFade > -0.1f)
			timeFade -= Time.deltaTime;

		switch (state)
		{
		case State.IDLE:
			// Idle clips are re-picked only after the last fade has settled. Each re-pick sets
			// timeFade to 0.2 again, so the next check waits about 0.3 s.
			if (timeFade <= -0.1)
			{
				if ((Sk.Tra.eulerAngles.z > 89 && Sk.Tra.eulerAngles.z < 91) || 
					(Sk.Tra.eulerAngles.z > 269 && Sk.Tra.eulerAngles.z < 271))
				{
					if (nextCurrentClip != "IdleLow")
						toCrossFade("IdleLow", 0.1f);
					return;
				}

				rotX = Sk.Tra.localEulerAngles.x;
				if (rotX > 180)
					rotX = 360 - rotX;
				else
					if (rotX < -180)
					rotX = 360 + rotX;
				
				// Speeds of 12 or more leave the current idle clip as it is. A tilted or raised
				// skater is shifted one pose lower than a level one at the same speed.
				if (rotX < -10 || rotX > 10 || Sk.DisHigh > 0.4f)
				{
					if (Sk.Rigi.velocity.magnitude < 5 && 
						(nextCurrentClip == "IdleHigh" || nextCurrentClip == "IdleLow"))
					{
						toCrossFade("IdleMiddle", 0.2f);
					}
					else
					if (Sk.Rigi.velocity.magnitude >= 5 && Sk.Rigi.velocity.magnitude < 12 &&
						(nextCurrentClip == "IdleHigh" || nextCurrentClip == "IdleMiddle"))
					{
						toCrossFade("IdleLow", 0.2f);
					}
				}
				else
				{
					if (Sk.Rigi.velocity.magnitude < 5 && 
						(nextCurrentClip == "IdleMiddle" || nextCurrentClip == "IdleLow"))
					{
						toCrossFade("IdleHigh", 0.2f);
					}
					else
					if (Sk.Rigi.velocity.magnitude >= 5 && Sk.Rigi.velocity.magnitude < 12 &&
						(nextCurrentClip == "IdleHigh" || nextCurrentClip == "IdleLow"))
					{
						toCrossFade("IdleMiddle", 0.2f);
					}
				}
			}
			break;
		case State.RUN:
			// Switches to the looping clip once RunStart is 90 percent through.
			if (Anm.IsPlaying("RunStart") && Anm.GetState("RunStart").normalizedTime > 0.9f)
			{
				toCrossFade("Running", 0);
			}
			break;
		}
	}

	/// <summary>
	/// Rewinds the Pose clip and freezes or resumes it.
	/// </summary>
	public void StopForCapture(bool isStop)
	{
		Anm.GetState("Pose").normalizedTime = 0;

		if (isStop)
			Anm.GetState("Pose").speed = 0;
		else
			Anm.GetState("Pose").speed = 1;
	}
}
