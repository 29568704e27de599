/*
 * An invisible full-rect touch surface that turns a drag into two virtual input axes. Pointer down
 * records the start point, and each frame while pressed the offset of the first touch (or the
 * mouse) from that point is scaled by half the screen size. Both axes are written every frame, and
 * they are zero when not pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasRenderer))]
public class TouchPanel : Graphic, IPointerUpHandler, IPointerDownHandler
{
	public VirtualInput.Axis horizontalAxis = VirtualInput.Axis.LookHorizontal;
	public VirtualInput.Axis verticalAxis = VirtualInput.Axis.LookVertical;
	
	private Vector2 touchPoint, touchDelta;
	private bool isTouching;
	
	protected override void Awake()
	{
		base.Awake();

		touchDelta = default(Vector2);
	}
	
	public override bool Raycast (Vector2 sp, Camera eventCamera)
	{
		// Any point that passes the rect test hits, so the panel receives pointer events without
		// drawing anything.
		return true;
	}
	
	protected override void OnPopulateMesh (VertexHelper vh)
	{
		// An empty mesh keeps the Graphic invisible while still letting it take raycasts.
		vh.Clear();
	}
	
	void Update ()
	{
		// calculate the delta of the touch while touching
		if (isTouching)
		{
			Vector2 touchPos = touchPoint;
			
			if (Input.touchCount > 0)
			{
				touchPos = Input.touches[0].position;
			}
			else
			{
				touchPos = Input.mousePosition;
			}
			
			touchDelta = touchPos - touchPoint;
			// Dragging half the screen width gives 1: on a 1920-wide screen, 480 px to the right
			// gives 480 / 960 = 0.5. Values are not clamped, so a longer drag exceeds 1.
			touchDelta.x = touchDelta.x / (Screen.width / 2);
			touchDelta.y = touchDelta.y / (Screen.height / 2);
		}
		else
		{
			touchDelta = Vector3.zero;
		}
		
		VirtualInput.SetAxis(horizontalAxis, touchDelta.x);
		VirtualInput.SetAxis(verticalAxis, touchDelta.y);
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		isTouching = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isTouching = true;
		touchPoint = eventData.position;
	}
}
