/*
 * Drives the main menu: Init wires every menu button, fills the class, visitor and EX labels from
 * DB.instance and, when visitors arrived, pops up a visit summary. Each navigation handler hides
 * the goMainBtns group and asks uiController to open the matching screen, so other screens bring
 * the menu back through ShowBtns. Start only adjusts layout for wide screens. Init must run before
 * SetVisitorOnBtn or SetExOnBtn, because Init looks up the cached txVisitor and txEx labels that
 * those setters write to.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    [SerializeField] UIController uiController;
    [SerializeField] GameObject goMainBtns;
    [SerializeField] Button btnEditSkater;
    [SerializeField] Button btnEditTrick;
    [SerializeField] Button btnEditPark;
    [SerializeField] Button btnGoMy;
    [SerializeField] Button btnClass;
    [SerializeField] Button btnSetting;
    [SerializeField] Button btnVisitor;
    [SerializeField] Button btnEx;

    [SerializeField] GameObject goInfoVisit;
    [SerializeField] Text txInfoVisit;
    [SerializeField] Button btnCloseInfoVisit;

    /// <summary>
    /// Child labels found by name in Init; they stay null until Init has run.
    /// </summary>
    Text txVisitor;
    Text txEx;

    public void Init()
    {
        //ショートカット
        btnEditSkater.onClick.AddListener(ToEditSkater);
        btnEditTrick.onClick.AddListener(ToEditTrick);
        btnEditPark.onClick.AddListener(ToEditPark);
        btnGoMy.onClick.AddListener(toGoMyPark);
        btnClass.onClick.AddListener(toClass);
        btnSetting.onClick.AddListener(toSetting);
        btnVisitor.onClick.AddListener(toVisitor);
        btnEx.onClick.AddListener(toEx);

        btnCloseInfoVisit.onClick.AddListener(() =>
        {
            goInfoVisit.SetActive(false);
        });

        // SetClassOnBtn searches for its label on every call, so it needs no cached field, unlike
        // the visitor and EX labels below.
        SetClassOnBtn(DB.instance.GetClass(DB.instance.CurrentRankHistory));

        txVisitor = btnVisitor.transform.Find("txVisitor").GetComponent<Text>();
        SetVisitorOnBtn(DB.instance.CurrentVisitor);

        txEx = btnEx.transform.Find("txEx").GetComponent<Text>();
        SetExOnBtn(DB.instance.CurrentEx);

        // The summary popup appears only when at least one visitor was recorded, and it stays up
        // until btnCloseInfoVisit hides it.
        if(DB.instance.VisitAddVisitor > 0)
        {
            SetInfoVisit();
        }
     
    }
    
    private void Start()
    {
        // Wide screens shift the class, visitor and EX buttons right by 70% of WideMargin; with a
        // margin of 100, each button moves +70 units and keeps its y.
        if (DB.instance.IsWide)
        {
            var d = DB.instance.WideMargin;

            var rClass = btnClass.gameObject.GetComponent<RectTransform>();
            var rSetting = btnSetting.gameObject.GetComponent<RectTransform>();
            var rVisitor = btnVisitor.gameObject.GetComponent<RectTransform>();
            var rEx = btnEx.gameObject.GetComponent<RectTransform>();

            rClass.anchoredPosition = new Vector2(rClass.anchoredPosition.x + (d * 0.7f), rClass.anchoredPosition.y);
            rVisitor.anchoredPosition = new Vector2(rVisitor.anchoredPosition.x + (d * 0.7f), rVisitor.anchoredPosition.y);
            rEx.anchoredPosition = new Vector2(rEx.anchoredPosition.x + (d * 0.7f), rEx.anchoredPosition.y);
        }
    }

    public void ShowBtns(bool isShow = true) { goMainBtns.SetActive(isShow); }
    public bool IsActive() { return goMainBtns.activeSelf; }

    public void ToEditSkater()
    {
        goMainBtns.SetActive(false);
        uiController.OpenEditSkater(true);
    }

    public void ToEditTrick()
    {
        goMainBtns.SetActive(false);
        uiController.OpenEditTrick(true);
    }

    public void ToEditPark()
    {
        // In OTHERPARK mode the edit is refused with a localized OK dialog, and the main buttons
        // stay visible because the early return skips hiding them.
        if(DB.instance.gameMode == DB.GameMode.OTHERPARK)
        {
            if(DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("他人のパークは変更出来ません");
            }
            else
            {
                uiController.dialog.PutDialogOk("Other skater's park cannot be changed.");
            }     
            return;
        }

        goMainBtns.SetActive(false);
        uiController.OpenEditPark(true);
    }

    void toGoMyPark()
    {
        // While visiting, this button goes back through GoOtherPark(0), the same call UIPopGoPark
        // makes when the player returns to their own park; otherwise it opens skating in the
        // current park.
        if (DB.instance.gameMode == DB.GameMode.OTHERPARK)
        {
            uiController.GoOtherPark(0);
        }
        else
        {
            uiController.OpenSkate();
        }
        goMainBtns.SetActive(false);
    }

    void toGoOtherPark()
    {
        goMainBtns.SetActive(false);
        uiController.OpenOtherPark(true);
    }

    void toOnlineBattle()
    {
        if (DB.instance.Lang == "ja")
        {
            uiController.dialog.PutDialogYesNo("10人同時バトルです\nスタミナを30消費します\n入場しますか?");
        }
        else
        {
            uiController.dialog.PutDialogYesNo("10人同时大战 干工作一小时\n消費精力 30\n确定要进入吗？");
        }

        // ActYes is set after the dialog opens and runs only when the player confirms; a stamina
        // below 30 gets an OK dialog instead.
        uiController.dialog.ActYes = () =>
        {
            if(DB.instance.CurrentSta < 30)
            {
                if (DB.instance.Lang == "ja")
                {
                    uiController.dialog.PutDialogOk("スタミナが足りません");
                }
                else
                {
                    uiController.dialog.PutDialogOk("对不起,你的精力不足");
                }
            }
            else
            {
                var NetworkError = true;    //ネットワークエラーを
                if(!NetworkError)
                {
                    DB.instance.FluctStamina(-29);
                    DB.instance.Skaters.Clear();
                    DB.instance.gameMode = DB.GameMode.BATTLE;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("BattlePark");
                }
            }
        };
    }

    /// <summary>
    /// Only explains the rank letters in a dialog; no screen changes and the menu stays visible.
    /// </summary>
    void toClass()
    {
        if(DB.instance.Lang == "ja")
        {
            uiController.dialog.PutDialogOk("S - A - B - C - D - E - F - G - N\n\n現在のあなたの評価です\n過去のバトル結果から算出されます");
        }
        else
        {
            uiController.dialog.PutDialogOk("S - A - B - C - D - E - F - G - N\n\n根据过去的战斗结果计算出的当前等级。");
        }
    }

    void toSetting()
    {
        goMainBtns.SetActive(false);
        uiController.uiSetting.gameObject.SetActive(true);

        // Calls the Java method ChaPing on the current Android activity; the using blocks dispose
        // both JNI handles.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            jo.Call("ChaPing");
    }

    void toVisitor()
    {
        goMainBtns.SetActive(false);
        uiController.uiHeader.ShowHeader(false);

        //info
        uiController.uiVisitor.SetInfo();
        // The header is hidden while the visitor screen is open, and SetInfo fills that screen
        // before it is activated.
        uiController.uiVisitor.gameObject.SetActive(true);
    }

    void toEx()
    {
        goMainBtns.SetActive(false);
        uiController.uiEx.gameObject.SetActive(true);
    }

    public void SetClassOnBtn(string c)
    {
        btnClass.transform.Find("txClass").GetComponent<Text>().text = c;
    }

    public void SetRankOnBtn(int r)
    {
    }
    public void SetVisitorOnBtn(int v)
    {
        txVisitor.text = v.ToString();
    }

    public void SetExOnBtn(int e)
    {
        txEx.text = e.ToString();
    }

    public void SetInfoVisit()
    {
        if (DB.instance.Lang == "ja")
        {
            // For 3 visitors and 15 EX the English text reads "3 skater came to my park." then a
            // line break and "Got 15 EX."; both counts are read from DB.instance at call time.
            txInfoVisit.text = DB.instance.VisitAddVisitor.ToString()
                + "人が遊びに来ました\n"
                + DB.instance.VisitAddEx.ToString()
                + " EX 獲得しました";
        }
        else
        {
            txInfoVisit.text = DB.instance.VisitAddVisitor.ToString()
                + " skater came to my park.\nGot "
                + DB.instance.VisitAddEx.ToString()
                + " EX.";
        }
        goInfoVisit.SetActive(true);

    }

}
