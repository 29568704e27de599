/*
 * Base for key-triggered cheat components: each frame, Update checks the assigned key and calls
 * the subclass's Activate, ignoring its result.
 */
using UnityEngine;

public abstract class GameGenieExtenstionBase : MonoBehaviour
{
    public KeyCode key;
    public string helpLine
    {
        // Help text shown as the key name, a dash, then helpText.
        get { return key + " - " + helpText; }
    }
    public string helpText = "what it does";

    abstract public bool Activate();
    private float lastActivateTime;
    void Update() { if (Input.GetKeyDown(key)) Activate(); }
}
