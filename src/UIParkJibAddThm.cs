/*
 * Shows one stock entry in a park jib picker: SetNum copies a JibStockInfo into the public fields
 * and redraws the labels, switching between a coin price and a stock count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIParkJibAddThm : MonoBehaviour
{
    public int id;
    public int numCost;
    public int numMax;
    public int numLast;
    public float numSize;

    [SerializeField] GameObject goCoin;
    [SerializeField] Text txCoinNum;
    [SerializeField] Text txHaveNum;

    public void SetNum(JibStockInfo jsi)
    {
        id = jsi.IdPrefab;
        numCost = jsi.Cost;
        numMax = jsi.Stock;
        numLast = jsi.Remain;
        numSize = jsi.Size;

        showNum();
    }

    void showNum()
    {
        // With no remaining stock the coin cost is shown; otherwise an Unlimited stock shows its
        // size in metres in gray, and a limited one shows remaining over maximum, e.g. "2 / 5" in
        // white.
        if (numLast == 0)
        {
            txHaveNum.gameObject.SetActive(false);
            goCoin.SetActive(true);
            txCoinNum.text = numCost.ToString();
        }
        else
        {
            txHaveNum.gameObject.SetActive(true);
            goCoin.SetActive(false);
            if (numMax == JibDB.Unlimited)
            {
                txHaveNum.text = numSize.ToString() + " m";
                txHaveNum.color = Color.gray;
            }
            else
            {
                txHaveNum.text = numLast.ToString() + " / " + numMax.ToString();
                txHaveNum.color = Color.white;
            }

        }
    }
}
