/*
 * Logs the object name plus Show or Hide on enable and disable.
 */
using UnityEngine;

public class ShowTest : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log(this.name + "Show");
    }

    private void OnDisable()
    {
        Debug.Log(this.name + "Hide");
    }
}
