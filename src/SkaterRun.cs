/*
 * Lets a skater get off the board and move on foot. RunStart enters RUNWAIT, sets OnRun, which
 * SkaterGrind checks to refuse grinds, and shows every RunPlate object; RunEnd returns to IDLE and
 * hides them. RunUpdate steers from the stick on each call. Init must run first, and since
 * FindGameObjectsWithTag returns only active objects, the plates must be active when InitStepPlate
 * gathers them.
 */
using UnityEngine;

public class SkaterRun : MonoBehaviour
{
	public Skater skater;
	public bool OnRun = false;
	private float runSpeed = 10;
	GameObject[] plates;
	bool onAir;
	public void Init()
	{
		skater = GetComponent<Skater>();
		InitStepPlate();
	}

	public void InitStepPlate()
	{
		plates = GameObject.FindGameObjectsWithTag("RunPlate");
		activateRunPlate(OnRun);
	}

	void activateRunPlate(bool isa)
	{
		// AI skaters never toggle the plates.
		if (skater.IsAi) return;
		foreach(var item in plates)
		{
			item.SetActive(isa);
		}
	}

	public void RunStart()
	{
		skater.skst.ToState(SkaterState.State.RUNWAIT);
		OnRun = true;

		activateRunPlate(true);
	}

	public void RunUpdate()
    {
        // onAir resets each call. A hit on one of the listed tags farther than 1.2, or any hit
        // while in RUNJUMP, counts as airborne and skips steering, and beyond 1.5 it starts
        // RUNJUMP. A closer hit tilts 30% toward the surface normal.
        onAir = false;
        if (Physics.Raycast(skater.CenterOfBalance.position, -skater.Tra.up, out RaycastHit hit, 100))
        {
            if (hit.transform.tag == "Ground" || hit.transform.tag == "Jib" || hit.transform.tag == "GrindCollider" || hit.transform.tag == "JibChild" || hit.transform.tag == "RunPlate")
            {
                if (hit.distance > 1.2f || skater.skst.state == SkaterState.State.RUNJUMP)
                {
                    if (hit.distance>1.5f && skater.skst.state != SkaterState.State.RUNJUMP) skater.skst.ToState(SkaterState.State.RUNJUMP);
                    onAir = true;
                    return;
                }
                else
                {
                    Quaternion rotGround = Quaternion.FromToRotation(Vector3.up, hit.normal);
                    rotGround *= Quaternion.Euler(0f, skater.yy, 0f);
                    skater.Tra.rotation = Quaternion.Lerp(skater.Tra.rotation, rotGround, 0.3f);
                }
            }
        }
        if (skater.skst.state == SkaterState.State.RUNRANDING) return;	// 着地モーション中に向きを変えられると不自然なので。

		Vector2 nowVecPush = skater.VecPush;
		// レバー弱押し中
		if (nowVecPush.magnitude > 0.1f)
		{
			// Atan2(x,y) makes 0 forward and positive right.
			var ang = Mathf.Atan2(nowVecPush.x, nowVecPush.y) * Mathf.Rad2Deg;
			// 向いてるのと同じだったら前に進む
			if (ang < 30 && ang > -30)
			{
				skater.skst.ToState(SkaterState.State.RUN);
				// Within ±30 degrees the skater runs at runSpeed on the ground and turns slightly;
				// for example, ang 20 adds 0.2 to yy per call.
				skater.yy += ang / 100;
				if (!onAir)
					skater.Rigi.velocity = skater.Tra.forward * runSpeed;
			}
			// 逆の角度だったら止まるか
			else if ((ang > 150 || ang < -150) && skater.Rigi.velocity.magnitude > 0)
			{
				skater.skst.ToState(SkaterState.State.RUNWAIT);
				if (!onAir)
					skater.Rigi.velocity = Vector3.zero;
			}
			// ジャンプ中に横入力する
			else if (skater.skst.state == SkaterState.State.RUNJUMP)
			{
				if (ang > 0)
				{
					// During RUNJUMP, sideways input pushes with 200 at velocity rotated 90
					// degrees, with the sign set by the side.
					skater.Rigi.AddForce(Quaternion.Euler(0f, 90, 0f) * skater.Rigi.velocity.normalized * 200);
				}
				else
				{
					skater.Rigi.AddForce(Quaternion.Euler(0f, 90, 0f) * skater.Rigi.velocity.normalized * -200);
				}
			}
			// 向転換
			else 
			{
				// Any other angle turns by ang/50, for example 1.8 per call at 90 degrees. RUN
				// keeps running, turn states stand still, and other states choose a turn state by
				// the sign of ang.
				skater.yy += ang / 50;
				if (skater.skst.state == SkaterState.State.RUN)
				{
					skater.Rigi.velocity = skater.Tra.forward * runSpeed;
				}
				else if (skater.skst.state == SkaterState.State.RUNTURNRIGHT || skater.skst.state == SkaterState.State.RUNTURNLEFT)
				{
					skater.Rigi.velocity = Vector3.zero;
				}
				//普通の平地の際、通常モーションが選ばれてステイト遷移中に反対方向を向かれると「止まる」に戻せない件の対策
				else
				{
					if (skater.skst.state == SkaterState.State.RUNWAIT)
					{
						//何でか一方向にスリップ(移動)しているから止める
						skater.Rigi.velocity = Vector3.zero;
					}
					if (ang > 0)
					{
						skater.skst.ToState(SkaterState.State.RUNTURNRIGHT);
					}
					else if (ang < 0)
					{
						skater.skst.ToState(SkaterState.State.RUNTURNLEFT);
					}
				}
			}
			// Any stick input clears the grind stall time.
			if (skater.grind.railSlowTime > 0)
				skater.grind.railSlowTime = 0;
		}
		else if (skater.grind.grindType == SkaterGrind.GrindType.NONE)
		{
			// With no input and no grind, the skater waits and stops unless airborne.
			skater.skst.ToState(SkaterState.State.RUNWAIT);
			if (!onAir)
				skater.Rigi.velocity = Vector3.zero;
		}
	}

	public void RunEnd()
	{
		skater.skst.ToState(SkaterState.State.IDLE);
		OnRun = false;
		activateRunPlate(false);
	}
}
