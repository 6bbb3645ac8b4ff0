/*
 * Plays trick gacha draws as skater animations, stepped by Update while the camera is in GACHA
 * mode. Each round the skater starts an ollie with a random trick, and once the crouch passes 0.8
 * on GetClipTime the tap button appears. tapStart counts the draw and performs the result trick
 * taken from GachaResults. When tapCount reaches LengthGacha, a single draw shows its OK button
 * and an 11-draw shows the result bars. Either button calls endGacha, which resets the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGacha : MonoBehaviour
{//トリックガシャを行う

    [SerializeField] private UIController uiController;

    [SerializeField] private GameObject goCard;
    [SerializeField] private GameObject goResult;
    [SerializeField] private Text txStar;
    [SerializeField] private Text txTrick;
    [SerializeField] private Text txScore;
    [SerializeField] private Text txCount;

    [SerializeField] private Button btnTap;
    [SerializeField] private Button btnOkSingle;
    [SerializeField] private Button btnOkResult;
    [SerializeField] private UITrickBar[] resultBars;
    

    private int tapCount;

    public int LengthGacha;

    TrickInfo trickInfo;

    Skater skater;

    void Start()
    {
        btnTap.onClick.AddListener(tapStart);
        btnOkResult.onClick.AddListener(endGacha);
        btnOkSingle.onClick.AddListener(endGacha);
    }

    private void Update()
    {


        if (uiController.cameraController.mode != CameraController.ModeCamera.GACHA) {
            return;
        }
        // Nothing runs until OnGachaEnterSec is no longer above zero; the skater is cached on the
        // first frame after that.
        if (uiController.cameraController.OnGachaEnterSec > 0) return;

        if (skater == null) skater = uiController.skater;

        //掴む、オーリー、着地前以外
        if (skater.skst.state != SkaterState.State.CROUCH && skater.skst.state != SkaterState.State.OLLIE && skater.skst.state != SkaterState.State.RANDING)
        {
            // Outside crouch, ollie and landing, either the draws are done or a new ollie starts
            // with a random trick whose star picks the effects.
            if (tapCount == LengthGacha)
            {
                if (LengthGacha == 1 && !btnOkSingle.gameObject.activeSelf)
                {//単発の場合
                    btnOkSingle.gameObject.SetActive(true);
                }
                else if (LengthGacha == 11 && !goResult.activeSelf)
                {
                    setResults();
                }
                return;
            }
            else
            {
                // Random.Range with ints excludes its upper bound, so 0 to 147 is drawn. This only
                // picks the motion and effects; the card comes from GachaResults.
                trickInfo = DB.instance.dbTrick.GetTrickInfo(UnityEngine.Random.Range(0, 148));
                Debug.Log(trickInfo.Name);
                skater.OllieBtnDown(trickInfo);

                setSkaterEffects(trickInfo.Star);
            }
        }
        //掴むのまで行ったら
        if(skater.skst.state == SkaterState.State.CROUCH)
        {
            if (skater.skst.GetClipTime() > 0.8f)
            {
                // The tap button's active flag makes this run once per crouch. The card is filled
                // from GachaResults at tapCount, which tapStart then increments.
                if (!btnTap.gameObject.activeSelf)
                {//一度だけする
                    btnTap.gameObject.SetActive(true);
                    showCard(false);


                    trickInfo = DB.instance.dbTrick.GetTrickInfo(DB.instance.dbTrick.GachaResults[tapCount]);
                    Debug.Log(trickInfo.Name);
                    setCardInfo(trickInfo);
                }
                
            }                
        }

        if(skater.skst.state == SkaterState.State.OLLIE)
        {
            if(skater.skst.GetClipTime() > 0.2f && skater.skst.GetClipTime() < 0.6f)
            {
                // Time slows to 0.3 only while the ollie's clip time is between 0.2 and 0.6.
                if(Time.timeScale != 0.3f)Time.timeScale = 0.3f;
            }
            else
            {
                if (Time.timeScale != 1) Time.timeScale = 1;
            }
        }
    }
    void tapStart()
    {
        tapCount++;
        skater.skst.TrickName = trickInfo.MotionName;
        skater.Ollie(trickInfo);
        setSkaterEffects(0);
        btnTap.gameObject.SetActive(false);
        showCard(true);
    }

    void showCard(bool isshow)
    {
        goCard.SetActive(isshow);
    }

    void setCardInfo(TrickInfo trickInfo)
    {
        //星
        txStar.text = "★";
        // The text is one star plus one " ★" per further star, so Star 3 gives "★ ★ ★" and Star 0
        // or 1 gives a single one.
        for(int i = 1; i < trickInfo.Star; i++)
        {
            txStar.text += " ★";
        }
        //名前
        if (trickInfo.Type == TrickInfo.TrickType.NOLLIE) txTrick.text = "NOLLIE " + trickInfo.Name;
        else txTrick.text = trickInfo.Name;
        //スコア
        txScore.text = trickInfo.Score.ToString();

        //枚数
        if (LengthGacha == 1) txCount.text = string.Empty;
        else txCount.text = (tapCount + 1).ToString() + " / 11";

    }

    void setSkaterEffects(int larerity)
    {
        //★３以上ならエフェクト出す
        skater.effectsGacha[0].transform.parent.gameObject.SetActive(larerity >= 3);


        // All three effects are stopped first so that only the set for this star plays: 3 plays
        // effect 0, 4 plays 0 and 1, and 5 plays 0 and 2.
        skater.effectsGacha[0].Stop();
        skater.effectsGacha[1].Stop();
        skater.effectsGacha[2].Stop();

        if(larerity == 5)
        {
            skater.effectsGacha[0].Play();
            skater.effectsGacha[2].Play();
        }else if(larerity == 4)
        {
            skater.effectsGacha[0].Play();
            skater.effectsGacha[1].Play();
        }else if(larerity == 3)
        {
            skater.effectsGacha[0].Play();
        }
    }
    void setResults()
    {
        for(int i = 0; i < resultBars.Length; i++)
        {
            // Each result bar shows GachaResults at its own index with a count of 1, so
            // GachaResults needs at least as many entries as resultBars.
            resultBars[i].SetInfo(1, DB.instance.dbTrick.GetTrickInfo(DB.instance.dbTrick.GachaResults[i]), false);
            resultBars[i].HideTuta();
        }
        showCard(false);
        goResult.SetActive(true);
    }

    void endGacha()
    {
        tapCount = 0;
        showCard(false);
        goResult.SetActive(false);
        btnOkSingle.gameObject.SetActive(false);
        uiController.EndGacha();
    }
        
}
