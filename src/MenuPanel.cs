/*
 * Shows and hides a panel GameObject, using Animator states on layer 0 when they exist and
 * activating or deactivating at once when they don't. Completion is reported through the
 * onShowComplete and onHideComplete events and a one-shot hide callback. The return button and the
 * Escape key run the returnAction passed to Show(Action), or Hide when none was given. Hide clears
 * that action, so it lasts only for one showing. When a hide state plays, Hide leaves the object
 * active and fires no completion itself; OnHideComplete must be called afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;

public class MenuPanel : MonoBehaviour
{
    public delegate void MenuPanelDelegate(MenuPanel panel);
    public event MenuPanelDelegate onShowComplete;
    public event MenuPanelDelegate onHideComplete;

    public string showStateName = "show";
    public string hideStateName = "hide";

    public MenuPanel prevScreen;
    public Button returnButton;

    private Animator animatorRef;
    private int showAnimationHash;
    private int hideAnimationHash;
    private Action hideCallback, returnAction;
    private UnityAction returnListener;

    private void OnEnable()
    {
        animatorRef = GetComponent<Animator>();

        // -1 means "no such state", and it is reset on every enable so a controller swapped while
        // inactive is re-read.
        showAnimationHash = -1;
        hideAnimationHash = -1;

        if (animatorRef != null && animatorRef.runtimeAnimatorController != null)
        {
            // grab state animation hashes
            int stateHash = -1;
            
            // The hash is built from the full path, e.g. "Base Layer.show", and kept only if layer
            // 0 really has that state.
            stateHash = Animator.StringToHash("Base Layer." + showStateName);
            if (animatorRef.HasState(0, stateHash))
            {
                showAnimationHash = stateHash;
            }

            stateHash = Animator.StringToHash("Base Layer." + hideStateName);
            if (animatorRef.HasState(0, stateHash))
            {
                hideAnimationHash = stateHash;
            }
        }
        
        if (returnButton != null)
        {
            // The lambda is stored so that OnDisable can remove this exact delegate; without that,
            // each enable would stack another listener.
            returnButton.onClick.AddListener(returnListener = () => {
                if (returnAction == null)
                {
                    Hide();
                }
                else
                {
                    returnAction();
                }
            });
        }
    }

    private void OnDisable()
    {
        if (returnButton != null)
        {
            returnButton.onClick.RemoveListener(returnListener);
        }
    }

    public virtual void Show(Action returnAction)
    {
        this.returnAction = returnAction;
        Show();
    }

    public virtual void Show()
    {
        if (!gameObject.activeSelf)
        {
            // SetActive(true) runs OnEnable first, so the state hashes are fresh before the Play
            // check below.
            gameObject.SetActive(true);

            if (animatorRef != null && showAnimationHash != -1)
            {
                animatorRef.Play(showAnimationHash);
            }
            else
            {
                OnShowComplete();
            }
        }
        else
        {
            // An already active panel plays no animation and reports completion immediately.
            OnShowComplete();
        }
    }

    public void ShowImmediate()
    {
        gameObject.SetActive(true);
        OnShowComplete();
    }

    public virtual void Hide()
    {
        // Clearing returnAction means the next Show without an action falls back to plain Hide on
        // return.
        returnAction = null;

        if (gameObject.activeSelf)
        {
            if (animatorRef != null && hideAnimationHash != -1)
            {
                animatorRef.Play(hideAnimationHash);
            }
            else
            {
                gameObject.SetActive(false);
                OnHideComplete();
            }
        }
        else
        {
            // Hiding an inactive panel still completes, so the callback and event fire even when
            // nothing was visible.
            OnHideComplete();
        }

    }

    public void Hide(Action callback)
    {
        hideCallback = callback;
        Hide();
    }

    public void Hide(float timeout)
    {
        // Cancels any earlier pending timeout so only the latest applies; note it stops every
        // coroutine on this component, including a subclass's. The wait uses scaled time.
        StopAllCoroutines();
        StartCoroutine(HideAfterTimeout(timeout));
    }

    private IEnumerator HideAfterTimeout(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        Hide();
    }

    public void HideImmediate()
    {
        gameObject.SetActive(false);

        OnHideComplete();
    }

    protected virtual void OnShowComplete()
    {
        if (onShowComplete != null)
        {
            onShowComplete(this);
        }
    }

    protected virtual void OnHideComplete()
    {
        gameObject.SetActive(false);

        if (hideCallback != null)
        {
            // Invoked once and then cleared, so a later Hide without a callback does not repeat
            // it.
            hideCallback();
            hideCallback = null;
        }

        if (onHideComplete != null)
        {
            onHideComplete(this);
        }
    }

    public bool transitionComplete
    {
        get
        {
            if (animatorRef == null)
            {
                return true;
            }

            // Reports only whether layer 0 is mid-transition, not whether the current state's clip
            // has finished.
            return !animatorRef.IsInTransition(0);
        }
    }

    void Update()
    {
        // Every active panel polls this key, so each open panel responds to one press; the button
        // path goes through the listener above.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (returnAction != null)
            {
                returnAction();
            }
            else if (returnButton != null)
            {
                returnButton.onClick.Invoke();
            }
        }
    }
}
