/*
 * Turns pointer presses on a UI object into optional down and up callbacks and records the drag
 * vector between press and release. DistanceDrag is set before ActBtnUp runs, so that callback
 * reads the current release's value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonUD : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public System.Action ActBtnDown;
    public System.Action ActBtnUp;

    public Vector2 DistanceDrag;

    Vector2 posDown;

    private void Awake()
    {
    
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        posDown = eventData.position;

        if(ActBtnDown != null)
        {
            ActBtnDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        DistanceDrag = eventData.position - posDown;

        if(ActBtnUp != null)
        {
            ActBtnUp();
        }
    }
}
