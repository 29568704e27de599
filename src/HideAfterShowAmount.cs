/*
 * Counts each enable under uniqueCounterKey and deactivates the object once the count exceeds
 * showAmount; with 5, enables one to five stay visible and the sixth hides it.
 */
using UnityEngine;

public class HideAfterShowAmount: MonoBehaviour {
    public int showAmount = 5;
    public string uniqueCounterKey = string.Empty;

    void OnEnable() {
        var amount = PlayerPrefsExt.Get<int>(uniqueCounterKey, 0);
        amount++;
        PlayerPrefsExt.Set<int>(uniqueCounterKey, amount);
        if(amount > showAmount) {
            gameObject.SetActive(false);
        }
    }
}
