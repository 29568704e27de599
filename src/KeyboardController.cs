/*
 * Turns keyboard and mouse input into VirtualInput axis values on each physics step, for the
 * movement and look axes that other code reads from VirtualInput. While the game's controls are
 * locked, it writes zero movement instead. Otherwise, movement is the named input axes scaled by
 * walk or run speed, and look is either the raw mouse axes or the cursor's position relative to
 * the screen centre.
 */
using UnityEngine;
public class KeyboardController : MonoBehaviour
{
    public bool absoluteMouseLook;

    private void OnEnable()
    {
    }

    private void FixedUpdate()
    {
        // Only the movement axes are zeroed; the look axes keep whatever value was last written.
        if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
        {
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, 0f);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0f);
        }
        else
        {
            bool running = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            float horizontal = Input.GetAxis(this.horizontalAxis);
            float vertical = Input.GetAxis(this.verticalAxis);
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, ((!running) ? this.walkSpeed : this.runSpeed) * horizontal);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, ((!running) ? this.walkSpeed : this.runSpeed) * vertical);
            if (this.mouseLook)
            {
                if (this.absoluteMouseLook)
                {
                    // Maps the cursor to the range -1 to 1 from the centre: on an 800-pixel-wide
                    // screen, x 600 gives (600 - 400) / 800 * 2 = 0.5.
                    float lookX = (Input.mousePosition.x - Screen.width / 2) / Screen.width * 2f;
                    float lookY = (Input.mousePosition.y - Screen.height / 2) / Screen.height * 2f;
                    VirtualInput.SetAxis(VirtualInput.Axis.LookHorizontal, lookX);
                    VirtualInput.SetAxis(VirtualInput.Axis.LookVertical, lookY);
                }
                else
                {
                    VirtualInput.SetAxis(VirtualInput.Axis.LookHorizontal, Input.GetAxis(this.horizontalLookAxis));
                    VirtualInput.SetAxis(VirtualInput.Axis.LookVertical, Input.GetAxis(this.verticalLookAxis));
                }
            }
        }
    }

    public float walkSpeed = 1f;

    public float runSpeed = 1.5f;

    public bool mouseLook = true;

    public string horizontalAxis = "Horizontal";

    public string verticalAxis = "Vertical";

    public string horizontalLookAxis = "Mouse X";

    public string verticalLookAxis = "Mouse Y";

    public string fire1Button = "Fire1";

    public string fire2Button = "Fire2";

    public string jumpButton = "Jump";
}
