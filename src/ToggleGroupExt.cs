/*
 * Wraps a ToggleGroup and turns each child toggle's value change into a callback carrying the
 * toggle and its index. The toggles are collected once and listened to while enabled. checkedIdx
 * holds the index of the first toggle found on, and an off event reports the toggle stored there.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class ToggleGroupExt : MonoBehaviour
{
    public delegate void ToggleCheckChanged(Toggle toggle, int toggleIdx);
    /// <summary>
    /// Public delegate fields rather than events, so any holder can add, remove or replace
    /// handlers.
    /// </summary>
    public ToggleCheckChanged onToggleChecked;
    public ToggleCheckChanged onToggleUnchecked;

    private Toggle[] toggles;
    private int checkedIdx = -1;
    
    void OnEnable()
    {
        if (toggles == null)
        {
            // Gathered once in hierarchy order; toggles added later are not tracked.
            toggles = GetComponentsInChildren<Toggle>();
        }

        Array.ForEach(toggles, delegate(Toggle toggle) {
            toggle.onValueChanged.AddListener(ToggleCheckedListener);
        });
        // -1 when none is on, in which case listener events send no callback until a toggle turns
        // on.
        checkedIdx = Array.FindIndex(toggles, delegate (Toggle match) { return match.isOn; });
    }

    void ToggleCheckedListener(bool isOn)
    {
        // a toggle turned off is the one last turned on, as the group turns the new one on first
        if (isOn) checkedIdx = Array.FindIndex(toggles, delegate (Toggle match)
            { 
                return match.isOn;
            }
        );
        // On an off event checkedIdx is not rescanned, so the unchecked callback receives the
        // toggle that was last found on.
        int changedIdx = checkedIdx;
        
        if (changedIdx > -1)
        {
            if (isOn && onToggleChecked != null)
            {
                onToggleChecked(toggles[changedIdx], changedIdx);
            }
            else if (!isOn && onToggleUnchecked != null)
            {
                onToggleUnchecked(toggles[changedIdx], changedIdx);
            }
        }
    }

    void OnDisable()
    {
        Array.ForEach(toggles, delegate (Toggle toggle) {
            toggle.onValueChanged.RemoveListener(ToggleCheckedListener);
        });
    }

    /// <summary>
    /// Checks the toggle at the specified index.
    /// </summary>
    /// <param name="toggleIdx">Toggle index.</param>
    public void CheckToggle(int toggleIdx)
    {
        // Setting isOn fires the toggle's listeners, so the onToggleChecked handlers run if the
        // toggle was off.
        toggles[toggleIdx].isOn = true;
    }
}
