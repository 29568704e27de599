/*
 * Keeps a Text showing the player's money with thousands separators, set on enable and refreshed
 * from the money-changed event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyLabel : MonoBehaviour
{
    public Text label;
    
    void OnEnable()
    {
        GameRoot.Game.Gameplay.onMoneyChanged += HandleonMoneyChanged;
        
        if (label == null)
        {
            // Falls back to the first Text found on this object or its children.
            label = GetComponentInChildren<Text>();
        }
        
        label.text = GameRoot.Game.Gameplay.money.ToString("N0");
    }

    private void HandleonMoneyChanged(int change, int total)
    {
        label.text = total.ToString("N0");
    }

    void OnDisable()
    {
        GameRoot.Game.Gameplay.onMoneyChanged -= HandleonMoneyChanged;
    }
}
