using UnityEngine;
public class KeyboardController : MonoBehaviour
{
    public bool absoluteMouseLook;

    private void OnEnable()
    {
    }

    private void FixedUpdate()
    {
        // Only movement is zeroed while locked. The look axes keep whatever value they last had.
        if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
        {
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, 0f);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0f);
        }
        else
        {
            bool flag = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            float axis = Input.GetAxis(this.horizontalAxis);
            float axis2 = Input.GetAxis(this.verticalAxis);
            // Shift scales the raw axis, so with runSpeed 1.5 an input of 0.8 becomes 1.2. Values
            // above 1 are possible.
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, ((!flag) ? this.walkSpeed : this.runSpeed) * axis);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, ((!flag) ? this.walkSpeed : this.runSpeed) * axis2);
            if (this.mouseLook)
            {
                if (this.absoluteMouseLook)
                {
                    // The mouse position maps to -1..1 from the screen centre. For example, width
                    // 1920 and x 1440 give (1440 - 960) / 1920 * 2 = 0.5.
                    float num = (Input.mousePosition.x - (float)(Screen.width / 2)) / (float)Screen.width * 2f;
                    float num2 = (Input.mousePosition.y - (float)(Screen.height / 2)) / (float)Screen.height * 2f;
                    VirtualInput.SetAxis(VirtualInput.Axis.LookHorizontal, num);
                    VirtualInput.SetAxis(VirtualInput.Axis.LookVertical, num2);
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
