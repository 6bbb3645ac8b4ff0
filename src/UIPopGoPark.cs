/*
 * Runs the popup that previews another user's skater and park: ShowPopup fills in the name, outfit
 * and park image, and the Go button leads to toChangePark. Outfit textures go to skaterEdit, and
 * the pose is applied a moment later through setPose. ActChangePark must be assigned by the caller
 * before the own-park return path runs, or invoking it throws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopGoPark : MonoBehaviour
{
    [SerializeField] UIController uiController;

    [SerializeField] GameObject goPop;
    [SerializeField] Text txName;
    [SerializeField] RectTransform rectTxPark;
    [SerializeField] Image imgPark;
    [SerializeField] SkaterEdit skaterEdit;
    [SerializeField] Button btnGoPark;
    [SerializeField] GameObject goNotOpen;

    string currentUserName;

    public UnityAction ActChangePark;
    public string CurrentStrWear;
    public string CurrentStrTrick;

    private void Awake()
    {
        btnGoPark.onClick.AddListener(toChangePark);

        skaterEdit.SetSkater();
    }

    public void ShowPopup(bool isOpen, string uname, string dname, string wear, string trick, Sprite sprite = null)
    {
        // Reopening for the user already shown skips all reloading and keeps the previous name,
        // outfit, sprite and open state.
        if(uname == currentUserName)
        {
            goPop.SetActive(true);
            Invoke("setPose", 0.01f);
            return;
        }
        imgPark.sprite = null;

        currentUserName = uname;
        txName.text = dname;

        CurrentStrWear = wear;
        CurrentStrTrick = trick;
        skaterEdit.SetAllTex(DB.instance.GetHashByStrWear(wear));
        
        // Places the park label 50 units right of the name's preferred width, e.g. a 120-wide name
        // puts it at x 170.
        rectTxPark.anchoredPosition = new Vector2(50 + txName.preferredWidth, rectTxPark.anchoredPosition.y);

        // A closed park or a missing sprite leaves imgPark empty, because it was cleared above.
        if (isOpen)
        {
            if (sprite != null)
            {
                imgPark.sprite = sprite;
            }
        }
        rectTxPark.gameObject.SetActive(isOpen);
        goNotOpen.SetActive(!isOpen);
        btnGoPark.gameObject.SetActive(isOpen);

        goPop.SetActive(true);
        // Invoke calls setPose by its string name, so renaming that method silently breaks the
        // delayed pose.
        Invoke("setPose", 0.01f);
    }

    void setPose()
    {
        skaterEdit.SetPose();
    }

    public bool IsPop() { return goPop.activeSelf; }
    public void ToPopClose() { goPop.SetActive(false); }

    void toChangePark()
    {
        goPop.SetActive(false);

        uiController.uiVisitor.gameObject.SetActive(false);

        // This handles only the player's own park: when visiting, a yes answer records the player
        // as park owner, runs ActChangePark and goes home; in MYPARK mode an OK dialog says they
        // are already there.
        if(currentUserName == DB.instance.UserID)       //自分のパーク
        {
            if(DB.instance.gameMode == DB.GameMode.OTHERPARK)
            {
                uiController.dialog.ActYes = () =>
                {
                    DB.instance.CurrentParkOwnerName = currentUserName;
                    ActChangePark();         //ボタンからに戻す処理
                    uiController.GoOtherPark(0);            //戻る
                };

                if (DB.instance.Lang == "ja")
                {
                    uiController.dialog.PutDialogYesNo("自分のパークです\n帰りますか？");
                }
                else
                {
                    uiController.dialog.PutDialogYesNo("这里是我的公园.\n你想要返回我的公园嘛？");
                }
            }
            else if (DB.instance.gameMode == DB.GameMode.MYPARK)
            {
                if (DB.instance.Lang == "ja")
                {
                    uiController.dialog.PutDialogOk("自分のパークです");
                }
                else
                {
                    uiController.dialog.PutDialogOk("This is my park.");
                }
            }
            return;
        }
    }
}
