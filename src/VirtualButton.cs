/*
 * Holds a VirtualInput button true from pointer down on this object until pointer up, which writes
 * false even if another control still holds it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class VirtualButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        VirtualInput.SetButton(this.button, true);
    }

    public void OnPointerUp(PointerEventData data)
    {
        VirtualInput.SetButton(this.button, false);
    }

    public VirtualInput.Button button;
}
