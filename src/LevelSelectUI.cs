/*
 * A level-select menu panel; showing, hiding and back navigation all come from MenuPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUI : MenuPanel
{
    public void OnSelectLevel()
    {
        
    }
}
