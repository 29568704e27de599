/*
 * Turns touches on an invisible panel graphic into steering and throttle on two VirtualInput axes,
 * on mobile devices only. Pointer events start and end a touch. On each physics step, a single
 * touch steers toward the screen half it is on. Touches on both halves, or a right mouse click,
 * give full throttle while steering eases back to centre.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[RequireComponent(typeof(CanvasRenderer))]
public class TouchPanelBinary : Graphic, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler
{
    protected override void Awake()
    {
        base.Awake();
        this.touchPoint = Vector2.zero;
        // Outside play mode the object is kept; in play on a non-mobile platform it is removed.
        if (!Application.isMobilePlatform && Application.isPlaying)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Accepting every tested point lets the panel receive pointer events across its rectangle even
    /// though it draws nothing.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        return true;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    private void FixedUpdate()
    {
        bool accelerate = false;
        if (this.isTouching)
        {
            Vector2 point = this.touchPoint;
            if (Input.touchCount == 1)
            {
                point = Input.touches[0].position;
                accelerate = false;
            }
            else if (Input.touchCount > 1)
            {
                point = Input.touches[0].position;
                for (int i = 1; i < Input.touchCount; i++)
                {
                    Vector2 position = Input.touches[i].position;
                    // Accelerates when some later touch lies on the other half of the screen from
                    // the first touch.
                    if ((point.x > Screen.width / 2 && position.x < Screen.width / 2) || (point.x < Screen.width / 2 && position.x > Screen.width / 2))
                    {
                        accelerate = true;
                        break;
                    }
                }
            }
            else
            {
                point = Input.mousePosition;
                if (Input.GetMouseButtonDown(1))
                {
                    accelerate = true;
                }
            }
            this.touchPoint = point;
        }
        float throttle = 0f;
        float steer = VirtualInput.GetAxis(this.horizontalAxis);
        if (!accelerate)
        {
            throttle = 0f;
            // The target is -1 on the left half, 1 on the right half, and 0 when touchPoint.x is
            // 0, as after a release. With steerDamp 100 and a 0.02 step, the factor is 2, which
            // Lerp clamps to 1, so steering jumps straight to the target.
            steer = Mathf.Lerp(steer, (this.touchPoint.x == 0f) ? 0 : ((!(this.touchPoint.x / Screen.width > 0.5f)) ? -1 : 1), Time.deltaTime * this.steerDamp);
        }
        else
        {
            steer = Mathf.Lerp(steer, 0f, Time.deltaTime * this.steerDamp);
            throttle = 1f;
        }
        VirtualInput.SetAxis(this.horizontalAxis, steer);
        VirtualInput.SetAxis(this.verticalAxis, throttle);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A lifted pointer ends the touch only if at most one touch remains and the left mouse
        // button is up.
        if (Input.touchCount <= 1 && !Input.GetMouseButton(0))
        {
            this.isTouching = false;
            this.touchPoint = Vector2.zero;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.isTouching = true;
        this.touchPoint = eventData.position;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.isTouching = false;
        VirtualInput.SetAxis(this.horizontalAxis, 0f);
        VirtualInput.SetAxis(this.verticalAxis, 0f);
        this.touchPoint = Vector2.zero;
    }

    private Vector2 touchPoint;

    private bool isTouching;

    public float steerDamp = 100f;

    public VirtualInput.Axis horizontalAxis = VirtualInput.Axis.LookHorizontal;

    public VirtualInput.Axis verticalAxis = VirtualInput.Axis.LookVertical;
}
