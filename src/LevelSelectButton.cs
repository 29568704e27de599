/*
 * Drives one level-select button from the level record it looks up by levelId. Awake finds the
 * Button and the record once, and every OnEnable repaints the name label, the best-time label,
 * whether the button can be clicked, and its sprite set. A missing or locked level is shown
 * locked. A positive best time marks the level complete and shows that time. Anything else gets
 * the normal look. Clicking selects the level and then calls Play.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    public string levelId;
    public Text levelNameLabel;
    public Text bestTimeLabel;
    public SpriteStateEx normalState;
    public SpriteStateEx completeState;

    private Button buttonRef;
    /// <summary>
    /// Fetched once in Awake, so changing levelId later has no effect; UpdateState treats a null
    /// record the same as a locked level.
    /// </summary>
    RaceyTrackExtension.LevelData levelData;
    
    [System.Serializable]
    public class SpriteStateEx
    {
        public Sprite normalSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    void Awake()
    {
        buttonRef = GetComponent<Button>();

        levelData = GameRoot.Game.Gameplay.GetLevelById(levelId);
    }

    void OnEnable()
    {
        UpdateState();
    }

    void UpdateState()
    {
        levelNameLabel.text = levelId;

        // set labels and state
        if (levelData != null)
        {
            // check if this level is unlocked
            float bestTime = levelData.bestTime;

            if (levelData.isLocked)
            {
                LockedState();
            }
            else if (bestTime > 0)
            {
                // Only a best time above zero counts as completed; the time is formatted as
                // seconds with a trailing mark appended.
                CompleteState(UIManager.FormatTime(bestTime, UIManager.TimeFormat.Sec) + "′");
            }
            else
            {
                NormalState();
            }
        }
        else
        {
            LockedState();
        }
    }

    void NormalState()
    {
        // The best-time text is cleared here and in LockedState, so a button whose level lost its
        // completion shows no stale time.
        bestTimeLabel.text = string.Empty;

        buttonRef.interactable = true;
        buttonRef.image.sprite = normalState.normalSprite;
        buttonRef.spriteState = new SpriteState
        {
            pressedSprite = normalState.pressedSprite,
            disabledSprite = normalState.disabledSprite
        };
    }

    void CompleteState(string bestTime)
    {
        bestTimeLabel.text = bestTime;

        buttonRef.interactable = true;
        buttonRef.image.sprite = completeState.normalSprite;
        buttonRef.spriteState = new SpriteState
        {
            pressedSprite = completeState.pressedSprite,
            disabledSprite = completeState.disabledSprite
        };
    }

    void LockedState()
    {
        bestTimeLabel.text = string.Empty;
        
        buttonRef.interactable = false;
        // The base image is set to the disabled sprite as well, so the locked look does not depend
        // on the Button's transition mode.
        buttonRef.image.sprite = normalState.disabledSprite;
        buttonRef.spriteState = new SpriteState
        {
            pressedSprite = normalState.pressedSprite,
            disabledSprite = normalState.disabledSprite
        };
    }

    public void OnClick()
    {
        // select this level and go there
        GameRoot.Game.Gameplay.SelectLevel(levelId);
        GameRoot.Game.Gameplay.Play();
    }
}
