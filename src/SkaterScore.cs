/*
 * Accumulates the score of one combo and adds it to running and battle totals. The first SetTrick
 * of a combo opens a counting window by recording start position, entry speed and height. Each
 * later trick adds its base score, SetSpin adds unsigned spin, and Update tracks the highest and
 * lowest height while the window is open. EndTrick samples whether the skater is moving downward,
 * and PutScore then multiplies the combo score by a bonus built from speed, distance, air and
 * spin. Reset closes the window, so PutScore must run before it for a combo to count. AI skaters
 * are ignored outside battles.
 */
using UnityEngine;
using System;

public class SkaterScore : MonoBehaviour
{
	private Skater skater;

	public float TotalScoreBattle;
	public int Points;
	public float SumExScore;
	public float CurrentScore;
	public float CurrentBonus;
	public bool IsSmooth;
	private Vector3 posCountStart;
	private float highAir;
	private float lowAir;
	private float entrySpeed;
	private float spin;
	private bool onCount;
	private int cntGrind;
	private float setAddScore;

	public bool OnBattle;

	public void Init()
	{
		skater = GetComponent<Skater>();
	}

	public void StartAttackBattle()
	{
		TotalScoreBattle = 0;
		OnBattle = true;
	}

	public void SetTrick(TrickInfo trickInfo)
	{
		if (skater.IsAi && !OnBattle)
			return;

		// Only the first trick of a combo seeds the baselines; later tricks keep adding to the
		// same window until Reset.
		if (onCount == false)
		{
			onCount = true;

			posCountStart = skater.Tra.position;
			entrySpeed = skater.Rigi.velocity.magnitude;
			highAir = lowAir = skater.Tra.position.y;
		}

		if (skater.IsAi)
		{
			setAddScore = trickInfo.Score * getRatioByBotClass(skater.skai.botInfo.Class);
		}
		else
		{
			setAddScore = DB.instance.dbTrick.GetScore(trickInfo.ID);
		}

		// Repeated grinds give diminishing returns: the first grind scores in full, the second
		// half, the third a third. Each grind also adds 4 points.
		if (trickInfo.Type == TrickInfo.TrickType.GRIND)
		{
			cntGrind++;
			setAddScore /= cntGrind;
			Points += 4;
		}

		CurrentScore += setAddScore;
	}

	private float getRatioByBotClass(string c)
	{
		if (c == "F")
			return 1.0f;
		else
		if (c == "E")
			return 1.4f;
		else
		if (c == "D")
			return 2.2f;
		else
		if (c == "C")
			return 3.0f;
		else
		if (c == "B")
			return 3.8f;
		else
		if (c == "A")
			return 4.5f;
		else
		if (c == "S")
			return 5.0f;
		else
			return 0.8f;
	}

	/// <summary>
	/// Vertical spins count 1.5x, and 3x once the running total is already over 540. Flat spins
	/// count 1x, and 2x once it is over 720. The check uses the total before this spin is added.
	/// </summary>
	public void SetSpin(float s, bool vert = false)
	{
		if (skater.IsAi && !OnBattle)
			return;
		
		if (s < 0)
			s *= -1;
		
		if (vert)
		{
			if (spin > 540)
				spin += s * 3;
			else
				spin += s * 1.5f;
		}
		else
		{
			if (spin > 720)
				spin += s * 2;
			else
				spin += s;
		}
	}

	public void EndTrick()
	{
		if (skater.IsAi && !OnBattle)
			return;

		if (onCount == false)
			return;

		// Counts as smooth when the velocity direction points downward by more than 0.15 of its
		// unit length.
		IsSmooth = skater.Rigi.velocity.normalized.y < -0.15f;
	}

	public void PutScore()
	{
		// Returns while grinding or fallen over, which leaves CurrentScore unbanked.
		if (skater.grind.grindType != SkaterGrind.GrindType.NONE)
			return;
		
		if (skater.skst.state == SkaterState.State.FALLOVER)
			return;
		
		if (skater.IsAi && !OnBattle)
			return;

		// Example: speed 10, distance 100, air 2.5 and spin 1000 give 1.5, 1.5, 1.5 and 1.2.
		float adST = 1 + entrySpeed / 20;
		float adED = 1 + Vector3.Distance(posCountStart, skater.Tra.position) / 200;
		float adAIR = 1 + (highAir - lowAir) / 5;
		float adSPIN = 1 + spin / 5000;

		if (IsSmooth)
		{
			// Smoothness is checked again on scoring: the skater must still be descending, with
			// velocity within 20 degrees of the board's facing.
			IsSmooth = skater.Rigi.velocity.normalized.y < -0.15f;
			if (IsSmooth)
			{
				float wx = Vector3.Angle(skater.Tra.forward, skater.Rigi.velocity.normalized);
				if (wx > 20)
					IsSmooth = false;
			}
		}

		// With the example factors the bonus is 1.5+1.5+1.5+1.2-3 = 2.7. With no speed, travel,
		// air or spin it is 1.
		CurrentBonus = adED + adST + adAIR + adSPIN - 3;
		if (IsSmooth)
		{
			CurrentScore *= 1.2f;
			// Smooth landings multiply the score by 1.2 and add 0.1 to the bonus, giving 2.8 in
			// the example.
			CurrentBonus = adED + adST + adAIR + adSPIN + 1.1f - 4;
		}

		CurrentScore *= CurrentBonus;
		Points += 1;
		SumExScore += CurrentScore;

		if (OnBattle)
		{
			TotalScoreBattle += CurrentScore;
			skater.battleManager.ReList();
		}
	}

	public void ReceivePeerScore(float sc)
	{
		// Overwrites the battle total with the value from the peer instead of adding to it.
		TotalScoreBattle = sc;
		skater.battleManager.ReList();
	}

	/// <summary>
	/// Points, SumExScore and TotalScoreBattle persist across combos.
	/// </summary>
	public void Reset()
	{
		onCount = false;
		CurrentScore = 0;
		cntGrind = 0;
		spin = 0;

		posCountStart = skater.Tra.position;
		entrySpeed = skater.Rigi.velocity.magnitude;
		highAir = lowAir = skater.Tra.position.y;
	}

	public void EndAttack()
	{
		OnBattle = false;
		Reset();
	}

	private void Update()
	{
		if (onCount)
		{
			if (skater.Tra.position.y > highAir)
				highAir = skater.Tra.position.y;

			if (skater.Tra.position.y < lowAir)
				lowAir = skater.Tra.position.y;
		}
	}
}
