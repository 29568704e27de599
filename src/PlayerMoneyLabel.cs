/*
 * Feeds the player's money into a sibling NumericTextAnimated, so money changes count up or down
 * instead of jumping. It subscribes only when the game root is initialised.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NumericTextAnimated))]
public class PlayerMoneyLabel : MonoBehaviour
{
    
    private NumericTextAnimated textRef;
    
    void OnEnable()
    {
        if (GameRoot.isInitalized)
        {
            GameRoot.Game.Gameplay.onMoneyChanged += HandleonMoneyChanged;
            
            if (textRef == null)
            {
                textRef = GetComponent<NumericTextAnimated>();
            }
            
            // Sets the target rather than the text, so on enable the label animates from its
            // stored currentValue to the current money.
            textRef.value = GameRoot.Game.Gameplay.money;
        }
    }
    
    void OnDisable()
    {
        if (GameRoot.isInitalized)
        {
            GameRoot.Game.Gameplay.onMoneyChanged -= HandleonMoneyChanged;
        }
    }
    
    private void HandleonMoneyChanged(int change, int total)
    {
        if (textRef != null)
        {
            textRef.value = total;
        }
    }
}
