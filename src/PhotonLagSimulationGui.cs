/*
 * Holds settings for an IMGUI window: its rectangle, its unique window ID and a visibility flag.
 * OnGUI returns early when the window is hidden and otherwise draws nothing. The two window
 * callbacks take the window ID that GUI.Window passes: one shows a single no-peer label and the
 * other draws nothing.
 */
using UnityEngine;

public class PhotonLagSimulationGui : MonoBehaviour
{
    /// <summary>
    /// Visual put to the side and down a bit, to avoid blocking other (more important) GUI elements.
    /// </summary>
    public Rect WindowRect = new Rect(0, 100, 120, 100);    // upper left corner, cramped width

    /// <summary>
    /// This is a window ID passed to GUI.Window(). It has to be unique and not clash with other windows.
    /// </summary>
    public int WindowId = 101;

    /// <summary>
    /// Shows or hides the window.
    /// </summary>
    public bool Visible = true;

    /// <summary>
    /// Called by Unity before the first Update.
    /// </summary>
    public void Start()
    {
    }

    public void OnGUI()
    {
        if (!this.Visible)
        {
            return;
        }
    }

    private void NetSimHasNoPeerWindow(int windowId)
    {
        GUILayout.Label("No peer to communicate with. ");
    }



    private void NetSimWindow(int windowId)
    {
    }
}
