/*
 * Writes a sample string, int, float and Vector3 to ZDatabase once in Awake, and writes each
 * twice: once plainly and once through the encrypting writer under a key ending in Enc. OnGUI then
 * draws four buttons. Each button reads one plain and encrypted pair back with the matching Read
 * and ReadEnc calls and shows both values in a label.
 */
using System;

using UnityEngine;

public class ZDBExample : MonoBehaviour
{
    /// <summary>
    /// The buttons form a column of 200 by 40 rectangles spaced 60 pixels apart, and the 350 by 120
    /// label area starts below them at y 250.
    /// </summary>
    private Rect Button1Rect = new Rect(10, 10, 200, 40);
    private Rect Button2Rect = new Rect(10, 70, 200, 40);
    private Rect Button3Rect = new Rect(10, 130, 200, 40);
    private Rect Button4Rect = new Rect(10, 190, 200, 40);
    private Rect DisplayRect = new Rect(10, 250, 350, 120);
    /// <summary>
    /// Keeps the last result between OnGUI calls, because GUI.Button returns true only on the call
    /// that handles the click.
    /// </summary>
    private string DisplayMsg = string.Empty;
    
    // Use this for initialization
    void Awake () {
        ZDatabase.Write("String1", "This is string 1");                    //Write String to String1
        ZDatabase.WriteEnc("String1Enc", "This is string 1, encrypted");  //Write String to String1Enc, encrypt the value
        ZDatabase.Write("Int1", 12345);                                   //Write Int to Int1
        ZDatabase.WriteEnc("Int1Enc", 54321);                             //Write Int to Int1Enc, encrypt the value
        ZDatabase.Write("Float1", 12345.67f);                             //Write Float to Float1
        ZDatabase.WriteEnc("Float1Enc", 76543.21f);                       //Write Float to Float1Enc, encrypt the value
        Vector3 v3 = new Vector3(10, 20, 30);
        ZDatabase.Write("Vector3", v3);                                   //Write Vector3
        ZDatabase.WriteEnc("Vector3Enc", v3);                             //Write encrypt Vector3
    }
    
    void OnGUI()
    {
        if (GUI.Button(Button1Rect, "Read String"))
        {
            DisplayMsg = string.Format("String1: '{0}'\r\nString1Enc: '{1}'", ZDatabase.ReadString("String1"), ZDatabase.ReadEncString("String1Enc"));
        }
        if (GUI.Button(Button2Rect, "Read Int"))
        {
            DisplayMsg = string.Format("Int1: '{0}'\r\nInt1Enc: '{1}'", ZDatabase.ReadInt("Int1",0), ZDatabase.ReadEncInt("Int1Enc",0));
        }
        if (GUI.Button(Button3Rect, "Read Float"))
        {
            DisplayMsg = string.Format("Float1: '{0}'\r\nFloat1Enc: '{1}'", ZDatabase.ReadFloat("Float1", 0.0f), ZDatabase.ReadEncFloat("Float1Enc", 0.0f));
        }
        if (GUI.Button(Button4Rect, "Read Vector3"))
        {
            DisplayMsg = string.Format("Vector3: '{0}'\r\nVector3Enc: '{1}'", ZDatabase.ReadVector3("Vector3"), ZDatabase.ReadEncVector3("Vector3Enc"));
        }
        // Stays empty until the first click, so no label is drawn before any read.
        if (!string.IsNullOrEmpty(DisplayMsg))
        {
            GUI.Label(DisplayRect, DisplayMsg);
        }
    }
}
