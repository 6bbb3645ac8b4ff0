/*
 * Fills the settings screen: SetInfo shows a truncated user ID, moves each sliding knob to match
 * DB.instance, and wires the policy buttons and the knob handlers. Each setting pair uses one
 * RectTransform knob parked at x 45 or x 215. Releasing either ButtonUD decides the new value from
 * its horizontal drag and writes it straight to DB.instance. IsPolicyBack lets the caller close
 * the policy panel on a back action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
    [SerializeField] UIController uiController;
    [SerializeField] Text txId;
    [SerializeField] ButtonUD btnLangJa;
    [SerializeField] ButtonUD btnLangEn;
    [SerializeField] RectTransform rectLang;

    [SerializeField] ButtonUD btnSoundOn;
    [SerializeField] ButtonUD btnSoundOff;
    [SerializeField] RectTransform rectSound;

    [SerializeField] ButtonUD btnBotOn;
    [SerializeField] ButtonUD btnBotOff;
    [SerializeField] RectTransform rectBot;

    [SerializeField] Button btnPolicy;
    [SerializeField] GameObject goPolicy;

    [SerializeField] GameObject goTxPolicyJa;
    [SerializeField] GameObject goTxPolicyEn;
    [SerializeField] Button btnPolicyDetail;


    static UnityEngine.Events.UnityAction ip;

    public void SetInfo()
    {
        // UserID must hold at least 10 characters, or Substring throws
        // ArgumentOutOfRangeException.
        txId.text = DB.instance.UserID.Substring(0, 10);

        // Knob positions: language ja at 215 and en at 45; sound and bot on at 45 and off at 215.
        if (DB.instance.Lang == "ja")
        {
            rectLang.anchoredPosition = new Vector2(215, rectLang.anchoredPosition.y);
        }
        else
        {
            rectLang.anchoredPosition = new Vector2(45, rectLang.anchoredPosition.y);
        }

        if (DB.instance.IsSound)
        {
            rectSound.anchoredPosition = new Vector2(45, rectSound.anchoredPosition.y);
        }
        else
        {
            rectSound.anchoredPosition = new Vector2(215, rectSound.anchoredPosition.y);
        }

        if (DB.instance.IsBot)
        {
            rectBot.anchoredPosition = new Vector2(45, rectBot.anchoredPosition.y);
        }
        else
        {
            rectBot.anchoredPosition = new Vector2(215, rectBot.anchoredPosition.y);
        }

        btnPolicy.onClick.AddListener(() =>
        {
            goPolicy.SetActive(true);
        });

        btnPolicyDetail.onClick.AddListener(() =>
        {
            // Opens the external policy details page in the system browser through
            // Application.OpenURL.
            Application.OpenURL("https://policies.google.com/technologies/ads");
        });

        // Releasing the ja knob after dragging more than 20 units left, e.g. -35, switches to en;
        // a tap or a shorter drag keeps ja and snaps the knob back to 215.
        btnLangJa.ActBtnUp = () =>
        {
            if (btnLangJa.DistanceDrag.x < -20)
            {
                rectLang.anchoredPosition = new Vector2(45, rectLang.anchoredPosition.y);
                DB.instance.Lang = "en";
            }
            else
            {
                rectLang.anchoredPosition = new Vector2(215, rectLang.anchoredPosition.y);
                DB.instance.Lang = "ja";
            }
            resetPolicyText();      //プライバシーポリシーの言語
        };

        // The mirror rule applies here: a rightward drag over 20 switches to ja, and anything else
        // keeps en at 45.
        btnLangEn.ActBtnUp = () =>
        {
            if (btnLangEn.DistanceDrag.x > 20)
            {
                rectLang.anchoredPosition = new Vector2(215, rectLang.anchoredPosition.y);
                DB.instance.Lang = "ja";
            }
            else
            {
                rectLang.anchoredPosition = new Vector2(45, rectLang.anchoredPosition.y);
                DB.instance.Lang = "en";
            }
            resetPolicyText();
        };

        // Sound and bot knobs follow the same 20-unit threshold: dragging the off knob left turns
        // the setting on, and dragging the on knob right turns it off.
        btnSoundOff.ActBtnUp = () =>
        {
            if (btnSoundOff.DistanceDrag.x < -20)
            {
                rectSound.anchoredPosition = new Vector2(45, rectSound.anchoredPosition.y);
                DB.instance.IsSound = true;
            }
            else
            {
                rectSound.anchoredPosition = new Vector2(215, rectSound.anchoredPosition.y);
                DB.instance.IsSound = false;
            }
            Debug.Log(DB.instance.IsSound);
        };

        btnSoundOn.ActBtnUp = () =>
        {
            if (btnSoundOn.DistanceDrag.x > 20)
            {
                rectSound.anchoredPosition = new Vector2(215, rectSound.anchoredPosition.y);
                DB.instance.IsSound = false;
            }
            else
            {
                rectSound.anchoredPosition = new Vector2(45, rectSound.anchoredPosition.y);
                DB.instance.IsSound = true;
            }
            Debug.Log(DB.instance.IsSound);
        };

        btnBotOff.ActBtnUp = () =>
        {
            if (btnBotOff.DistanceDrag.x < -20)
            {
                rectBot.anchoredPosition = new Vector2(45, rectBot.anchoredPosition.y);
                DB.instance.IsBot = true;
            }
            else
            {
                rectBot.anchoredPosition = new Vector2(215, rectBot.anchoredPosition.y);
                DB.instance.IsBot = false;
            }
        };

        btnBotOn.ActBtnUp = () =>
        {
            if (btnBotOn.DistanceDrag.x > 20)
            {
                rectBot.anchoredPosition = new Vector2(215, rectBot.anchoredPosition.y);
                DB.instance.IsBot = false;
            }
            else
            {
                rectBot.anchoredPosition = new Vector2(45, rectBot.anchoredPosition.y);
                DB.instance.IsBot = true;
            }
        };
    }

    void resetPolicyText()
    {
        // Any Lang value other than ja or en hides both policy texts.
        goTxPolicyJa.SetActive(DB.instance.Lang == "ja");
        goTxPolicyEn.SetActive(DB.instance.Lang == "en");
    }

    public bool IsPolicyBack()
    {
        // Returns true only when the policy panel was open and has just been closed, so the caller
        // knows the back action was used here.
        if (goPolicy.activeSelf)
        {
            goPolicy.SetActive(false);
            return true;
        }
        return false;
    }


}
