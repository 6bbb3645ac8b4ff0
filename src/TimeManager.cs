/*
 * Runs the match clock from Time.time. StartTimer begins counting, and Update turns the elapsed
 * time into whole seconds remaining. As that value passes fixed thresholds, the clock plays the
 * lead-in digits, fires ActBattleGo, shows a red 3-2-1, fires ActOnFinish and, three seconds after
 * zero, stops and fires ActEndFinish. Pause and Restart move startSec so paused time is not
 * counted. While the clock is stopped, battleParkIn starts a wait that fires ActBattleWait after
 * the current maxOneWait.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour
{

    [SerializeField] GameObject goTimer;

    public System.Action ActOnFinish;
    public System.Action ActEndFinish;
    public System.Action ActBattleWait;
    public System.Action ActBattleGo;

    float startSec;
    float nowSec;
    float pauseSec;

    public int LastSec;
    float LastSecFloat;

    bool onTime = false;

    [SerializeField] Text txLastSec;
    [SerializeField] Text txCountDown;

    /// <summary>
    /// LastSec is ceil(103.4 - elapsed), so it stays above 100 for the first 3.4 s of lead-in, and
    /// then 100 seconds of battle follow.
    /// </summary>
    float maxTime = 103.4f;
    float battleInTime;

    /// <summary>
    /// The first wait is 10 s; after that, each fired wait picks a new random length.
    /// </summary>
    float maxOneWait = 10;

    public void SetWideReso(float margin)
    {
        var rect = goTimer.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + margin, rect.anchoredPosition.y);
    }

    public void StartTimer()
    {
        txCountDown.text = "3";
        txCountDown.gameObject.SetActive(true);

        startSec = Time.time;
        battleInTime = 0;
        onTime = true;
    }

    public void Pause()
    {
        if (!onTime)
        {
            return;
        }

        onTime = false;
        pauseSec = Time.time;
    }

    public void Restart()
    {
        if (onTime)
        {
            return;
        }

        onTime = true;
        txCountDown.color = Color.black;
        // This shifts the start by the paused span; for example, paused at 50 and restarted at 55
        // moves startSec 5 s later, so nowSec skips the pause.
        startSec += Time.time - pauseSec;
    }

    public void battleParkIn()
    {
        battleInTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // The check runs only while the clock is stopped; battleInTime of 0 means no wait is
        // pending, and StartTimer clears it.
        if (!onTime && battleInTime > 0 && Time.time - battleInTime > maxOneWait)
        {
            battleInTime = 0;
            maxOneWait = UnityEngine.Random.Range(5f, 15f);

            if (ActBattleWait != null)
            {
                ActBattleWait();
            }
        }

        if (!onTime)
        {
            return;
        }

        nowSec = Time.time - startSec;
        // For example, 50.2 s elapsed gives ceil(53.2) = 54; values below 0 leave txLastSec
        // unchanged.
        LastSec = Mathf.CeilToInt(maxTime - nowSec);

        if (LastSec >= 0)
        {
            txLastSec.text = LastSec.ToString();
        }

        if (LastSec > 100)
        {
            // LastSec 104 to 101 show the digits 4 to 1 (so "4" appears on the first frame).
            txCountDown.text = (LastSec - 100).ToString();
        }
        else if (LastSec == 100)
        {
            txCountDown.text = "GO!";
            goTimer.SetActive(true);

            // This runs on every frame while LastSec is 100, not just once.
            ActBattleGo();
        }
        else if (LastSec == 99)
        {
            txCountDown.text = string.Empty;
            txCountDown.gameObject.SetActive(false);
        }
        else if (LastSec <= 3 && LastSec > 0)
        {
            // This is the exact remaining time; the last 2.7 s split into 0.9 s thirds: 2.0 shows
            // "3", 1.2 shows "2" and 0.5 shows "1".
            LastSecFloat = maxTime - nowSec;

            if (LastSecFloat < 2.7f)
            {
                if (!txCountDown.gameObject.activeSelf)
                {
                    txCountDown.color = Color.red;
                    txCountDown.gameObject.SetActive(true);
                }

                if (LastSecFloat > 1.8f)
                {
                    txCountDown.text = "3";
                }
                else if (LastSecFloat <= 1.8f && LastSecFloat > 0.9f)
                {
                    txCountDown.text = "2";
                }
                else if (LastSecFloat <= 0.9f)
                {
                    txCountDown.text = "1";
                }
            }
        }
        else if (LastSec == 0)
        {
            txCountDown.color = Color.white;
            txCountDown.text = "FINISH!";

            // This fires every frame during the second when LastSec is 0.
            if (ActOnFinish != null)
            {
                ActOnFinish();
            }
        }
        else if (LastSec == -3)
        {
            // LastSec reaches -3 when 3 to 4 s have passed since zero; clearing onTime here halts
            // all later clock updates.
            onTime = false;
            txCountDown.text = string.Empty;
            txCountDown.gameObject.SetActive(false);
            goTimer.SetActive(false);

            if (ActEndFinish != null)
            {
                ActEndFinish();
            }
        }
    }
}
