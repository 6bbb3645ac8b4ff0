/*
 * Runs the scene's screen flow: it switches between the skating HUD and the menu tabs (skater,
 * trick and park editors, other parks), sends the back button and Escape through a fixed order of
 * open panels, and drives the gacha and rental flows through the shared dialog's
 * ActYes/ActNo/ActOk callbacks. Init must run with the player skater before the skater-dependent
 * parts work. Update also runs a 90-second countdown that pauses play with Time.timeScale at 50,
 * 30, 10 and 0 seconds, showing tip panels and calling methods on the Android activity. The rental
 * dialogs hand off to one another through Invoke with a 0.01 s delay.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public Skater skater;
    public CameraController cameraController;

    public UIDialog dialog;
    public UIHeader uiHeader;
    public UIGacha uiGacha;
    public PictureController pictureController;
    public UIClass uiClass;
    public UIRank uiRank;
    public UIVisitor uiVisitor;
    public UIEx uiEx;
    public UISetting uiSetting;

    [SerializeField] ProgressManager progressManager;
    [SerializeField] GameObject goUiOnSkate;
    [SerializeField] GameObject goUiJs;
    [SerializeField] RectTransform rectUiJoyStick;
    [SerializeField] RectTransform rectUiJoyStickOllie;

    [SerializeField] GameObject goUiBattle;

    public UIMainMenu uiMainMenu;
    public UIPopGoPark uiPopGoPark;
    [SerializeField] UIEditSkater uiEditSkater;
    [SerializeField] UIEditTrick uiEditTrick;
    public UIEditPark uiEditPark;
    [SerializeField] UIOtherPark uiOtherPark;

    [SerializeField] Button btnBack;
    [SerializeField] Button btnMenu;

    /// <summary>
    /// Skater position saved when a gacha starts; EndGacha puts the skater back there.
    /// </summary>
    Vector3 skaterPosBack;

    private int cntWaitCapture;
    /// <summary>
    /// Set from CaptureFace until endCapFace; back ignores input while it is set.
    /// </summary>
    private bool onCapture;

    /// <summary>
    /// Seconds left on the countdown. It drops only by whole seconds from 90, so the exact
    /// comparisons with 50, 30 and 10 in Update can match.
    /// </summary>
    float mTime = 90.0f;
    public Text mTimeText;
    public GameObject TimePan;
    public GameObject Park;
    /// <summary>
    /// Counts down by deltaTime; each time it reaches zero, one second comes off mTime.
    /// </summary>
    float mintervalTime = 1.0f;
    GameObject Tips;
    GameObject TipsPan;
    Text TipsText;
    Button Yes;
    /// <summary>
    /// The 10-second tip shows only once; open2 and open3 do the same for the 50- and 30-second
    /// tips.
    /// </summary>
    bool open = true;

    bool open2 = true;
    public GameObject TipsPan2;
    bool open3 = true;
    public GameObject TipsPan3;
    void Awake()
    {
       
        // The wide-screen offsets are applied once, here, to the joysticks' anchored positions.
        wideResolutionSupport();
    }
    void Start()
    {
        // Needs an object tagged "Tips" with a TipsPan child that holds TipsText and a Yes button.
        Tips = GameObject.FindGameObjectWithTag("Tips");
        TipsPan = Tips.transform.Find("TipsPan").gameObject;
        TipsText = TipsPan.transform.Find("TipsText").GetComponent<Text>();
        Yes = TipsPan.transform.Find("Yes").GetComponent<Button>();
        // Yes undoes the pause set by Update's 10-second tip.
        Yes.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            TipsPan.SetActive(false);
        });

    }
    /// <summary>
    /// Wires the back and menu buttons, initialises the sub-UIs and then enters skate mode through
    /// OpenSkate.
    /// </summary>
    public void Init(Skater s)
    {
        skater = s;
        btnBack.onClick.AddListener(back);
        btnMenu.onClick.AddListener(skater.ToMenu);
        uiMainMenu.Init();
        uiHeader.Init();
        uiEditTrick.Init();
        uiEditPark.Init();
        uiSetting.SetInfo();
        OpenSkate();
    }
    /// <summary>
    /// Example: mTime 90, and one second of deltaTime brings the interval to zero or below, so
    /// mTime becomes 89 and the text becomes "01:29" (89/60 = 1, 89%60 = 29).
    /// </summary>
    void TimeCount()
    {
        mintervalTime -= Time.deltaTime;
        if (mintervalTime <= 0)
        {
            mintervalTime = 1.0f;
            mTime--;
            mTimeText.text = string.Format("{0:D2}:{1:D2}", ((int)mTime / 60), ((int)mTime % 60));
        }
    }
    /// <summary>
    /// Resets the countdown, hides the timer and reloads scene 0, then calls "ChaPing" on the
    /// current Android activity through UnityPlayer.currentActivity. The call happens in the same
    /// frame, because LoadScene finishes the load only on a later frame.
    /// </summary>
    public void GoBack()
    {
        Debug.Log("GoBack");
        mTime = 90.0f;
        TimePan.SetActive(false);
        Time.timeScale = 1;
        mTimeText.gameObject.SetActive(false);
        SceneManager.LoadScene(0);
        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("ChaPing");
            }
        }
    }
    /// <summary>
    /// Restarts the countdown at 90, shows Park again and resumes time before calling "TimeVideo"
    /// on the activity. The open flags stay as they are, so tips that already showed do not show
    /// again.
    /// </summary>
    public void WatchAd()
    {
        mTime = 90.0f;
        TimePan.SetActive(false);
        Park.SetActive(true);
        Time.timeScale = 1;
        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("TimeVideo");
            }
        }

    }
    /// <summary>
    /// Moves the clock to 49, one second past the 50 trigger, and redraws the text before resuming;
    /// CloseTip3 does the same with 29 for the 30 trigger.
    /// </summary>
    public void CloseTip2()
    {
        mTime = 49.0f;
        mTimeText.text = string.Format("{0:D2}:{1:D2}", ((int)mTime / 60), ((int)mTime % 60));
        Time.timeScale = 1;
        TipsPan2.SetActive(false);
    }
    public void CloseTip3()
    {
        mTime = 29.0f;
        mTimeText.text = string.Format("{0:D2}:{1:D2}", ((int)mTime / 60), ((int)mTime % 60));
        Time.timeScale = 1;
        TipsPan3.SetActive(false);
    }
    /// <summary>
    /// The countdown runs first and the trigger checks follow. Setting timeScale to 0 also sets
    /// deltaTime to 0, so TimeCount stops advancing while a tip is open.
    /// </summary>
    void Update()
    {
        if (mTime > 0)
        {
            TimeCount();
        }
        if (mTime == 50.0f && open2)
        {
            open2 = false;
            Time.timeScale = 0;
            TipsPan2.SetActive(true);
            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("ShowTips");
                }
            }
        }
        if (mTime == 30.0f && open3)
        {
            open3 = false;
            Time.timeScale = 0;
            TipsPan3.SetActive(true);
            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("ShowTips");
                }
            }
        }
        // At 10 the tip moves the clock to 9 at once. The <=0 branch belongs to the else, so it
        // runs only when mTime is not exactly 10.
        if (mTime == 10.0f)
        {
            if (open)
            {
                mTime = 9.0f;
                open = false;
                TipsText.text = "刚刚的动作做得真炫！去扶手箱继续挑战极限吧！";
                Time.timeScale = 0;
                TipsPan.SetActive(true);
                using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        currentActivity.Call("ShowTips");
                    }
                }
            }
            
        }
        else if (mTime <= 0)
        {
            // When time runs out, play freezes and TimePan is shown; the countdown stops too,
            // because mTime > 0 is now false.
            Time.timeScale = 0;
            TimePan.SetActive(true);
            Park.SetActive(false);
        }

        // Everything below needs the skater that Init sets.
        if (skater == null) return;
        // While a menu is up, except the trick editor, the rigidbody's motion is zeroed every
        // frame so the skater stays where it is.
        if (IsMenu() && !uiEditTrick.IsActive())
        {
            if (skater.Rigi.velocity.magnitude > 0) skater.Rigi.velocity = Vector3.zero;
            if (skater.Rigi.angularVelocity.magnitude > 0) skater.Rigi.angularVelocity = Vector3.zero;
        }
        if (Input.GetKeyDown(KeyCode.Escape)) back();
    }

    /// <summary>
    /// Example: 2340x1080 gives about 2.17, which is wide; a margin of 100 moves the move stick 50
    /// right and the ollie stick 50 left.
    /// </summary>
    void wideResolutionSupport()
    {
        DB.instance.IsWide = ((float)Screen.width / Screen.height >= 2.0f);
        if (DB.instance.IsWide)
        {
            DB.instance.WideMargin = 100;
            rectUiJoyStick.anchoredPosition = new Vector2(rectUiJoyStick.anchoredPosition.x + DB.instance.WideMargin / 2, rectUiJoyStick.anchoredPosition.y);
            rectUiJoyStickOllie.anchoredPosition = new Vector2(rectUiJoyStickOllie.anchoredPosition.x - DB.instance.WideMargin / 2, rectUiJoyStickOllie.anchoredPosition.y);
            RectTransform rectBtnMenu = btnMenu.gameObject.GetComponent<RectTransform>();
        }
    }


    /// <summary>
    /// Menu mode means the skating HUD is hidden, the camera is not in gacha mode and the skater is
    /// not TIRED.
    /// </summary>
    public bool IsMenu()
    {
        return (goUiOnSkate.activeSelf == false) && cameraController.mode != CameraController.ModeCamera.GACHA && skater.skst.state != SkaterState.State.TIRED;
    }

    /// <summary>
    /// Turns the snow effect off, flips the skater back when its x scale is -1 (mirrored stance),
    /// pauses every AI skater and, in MYPARK only, runs the rental checks.
    /// </summary>
    public void OpenMenu()
    {
        Debug.Log("menu");
        Camera.main.GetComponent<GlobalSnowEffect.GlobalSnow>().enabled = false;
        ShowSkateUI(false);
        uiHeader.ShowHeader(true);
        if (skater.Tra.localScale.x == -1) skater.SwitchStance();
        toMain();
        foreach (Skater s in DB.instance.Skaters)
        {
            if (s.IsAi)
            {
                s.skai.ToPause(true);
            }
        }
        if (DB.instance.gameMode == DB.GameMode.MYPARK) rental();
    }

    /// <summary>
    /// Only one branch runs: the rental offer (phase 0, at least 5 logins, fewer than 15 air
    /// tricks), the end-of-rental check in phase 1, or else a one-time review request.
    /// </summary>
    void rental()
    {
        Debug.Log(DB.instance.PhaseRental + "/" + DB.instance.LoginCount + "/" + uiEditTrick.GetTrickNumAir());

        if (DB.instance.PhaseRental == 0 && (DB.instance.LoginCount >= 5) && (uiEditTrick.GetTrickNumAir() < 15))
        {
            // Does the same as StartGacha's Yes but takes no X: 11 draws are added and the gacha
            // scene starts.
            dialog.ActYes = () =>
            {
                DB.instance.dbTrick.GetGachaResult(11);
                DB.instance.AskRentalSuggest(1);
                dialog.RemoveDialog();
                OpenEditTrick(false);
                OpenSkate();
                skaterPosBack = skater.Tra.position;
                ShowSkateUI(false);
                uiGacha.LengthGacha = 11;
                uiEditPark.parkEditor.HidePark();
                cameraController.SetGachaPosition();
                skater.sound.StartGacha();
            };
            dialog.ActNo = () =>
            {
                DB.instance.AskRentalSuggest(-1);
            };
            if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("レンタルトリック\n\n11トリックを無料で1日レンタル出来ます。いかがですか？");
            else dialog.PutDialogYesNo("RENTAL TRICK\n\nYou can rent 11 tricks for free one day. How is it?");
        }
        else if (DB.instance.PhaseRental == 1)
        {
            // The rental ends once RentalStartTime plus one day is earlier than the UTC time that
            // GetUtcTime(false) returns.
            if (DB.instance.RentalStartTime.AddDays(1) < DB.instance.GetUtcTime(false))
            {
                endRentalDialogA();
            }
        }
        else if (
            DB.instance.NumAsk == 0 &&
            DB.instance.CurrentSta <= 50 &&
            DB.instance.LoginCount >= 3 &&
            DB.instance.GetLastRank() <= 3)
        {
            DB.instance.AskReviewReqest();
            dialog.PutDialogReview();
        }
    }

    /// <summary>
    /// Yes with at least 100 X pays through PayX. On success the rental is made permanent; on
    /// failure, OK brings this dialog back. Yes with less than 100 X goes to C, and No goes to B to
    /// confirm the loss.
    /// </summary>
    void endRentalDialogA()
    {
        dialog.ActNo = () =>
        {
            Invoke("endRentalDialogB", 0.01f);
        };
        dialog.ActYes = () =>
        {
            if (DB.instance.GetTotalX() < 100)
            {
                Invoke("endRentalDialogC", 0.01f);
                return;
            }
            DB.instance.PayX(100, true, () =>
            {
                uiHeader.ResetHeaderInfo();
                DB.instance.EndRentalFix();
                if (DB.instance.Lang == "ja") dialog.PutDialogOk("11トリックを引き取りました");
                else dialog.PutDialogOk("You got 11 tricks.");
            }, () =>
            {
                dialog.ActOk = () =>
                {
                    Invoke("endRentalDialogA", 0.01f);
                };
                if (DB.instance.Lang == "ja") dialog.PutDialogOk("通信に失敗しました。電波状況の良い場所へ移動してください。リトライします。");
                else dialog.PutDialogOk("Failed to data connection. Please try again in a good place in the communication situation.");
            });
        };
        //ダイアログ
        if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("レンタル期間が終了しました\n\nレンタルしてた11トリックをX100で引き取れます。いかがですか？");
        else dialog.PutDialogYesNo("The rental period has ended.\nYou can get the 11 tricks you rented by X100. How is it?");
    }

    /// <summary>
    /// Confirms giving the rented tricks up: No goes back to A. Yes calls EndRental, and on success
    /// the trick list is rebuilt so the removed copies disappear.
    /// </summary>
    void endRentalDialogB()
    {
        dialog.ActNo = () =>
        {
            Invoke("endRentalDialogA", 0.01f);
        };
        dialog.ActYes = () =>
        {
            DB.instance.EndRental(() =>
            {
                if (DB.instance.Lang == "ja") dialog.PutDialogOk("レンタルを終了しました");
                else dialog.PutDialogOk("Rental has ended.");
                uiEditTrick.MakeList();
            }, () =>
            {
                if (DB.instance.Lang == "ja") dialog.PutDialogOk("通信に失敗しました");
                else dialog.PutDialogOk("Failed to data connection.");
            });
        };
        if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("レンタルしていた11トリックが失われます。宜しいですか？");
        else dialog.PutDialogYesNo("You will lose 11 tricks you've rented.\nIs it OK?");
    }

    /// <summary>
    /// Shown when there is too little X. Yes opens the X purchase dialog, and closing it goes back
    /// to A; No goes to B.
    /// </summary>
    void endRentalDialogC()
    {
        dialog.ActNo = () =>
        {
            Invoke("endRentalDialogB", 0.01f);
        };
        dialog.ActYes = () =>
        {
            dialog.ActEndX = () =>
            {
                dialog.RemoveDialog();
                Invoke("endRentalDialogA", 0.01f);
            };
            dialog.PutDialogX();
        };
        //ダイアログ
        if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("Xが不足しています。\n購入しますか？");
        else dialog.PutDialogYesNo("对不起,你的X现金不够了,想要去购买嘛?");
    }

    /// <summary>
    /// Rebuilds the air trick queue, so changes to which tricks are active take effect on the next
    /// ollie. It then shows the HUD, points the camera at the skater, hands the park's warps to DB,
    /// and lets AI skaters resume only when bots are on.
    /// </summary>
    public void OpenSkate()
    {
        Camera.main.GetComponent<GlobalSnowEffect.GlobalSnow>().enabled = true;
        DB.instance.dbTrick.SetQueueTrick();
        ShowSkateUI(true);
        uiHeader.ShowHeader(false);
        btnBack.gameObject.SetActive(false);
        uiMainMenu.ShowBtns(false);
        cameraController.SetSkatePosition();
        skater.MenuToSkate();
        DB.instance.SetWarps(uiEditPark.parkEditor.GetAllWarps());

        if (DB.instance.IsBot)
        {
            foreach (Skater s in DB.instance.Skaters)
            {
                if (s.IsAi)
                {
                    s.skai.EndPause();
                }
            }
        }
    }

    /// <summary>
    /// The joysticks are hidden by scaling them to zero; their GameObjects stay active.
    /// </summary>
    public void ShowSkateUI(bool isShow)
    {
        goUiOnSkate.SetActive(isShow);
        if (isShow)
        {
            rectUiJoyStick.localScale = Vector3.one;
            rectUiJoyStickOllie.localScale = Vector3.one;
        }
        else
        {
            rectUiJoyStick.localScale = Vector3.zero;
            rectUiJoyStickOllie.localScale = Vector3.zero;
        }
    }

    public void ShowBattleUI()
    {
        goUiBattle.SetActive(true);
        goUiOnSkate.SetActive(true);
    }

    /// <summary>
    /// Bots are removed before the park changes. Ids 0, 1 and 2 set MYPARK, OTHERPARK and BATTLE;
    /// any other id keeps the current mode. With bots on, park 1 gets one bot, park 0 gets three
    /// and battle gets none.
    /// </summary>
    public void GoOtherPark(int parkId)
    {
        DB.instance.RemoveBots();
        DB.instance.ParkID = parkId;

        if (parkId == 0) DB.instance.gameMode = DB.GameMode.MYPARK;
        if (parkId == 1) DB.instance.gameMode = DB.GameMode.OTHERPARK;
        if (parkId == 2) DB.instance.gameMode = DB.GameMode.BATTLE;

        uiEditPark.parkEditor.ChangePark();
        skater.ChangePark();
        OpenSkate();
        if (uiOtherPark.gameObject.activeSelf) uiOtherPark.gameObject.SetActive(false);
        if (DB.instance.IsBot)
        {
            if (parkId == 1)
            {
                progressManager.PutBot();
            }
            else if (parkId == 0)
            {
                for (int i = 0; i < 3; i++)
                    progressManager.PutBot();
            }
        }
    }

    /// <summary>
    /// The shared way back to the main menu: back button, menu buttons, menu camera and menu pose,
    /// with the skater's sound stopped.
    /// </summary>
    void toMain()
    {
        btnBack.gameObject.SetActive(true);
        uiMainMenu.ShowBtns(true);
        cameraController.SetMenuPosition();
        skater.PoseOnMenu(false);
        skater.sound.stop();
    }

    public void OpenEditSkater(bool isOpen = true)
    {

        uiEditSkater.ShowRootMenu(isOpen);
        uiHeader.ShowNameBtn(isOpen);
        if (isOpen == false) toMain();
        
    }

    /// <summary>
    /// The camera is set before the trick panel is toggled and set again once the skater is idling.
    /// </summary>
    public void OpenEditTrick(bool isOpen = true)
    {
        cameraController.SetTabTrickPosition();
        uiEditTrick.ShowTrick(isOpen);
        if (isOpen)
        {
            skater.IdleOnMenu();
            cameraController.SetTabTrickPosition();
        }
        else
        {
            toMain();
        }
    }

    /// <summary>
    /// Closing the editor calls InitStepPlate on the skater before returning to the main menu.
    /// </summary>
    public void OpenEditPark(bool isOpen = true)
    {
        uiHeader.ShowHeader(!isOpen);
        btnBack.gameObject.SetActive(!isOpen);
        if (isOpen)
        {
            uiEditPark.StartDesign();
        }
        else
        {
            skater.skrun.InitStepPlate();
            toMain();
        }
    }

    /// <summary>
    /// Activates the panel object before asking it to show, if it was inactive.
    /// </summary>
    public void OpenOtherPark(bool isOpen = true)
    {
        if (isOpen && !uiOtherPark.gameObject.activeSelf) uiOtherPark.gameObject.SetActive(true);
        uiOtherPark.ShowOtherParks(isOpen);
        if (isOpen)
        {
            cameraController.SetTabParkPosition();
        }
        else
        {
            toMain();
        }
    }

    /// <summary>
    /// A single draw costs 10 X and any other length costs 100, so len 11 costs 100. The balance is
    /// checked before the dialog opens, and the Yes callback takes the cost from CurrentChargedX.
    /// </summary>
    public void StartGacha(int len)
    {
        int gachaX = 100;
        if (len == 1) gachaX = 10;
        if (DB.instance.GetTotalX() < gachaX)
        {
            if (DB.instance.Lang == "ja") dialog.PutDialogOk("X が足りません");
            else dialog.PutDialogOk("对不起你的X现金不足");
            return;
        }
        if (DB.instance.Lang == "ja") dialog.PutDialogYesNo(len.ToString() + "トリックを取得しますか\n\nX " + gachaX.ToString() + " を消費します");
        else if (len == 1) dialog.PutDialogYesNo( "想要1张抽奖券嘛？" + "\n\n" + "它需要10个现金来兑换");
        else dialog.PutDialogYesNo("想要11张抽奖券嘛？" + "\n\n" + "它需要100个现金来兑换");
        dialog.ActYes = () =>
        {
            DB.instance.CurrentChargedX -= gachaX;
            // GetGachaResult adds and saves the drawn tricks before the gacha scene plays;
            // LengthGacha tells uiGacha how many results there are.
            DB.instance.dbTrick.GetGachaResult(len);
            dialog.RemoveDialog();
            OpenEditTrick(false);
            OpenSkate();
            skaterPosBack = skater.Tra.position;
            ShowSkateUI(false);
            uiGacha.LengthGacha = len;
            uiEditPark.parkEditor.HidePark();
            cameraController.SetGachaPosition();
            skater.sound.StartGacha();
        };
    }

    /// <summary>
    /// Returns to the menu and moves the skater back to the saved spot with no velocity. The trick
    /// list is rebuilt so the new copies appear, then the trick editor opens and the park, hidden
    /// at the start, is shown again.
    /// </summary>
    public void EndGacha()
    {
        skater.sound.EndGacha();
        OpenMenu();
        skater.Tra.position = skaterPosBack;
        skater.Rigi.velocity = Vector3.zero;

        uiMainMenu.ShowBtns(false);
        uiEditTrick.MakeList();
        OpenEditTrick(true);
        uiEditPark.parkEditor.AppearPark();

    }
    /// <summary>
    /// An open dialog is closed first. Nothing more happens in battle mode or during a face
    /// capture. Otherwise the first open panel, in this order, is closed, and when none is open the
    /// player is asked whether to quit.
    /// </summary>
    void back()
    {
        Debug.Log("1111111111");
        if (dialog.IsDialogActive())
        {
            dialog.RemoveDialogWithoutLoad();
        }
        if (DB.instance.gameMode == DB.GameMode.BATTLE) return;
        if (onCapture) return;
        if (uiMainMenu.IsActive())
        {
            OpenSkate();
        }
        else if (uiClass.gameObject.activeSelf)
        {
            uiClass.gameObject.SetActive(false);
            uiMainMenu.ShowBtns(true);
            uiHeader.ShowHeader(true);
        }
        else if (uiRank.gameObject.activeSelf)
        {
            uiRank.gameObject.SetActive(false);
            uiMainMenu.ShowBtns(true);
            uiHeader.ShowHeader(true);
        }
        else if (uiVisitor.gameObject.activeSelf)
        {
            if (uiPopGoPark.IsPop()) uiPopGoPark.ToPopClose();
            else
            {
                uiVisitor.gameObject.SetActive(false);
                uiMainMenu.ShowBtns(true);
                uiHeader.ShowHeader(true);
            }
        }
        else if (uiEx.gameObject.activeSelf)
        {
            uiEx.gameObject.SetActive(false);
            uiMainMenu.ShowBtns(true);
        }
        else if (uiSetting.gameObject.activeSelf)
        {
            // Settings close only when IsPolicyBack returns false. Language, sound and bot flags
            // are then stored in PlayerPrefs as strings, and bots are added or removed to match.
            if (!uiSetting.IsPolicyBack())
            {
                uiSetting.gameObject.SetActive(false);
                PlayerPrefs.SetString("Language", DB.instance.Lang);
                PlayerPrefs.SetString("Sound", DB.instance.IsSound.ToString());
                PlayerPrefs.SetString("Bot", DB.instance.IsBot.ToString());
                switchBots();
                uiVisitor.ResetTextOnClose();
                uiEditTrick.ResetTxExplain();
                uiMainMenu.ShowBtns(true);
            }
        }
        else if (uiEditSkater.IsActive())
        {
            print("111");
            // With BtnCheck showing, leaving the editor needs a Yes in a confirm dialog first.
            if (uiEditSkater.BtnCheck.gameObject.activeSelf)
            {
                dialog.ActYes = () =>
                {
                    uiEditSkater.ShowRootMenu(false);
                    uiHeader.ShowNameBtn(false);
                    toMain();
                };
                if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("未会計のアイテムがあります\n変更前に戻りますが宜しいですか？");
                else dialog.PutDialogYesNo("这里有未解锁的道具，是否要在改变前返回？");
            }
            else
            {
                uiEditSkater.ShowRootMenu(false);
                uiHeader.ShowNameBtn(false);

                // The face-change flag is read before ReserveTextures is called. When it is set,
                // the face is captured and toMain runs later from endCapFace.
                bool capFace = skater.skedi.avater.IsChangeFace();
                skater.skedi.avater.ReserveTextures();
                if (capFace)
                {
                    CaptureFace();
                }
                else toMain();
            }
        }
        else if (uiEditTrick.IsActive())
        {
            // Only the active/inactive signs are saved here; the air queue is rebuilt at the next
            // OpenSkate.
            DB.instance.dbTrick.SaveInactives(false);
            uiEditTrick.ShowTrick(false);
            toMain();
        }
        else if (uiOtherPark.IsActive())
        {
            if (uiPopGoPark.IsPop()) uiPopGoPark.ToPopClose();
            else
            {
                uiOtherPark.ShowOtherParks(false);
                toMain();
            }
        }
        else if (uiEditSkater.IsThmActive())
        {
            print("111");
            uiEditSkater.BackRoot();
        }
        else if (uiEditPark.IsActive())
        {
            uiEditPark.BackAction();
        }
        else
        {
            dialog.ActYes = () =>
            {
                Debug.Log("quit");
                Application.Quit();
            };
            if (DB.instance.Lang == "ja") dialog.PutDialogYesNo("ゲームを終了しますか？");
            else dialog.PutDialogYesNo("是否要退出？");
            // The skater is stopped while the quit question is showing.
            skater.Rigi.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Adds bots only when no AI skater exists yet, with the same counts as GoOtherPark: one in
    /// park 1, three in park 0. Turning bots off removes any that exist.
    /// </summary>
    void switchBots()
    {
        if (DB.instance.IsBot)
        {
            if (DB.instance.Skaters.Where((s) => s.IsAi).Count() == 0)
            {
                if (DB.instance.ParkID == 1) progressManager.PutBot();
                else if (DB.instance.ParkID == 0)
                {
                    for (int i = 0; i < 3; i++)
                        progressManager.PutBot();
                }
            }
        }
        else if (DB.instance.Skaters.Where((s) => s.IsAi).Count() > 0) DB.instance.RemoveBots();
    }

    public void SetSelector()
    {
        uiEditSkater.SetAllSelector(DB.instance.Textures);
    }

    /// <summary>
    /// Freezes the skater, points the camera at the current person's face, takes the picture and
    /// ends the capture 0.5 s later; until then, back is blocked by onCapture.
    /// </summary>
    public void CaptureFace()
    {
        Debug.Log("Capture Face");
        onCapture = true;
        cameraController.SetCaptureFacePosition(skater.skedi.numCurrentPerson);
        skater.skst.StopForCapture(true);
        pictureController.TakeFace();
        Invoke("endCapFace", 0.5f);
    }

    void endCapFace()
    {
        skater.skst.StopForCapture(false);
        toMain();
        onCapture = false;
    }
}
