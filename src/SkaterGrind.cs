/*
 * Handles a skater grinding on edges, pipes, rails and boost rails. IsGrind accepts or refuses a
 * new contact and stores the rail angle, side direction and pipe tilt that the later methods read.
 * SetRailContactPoint snaps to the contact, picks the trick, scores it and applies a speed change.
 * OnRail records the grind type, drives the spark effects and enters GRIND, and OnGrind keeps the
 * skater on the rail each call, handles stalls and pipe input, and ends the grind. ExitRail starts
 * an exit buffer. Update counts down three timers: a no-grind window, the exit buffer, and a
 * three-second limit between speed changes. Init must run first to fill the nose and tail collider
 * references.
 */
using UnityEngine;

public class SkaterGrind : MonoBehaviour
{
	public enum GrindType
	{
		NONE,
		EDGE,
		PIPE,
		RAIL,
		BOOST,
	}

	public Skater skater;
	public GrindType grindType = GrindType.NONE;
	TrickInfo currentTrick;
	NoseTailCol noseCol;
	NoseTailCol tailCol;
	/// <summary>
	/// Horizontal unit vector at angle railRot. OnGrind removes the velocity component along it.
	/// </summary>
	Vector3 sideDir;
	public float railSlowTime = 0;
	float railRot = 0;
	/// <summary>
	/// Velocity component along sideDir.
	/// </summary>
	float againstSpeed = 1;
	/// <summary>
	/// Roll angle held during pipe grinds; it is zero for other types.
	/// </summary>
	float tendGrindZ = 0;
	float timeNoGrind = 0;
	float timeBufRailExit = 0;
	float timeBufAccelRail = 0;
	[SerializeField] ParticleSystem[] sparks;



	public void Init()
	{
		skater = GetComponent<Skater>();
		noseCol = transform.Find("colNose").GetComponent<NoseTailCol>();
		tailCol = transform.Find("colTail").GetComponent<NoseTailCol>();
		StopSparks();
	}

	void Update()
	{
		// Each timer can dip slightly below zero; all checks compare with zero or with a
		// threshold.
		if (timeNoGrind > 0)
			timeNoGrind -= Time.deltaTime;
		if (timeBufRailExit > 0)
			timeBufRailExit -= Time.deltaTime;
		if (timeBufAccelRail > 0)
			timeBufAccelRail -= Time.deltaTime;
	}

	//レール接触開始時判定
	public bool IsGrind(float rail_rot, GrindType newtype)
	{
		// Refuses the contact when speed is under 1, while on foot, or during the no-grind window.
		if (skater.Rigi.velocity.magnitude < 1f)
			return false;
		if (skater.skrun.OnRun)
			return false;
		if (timeNoGrind > 0)
			return false;

		// For example, rail_rot 90 gives dir (1,0,0).
		Vector3 dir = new Vector3(Mathf.Sin(rail_rot * Mathf.Deg2Rad), 0, Mathf.Cos(rail_rot * Mathf.Deg2Rad));
		againstSpeed = Vector3.Dot(skater.Rigi.velocity, dir);
		int velY = Mathf.RoundToInt(skater.Rigi.velocity.y);
		tendGrindZ = 0;
		// Refuses when twice the along-dir speed exceeds total speed. For example, speed 10 with
		// againstSpeed 6 gives 12, which is refused.
		if (skater.Rigi.velocity.magnitude < Mathf.Abs(againstSpeed) * 2)
			return false;
		// An EDGE contact returns true in either branch; the state check only decides whether it
		// returns here or at the end.
		if (newtype == GrindType.EDGE)
		{
			if (skater.skst.state != SkaterState.State.OLLIE && skater.skst.state != SkaterState.State.RANDING && skater.skst.state != SkaterState.State.GRIND && skater.skst.state != SkaterState.State.PUSH)
			{
				railRot = rail_rot;
				sideDir = dir;
				return true;
			}
		}
		else if (newtype == GrindType.PIPE)
		{
			// PIPE needs the perpendicular speed to be at least |againstSpeed|, along-dir speed
			// within ±5, and rounded vertical speed from -1 to 5. Unless already grinding, it also
			// needs nothing within 2 units along forward-minus-up from the center of balance.
			var dot = Vector3.Dot(skater.Rigi.velocity, new Vector3(dir.z, 0, -dir.x));
			if (Mathf.Abs(dot) < Mathf.Abs(againstSpeed))
				return false;

			if (againstSpeed > 5 || againstSpeed < -5 || velY > 5 || velY < -1)
				return false;
			var forw = (skater.Tra.forward - skater.Tra.up);
			if (skater.skst.state != SkaterState.State.GRIND && Physics.Raycast(skater.CenterOfBalance.position, forw, out RaycastHit hit, 2f))
				return false;
			tendGrindZ = skater.Tra.eulerAngles.z;
		}
		railRot = rail_rot;
		sideDir = dir;
		return true;
	}

