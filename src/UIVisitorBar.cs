/*
 * Fills one visitor row with the name, the visit time in device time and the EX, and forwards
 * button taps to whatever TapAction the list assigns.
 */
using ESM;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIVisitorBar : MonoBehaviour
{
    [SerializeField] Image imgFace;
    [SerializeField] Text txName;
    [SerializeField] Text txTime;
    [SerializeField] Text txEx;
    [SerializeField] Button btnThis;
    public UnityAction TapAction;

    public void SetInfo(VisitorInfo vi)
    {
        txName.text = vi.VisitorDisplayName;
        // VisitTime is parsed back to a date and GapDeviceTime milliseconds are subtracted, which
        // shifts it to device time.
        DateTime dtVisitDevice = DateTime.Parse(vi.VisitTime).AddMilliseconds(-DB.instance.GapDeviceTime);
        txTime.text = dtVisitDevice.ToString();
        txEx.text = vi.Ex.ToString();
        btnThis.onClick.AddListener(() =>
        {
            if(TapAction != null)
            {
                TapAction();
            }
        });

        // The face sprite changes only for default wear; otherwise the prefab's sprite stays.
        if (DB.instance.IsWearDefault(vi.VisitorWear))
        {
            imgFace.sprite = DB.instance.GetDefaultFace();
        }
    }
}
