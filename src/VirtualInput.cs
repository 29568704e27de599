/*
 * Holds the shared values of virtual axes and buttons in one lazily created instance; input
 * components write them and gameplay reads them. Values persist until overwritten, so the last
 * writer in a step wins.
 */
using System;
public class VirtualInput
{
    private VirtualInput()
    {
        // One slot per enum member, indexed by the member cast to int. This works because both
        // enums use the default values 0, 1, 2 and so on: four axes and eleven buttons.
        this.axisCount = Enum.GetValues(typeof(VirtualInput.Axis)).Length;
        this.axisData = new float[this.axisCount];
        for (int i = 0; i < this.axisCount; i++)
        {
            this.axisData[i] = 0f;
        }
        this.buttonCount = Enum.GetValues(typeof(VirtualInput.Button)).Length;
        this.buttonData = new bool[this.buttonCount];
        for (int j = 0; j < this.buttonCount; j++)
        {
            this.buttonData[j] = false;
        }
    }

    private static VirtualInput instance
    {
        get
        {
            // Created on first use of any accessor.
            if (VirtualInput._instance == null)
            {
                VirtualInput._instance = new VirtualInput();
            }
            return VirtualInput._instance;
        }
    }

    public static float GetAxis(VirtualInput.Axis axis)
    {
        // An axis that was never written reads 0.
        return VirtualInput.instance.axisData[(int)axis];
    }

    public static void SetAxis(VirtualInput.Axis axis, float value)
    {
        VirtualInput.instance.axisData[(int)axis] = value;
    }

    public static bool GetButton(VirtualInput.Button button)
    {
        return VirtualInput.instance.buttonData[(int)button];
    }

    public static void SetButton(VirtualInput.Button button, bool value)
    {
        VirtualInput.instance.buttonData[(int)button] = value;
    }

    private static VirtualInput _instance;

    private float[] axisData;

    private bool[] buttonData;

    private int axisCount;

    private int buttonCount;

    public enum Axis
    {
        Vertical,
        Horizontal,
        LookVertical,
        LookHorizontal
    }

    public enum Button
    {
        SteerLeft,
        SteerRight,
        Accel,
        Brake,
        Ebrake,
        Boost,
        Reset,
        Jump,
        Run,
        Fire,
        FireAlt
    }
}
