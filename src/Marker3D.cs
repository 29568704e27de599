using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This behaviour will manage the fading and sizing representation of a 3D element in a 2D HUD.
/// </summary>
[RequireComponent (typeof (Graphic))]
public class Marker3D : MonoBehaviour
{
    public Transform targetTransform;
    public float startDistance = 100f;
    public float endDistance = 200f;
    public float minSize = 0.3f;
    public Vector2 size = Vector2.zero;
    public Color startColor = Color.white;
    public Color endColor = Color.white;
    public bool inverseSize;
    
    private Graphic widget;
    private RectTransform rectTransform;
    private RectTransform canvasRect;
    private float targetDistance;
    
    /// <summary>
    /// OnEnable is called after Awake() and when the object is active.
    /// </summary>
    private void OnEnable ()
    {
        widget = GetComponent<Graphic>();
        rectTransform = widget.GetComponent<RectTransform>();
        canvasRect = widget.canvas.GetComponent<RectTransform>();
        
        // if size isn't set in the inspector, default the size to the size of this element's rect
        if(size.x == 0 && size.y == 0)
        {
            size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        }
        
        targetDistance = 0f;
    }
    
    /// <summary>
    /// Update is called every frame.
    /// </summary>
    private void Update ()
    {
        targetDistance = 0f;
        
        if (targetTransform == null)
        {
            return;
        }
        
        Camera mainCam = Camera.main;
        
        if (mainCam == null)
        {
            Debug.LogWarning("Marker3D > can't find a reference to the main camera");
            return;
        }

        Vector3 screenPos = mainCam.WorldToScreenPoint(targetTransform.position);
        Vector3 viewportPos = mainCam.WorldToViewportPoint(targetTransform.position);
        float depth = screenPos.z;
        
        if (screenPos.z < 0 || depth > endDistance || depth <= startDistance)
        {
            if (widget.enabled)
            {
                Hide();
            }
        }
        else if (!widget.enabled)
        {
            Show();
        }
        
        screenPos.z = 0f;
        rectTransform.anchoredPosition = new Vector2(viewportPos.x * canvasRect.sizeDelta.x, viewportPos.y * canvasRect.sizeDelta.y);
        
        // based on how far away this marker is from the target, lerp the size and color
        float lerpAmt = Mathf.Clamp01(depth <= startDistance ? 1f : depth >= endDistance ? 0f : (endDistance - depth) / (endDistance - startDistance));
        float sizeAmt = minSize + (inverseSize ? (1f - lerpAmt) : lerpAmt) * (1f - minSize); // range of min size to max size [0, 1]
        rectTransform.sizeDelta = new Vector2(sizeAmt * size.x, sizeAmt * size.y);
        widget.color = Color.Lerp(endColor, startColor, lerpAmt);
        targetDistance = depth;
    }
    
    /// <summary>
    /// Distance from the target transform is set on Update.
    /// </summary>
    public float distanceToTarget
    {
        get
        {
            return targetDistance;
        }
        set
        {
            // defined so this isn't read only
        }
    }
    
    /// <summary>
    /// Hide self widget and all child widgets
    /// </summary>
    public void Hide ()
    {
        widget.enabled = false;
        System.Array.ForEach(gameObject.GetComponentsInChildren<Graphic>(), delegate(Graphic childWidget) { childWidget.enabled = false; });
    }
    
    /// <summary>
    /// Show self widget and all child widgets
    /// </summary>
    public void Show ()
    {
        widget.enabled = true;
        System.Array.ForEach(gameObject.GetComponentsInChildren<Graphic>(), delegate(Graphic childWidget) { childWidget.enabled = true; });
    }
}
