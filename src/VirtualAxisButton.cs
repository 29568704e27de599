/*
 * Holds a VirtualInput axis at value while the button is pressed, and sets it back to 0 on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class VirtualAxisButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        VirtualInput.SetAxis(this.axis, this.value);
    }

    public void OnPointerUp(PointerEventData data)
    {
        VirtualInput.SetAxis(this.axis, 0f);
    }

    public VirtualInput.Axis axis;

    public float value = 1f;
}
