/*
 * Builds the trick-edit panel from DB.instance.dbTrick. MakeList makes a TrickBar for each listed
 * trick, putting grind tricks in one list and all others in the air list. It wires each bar so
 * that turning it on or off flips that trick's active flag and plays its motion on
 * uiController.skater. Air changes then run AdjustScoreByActCnt, which sends the minus value to
 * every air bar and decides whether the explain panel shows. Init wires the buttons, then calls
 * ResetTxExplain, MakeList and makeGachaList, which writes the gacha lineup text.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIEditTrick : MonoBehaviour
{


    [SerializeField] private GameObject goTrick;

    [SerializeField] private UIController uiController;

    [SerializeField] private Button btnGachaList;
    [SerializeField] private Button btnGachaListClose;
    [SerializeField] private Button btnNewTrick1;
    [SerializeField] private Button btnNewTrick11;
    [SerializeField] private Button btnTabAir;
    [SerializeField] private Button btnTabGrind;
    [SerializeField] private Image imgTabAir;
    [SerializeField] private Image imgTabGrind;

    [SerializeField] private GameObject goListContentAir;
    [SerializeField] private GameObject goListContentGrind;

    [SerializeField] private GameObject goGachaList;
    [SerializeField] private GameObject goExplain;
    [SerializeField] private Text txExplainJa;
    [SerializeField] private Text txExplainEn;
    [SerializeField] private Text txGachaList;
    /// <summary>
    /// Holds the air bars from the last MakeList; its count gates the explain panel and is what
    /// GetTrickNumAir returns.
    /// </summary>
    List<UITrickBar> listUtbAir = new List<UITrickBar>();
    public void Init()
    {
        //ガシャラインナップ　表示
        this.btnGachaList.onClick.AddListener(() =>
        {
            goGachaList.SetActive(true);
        });


        //ガシャラインナップ　閉じる
        this.btnGachaListClose.onClick.AddListener(() =>
        {
            goGachaList.SetActive(false);
        });
        
        //ひとつガシャ始める
        this.btnNewTrick1.onClick.AddListener(() =>
        {
            // Outside MYPARK no gacha starts, and a dialog in Japanese or English is shown
            // instead.
            if (DB.instance.gameMode == DB.GameMode.MYPARK)//マイパークでなければするな
            {
                uiController.StartGacha(1);
            }
            else
            {
                if (DB.instance.Lang == "ja")
                    uiController.dialog.PutDialogOk("MyPark以外では無効です");
                else
                    uiController.dialog.PutDialogOk("It can only be done at MyPark.");
            }

        });

        //11回ガシャを始める
        this.btnNewTrick11.onClick.AddListener(() =>
        {
            if (DB.instance.gameMode == DB.GameMode.MYPARK)//マイパークでなければするな
            {
                uiController.StartGacha(11);
            }
            else
            {
                if (DB.instance.Lang == "ja")
                    uiController.dialog.PutDialogOk("MyPark以外では無効です");
                else
                    uiController.dialog.PutDialogOk("It can only be done at MyPark.");
            }
        });
        
        
        // イベントトリック一覧ページに切り替える
        this.btnTabAir.onClick.AddListener(() =>
        {
            // The object two levels above each content is toggled, so the whole list holding it
            // switches. The chosen tab's image turns fully transparent and the other gets a dark
            // tint at alpha 0.3.
            goListContentAir.transform.parent.parent.gameObject.SetActive(true);
            goListContentGrind.transform.parent.parent.gameObject.SetActive(false);
            imgTabAir.color = new Color(0,0,0,0);
            imgTabGrind.color = new Color(0, 0.03f, 0.12f, 0.3f);
        });

        // アドオントリック一覧ページに切り替える
        this.btnTabGrind.onClick.AddListener(() =>
        {
            goListContentAir.transform.parent.parent.gameObject.SetActive(false);
            goListContentGrind.transform.parent.parent.gameObject.SetActive(true);
            imgTabAir.color = new Color(0, 0.03f, 0.12f, 0.3f);
            imgTabGrind.color = new Color(0, 0, 0, 0);
            // Only the grind tab hides the explain panel; the air tab does not show it again.
            goExplain.SetActive(false);

        });

        ResetTxExplain();
        MakeList();
        makeGachaList();
    }

    private void Start()
    {
        if(DB.instance.IsWide)
        {
            var rt = goTrick.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - DB.instance.WideMargin, rt.anchoredPosition.y);
        }
    }
    public void ResetTxExplain()
    {
        // Exactly one text shows: the Japanese one when Lang is "ja", the English one for any
        // other value.
        txExplainJa.gameObject.SetActive(DB.instance.Lang == "ja");
        txExplainEn.gameObject.SetActive(DB.instance.Lang != "ja");
    }

    public void MakeList()
    {
        //リストを生成する前に全部消す
        foreach (Transform n in goListContentAir.transform) { Destroy(n.gameObject); }
        foreach (Transform n in goListContentGrind.transform) { Destroy(n.gameObject); }


        if(listUtbAir.Count > 0)
        {
            listUtbAir.Clear();
        }

        var tricBarPrefab = Resources.Load<GameObject>("Prefab/ui/TrickBar");
        var rtAir = goListContentAir.GetComponent<RectTransform>();
        // Heights start at 800 and grow by 120 per bar from the seventh on; for example, 8 air
        // bars give 800 + 2 × 120 = 1040.
        float heightAir = 800;
        var rtGrind = goListContentGrind.GetComponent<RectTransform>();
        float heightGrind = 800;

        //リストを生成する
        int cntAir = 0;
        int cntGrind = 0;
        for (int i = 0; i < DB.instance.dbTrick.TrickInfoes.Length; i++)
        {
            // OTHER entries and entries whose Tricks value is 0 get no bar. GRIND entries go to
            // the grind list, and all others, NOLLIE included, go to the air list.
            if (DB.instance.dbTrick.TrickInfoes[i].Type != TrickInfo.TrickType.OTHER)
            {
                if (DB.instance.dbTrick.Tricks[i] != 0)
                {
                    TrickInfo ti = DB.instance.dbTrick.GetTrickInfo(i);

                    GameObject tb;
                    if (ti.Type != TrickInfo.TrickType.GRIND)
                    {
                        tb = Instantiate(tricBarPrefab, goListContentAir.transform);
                        var tbrt = tb.GetComponent<RectTransform>();
                        // Each bar sits 120 lower per bar already in its list, so the third air
                        // bar (cntAir 2) is 240 below the prefab position.
                        tbrt.anchoredPosition -= new Vector2(0, 120 * cntAir);//生成位置らしい
                    }
                    else
                    {
                        tb = Instantiate(tricBarPrefab, goListContentGrind.transform);
                        var tbrt = tb.GetComponent<RectTransform>();
                        tbrt.anchoredPosition -= new Vector2(0, 120 * cntGrind);//生成位置らしい
                    }


                    var utb = tb.GetComponent<UITrickBar>();
                    utb.SetInfo(DB.instance.dbTrick.Tricks[i], ti, false);
                    var mn = ti.MotionName;
                    var ns = ti.Type == TrickInfo.TrickType.NOLLIE;//ノーリーならtrue

                    // nn copies i because a for loop shares one i across iterations, and these
                    // lambdas run later on a click. Without the copy, every bar would see the
                    // loop's final i.
                    var nn = i;
                    utb.DeactivateAction = () => {
                    DB.instance.dbTrick.TrickActivate(nn, false);//初めからだとスコアが入りすぎるので

                    if (ti.Type != TrickInfo.TrickType.GRIND)
                    {
                        uiController.skater.ShowTrick(mn, ns);
                        AdjustScoreByActCnt();
                    }
                    else
                    {
                        //グラインド系は
                        uiController.skater.ShowTrickGrind(mn);
                    }
                    };
                    if (ti.Type != TrickInfo.TrickType.GRIND)
                    {
                        listUtbAir.Add(utb);
                        // Air bars set the flag and then recompute the minus value, so all air
                        // bars follow the new active count; grind bars skip that step.
                        utb.ActivateAction = () => {
                        uiController.skater.ShowTrick(mn, ns);
                        DB.instance.dbTrick.TrickActivate(nn, true);

                        AdjustScoreByActCnt();
                        };
                        if (cntAir > 5)
                        {
                            heightAir += 120;
                        }
                        cntAir++;
                    }
                    else
                    {
                        utb.ActivateAction = () => {
                        uiController.skater.ShowTrickGrind(mn);
                        DB.instance.dbTrick.TrickActivate(nn, true);
                        };
                        if (cntGrind > 5)
                        {
                            heightGrind += 120;
                        }
                        cntGrind++;
                    }

                }
            }
        }
            

        // Above six air bars the panel is hidden here, and AdjustScoreByActCnt then leaves it
        // alone, so it stays hidden.
        if (listUtbAir.Count > 6)
        {
            goExplain.SetActive(false);
        }
        AdjustScoreByActCnt();
        rtAir.sizeDelta = new Vector2(rtAir.sizeDelta.x, heightAir);
        rtGrind.sizeDelta = new Vector2(rtGrind.sizeDelta.x, heightGrind);
    }

    public void AdjustScoreByActCnt()
    {
        // A negative value changes nothing. Otherwise every air bar gets the value, and with at
        // most six air bars the explain panel shows only if the value is above zero.
        var minusNum = DB.instance.dbTrick.GetMinusNum();

        if(minusNum >= 0)
        {
            if (listUtbAir.Count <= 6)
            {
                goExplain.SetActive(minusNum > 0);
            }

            foreach (var n in listUtbAir)
            {
                n.SetMinus(minusNum);
            }
        }

    }

    public int GetTrickNumAir()
    {
        return listUtbAir.Count;
    }

    public void ShowTrick(bool isshow = true)
    {
        goTrick.SetActive(isshow);
    }

    public bool IsActive()
    {
        // activeSelf is the panel's own flag, so this is true even when a parent is inactive.
        return goTrick.activeSelf;
    }

    private void Update()
    {
        //デバッグ用
        for (int i = 0; i < DB.instance.dbTrick.TrickInfoes.Length; i++)
        {
            if (DB.instance.dbTrick.Tricks[i] == 1) Debug.Log(i);
        }
    }

    private void makeGachaList()
    {//ガシャページを生成する

        // rarity holds the star group last headed; a header is written and rarity lowered by one
        // whenever Star differs from it. For stars 5, 5, 4 this writes "★5" before the first,
        // nothing before the second and "★4" before the third.
        int rarity = 6;

        foreach(TrickInfo ti in DB.instance.dbTrick.TrickInfoes){
            // This uses break, not continue, so the entry whose ID is TrickDB.IdLimited and every
            // entry after it are left out.
            if (ti.ID == TrickDB.IdLimited) break;//限定トリックは一旦落とす

            if (ti.Type != TrickInfo.TrickType.GRIND)
            {
                if (ti.Star != rarity)
                {//星
                    txGachaList.text += "★" + ti.Star.ToString() + "\n";
                    rarity -= 1;
                }
                // The rate shown depends on the star: 0.33% for 5, 0.55% for 4 and 0.85% for any
                // other. Grind tricks are not listed at all.
                if (ti.Star == 5)
                {//%
                    txGachaList.text += "0.33%   ";
                }
                else if (ti.Star == 4)
                {
                    txGachaList.text += "0.55%   ";
                }
                else
                {
                    txGachaList.text += "0.85%   ";
                }
                if (ti.Type == TrickInfo.TrickType.NOLLIE)
                {
                    txGachaList.text += "NOLLIE ";
                }
                txGachaList.text += ti.Name + "\n";
            }
        }

    }
    
}
