/*
 * Active only on mobile platforms: elsewhere it deactivates its own GameObject on enable. On
 * mobile it hides its CanvasGroup while controls are locked and shows it at half opacity
 * otherwise.
 */
using UnityEngine;

public class ShowOnMobile : MonoBehaviour
{
    void OnEnable()
    {
        if (!Application.isMobilePlatform)
        {
            gameObject.SetActive(false);
        }
        else if (GameRoot.instance != null) // only for mobile platforms
        {
            GameRoot.Game.onControlsLocked += HandleonControlsLocked;
        }
    }

    private void HandleonControlsLocked(bool locked)
    {
        // A CanvasGroup must be on this object; it is looked up on every change.
        GetComponent<CanvasGroup>().alpha = (locked) ? 0f : 0.5f;
    }

    void OnDisable()
    {
        // Unsubscribes under the same conditions it subscribed under; on other platforms nothing
        // was added.
        if (Application.isMobilePlatform && GameRoot.instance != null) // only for mobile platforms
        {
            GameRoot.Game.onControlsLocked -= HandleonControlsLocked;
        }
    }
}
