/*
 * Drives the battle screen's UI: a live ranking table, a separate result table, an entry list with
 * faces and classes, a timed message banner, and the end and leave buttons. Init wires the buttons
 * and blanks the ranking rows. Start shifts the layout when the wide flag is set. ShowResult
 * copies the live table into the result table. Leaving and ending both stop the player's skater
 * and go through confirmation dialogs before calling into the battle manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattle : MonoBehaviour
{
    [SerializeField]
    private BattleManager battleManager;
    [SerializeField]
    private Text[] txRanks;
    [SerializeField]
    private Text[] txNames;
    [SerializeField]
    private Text[] txNamesR;
    [SerializeField]
    private Text[] txScores;
    [SerializeField]
    private Text[] txScoresR;
    [SerializeField]
    private GameObject goRankList;
    [SerializeField]
    private GameObject goRankListR;
    [SerializeField]
    private GameObject goMessage;
    [SerializeField]
    private Text txMessage;
    [SerializeField]
    private Button btnEnd;

    [SerializeField]
    private GameObject goEntryList;
    [SerializeField]
    private Text[] txAchieves;
    [SerializeField]
    private Image[] imgEntryFaces;
    [SerializeField]
    private Image[] imgResultFaces;
    [SerializeField]
    private Text[] txEntryClass;
    [SerializeField]
    private Text[] txResultClass;
    [SerializeField]
    private Text[] txEntryNames;
    [SerializeField]
    private Button btnLeave;


    /// <summary>
    /// Fills every ranking row with placeholder text, numbered from 1 to the row count, by calling
    /// SetList with 1-based ranks.
    /// </summary>
    public void Init()
    {
        btnEnd.onClick.AddListener(endBattle);
        btnLeave.onClick.AddListener(leaveBattle);
        for (int i = 0; i < txRanks.Length; i++)
        {
            SetList(i + 1, "-----", "-----");
        }
    }

    private void Start()
    {
        // On wide layouts, moves the two ranking tables and the end and leave buttons right by
        // WideMargin and passes the same margin to the time manager.
        if (DB.instance.IsWide)
        {
            RectTransform rtRank = goRankList.GetComponent<RectTransform>();
            RectTransform rtRankR = goRankListR.GetComponent<RectTransform>();
            RectTransform rtEnd = btnEnd.gameObject.GetComponent<RectTransform>();
            RectTransform rtLeave = btnLeave.gameObject.GetComponent<RectTransform>();

            rtRank.anchoredPosition =
                new Vector2(rtRank.anchoredPosition.x + DB.instance.WideMargin, rtRank.anchoredPosition.y);
            rtRankR.anchoredPosition =
                new Vector2(rtRankR.anchoredPosition.x + DB.instance.WideMargin, rtRankR.anchoredPosition.y);
            rtEnd.anchoredPosition =
                new Vector2(rtEnd.anchoredPosition.x + DB.instance.WideMargin, rtEnd.anchoredPosition.y);
            rtLeave.anchoredPosition =
                new Vector2(rtLeave.anchoredPosition.x + DB.instance.WideMargin, rtLeave.anchoredPosition.y);
            battleManager.timeManager.SetWideReso(DB.instance.WideMargin);
        }
    }

    private void Update()
    {
        // Escape only opens the leave prompt when no dialog is already open and the leave button
        // is visible, so once LoadEntryThumbnail hides that button, Escape does nothing.
        if (Input.GetKeyDown(KeyCode.Escape) && !battleManager.progressManager.uiController.dialog.IsDialogActive() &&
            btnLeave.gameObject.activeSelf)
        {
            leaveBattle();
        }
    }

    // メッセージ表示
    public void ShowMes(string mes, Color cl)
    {
        goMessage.SetActive(true);
        txMessage.color = cl;
        txMessage.text = mes;
        // Cancels any pending hide first, so each new message gets a full three seconds before
        // removeMes hides the banner.
        CancelInvoke("removeMes");
        Invoke("removeMes", 3f);
    }

    private void removeMes()
    {
        goMessage.SetActive(false);
    }

    // 順位テーブル行のセット
    public void SetList(int r, string n, string s)
    {
        // The rank is 1-based while the arrays are 0-based, so a rank of 1 writes row 0.
        txRanks[r - 1].text = r.ToString();
        txNames[r - 1].text = n;
        txScores[r - 1].text = s;
    }

    // 参加者リストから更新
    public void ResetListBySkaters()
    {
        Debug.Log("count: " + DB.instance.Skaters.Count);
        // Always rewrites ten rows, putting skater names into the first rows and placeholders into
        // the rest.
        for (int i = 0; i < 10; i++)
        {
            txRanks[i].text = (i + 1).ToString();
            if (DB.instance.Skaters.Count > i)
            {
                txNames[i].text = DB.instance.Skaters[i].txmName.text;
                txScores[i].text = "-----";
            }
            else
            {
                txNames[i].text = "-----";
                txScores[i].text = "-----";
            }
        }
    }

    public void LoadEntryThumbnail()
    {
        // Hides the leave button, which also turns off the Escape shortcut in Update.
        btnLeave.gameObject.SetActive(false);
        // 顔を取得
        for (int i = 0; i < 10; i++)
        {
            // The entry face is only replaced when the skater wears the default outfit; otherwise
            // the image keeps its current sprite.
            if (DB.instance.IsWearDefault(DB.instance.Skaters[i].UserWear))
            {
                imgEntryFaces[i].sprite = DB.instance.GetDefaultFace();
            }

            txEntryNames[i].text = DB.instance.Skaters[i].txmName.text;
            txEntryClass[i].text = "class - " + DB.instance.Skaters[i].UserClass;
        }

        // Shows the first three achievement values, each with an "EX" suffix.
        for (int i = 0; i < 3; i++)
        {
            txAchieves[i].text = battleManager.Achieves[i].ToString() + "EX";
        }
    }

    #region UIの表示

    // 参加者テーブル表示
    public void ShowEntryList(bool isshow = true)
    {
        goEntryList.SetActive(isshow);
    }

    public bool IsShowEntryList()
    {
        return goEntryList.activeSelf;
    }

    // 順位テーブルの色変え
    public void SetColor(int ind, Color cl)
    {
        txRanks[ind].color = cl;
        txNames[ind].color = cl;
        txScores[ind].color = cl;
    }

    // 順位テーブルの表示
    public void ShowResult(int[] rankOrder)
    {
        Debug.Log("ShowResult()");
        if (goRankList.activeSelf)
        {
            goRankList.SetActive(false);
        }

        if (!goRankListR.activeSelf)
        {
            goRankListR.SetActive(true);
        }

        for (int i = 0; i < rankOrder.Length; i++)
        {
            // The names and scores come from live row i in order, while the face and class come
            // from entry index rankOrder[i]. For example, with rankOrder {2, 0, …}, result row 0
            // shows entry 2's face and class.
            txNamesR[i].text = txNames[i].text;
            txScoresR[i].text = txScores[i].text;
            imgResultFaces[i].sprite = imgEntryFaces[rankOrder[i]].sprite;
            txResultClass[i].text = DB.instance.Skaters[rankOrder[i]].UserClass;
            // Cyan on a live score row, as set through SetColor, carries the same highlight into
            // the result row's class, name and score; every other row is shown in white.
            if (txScores[i].color == Color.cyan)
            {
                txResultClass[i].color = txNamesR[i].color = txScoresR[i].color = Color.cyan;
            }
            else
            {
                txResultClass[i].color = txNamesR[i].color = txScoresR[i].color = Color.white;
            }
        }
    }

    public void ShowEndButton()
    {
        btnEnd.gameObject.SetActive(true);
    }

    public void RemoveList()
    {
        goRankList.SetActive(false);
    }

    #endregion

    private void leaveBattle()
    {
        battleManager.progressManager.skater.Rigi.velocity = Vector3.zero;
        // The Yes callback is set before the dialog opens, so confirming runs endBattle.
        battleManager.progressManager.uiController.dialog.ActYes = () => { endBattle(); };
        if (DB.instance.Lang == "ja") battleManager.progressManager.uiController.dialog.PutDialogYesNo("退出しますか？");
        else battleManager.progressManager.uiController.dialog.PutDialogYesNo("确定要退出公园嘛？");
    }

    private void endBattle()
    {
        goRankListR.SetActive(false);
        btnEnd.gameObject.SetActive(false);
        battleManager.progressManager.skater.Rigi.velocity = Vector3.zero;

        // When EX was gained, EndBattle waits until the player confirms an OK dialog showing the
        // amount; with no gain it runs at once.
        if (battleManager.AddEx > 0)
        {
            battleManager.progressManager.uiController.dialog.ActOk = () => { battleManager.EndBattle(); };
            if (DB.instance.Lang == "ja")
                battleManager.progressManager.uiController.dialog.PutDialogOk(battleManager.AddEx + " EX 獲得");
            else battleManager.progressManager.uiController.dialog.PutDialogOk("Got " + battleManager.AddEx + " EX");
        }
        else
        {
            battleManager.EndBattle();
        }
    }
}
