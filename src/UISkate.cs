using Doozy.Engine;
using Doozy.Engine.Nody;
using Doozy.Engine.Soundy;
using Doozy.Engine.UI;
using EasyMobile;
using ESM;
using System;
using System.Linq; //Enumerable用
using System.Text; //StringBuilder用
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;       //Sceneの管理に必要
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

#pragma warning disable 0618 //ダウンロードした.unitypackage内にある、廃止予定のバージョンのコードに対する警告を無視する

public class UISkate : MonoBehaviour
{
    private Skater skater;

    [SerializeField] Button btnMenu;
    [SerializeField] Button btnReturn;
    [SerializeField] Button btnRun;
    [SerializeField] Button btnCoffin;
    [SerializeField] Button btnSkateBack;
    [SerializeField] ButtonUD btnOllie;
    [SerializeField] GameObject goScore;
    [SerializeField] GameObject goBgTrickName;
    [SerializeField] GameObject goBgTrickNameNext;
    [SerializeField] GameObject goSmooth;
    [SerializeField] GameObject goEx;
    [SerializeField] Text txScore;
    [SerializeField] Text txTrick;
    [SerializeField] Text txTrickNext;
    [SerializeField] Text txEx;
    [SerializeField] Text txExDetail;
    RectTransform rectScore;
    RectTransform rectTrickName;
    RectTransform rectTrickNameNext;
    GameObject Tips;       //フォルダの取得。
    GameObject TipsPan;
    Text TipsText;
    Button Yes;
    bool open;
    string[] Tag = new string[3];

    public void Init(Skater sk)
    {
        skater = sk;

        btnOllie.ActBtnDown += () =>
        {
            skater.OllieBtnDown();
        };
        btnOllie.ActBtnUp += () =>
        {
            skater.OllieBtnUp();
        };

        btnReturn.onClick.AddListener(() =>
        {
            skater.ToEntry();
        });
        btnRun.onClick.AddListener(() =>
        {
            skater.skrun.RunStart();
            setBtns(false);
        });
        btnCoffin.onClick.AddListener(() =>
        {
            skater.Coffin(true);
            setBtns(false);
        });
        btnSkateBack.onClick.AddListener(() =>
        {
            if (skater.skst.state == SkaterState.State.COFFIN || skater.skst.state == SkaterState.State.COFFINJUMP)
            {
                skater.Coffin(false);
            }
            else if (skater.skrun.OnRun)
            {
                skater.skrun.RunEnd();
            }
            setBtns(true);
        });

        rectScore = goScore.GetComponent<RectTransform>();
        rectTrickName = goBgTrickName.GetComponent<RectTransform>();
        rectTrickNameNext = goBgTrickNameNext.GetComponent<RectTransform>();
    }
    void Start()
    {
        Tips = GameObject.FindGameObjectWithTag("Tips");
        TipsPan = Tips.transform.Find("TipsPan").gameObject;
        TipsText = TipsPan.transform.Find("TipsText").GetComponent<Text>();
        Yes = TipsPan.transform.Find("Yes").GetComponent<Button>();
        Yes.onClick.AddListener(() =>
        {
            Time.timeScale = 1f;
            TipsPan.SetActive(false);
        });

        if (DB.instance.IsWide)
        {
            RectTransform rectReturn = btnReturn.gameObject.GetComponent<RectTransform>();
            RectTransform rectCoffin = btnCoffin.gameObject.GetComponent<RectTransform>();
            RectTransform rectRun = btnRun.gameObject.GetComponent<RectTransform>();
            RectTransform rectSkateBack = btnSkateBack.gameObject.GetComponent<RectTransform>();
            RectTransform rectScore = goScore.GetComponent<RectTransform>();
            RectTransform rectSmooth = goSmooth.GetComponent<RectTransform>();
            RectTransform rectTrickName = txTrick.gameObject.GetComponent<RectTransform>();
            RectTransform rectTrickNameNext = txTrickNext.gameObject.GetComponent<RectTransform>();
            RectTransform rectEx = goEx.GetComponent<RectTransform>();
            float wideMargin = DB.instance.WideMargin;
            rectSkateBack.anchoredPosition = new Vector2(rectSkateBack.anchoredPosition.x - (wideMargin / 2), rectSkateBack.anchoredPosition.y);
            rectScore.anchoredPosition = new Vector2(rectScore.anchoredPosition.x + wideMargin + 20, rectScore.anchoredPosition.y);
            rectEx.anchoredPosition = new Vector2(rectEx.anchoredPosition.x + wideMargin + 20, rectEx.anchoredPosition.y);
            if (this.rectTrickName == null)
            {
                this.rectTrickName = goBgTrickName.GetComponent<RectTransform>();
            }
            this.rectTrickName.anchoredPosition = new Vector2(this.rectTrickName.anchoredPosition.x + wideMargin + 20, this.rectTrickName.anchoredPosition.y);
            rectTrickName.anchoredPosition = new Vector2(rectTrickName.anchoredPosition.x + wideMargin + 20, rectTrickName.anchoredPosition.y);
            if (this.rectTrickNameNext == null)
            {
                this.rectTrickNameNext = goBgTrickNameNext.GetComponent<RectTransform>();
            }
            this.rectTrickNameNext.anchoredPosition = new Vector2(this.rectTrickNameNext.anchoredPosition.x + wideMargin + 20, this.rectTrickNameNext.anchoredPosition.y);
            rectTrickNameNext.anchoredPosition = new Vector2(rectTrickNameNext.anchoredPosition.x + wideMargin + 20, rectTrickNameNext.anchoredPosition.y);
            rectSmooth.anchoredPosition = new Vector2(rectSmooth.anchoredPosition.x + wideMargin + 20, rectSmooth.anchoredPosition.y);
        }
    }

