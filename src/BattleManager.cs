/*
 * Runs a timed score battle among the skaters in DB.instance.Skaters, driven by callbacks that it
 * assigns to TimeManager. Awake sets the waiting callback, which adds bots until ten skaters are
 * present and then leads to PrepareBattle and, after a delay, showEntry. StartBattle sets the go,
 * finish and end callbacks, which rank skaters by TotalScoreBattle, update the list and results,
 * and grant EX by the local skater's rank. sortedPlayers and rankMine are shared state written by
 * ReList and read by the end callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
    シーン：SoloPark 上でのバトルスケートを仕切ります
    配置オブジェクト：BattleManager
    コンポーネントとして付くのは
    BattleManager
        uiBattle        UIBattle
progressManager レベルプログレスを管理
timeManager タイムアップの表示とか

*/

public class BattleManager : MonoBehaviour {
    [SerializeField]
    CameraController cameraController;
    [SerializeField]
    UIBattle uiBattle;
    public ProgressManager progressManager;
    public TimeManager timeManager;
        

    /// <summary>
    /// Skaters ordered by descending battle score; ReList and GetRankOrder each rebuild it from
    /// scratch.
    /// </summary>
    Skater[] sortedPlayers;
    /// <summary>
    /// One-based rank of the local skater (neither AI nor another peer), set only inside ReList; it
    /// keeps its last value if no such skater is listed.
    /// </summary>
    int rankMine;
    /// <summary>
    /// EX granted to ranks 1 to 3; Awake replaces these defaults.
    /// </summary>
    public int[] Achieves = new int[] { 30, 20, 10 };
    /// <summary>
    /// EX granted in the last finished battle; it is left unchanged when the local rank is below
    /// third.
    /// </summary>
    public int AddEx;

    // 開始位置
    Vector3[] posStart = new Vector3[] {
        new Vector3(120, 0, 30),
        new Vector3(120, 0, -30),
        new Vector3(-120, 0, 30),
        new Vector3(-120, 0, -30),
        new Vector3(120, 0, 0),
        new Vector3(0, 0, 120),
        new Vector3(70, 0, 90),
        new Vector3(70, 0, -90),
        new Vector3(-70, 0, 90),
        new Vector3(-70, 0, -90),
    };
    // リザルト位置
    Vector3[] posResultByRank = new Vector3[]{
       new Vector3(-70,0,70),
        new Vector3(-71.5f,0,68.5f),
        new Vector3(-68.7f,0,69),
        new Vector3(-73.5f,0,70),
        new Vector3(-67,0,70),
        new Vector3(-70,0,67),
        new Vector3(-70,0,73),
        new Vector3(-67,0,68),
        new Vector3(-73,0,73),
        new Vector3(-67,0,73),

    };

    private void Awake()
    {
        progressManager = GetComponent<ProgressManager>();
        timeManager = GetComponent<TimeManager>();
        uiBattle.Init();


        // During the wait, each call adds one bot, or, once ten skaters are present, schedules
        // PrepareBattle three seconds later. PrepareBattle clears this callback so it stops
        // firing.
        timeManager.ActBattleWait = () =>
        {
            if (DB.instance.Skaters.Count < 10)
            {
                progressManager.PutBot();
            }
            else
            {
                Invoke("PrepareBattle",3);
            }
        };

        // アチーブ 総合レベルより最大獲得を決める
        var rank = DB.instance.GetSumRank(DB.instance.CurrentRankHistory);
        // Integer division truncates: a summed rank of 30 gives a = 19 - 20/10 = 17, so the top
        // three earn 51, 34 and 17.
        var a = 19 - (rank -10)/10;
        Achieves[0] = a*3;
        Achieves[1] = a*2;
        Achieves[2] = a;

        Debug.Log(rank + " / " + a);
    }

    // バトルメンバー入場
    public void Entry(int nmb,string dname)
    {
        // Entries are ignored only when the list already holds more than ten skaters; exactly ten
        // still shows.
        if(DB.instance.Skaters.Count > 10)
        {
            return;
        }
        // List rows are one-based, so entry 0 fills row 1 with a placeholder score.
        uiBattle.SetList(nmb+1, dname, "-----");
        if (DB.instance.Lang == "ja")
        {
            uiBattle.ShowMes(dname+" が入場しました", Color.white);
        }
        else
        {
            uiBattle.ShowMes( dname + " is come in.", Color.white);
        }
    }

    public void PrepareBattle()
    {
        // A pending showEntry means preparation already ran, so repeated calls inside the
        // three-second delay do nothing.
        if (IsInvoking("showEntry"))
        {
            return;
        }
        timeManager.ActBattleWait = null;
        // バトルの用意
        Debug.Log("prepareBattle");

        progressManager.uiController.ShowSkateUI(false);

        progressManager.skater.sound.EndWait();
        if (DB.instance.Lang == "ja")
        {
            uiBattle.ShowMes("バトルを開始します",Color.white);
        }
        else
        {

            uiBattle.ShowMes("Start the battle.", Color.white);
        }
        uiBattle.LoadEntryThumbnail();
        // The entry list and battle camera come three seconds after the start message.
        Invoke("showEntry", 3);
    }

