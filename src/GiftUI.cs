/*
 * Shows a gift overlay with an optional message and the amount formatted with group separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftUI: MenuPanel {
    public Text messageText;
    public Text prizeText;

    public void Show(int amount, string message="") {
        base.Show();
        messageText.text = message;
        prizeText.text = amount.ToString("N0");
    }
}
