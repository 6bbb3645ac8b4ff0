/*
 * Shows the user's class and their progress within it, moving a marker line and printing the name,
 * class label and percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClass : MonoBehaviour
{
    [SerializeField]
    private RectTransform goLine;
    [SerializeField]
    private Text txName;
    [SerializeField]
    private Text txNum;

    public string[] StrClasses = { "N", "G", "F", "E", "D", "C", "B", "A", "S", "KING" };

    private float[] linePosY = { -224f, -168f, -112f, -56f, 0f, 56f, 112f, 168f, 224f, 287f };

    private void Start()
    {
    }

    public void SetClassInfo(int c, float p)
    {
        // Each class step is 56 units, and the percentage moves the line within that step. For
        // example, c=3 and p=50 give -56 + 28 = -28.
        goLine.anchoredPosition = new Vector2(goLine.anchoredPosition.x, linePosY[c] + 56f * p / 100);
        txName.text = DB.instance.UserDisplayName;
        txNum.text = "[ " + StrClasses[c] + " ]  -  " + p + "%";
    }
}
