/*
 * Fills the visitor panel once from the database. It shows the visitor count, then either a
 * closed-park notice or a list of tappable visitor rows. Each row opens the go-to-park popup with
 * that visitor's data, and changing parks through the popup hides this panel.
 */
using ESM;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIVisitor : MonoBehaviour
{
    [SerializeField] UIController uiController;
    [SerializeField] GameObject goListContent;
    [SerializeField] Text txVisitorNum;
    [SerializeField] GameObject goClose;
    [SerializeField] Text txCloseA;
    [SerializeField] Text txCloseB;

    public void SetInfo()
    {
        // Existing children mean the list was already built, so repeat calls leave the panel as it
        // is.
        if (goListContent.transform.childCount != 0)
        {
            return;
        }

        txVisitorNum.text = DB.instance.CurrentVisitor.ToString();
        if (DB.instance.IsParkClose())
        {
            goClose.SetActive(true);
            ResetTextOnClose();
        }
        else
        {
            goClose.SetActive(false);

            MakeList();

        }
    }

    public void ResetTextOnClose()
    {
        if (DB.instance.Lang == "ja")
        {
            txCloseA.text = "パークを公開しよう";
            txCloseB.text = "他の人が遊びに来ます\n獲得したEXは共有されます\n公開は[EDIT PARK]へ";
        }
        else
        {
            txCloseA.text = "Let's release the park";
            txCloseB.text = "Other skaters comes to play.\nThe acquired EX is shared.\nRelease from [EDIT PARK]";
        }
    }

    public void MakeList()
    {
        GameObject goVisB = Resources.Load<GameObject>("Prefab/ui/VisitorBar");
        RectTransform rectContent = goListContent.GetComponent<RectTransform>();
        float size = rectContent.sizeDelta.y;
        for (int i = 0; i < DB.instance.Visitors.Count; i++)
        {
            GameObject go = Instantiate(goVisB, goListContent.transform);
            RectTransform rect = go.GetComponent<RectTransform>();
            // Rows stack downward 150 units apart, centred at 75, 225, 375 and so on below the
            // prefab's own position.
            rect.anchoredPosition -= new Vector2(0, 75 + (150 * i));

            UIVisitorBar uiBar = go.GetComponent<UIVisitorBar>();
            uiBar.SetInfo(DB.instance.Visitors[i]);
            // A per-iteration copy, so each closure reads its own visitor index rather than the
            // final loop value.
            int ind = i;
            uiBar.TapAction = () =>
            {
                uiController.uiPopGoPark.ShowPopup(DB.instance.Visitors[ind].IsOpen, DB.instance.Visitors[ind].VisitorName, DB.instance.Visitors[ind].VisitorDisplayName, DB.instance.Visitors[ind].VisitorWear, DB.instance.Visitors[ind].VisitorTrick);
            };

            // The first five rows fit in the content's starting height, and each further row adds
            // 150. Seven visitors therefore add 300.
            if(i > 4)
            {
                size += 150;
            }
        }

        uiController.uiPopGoPark.ActChangePark = () =>
        {
            gameObject.SetActive(false);
        };

        rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, size);
        rectContent.anchoredPosition = new Vector2(rectContent.anchoredPosition.x, -size / 2);
    }
}
