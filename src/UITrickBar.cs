/*
 * Renders one trick row in a list and lets a tap toggle it on or off. SetInfo fills the row from a
 * signed count and a TrickInfo, and keeps the base score and bonus step that SetMinus later uses
 * to preview a reduced bonus. Taps go through BarTap, which flips the on/off markers and calls the
 * externally assigned ActivateAction or DeactivateAction. Taps are ignored when the row was filled
 * as a gacha result.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITrickBar : MonoBehaviour
{
    public int TrickId;
    /// <summary>
    /// Set by the owner and may stay null, which BarTap checks before calling either action.
    /// </summary>
    public UnityAction ActivateAction;
    public UnityAction DeactivateAction;

    int addPerCount;
    int score;
    bool onGachaResult;
    [SerializeField] Color colorAdd;
    [SerializeField] Color colorMinus;
    [SerializeField] GameObject goTutaOn;
    [SerializeField] GameObject goTutaOff;
    [SerializeField] Text txIconType;
    [SerializeField] Text txStar;
    [SerializeField] Text txTrickName;
    [SerializeField] Text txScoreAdd;
    [SerializeField] Text txScore;
    [SerializeField] Button button;

    void Awake()
    {
        button.onClick.AddListener(BarTap);
    }

    /// <summary>
    /// A positive n marks the trick active, and its absolute value minus one is the number of 10%
    /// bonus steps. For n = 3 and Score 100, addPerCount is 2, the score shows 120 and the add text
    /// reads "100 +20%", because the step count is followed by a literal "0%".
    /// </summary>
    public void SetInfo(int n, TrickInfo ti, bool onres = false)
    {
        goTutaOn.SetActive(n > 0);
        goTutaOff.SetActive(n <= 0);
        toggleTextColor(n > 0);
        txIconType.text = ti.GetTypeText();
        txStar.text = "★";
        for(int i = 1; i < ti.Star; i++)
        {
            txStar.text += " ★";
        }
        txTrickName.text = ti.Name;
        addPerCount = Mathf.Abs(n) - 1;
        int sc = Mathf.RoundToInt(ti.Score * (1f + addPerCount * 0.1f));
        txScore.text = sc.ToString();
        if (addPerCount > 0)
        {
            txScoreAdd.text = ti.Score.ToString() + " +" + addPerCount.ToString() + "0%";
        }
        else
        {
            txScoreAdd.text = string.Empty;
        }
        txScoreAdd.color = colorAdd;

        TrickId = ti.ID;
        score = ti.Score;
        onGachaResult = onres;
    }

    /// <summary>
    /// When the row is off, the stored bonus is shown unchanged; when it is on, minus steps are
    /// taken off that bonus. With addPerCount 1 and minus 3, upPer is -2, which gives "100 -20%" in
    /// colorMinus and a score of 80.
    /// </summary>
    public void SetMinus(int minus)
    {
        if (goTutaOff.activeSelf)
        {
            if (addPerCount > 0)
            {
                int sc = Mathf.RoundToInt(score * (1f + addPerCount * 0.1f));
                txScore.text = sc.ToString();
                txScoreAdd.text = score.ToString() + " +" + addPerCount.ToString() + "0%";
                txScoreAdd.color = colorAdd;
            }
            else
            {
                txScoreAdd.text = string.Empty;
                txScore.text = score.ToString();
            }
        }
        else
        {
            int upPer = addPerCount - minus;
            if(upPer > 0)
            {
                txScoreAdd.text = score.ToString() + " +" + upPer.ToString() + "0%";
                txScoreAdd.color = colorAdd;
            }
            else if(upPer == 0)
            {
                txScoreAdd.text = string.Empty;
            }
            else if(upPer < 0)
            {
                txScoreAdd.text = score.ToString() + " " + upPer.ToString() + "0%";
                txScoreAdd.color = colorMinus;
            }

            int sc = Mathf.RoundToInt(score * (1f + upPer * 0.1f));
            txScore.text = sc.ToString();
        }
    }

    public void HideTuta()
    {
        goTutaOn.SetActive(false);
        goTutaOff.SetActive(false);
    }

    void BarTap()
    {
        if (!onGachaResult)
        {
            if (goTutaOn.activeSelf)
            {
                // The markers switch off only if the database allows it, but DeactivateAction
                // still fires either way.
                if (DB.instance.dbTrick.IsCanTrickDeactive(TrickId))
                {
                    toggleTextColor(false);
                    goTutaOn.SetActive(false);
                    goTutaOff.SetActive(true);
                }
                if(DeactivateAction != null)
                {
                    DeactivateAction();
                }
            }
            else
            {
                toggleTextColor(true);
                goTutaOn.SetActive(true);
                goTutaOff.SetActive(false);
                if (ActivateAction != null)
                {
                    ActivateAction();
                }
            }
        }
    }

    /// <summary>
    /// Active rows show the name fully opaque, and inactive rows show it at half alpha.
    /// </summary>
    private void toggleTextColor(bool is_active)
    {
        if (is_active)
        {
            txTrickName.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            txTrickName.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }
}
