/*
 * Runs the top bar, which shows the display name, total X, coins and stamina from DB.instance. It
 * lets the player rename through an input field and opens the dialogs for adding X, coins and
 * stamina. Init wires the buttons, fills the texts and places the name button just right of the
 * name text. ResetHeaderInfo refills all four texts and is called by Init, ShowHeader and the
 * stamina purchase. A rename swaps the button for the input field, and endEdit swaps back and
 * applies the name only if it passes validation.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UIHeader : MonoBehaviour
{

    [SerializeField] private UIController uiController;

    [SerializeField] private GameObject goHeader;
    [SerializeField] private Text txName;
    [SerializeField] private GameObject goX;
    [SerializeField] private GameObject goCoin;
    [SerializeField] private GameObject goSta;

    [SerializeField] private Text txX;
    [SerializeField] private Text txCoin;
    [SerializeField] private Text txSta;

    [SerializeField] private InputField inputName;
    [SerializeField] private Button btnName;
    [SerializeField] private Button btnAddX;
    [SerializeField] private Button btnAddCoin;
    [SerializeField] private Button btnAddSta;

    private RectTransform rectBtnName;
    private float defRectX_btnName;

    public void Init()
    {
        btnName.onClick.AddListener(changeName);
        btnAddX.onClick.AddListener(showAddX);
        btnAddCoin.onClick.AddListener(ShowAddCoin);
        btnAddSta.onClick.AddListener(showAddSta);

        inputName.onEndEdit.AddListener((string str) =>
        {
            endEdit(str);
        });//忘れずに

        ResetHeaderInfo();

        //ネームの表示位置
        rectBtnName = btnName.gameObject.GetComponent<RectTransform>();
        // The button's starting x is saved once, and the text's preferred width is added to it
        // here and after every rename, so the offset does not pile up. A name 120 wide puts the
        // button 120 right of the saved x.
        defRectX_btnName = rectBtnName.localPosition.x;
        rectBtnName.localPosition = new Vector3(defRectX_btnName + txName.preferredWidth, rectBtnName.localPosition.y, rectBtnName.localPosition.z);
    }

    void Start()
    {
        if (DB.instance.IsWide)
        {
            var wideMargin = DB.instance.WideMargin;
            var rt = goSta.GetComponent<RectTransform>();
            // On wide screens the three counters move left and the name controls move right, each
            // by half of WideMargin.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - wideMargin / 2f, rt.anchoredPosition.y);

            var ct = goCoin.GetComponent<RectTransform>();
            ct.anchoredPosition = new Vector2(ct.anchoredPosition.x - wideMargin / 2f, ct.anchoredPosition.y);

            var xt = goX.GetComponent<RectTransform>();
            xt.anchoredPosition = new Vector2(xt.anchoredPosition.x - wideMargin / 2f, xt.anchoredPosition.y);

            var rtInputName = inputName.gameObject.GetComponent<RectTransform>();
            rtInputName.anchoredPosition = new Vector2(rtInputName.anchoredPosition.x + wideMargin / 2f, rtInputName.anchoredPosition.y);
            var rtTxName = txName.gameObject.GetComponent<RectTransform>();
            rtTxName.anchoredPosition = new Vector2(rtTxName.anchoredPosition.x + wideMargin / 2f, rtTxName.anchoredPosition.y);
            var rtBtnName = btnName.gameObject.GetComponent<RectTransform>();
            rtBtnName.anchoredPosition = new Vector2(rtBtnName.anchoredPosition.x + wideMargin / 2f, rtBtnName.anchoredPosition.y);
        }
    }

    public void ResetHeaderInfo()
    {
        txName.text = DB.instance.UserDisplayName;
        txX.text = DB.instance.GetTotalX().ToString();
        txCoin.text = DB.instance.CurrentCoin.ToString();
        // Stamina is shown against a fixed maximum of 100, for example "35 / 100".
        txSta.text = DB.instance.CurrentSta.ToString() + " / 100";
    }

    public void ShowHeader(bool isShow = true)
    {
        if (isShow)
        {
            // Texts are refreshed only when showing; hiding leaves them as they were.
            ResetHeaderInfo();
        }
        goHeader.SetActive(isShow);
    }

    public void ShowNameBtn(bool isShow = true)
    {
        btnName.gameObject.SetActive(isShow);
    }

    void changeName()
    {
        btnName.gameObject.SetActive(false);
        inputName.gameObject.SetActive(true);
        inputName.ActivateInputField();
        inputName.text = DB.instance.UserDisplayName;
    }

    void endEdit(string str)
    {
        // The input closes and the button returns before any check, so a rejected name leaves the
        // old name showing and the player must tap again to retry.
        inputName.gameObject.SetActive(false);
        btnName.gameObject.SetActive(true);


        //30文字は超えたらダメ
        if (str == string.Empty)
        {
            if (DB.instance.Lang == "ja")
                uiController.dialog.PutDialogOk("無効な文字列です");
            else
                uiController.dialog.PutDialogOk("Invalid string");
            return;
        }
        // str.Length counts UTF-16 code units, so a 34-character entry is reported as 4 over.
        if (str.Length > 30)
        {
            if (DB.instance.Lang == "ja")
                uiController.dialog.PutDialogOk("30字以内で入力してください\n" + (str.Length - 30).ToString() + "文字オーバーしています");
            else
                uiController.dialog.PutDialogOk("Please enter within 30 characters. You exceeds the specified number by " + (str.Length - 30).ToString() + " characters.");
            return;
        }
        //.以外の記号はダメ
        if (Regex.IsMatch(str, "[^a-zA-Z0-9-_.]"))
        {
            Debug.Log(str);
            if (DB.instance.Lang == "ja")
                uiController.dialog.PutDialogOk("英数字 . - _ 以外は使用できません");
            else
                uiController.dialog.PutDialogOk("It cannot be used except alphanumeric or . - _ characters");

            return;
        }

        //OKなら適用

        txName.text = str;
        // Only a name that passed all three checks reaches ChangeName, and the button then moves
        // to the new text width.
        DB.instance.ChangeName(str);
        rectBtnName.localPosition = new Vector3(defRectX_btnName + txName.preferredWidth, rectBtnName.localPosition.y, rectBtnName.localPosition.z);
    }

    void showAddX()
    {
        uiController.dialog.PutDialogX();
    }

    public void ShowAddCoin()
    {
        // The callback is set before the dialog opens, and it adds whatever amount nc the dialog
        // passes to CurrentCoin.
        uiController.dialog.ActCoin = (int nc) => { DB.instance.CurrentCoin += nc; };
        uiController.dialog.PutDialogCoin();
    }

    void showAddSta()
    {
        // Only a stamina of exactly 100 counts as full.
        if (DB.instance.CurrentSta == 100)
        {
            if (DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("スタミナが最大です\nこれ以上増やす事は出来ません");
            }
            else
            {
                uiController.dialog.PutDialogOk("能量满了.\n");
            }
            return;
        }

        if (DB.instance.Lang == "ja")
        {
            uiController.dialog.PutDialogYesNo("スタミナを全回復しますか？\n\nX 5 消費します");
        }
        else
        {
            uiController.dialog.PutDialogYesNo("想要恢复能量嘛 ？\n它需要50个金币来兑换");
        }

        // The purchase runs in the Yes callback. With fewer than 50 coins only a message is shown.
        // Otherwise 50 coins are taken, FluctStamina(100) is called and the header is refreshed so
        // the new values show.
        uiController.dialog.ActYes = () =>
        {

            if (DB.instance.CurrentCoin < 50)
            {
                if (DB.instance.Lang == "ja")
                {
                    uiController.dialog.PutDialogOk("X が足りません");
                }
                else
                {
                    uiController.dialog.PutDialogOk("对不起你的金币不足.");
                }
            }
            else
            {
                DB.instance.CurrentCoin -= 50;
                DB.instance.FluctStamina(100);
                uiController.dialog.PutDialogOk("能量恢复");
                print("恢复" + DB.instance.CurrentSta);
                ResetHeaderInfo();
            }
        };
    }

}