    void setBtns(bool isDef)
    {
        btnSkateBack.gameObject.SetActive(!isDef);
        btnRun.gameObject.SetActive(isDef);
        btnCoffin.gameObject.SetActive(isDef);
    }

    private void FixedUpdate()
    {
        if (skater == null)
        {
            return;
        }

        skater.VecPush = new Vector2(
            CrossPlatformInputManager.GetAxisRaw("Horizontal"),
            CrossPlatformInputManager.GetAxisRaw("Vertical")
            );

        if (skater.TimeOllieBtn > 0)
        {
            skater.VecOllie = new Vector2(
                CrossPlatformInputManager.GetAxisRaw("HorizontalOllie"),
                CrossPlatformInputManager.GetAxisRaw("VerticalOllie")
                );
        }
    }

    void Update()
    {
        if (skater == null)
        {
            return;
        }

        // キーボード入力
        if (Input.GetKeyDown(KeyCode.F))
        {
            skater.OllieBtnDown();
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            skater.OllieBtnDown();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            skater.OllieBtnDown();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            skater.OllieBtnDown();
        }

        if (Input.GetKeyUp(KeyCode.F))
        {
            skater.OllieBtnUp();
        }
        if (Input.GetKeyUp(KeyCode.G))
        {
            skater.SpinRight();
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            skater.SpinBack();
        }
        if (Input.GetKeyUp(KeyCode.V))
        {
            skater.SpinBackRight();
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            skater.Coffin(true);
        }
        if (Input.GetKeyUp(KeyCode.Z))
        {
            skater.Coffin(false);
        }
    }

    public void SetTrick(TrickInfo trickInfo, float score)

