/*
 * Each frame the object turns to face the main camera, and when IsScale is set it grows with
 * camera distance and floats above its parent.
 */
using UnityEngine;

/// <summary>
/// DAMAGE TEXT BLUID跟随相机脚本
/// </summary>
public class BillBoarder : MonoBehaviour
{
    /// <summary>
    /// 是否大小变化
    /// </summary>
    public bool IsScale;

    /// <summary>
    /// 是排位数字
    /// </summary>
    public bool IsRankNumber;

    private Vector3 basePos;

    private float scaleByDis;

    private Transform tra;

    private void Awake()
    {
        tra = transform;
    }

    void Update()
    {
        tra.LookAt(Camera.main.transform);
        if (IsScale)
        {
            basePos = tra.parent.position;
            // At distance 30 this gives 0.2 + 1 = 1.2.
            scaleByDis = 0.2f + Vector3.Distance(basePos, Camera.main.transform.position) / 30f;
            if (scaleByDis > 2.2f)
            {
                // Past distance 60 the scale is set to zero, so the object shrinks to nothing.
                scaleByDis = 0;
            }
            // The x scale is negated unless the parent's x scale is exactly -1, so the parent's
            // flip and this one cancel.
            if (tra.parent.localScale.x == -1)
            {

                tra.localScale = new Vector3(scaleByDis, scaleByDis, scaleByDis);
            }
            else
            {
                tra.localScale = new Vector3(-scaleByDis, scaleByDis, scaleByDis);
            }

            if (IsRankNumber)
            {
                // At scale 1.2 the object sits 2.8 units above its parent, against 2.24 in the
                // other branch.
                tra.position = basePos + Vector3.up * (2f + scaleByDis / 1.5f);
            }
            else
            {
                tra.position = basePos + Vector3.up * (2f + scaleByDis / 5f);
            }
        }
    }
}