    void showEntry()
    {
        cameraController.SetMode(CameraController.ModeCamera.BATTLEPAUSE);
        uiBattle.ShowEntryList(true);
    }

    private void Update()
    {
    }

    // それぞれプレイヤーをスタートレールに置いて攻撃開始
    public void StartBattle()
    {
        // プレイヤーを開始位置へ
        progressManager.skater.transform.position = DB.instance.GetRandomPosition();
        // Turns the skater toward a point above the park origin.
        progressManager.skater.Tra.LookAt(new Vector3(0, 10, 0));
        
        progressManager.skater.sound.StartBattle();

        uiBattle.ShowEntryList(false);
        progressManager.uiController.ShowSkateUI(true);
        cameraController.SetMode(CameraController.ModeCamera.SKATE);
        timeManager.StartTimer();

        // TimeManager runs these later. At the go signal, everyone is ranked once and each skater
        // starts counting battle score.
        timeManager.ActBattleGo = () =>
        {
            ReList();
            foreach (var sp in DB.instance.Skaters)
            {
                sp.score.StartAttackBattle();
            }
        };

        timeManager.ActOnFinish = () =>
        {
            progressManager.skater.uiController.ShowSkateUI(false);
            uiBattle.RemoveList();
        };

        timeManager.ActEndFinish = () =>
        {
            resultAllSkater();
            foreach (var sp in DB.instance.Skaters)
            {
                sp.score.EndAttack();
            }
            // ReList must run before rankMine is read below, because it is the only place rankMine
            // is set from the final scores.
            ReList();
            
            uiBattle.ShowResult(GetRankOrder());
            progressManager.skater.sound.stop();

            // ヒストリとEX 1位からcount分 個数
            DB.instance.UpdRankHistory(rankMine);
            // Only the top three earn EX; rankMine is one-based, hence the minus one when indexing
            // Achieves.
            if (rankMine <= 3)
            {
                AddEx = Achieves[rankMine-1];
                DB.instance.CurrentEx += AddEx;
            }
            uiBattle.ShowEndButton();
            
        };
        
    }

    // Rank順にリストに表示
    public void ReList()
    {
        // LINQ ordering is stable, so skaters with equal scores keep their order from
        // DB.instance.Skaters.
        sortedPlayers = DB.instance.Skaters.OrderByDescending(p => p.score.TotalScoreBattle).ToArray();

        for (int i = 0; i < sortedPlayers.Length; i++)
        {
            uiBattle.SetList(i + 1, sortedPlayers[i].txmName.text, Mathf.RoundToInt(sortedPlayers[i].score.TotalScoreBattle).ToString());
            sortedPlayers[i].txmRank.text = (i+1).ToString();
            // The local skater's row is highlighted cyan and its position is stored as rankMine.
            if (!sortedPlayers[i].IsAi && !sortedPlayers[i].IsOtherPeer)
            {
                uiBattle.SetColor(i, Color.cyan);
                rankMine = i+1;
            }
            else
            {
                uiBattle.SetColor(i, Color.white);
            }
            

        }
    }

    // 順番のみ、今のスケーターリストのindexを戻す
    public int[] GetRankOrder()
    {
        sortedPlayers = DB.instance.Skaters.OrderByDescending(p => p.score.TotalScoreBattle).ToArray();
        var list = new int[sortedPlayers.Length];
        for (int i = 0; i < sortedPlayers.Length; i++)
        {
            // Maps each ranked skater back to its index in Skaters; for scores 5, 9 and 7 the
            // result is 1, 2, 0.
            list[i] = DB.instance.Skaters.IndexOf(sortedPlayers[i]);
        }
        return list;
    }



    // バトル前のリストの並び（名前順）に戻す
    public void RelistBeforeBattle()
    {
        // Restores the row order from the skater list and renumbers the rank labels by list index.
        uiBattle.ResetListBySkaters();
        for (int i = 0; i < DB.instance.Skaters.Count; i++)
        {
            DB.instance.Skaters[i].txmRank.text = (i + 1).ToString();
        }
    }

    void resultAllSkater()
    {
    }

    void lookAfter()
    {
        for (int i = 0; i < DB.instance.Skaters.Count; i++)
        {
            var sp = DB.instance.Skaters[i];
            // Puts skater i on the i-th result spot; the table holds ten spots.
            sp.Tra.position = posResultByRank[i];
            sp.Tra.LookAt(cameraController.GetHorizontalPosition());
            // 回転
            sp.Tra.Rotate(0, 180, 0);
        }
    }

    public void EndBattle()
    {
        DB.instance.gameMode = DB.GameMode.MYPARK;
        SceneManager.LoadScene("SoloPark");
    }
}
