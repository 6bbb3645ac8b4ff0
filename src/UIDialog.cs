/*
 * Drives the game's modal dialogs: a shared question panel with Ok or Yes/No buttons, a coin panel
 * and a panel for buying X. Callers fill the public Act* delegates and then call PutDialogOk or
 * PutDialogYesNo. The listeners wired in Start hide the panel, run the matching delegate once and
 * clear it. The coin and X buttons are wired only outside BATTLE mode; each either sets ActYes
 * before showing a Yes/No prompt, or calls into the current Android activity through UnityPlayer.
 * Update refreshes the header and times out the loading message, which IsLoading and the
 * RemoveDialog variants detect by comparing the question text with strLoading.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIDialog : MonoBehaviour
{
    [SerializeField] private UIController uiController;               // Ext.
    [SerializeField] private GameObject goDialog;              // Ext.
    [SerializeField] private GameObject goXtoCoin;             // Ext.
    [SerializeField] private GameObject goX;                   // Ext.
    [SerializeField] private Text txReview01;                   // Ext.
    [SerializeField] private Text txReview02;                   // Ext.
    [SerializeField] private Text txBtnReviewYes;                   // Ext.
    [SerializeField] private Text txBtnReviewNo;                   // Ext.
    [SerializeField] private Button btnYes;                    // Ext.
    [SerializeField] private Button btnNo;                     // Ext.
    [SerializeField] private Button btnOk;                     // Ext.
    [SerializeField] private Button btnReviewYes;              // Ext.
    [SerializeField] private Button btnReviewNo;               // Ext.
    [SerializeField] private Button btnCoin100;                // Ext.
    [SerializeField] private Button btnCoin500;                // Ext.
    [SerializeField] private Button btnCoin1000;               // Ext.
    [SerializeField] private Button btnCoin3000;               // Ext.
    [SerializeField] private Button btnCoinBack;               // Ext.
    [SerializeField] private Button btnX10;                    // Ext.
    [SerializeField] private Button btnX50;                    // Ext.
    [SerializeField] private Button btnX100;                   // Ext.
    [SerializeField] private Button btnX300;                   // Ext.
    [SerializeField] private Button btnXBack;                  // Ext.    
    [SerializeField] private Text txQuestion;                  // Ext.
    [SerializeField] private Text txScore;                     // Ext.
    [SerializeField] private Text txCoin;                      // Ext.

    /// <summary>
    /// One-shot callbacks for the shared panel: pressing Yes or No clears both ActYes and ActNo
    /// afterwards, while Ok clears only ActOk.
    /// </summary>
    public Action ActYes;
    public Action ActNo;
    public Action ActOk;
    /// <summary>
    /// Receives the coin count chosen on the coin panel; toActCoin calls it directly, so it must be
    /// assigned before any coin purchase completes.
    /// </summary>
    public Action<int> ActCoin;
    /// <summary>
    /// Runs once when the X panel closes, either from btnXBack or, after toIAP, from the Ok button.
    /// </summary>
    public Action ActEndX;
    
    /// <summary>
    /// Marker text: a shown dialog holding exactly this string counts as loading for IsLoading, the
    /// RemoveDialog variants and the timeout in Update.
    /// </summary>
    private string strLoading = "加载中 ...";
    /// <summary>
    /// Seconds the loading text has been visible; reset to zero on any frame where it isn't.
    /// </summary>
    private float timeLoading;
    private bool isXBackAllRemove;

    void Start()
    {
        // Hides the panel before running the handler, then clears both Yes and No handlers so the
        // next prompt starts with none.
        btnYes.onClick.AddListener(() =>
        {
            goDialog.SetActive(false);

            if (ActYes != null) ActYes();
            ActYes = null;
            ActNo = null;
        });
        
        btnNo.onClick.AddListener(() =>
        {
            goDialog.SetActive(false);

            if (ActNo != null) ActNo();
            ActYes = null;
            ActNo = null;
        });
        
        btnOk.onClick.AddListener(() =>
        {
            goDialog.SetActive(false);
            
            if (ActOk != null) ActOk();
            ActOk = null;
        });

        // Shop buttons get listeners only outside BATTLE mode; in BATTLE they stay inert.
        if (DB.instance.gameMode != DB.GameMode.BATTLE)
        {
            btnCoin100.onClick.AddListener(() =>
            {
                // Confirmation path: the purchase runs only if the player presses Yes on the
                // prompt shown next.
                ActYes = () =>
                {
                    toActCoin(100);
                };

                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("100 COIN を購入しますか？\n" +
                                   "X 10 を消費します");
                }
                else
                {
                    PutDialogYesNo("想要获得100个金币嘛？\n\n" +
                                   "它需要10个现金来兑换");

                }

            });
            
            // Unlike the 100 and 3000 buttons, this asks no confirmation: it calls CoinChaPing on
            // the Android activity and then grants 500 coins at once.
            btnCoin500.onClick.AddListener(() =>
            {                
                // UnityPlayer.currentActivity is the Android activity hosting Unity; the using
                // blocks release the Java references after the call.
                using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        currentActivity.Call("CoinChaPing");
                    }
                }

                toActCoin(500);
            });
            
            // Grants nothing here; the 1000 coins come later from AdSuccessCallBack with index
            // "2".
            btnCoin1000.onClick.AddListener(() =>
            {
                using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        currentActivity.Call("CoinVideo");
                    }
                }
            });
            
            btnCoin3000.onClick.AddListener(() =>
            {
                ActYes = () =>
                {
                    toActCoin(3000);
                };

                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("3000 COIN を購入しますか？\n" +
                                   "X 300 を消費します");
                }
                else
                {
                    PutDialogYesNo("想要获得3000个金币嘛？\n\n" +
                                   "它需要300个X现金来兑换");
                }
            });
            
            btnCoinBack.onClick.AddListener(() =>
            {                
                RemoveDialog();
            });
            
            
            // Confirming credits 25 through toIAP, then calls CashChaPing on the Android activity.
            btnX10.onClick.AddListener(() =>
            {
                ActYes = () =>
                {
                    toIAP(25);
                    using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            currentActivity.Call("CashChaPing");
                        }
                    }

                    Debug.LogError("25");
                };
                

                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("X 10\n購入しますか？");
                }
                else
                {
                    PutDialogYesNo("你想要获得25个X现金嘛 ?");
                }

            });
            
            // Confirming only starts CashVideo on the activity; the 50 are credited by
            // AdSuccessCallBack with index "1".
            btnX50.onClick.AddListener(() =>
            {
                ActYes = () =>
                {
                    using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            currentActivity.Call("CashVideo");
                        }
                    }
                };
                
                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("X 50\n購入しますか？");
                }
                else
                {
                    PutDialogYesNo("你想要获得50个X现金嘛  ?");
                }
            });
            
            btnX100.onClick.AddListener(() =>
            {
                ActYes = () =>
                {
                    toIAP(100);
                };
                
                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("X 100\n購入しますか？");
                }
                else
                {
                    PutDialogYesNo("你想要获得100个X现金嘛  ?");
                }
            });
            
            btnX300.onClick.AddListener(() =>
            {
                ActYes = () =>
                {
                    // toIAP adds to the balance only for amounts up to 100, so this path only arms
                    // the ActEndX hand-off; Buy300X is the method that adds 300.
                    toIAP(300);
                };
                
                if (DB.instance.Lang == "ja")
                {
                    PutDialogYesNo("X 300\n購入しますか？");
                }
                else
                {
                    PutDialogYesNo("你想要获得300个X现金嘛  ?");
                }
            });
            
            // Closes every panel and then fires ActEndX once.
            btnXBack.onClick.AddListener(() =>
            {                
                RemoveDialog();


                if (ActEndX != null)
                {
                    ActEndX();
                    ActEndX = null;
                }
            });                        
        }
    }

    /// <summary>
    /// Matches the string index it receives: "1" credits 50 through toIAP, "2" grants 1000 coins,
    /// and any other value does nothing.
    /// </summary>
    void AdSuccessCallBack(string index)
    {
        if (index == "1")
        {
            toIAP(50);
        }

        if (index == "2")
        {
            toActCoin(1000);
        }
    }
    
     void toIAP(int amount)
    {

        print(amount);

        // If the X panel has a close callback, hand it to the Ok button so it runs once after the
        // player acknowledges; any existing ActOk is replaced, not chained.
        if (ActEndX != null)
        {
            ActOk = () =>
            {
                ActEndX();
                ActEndX = null;
            };
        }
        // Example: toIAP(25) or toIAP(100) raises CurrentChargedX and refreshes the header;
        // toIAP(300) leaves both unchanged.
        if (amount <= 100)
        {
            DB.instance.CurrentChargedX += amount;
            uiController.uiHeader.ResetHeaderInfo();
        }
    }

    /// <summary>
    /// Adds 300 directly, without the 100 limit of toIAP and without touching ActEndX.
    /// </summary>
    public void Buy300X()
     {
         DB.instance.CurrentChargedX += 300;
         uiController.uiHeader.ResetHeaderInfo();
     }
     
    void toActCoin(int num_coin)
    {
        ActCoin(num_coin);
    }

    /// <summary>
    /// Refreshes the header every frame, so balance changes show even when the caller doesn't
    /// refresh it.
    /// </summary>
    void Update() {
        uiController.uiHeader.ResetHeaderInfo();
        
        // Times the loading prompt: at 60 fps the 20-second limit is about 1200 frames. Once the
        // text is replaced, this comparison fails on the next frame, IsLoading turns false and the
        // timer resets.
        if (goDialog.activeSelf && (txQuestion.text) == strLoading)
        {
            timeLoading += Time.deltaTime;
            if (timeLoading > 20)
            {
                if (DB.instance.Lang == "ja")
                {
                    txQuestion.text = "応答がありません\n";
                }
                else
                {
                    txQuestion.text = "No response.";
                }
            }
        }
        else
        {
            timeLoading = 0;
        }
    }
    
    /// <summary>
    /// Shows the shared panel with only Ok; the text replaces any previous question, including the
    /// loading marker.
    /// </summary>
    public void PutDialogOk(string str)
    {
        txQuestion.text = (string.Concat(str));
        btnOk.gameObject.SetActive(true);
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
        
        goDialog.SetActive(true);
    }

    public void PutDialogYesNo(string str)
    {
        txQuestion.text = (string.Concat(str));
        btnOk.gameObject.SetActive(false);
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        
        goDialog.SetActive(true);
    }

    /// <summary>
    /// Only activates the panel; its buttons were wired in Start, and only outside BATTLE mode.
    /// </summary>
    public void PutDialogCoin()
    {
        goXtoCoin.SetActive(true);
    }

    public void PutDialogX()
    {
        goX.SetActive(true);
    }
    
    /// <summary>
    /// Sets the four review texts by language but activates no object; the caller must show the
    /// review panel itself.
    /// </summary>
    public void PutDialogReview()
     {
         if (DB.instance.Lang == "ja")
         {
             txReview01.text = " SkateSpace はいかがですか？";
             txReview02.text = "宜しければレビューにご協力をお願いします。";
             txBtnReviewYes.text = "レビューする";
             txBtnReviewNo.text = "閉じる";
         }
         else
         {
             txReview01.text = "Enjoying SkateSpace ?";
             txReview02.text = "Tap a link to rate it on the GooglePlay.";
             txBtnReviewYes.text = "RATE";
             txBtnReviewNo.text = "CLOSE";
         }
         
     }
     

    /// <summary>
    /// Hides all three panels; pending Act* handlers are left as they are.
    /// </summary>
    public void RemoveDialog()
    {
        goDialog.SetActive(false);
        goXtoCoin.SetActive(false);
        goX.SetActive(false);
    }

    /// <summary>
    /// Closes the panels unless the loading prompt is up, so a loading message survives general
    /// close calls.
    /// </summary>
    public void RemoveDialogWithoutLoad()
    {
        if (!IsLoading())
        {
            RemoveDialog();
        }
    }
    
    /// <summary>
    /// Closes only while loading is shown, leaving any other question on screen.
    /// </summary>
    public void RemoveDialogLoading()
    {
        if (IsLoading())
        {
            RemoveDialog();
        }
    }

    /// <summary>
    /// In BATTLE only the shared panel counts; elsewhere the coin panel counts too. goX is never
    /// part of the check.
    /// </summary>
    public bool IsDialogActive()
    {
        var isActive = goDialog.activeSelf;
        
        if (DB.instance.gameMode != DB.GameMode.BATTLE)
        {
            isActive = goDialog.activeSelf || goXtoCoin.activeSelf;
        }

        return isActive;
    }

    /// <summary>
    /// Both must hold: after the 20-second timeout replaces the text, this is false even though the
    /// panel is still open.
    /// </summary>
    public bool IsLoading()
    {
        return txQuestion.text == strLoading && goDialog.activeSelf;
    }
}