	public void SetRailContactPoint(Vector3 point, GrindType newtype)
	{
		// Ignored while grinding, on foot, stalled, in the no-grind window, or during the exit
		// buffer in AIR or IDLE.
		if (grindType != GrindType.NONE)
			return;
		if (skater.skrun.OnRun)
			return;
		if (railSlowTime > 0)
			return;
		if (timeNoGrind > 0)
			return;
		if (timeBufRailExit > 0)
		{
			if (skater.skst.state == SkaterState.State.AIR || skater.skst.state == SkaterState.State.IDLE)
				return;
		}
		// A new trick is chosen only after the exit buffer has run out; during the buffer the
		// previous currentTrick is reused.
		if (timeBufRailExit <= 0)
		{
			if (skater.skst.state == SkaterState.State.COFFIN || skater.skst.state == SkaterState.State.COFFINJUMP)
			{
				currentTrick = DB.instance.dbTrick.GetTrickInfo(998);
				skater.SoundPut("edge");
			}
			else
			{
				// A horizontal velocity at 25 to 155 degrees from forward counts as sideways. With
				// the contact more than 0.2 away, sideways picks 2 for tail only, 1 for nose only,
				// otherwise 3; non-sideways picks 0.
				float anguv = Vector3.Angle(new Vector3(skater.Rigi.velocity.x, 0, skater.Rigi.velocity.z), skater.Tra.forward);
				if (Vector3.Distance(skater.Tra.position, point) > 0.2f)
				{
					if (anguv > 25 && anguv < 155)
					{
						if (tailCol.IsTouched && !noseCol.IsTouched)
							currentTrick = DB.instance.dbTrick.GetTrickNextG(2);
						else if (!tailCol.IsTouched && noseCol.IsTouched)
							currentTrick = DB.instance.dbTrick.GetTrickNextG(1);
						else
							currentTrick = DB.instance.dbTrick.GetTrickNextG(3);
					}
					else
					{
						currentTrick = DB.instance.dbTrick.GetTrickNextG(0);
					}
				}
				else
				{
					if (anguv > 25 && anguv < 155)
						currentTrick = DB.instance.dbTrick.GetTrickNextG(3);
					else
						currentTrick = DB.instance.dbTrick.GetTrickNextG(0);
				}
			}
		}
		skater.Tra.position = point;

		// yy is wrapped once into 0 to 360, then set perpendicular to the rail. The exact-value
		// cases flip to the opposite side when the original heading lay on the other half. For
		// example, railRot 0 and yy 100 give 90, which stays because 100 is not between 180 and
		// 360.
		if (newtype == GrindType.PIPE)
		{
			var tmpyy = skater.yy;
			if (skater.yy < 0) skater.yy += 360;
			else if (skater.yy > 360) skater.yy -= 360;
			if (skater.yy > railRot && skater.yy < railRot + 180)
			{
				skater.yy = railRot + 90;
			}
			else
			{
				skater.yy = railRot - 90;
			}
			if (skater.yy == 270)
			{
				if (tmpyy > 0 && tmpyy < 180)
				{
					skater.yy = 90;
				}
			}
			else if (skater.yy == 0)
			{
				if (tmpyy > 90 && tmpyy < 270)
				{
					skater.yy = 180;
				}
			}
			else if (skater.yy == 90)
			{
				if (tmpyy < 360 && tmpyy > 180)
				{
					skater.yy = 270;
				}
			}
			else if (skater.yy == 180)
			{
				if ((tmpyy > 0 && tmpyy < 90) || (tmpyy > 270 && tmpyy < 360))
				{
					skater.yy = 0;
				}
			}
		}
		// The speed change happens at most once per 3 seconds. PIPE divides by 1.01, EDGE
		// multiplies by 1.2, RAIL multiplies by 1.4 (10 becomes 14), and BOOST raises speed to at
		// least 15.
		if (timeBufAccelRail <= 0)
		{
			if (newtype == GrindType.PIPE)
			{
				skater.Rigi.velocity /= 1.01f;
			}
			else if (newtype == GrindType.EDGE)
			{
				skater.Rigi.velocity *= 1.2f;
			}
			else if (newtype == GrindType.RAIL)
			{
				skater.Rigi.velocity *= 1.4f;
			}
			else if (newtype == GrindType.BOOST)
			{
				if (skater.Rigi.velocity.magnitude < 15)
					skater.Rigi.velocity = skater.Rigi.velocity.normalized * 15;
			}
			timeBufAccelRail = 3;
		}
		skater.skst.GrindName = currentTrick.MotionName;
		skater.score.SetTrick(currentTrick);
		// Only non-AI skaters update the trick UI.
		if (!skater.IsAi)
			skater.skeui.SetTrick(currentTrick, skater.score.CurrentScore);
	}
	//レール接触中
	public void OnRail(GrindType type)
	{
		// During OLLIE, pipe contacts are ignored, and other contacts are ignored until the clip
		// has played 0.3 seconds.
		if (skater.skst.state == SkaterState.State.OLLIE)
		{
			if (type == GrindType.PIPE || skater.skst.GetClipTime() < 0.3f)
				return;
		}
		if (skater.skrun.OnRun)
			return;
		if (timeNoGrind > 0)
			return;
		grindType = type;


		// Speed above 18 uses spark 2, above 10 uses spark 1, and above 3 uses spark 0; otherwise
		// all stop. A set is only restarted when its effect is not already playing.
		if (skater.Rigi.velocity.magnitude > 18)
		{
			if (!sparks[2].isPlaying)
			{
				sparks[0].Stop();
				sparks[1].Stop();
				sparks[2].Play();
			}
		}
		else if (skater.Rigi.velocity.magnitude <= 18 && skater.Rigi.velocity.magnitude > 10)
		{
			if (!sparks[1].isPlaying)
			{
				sparks[0].Stop();
				sparks[1].Play();
				sparks[2].Stop();
			}
		}
		else if (skater.Rigi.velocity.magnitude <= 10 && skater.Rigi.velocity.magnitude > 3)
		{
			if (!sparks[0].isPlaying)
			{
				sparks[0].Play();
				sparks[1].Stop();
				sparks[2].Stop();
			}
		}
		else
		{
			if (sparks[0].isPlaying)
				sparks[0].Stop();
			if (sparks[1].isPlaying)
				sparks[1].Stop();
			if (sparks[2].isPlaying)
				sparks[2].Stop();
		}
		skater.skst.ToState(SkaterState.State.GRIND);
	}

