/*
 * A Text that counts its displayed integer toward a target instead of jumping to it. Setting value
 * only stores the target. A coroutine started on enable and stopped on disable moves currentValue
 * a tenth of the gap times speed every 0.05 s of scaled time, with a step of at least one, and
 * reformats the text after each step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NumericTextAnimated : Text
{
    public int currentValue;
    public float speed = 1f;
    public string format = "N0";
    
    private int targetValue;
    private float updateFreq = 0.05f;
    
    protected override void OnEnable()
    {
        // set up immediately
        base.OnEnable();

        StartCoroutine(UpdateValueEnumerator());
        
        // Shows the current number at once, so the text is right before the first 0.05 s tick.
        text = currentValue.ToString(format);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable ();

        StopAllCoroutines();
    }
    
    IEnumerator UpdateValueEnumerator()
    {
        while (true)
        {
            yield return new WaitForSeconds(updateFreq);
            
            if (currentValue != targetValue)
            {
                // With speed 1 and a gap of 0 to 100, the steps are 10, then 9 (19), and so on.
                // Near the end, e.g. 95 to 100, 0.5 is raised to a minimum of 1 so the count
                // always arrives.
                float delta = (targetValue - currentValue) * 0.1f * speed;
                
                if (targetValue > currentValue && delta < 1f)
                {
                    delta = 1f;
                }
                
                if (targetValue < currentValue && delta > -1f)
                {
                    delta = -1f;
                }
                
                // The cast truncates toward zero, so -9.5 becomes -9; the ±1 floor above keeps
                // small steps from truncating to zero.
                currentValue += (int)delta;
                text = currentValue.ToString(format);
            }
        }
    }
    
    public int value
    {
        get
        {
            return targetValue;
        }
        set
        {
            targetValue = value;
        }
    }
}
