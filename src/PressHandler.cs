/*
 * Raises OnPress the moment a pointer goes down on this object, instead of waiting for release as
 * a click does.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class PressHandler : MonoBehaviour, IPointerDownHandler
{
    [System.Serializable]
    public class ButtonPressEvent : UnityEvent { }

    public ButtonPressEvent OnPress = new ButtonPressEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPress.Invoke();
    }
}