	public void OnGrind()
	{
		if (skater.skst.state == SkaterState.State.OLLIE)
			return;
		if (skater.skrun.OnRun)
			return;
		// Removes the sideDir component; for example, velocity (3,0,4) with sideDir (1,0,0)
		// becomes (0,0,4).
		againstSpeed = Vector3.Dot(skater.Rigi.velocity, sideDir);
		skater.Rigi.velocity -= sideDir * againstSpeed;
		skater.Tra.localRotation = Quaternion.Euler(0, skater.yy, tendGrindZ);
		if (grindType == GrindType.BOOST)
		{
			skater.Rigi.velocity *= 1.04f;
		}
		// Vertical speed is clamped to ±0.1 on pipes.
		if (tendGrindZ != 0)
		{
			if (skater.Rigi.velocity.y > 0.1f)
				skater.Rigi.velocity = new Vector3(skater.Rigi.velocity.x, 0.1f, skater.Rigi.velocity.z);
			else if (skater.Rigi.velocity.y < -0.1f)
				skater.Rigi.velocity = new Vector3(skater.Rigi.velocity.x, -0.1f, skater.Rigi.velocity.z);
		}

		// Stalling upright below speed 0.5 adds up railSlowTime. After 1 second, a pipe turns the
		// skater 60 degrees off the rail; otherwise yy is set 30 degrees off the rail and a pop
		// force leads into OLLIE. timeNoGrind then blocks regrinding for 1 second.
		if (skater.Rigi.velocity.magnitude < 0.5f)
		{
			if (skater.Tra.up.y > 0.9f)
			{
				railSlowTime += Time.deltaTime;
				if (railSlowTime > 1)
				{
					if (skater.yy < 0) skater.yy += 360;
					else if (skater.yy > 360) skater.yy -= 360;
					if (grindType == GrindType.PIPE)
					{
						if (skater.yy > railRot && skater.yy < railRot + 180)
						{
							skater.Tra.RotateAround(skater.Tra.position, skater.Tra.up, 60);
							skater.yy = skater.Tra.localEulerAngles.y;
						}
						else
						{
							skater.Tra.RotateAround(skater.Tra.position, skater.Tra.up, -60);
							skater.yy = skater.Tra.localEulerAngles.y;
						}
					}
					else
					{
						//レールとの角度 上向いてる
						if (skater.yy > railRot && skater.yy < railRot + 180)
						{
							skater.yy = railRot + 30;
						}
						//レールとの角度 下向いてる
						else
						{
							skater.yy = railRot - 30;
						}
						skater.Rigi.AddForce(sideDir.x * 5000, 8000, sideDir.z * 5000);
						skater.skst.ToState(SkaterState.State.OLLIE);
					}
					timeBufRailExit = 0;
					timeNoGrind = 1f;
				}
			}
		}

		if (grindType == GrindType.PIPE)
		{
			Vector2 nowVecPush = skater.VecPush;
			if (nowVecPush.magnitude > 0.1f)
			{
				// Atan2(x,y) makes 0 forward and positive right. Sideways input between 30 and 150
				// degrees either way turns by ang/50 and pushes along the skater's right, negated
				// for left input.
				var ang = Mathf.Atan2(nowVecPush.x, nowVecPush.y) * Mathf.Rad2Deg;
				if ((ang > 30 && ang < 150) || (ang < -30 && ang > -150))
				{
					skater.yy += ang / 50;
					Vector3 accelVec = skater.Tra.right * 5000;
					if (ang < -30 && ang > -150)
						accelVec *= -1;
					if (skater.Rigi.velocity.y < 1 && grindType != GrindType.PIPE)
						skater.Rigi.AddForce(accelVec.x, 8000, accelVec.z);
					else
						skater.Rigi.AddForce(accelVec.x, 0, accelVec.z);
					skater.skst.ToState(SkaterState.State.OLLIE);
				}
				// Any input above 0.1 clears the stall time, which lets SetRailContactPoint accept
				// contacts again.
				if (railSlowTime > 0)
					railSlowTime = 0;
			}
		}

		//レールの角度(高さ)に合わせる
		if (Physics.Raycast(skater.CenterOfBalance.position, -skater.Tra.up, out RaycastHit hit, 100))
		{
			// Within 1.2 units of a grind surface, rotation moves 30% per call toward the surface
			// normal at yaw yy.
			if (hit.transform.tag == "Jib" || hit.transform.tag == "GrindCollider" || hit.transform.tag == "JibChild")
			{
				if (hit.distance <= 1.2f)
				{
					Quaternion rotGround = Quaternion.FromToRotation(Vector3.up, hit.normal);
					rotGround *= Quaternion.Euler(0f, skater.yy, 0f);
					skater.Tra.rotation = Quaternion.Lerp(skater.Tra.rotation, rotGround, 0.3f);
					if (skater.DisHigh != 0) skater.DisHigh = 0;
				}
			}
		}

		// While the exit buffer is at or below 0.9, including when no exit has happened, grindType
		// is cleared and sparks stop. For about 0.1 seconds after ExitRail, the state changes to
		// COFFINJUMP from COFFIN, or to AIR otherwise.
		if (timeBufRailExit <= 0.9f)
		{
			grindType = GrindType.NONE;
			StopSparks();
		}
		else if (skater.skst.state == SkaterState.State.COFFIN)
		{
			skater.skst.ToState(SkaterState.State.COFFINJUMP);
			skater.SoundPut("railto");
		}
		else
		{
			skater.skst.ToState(SkaterState.State.AIR);
		}
	}

	public void ExitRail(GrindType type)
	{
		// Ignored in the no-grind window. The 1-second buffer starts only from GRIND or COFFIN.
		if (timeNoGrind > 0)
			return;
		StopSparks();
		if (skater.skst.state == SkaterState.State.GRIND || skater.skst.state == SkaterState.State.COFFIN)
		{
			grindType = type;
			timeBufRailExit = 1f;
		}
	}
	public void StopSparks()
	{
		sparks[0].Stop();
		sparks[1].Stop();
		sparks[2].Stop();
	}
	public void ResetOneTrick()
	{
		StopSparks();
	}
}
