/*
 * On pointer down, makes myPlayer climb, then raises PointDownEvent for listeners.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInputPanel : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private ClimbOver myPlayer;

    public event Action PointDownEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        myPlayer.Climb();
        if (PointDownEvent != null)
            PointDownEvent();
    }
}
