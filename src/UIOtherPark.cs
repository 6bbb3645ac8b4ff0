/*
 * Runs a two-tab panel of park thumbnail buttons, "new" and "pick", built from a prefab loaded
 * once in Awake. Showing the panel opens the pick tab. MakeList clears a content container, lays
 * out buttons four per row and resizes the container to fit. Each button opens a popup with the
 * matching entry from DB's new or pick park info. The new list is rebuilt when empty or when DB
 * reports an update is due, while the pick list is built the first time its tab opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIOtherPark : MonoBehaviour
{
    [SerializeField] UIController uiController;
    [SerializeField] GameObject goOther;
    [SerializeField] Button btnTabNew;
    [SerializeField] Button btnTabPick;
    [SerializeField] Text txTabNew;
    [SerializeField] Text txTabPick;
    [SerializeField] GameObject goNew;
    [SerializeField] GameObject goPick;
    [SerializeField] GameObject goContentNew;
    [SerializeField] GameObject goContentPick;

    GameObject pfbThm;
    int idSelectPark;

    List<Image> imgThms = new List<Image>();
    List<Image> imgThmsPick = new List<Image>();

    private void Awake()
    {
        btnTabNew.onClick.AddListener(toTabNew);
        btnTabPick.onClick.AddListener(toTabPick);

        pfbThm = Resources.Load<GameObject>("Prefab/ui/thmPark");
    }
    
    private void Start()
    {
        if (DB.instance.IsWide)
        {
            var r = goOther.GetComponent<RectTransform>();
            // On wide screens the panel is shifted left by the configured margin.
            r.anchoredPosition = new Vector2(r.anchoredPosition.x - DB.instance.WideMargin, r.anchoredPosition.y);
        }
    }

    void toTabNew()
    {
        // Swaps only when the other tab is showing; the selected label gets full alpha and the
        // other half alpha.
        if (goPick.activeSelf)
        {
            goPick.SetActive(false);
            goNew.SetActive(true);
            txTabNew.color = new Color(1f, 1f, 1f, 1f);
            txTabPick.color = new Color(1f, 1f, 1f, 0.5f);
        }

        //ボタンプレハブを作成するタイミング＆リプレイスするタイミング
        if(imgThms.Count == 0 || DB.instance.IsTimeUpdateParkList())
        {
            // A fresh list is needed because MakeList appends to it and the old Images belong to
            // children being destroyed.
            imgThms = new List<Image>();
            MakeList(goContentNew, imgThms, 48);
        }
    }

    void toTabPick()
    {
        if (goNew.activeSelf)
        {
            goNew.SetActive(false);
            goPick.SetActive(true);
            txTabPick.color = new Color(1f, 1f, 1f, 1f);
            txTabNew.color = new Color(1f, 1f, 1f, 0.5f);
        }

        if (imgThmsPick.Count == 0)
        {
            imgThmsPick = new List<Image>();
            MakeList(goContentPick, imgThmsPick, 24);
        }
    }

    public void ShowOtherParks(bool isshow = true)
    {
        goOther.SetActive(isshow);
        if(isshow)
        {
            toTabPick();
        }
       
    }

    public bool IsActive() { return goOther.activeSelf; }

    public void MakeList(GameObject goList, List<Image> listImg, int count)
    {
        var rList = goList.GetComponent<RectTransform>();
        // Reset to one row's height at the top, so sizeY below starts at 300 and grows per extra
        // row.
        rList.sizeDelta = new Vector2(rList.sizeDelta.x, 300);
        rList.anchoredPosition = new Vector2(rList.anchoredPosition.x, 0);

        foreach (Transform t in goList.transform)
        {
            // Destroy is deferred to the end of the frame, so old children remain under the
            // container while new ones are added.
            Destroy(t.gameObject);
        }

        var sizeY = rList.sizeDelta.y;

        for (int i = 0; i < count; i++)    
        {
            var go = Instantiate(pfbThm, goList.transform);

            listImg.Add(go.GetComponent<Image>());

            var rectImg = go.GetComponent<RectTransform>();
            // For count 24: vs is 5, so row 0 sits 750 above the anchor and row 5 sits 750 below,
            // and columns step 300 right; sizeY ends at 300 + 5 × 300 = 1800.
            int vs = (count - 4) / 4;
            int yp = i / 4;
            int xp = i % 4;
            rectImg.anchoredPosition -= new Vector2(300 * -xp, 300 * (yp - vs / 2f));
            if (i > 3 && xp == 0)
            {
                sizeY += 300;
            }

            // The loop index is copied so each button's closure keeps its own index.
            int idList = i;
            go.GetComponent<Button>().onClick.AddListener(() => {
                // The DB list is chosen by which tab is active when the button is clicked.
                if (goNew.activeSelf)
                {
                    uiController.uiPopGoPark.ShowPopup(true,
                        DB.instance.ListParkInfoNew[idList][0],
                        DB.instance.ListParkInfoNew[idList][1],
                        DB.instance.ListParkInfoNew[idList][2],
                        DB.instance.ListParkInfoNew[idList][3],
                        listImg[idList].sprite
                        );
                }
                else
                {
                    uiController.uiPopGoPark.ShowPopup(true,
                        DB.instance.ListParkInfoPick[idList][0],
                        DB.instance.ListParkInfoPick[idList][1],
                        DB.instance.ListParkInfoPick[idList][2],
                        DB.instance.ListParkInfoPick[idList][3],
                        listImg[idList].sprite
                        );
                }
            });
        }

        // Reassigned on every build; when the popup fires this action, the whole panel closes.
        uiController.uiPopGoPark.ActChangePark = () =>
        {
            goOther.SetActive(false);
        };

        rList.sizeDelta = new Vector2(rList.sizeDelta.x, sizeY);
        // With sizeY 1800 the container sits at −900, half its grown height.
        rList.anchoredPosition = new Vector2(rList.anchoredPosition.x, -sizeY / 2);
    }
}