    {
        if (goBgTrickNameNext.activeSelf)
        {
            removeNextTrick();
        }
        if (trickInfo.Type == TrickInfo.TrickType.NOLLIE)
        {
            txTrick.text = " + " + trickInfo.Score + "   N " + trickInfo.Name;
        }
        else
        {
            txTrick.text = " + " + trickInfo.Score + "   " + trickInfo.Name;
        }
        rectTrickName.sizeDelta = new Vector2(txTrick.preferredWidth + 50, rectTrickName.sizeDelta.y);
        txScore.color = Color.white;
        txScore.text = Mathf.RoundToInt(score).ToString();

        txTrick.gameObject.SetActive(true);
        goBgTrickName.SetActive(true);
        goScore.SetActive(true);
        if (IsInvoking("RemoveScore"))
        {
            CancelInvoke("RemoveScore");
        }
        Invoke("RemoveScore", 2);
    }

    public void SetTrickNext(TrickInfo trickInfo)
    {
        if (trickInfo.Type == TrickInfo.TrickType.NOLLIE)
        {
            txTrickNext.text = ">>  N " + trickInfo.Name;
        }
        else
        {
            txTrickNext.text = ">>  " + trickInfo.Name;
            int Score = trickInfo.Score;
            string Name = trickInfo.Name;

            for (int i = 0; i < 3; i++)
            {
                if (Tag[i] == Name)  //Tagが同じときは下を通らない。初Tagはメッセージ表示する
                {
                    break;
                }
                else
                {
                    if (Tag[i] == null)   //初Tagだったら、表示してTagを保存する
                    {
                        Tag[i] = Name;

                        TipsText.text = "恭喜你学会了【" + trickInfo.Name + "】，继续挑战，尝试更多动作吧!";
                        Time.timeScale = 0f;
                        TipsPan.SetActive(true);

                        Debug.LogError("222");
#if UNITY_ANDROID && !UNITY_EDITOR
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject ContextWrapper = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    ContextWrapper.Call("ShowTips");
                }
            }
#endif
                        break;
                    }
                }
            }
        }
        rectTrickNameNext.sizeDelta = new Vector2(txTrickNext.preferredWidth + 50, rectTrickNameNext.sizeDelta.y);
        txTrickNext.gameObject.SetActive(true);
        goBgTrickNameNext.SetActive(true);
    }
    void removeNextTrick()
    {
        txTrickNext.gameObject.SetActive(false);
        goBgTrickNameNext.SetActive(false);
    }

    public void PutScore(bool isSmoots, float bonus, float score)
    {
        if (skater.grind.grindType != SkaterGrind.GrindType.NONE)
        {
            return;
        }
        if (score == 0)
        {
            return;
        }

        if (skater.skst.state == SkaterState.State.FALLOVER)
        {
            RemoveScore();
        }
        else
        {
            goSmooth.SetActive(isSmoots);
            txTrick.text = " x " + (Mathf.Round(bonus * 100f) / 100f) + " ";
            txScore.color = Color.cyan;
            txScore.text = Mathf.RoundToInt(score).ToString();

            rectScore.sizeDelta = new Vector2(txScore.preferredWidth + 80, rectScore.sizeDelta.y);
            rectTrickName.sizeDelta = new Vector2(txTrick.preferredWidth + 50, rectTrickName.sizeDelta.y);
            txTrick.gameObject.SetActive(true);
            goBgTrickName.SetActive(true);
            goScore.SetActive(true);

            if (IsInvoking("RemoveScore"))
            {
                CancelInvoke("RemoveScore");
            }
            Invoke("RemoveScore", 2);
        }
    }

    public void RemoveScore()
    {
        goScore.SetActive(false);
        txTrick.gameObject.SetActive(false);
        goBgTrickName.SetActive(false);
        txTrickNext.gameObject.SetActive(false);
        goBgTrickNameNext.SetActive(false);
        goSmooth.SetActive(false);
    }

    public void PutAddEx(int ex, int p, int s)
    {
        txEx.text = "EX + " + ex;
        txExDetail.text = "POINT " + p + "  SCORE " + s;
        goEx.SetActive(true);
        CancelInvoke("RemoveEx");
        Invoke("RemoveEx", 5);
    }
    public void RemoveEx()
    {
        txEx.text = "EX + 0";
        goEx.SetActive(false);
    }
}
