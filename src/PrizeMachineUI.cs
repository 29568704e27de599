/*
 * Runs a paid spin of a prize wheel. OnSpin charges the cost unless a free spin is pending, draws
 * a weighted result, maps it to a wheel slot angle plus whole extra turns, and starts SpinRoutine.
 * SpinRoutine eases the wheel there on unscaled real time. A result of -1 grants a free spin and
 * re-enables the button. Any other result plays the win sound, hides the panel after half a real
 * second and gives a prize of that car class. Show resets the wheel, the button and the free-spin
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PrizeMachineUI : MenuPanel
{
    public Button spinButton;
    public Button backButton;
    public AudioClip spinSound, winSound, loseSound;

    [SerializeField]
    private Animator cachedAnimator;
    private GiftExtension cachedGiftExtension;
    private AudioSource cachedAudioSource;
    private int generatedResult;

    public Transform wheel;
    public bool freeSpin = false;
    private float spinStartAngle = -30f;
    private float stepAngle = 30f;
    /// <summary>
    /// Slot index to result: a result's angle is its index here times stepAngle, e.g. result 2 is
    /// at index 3, giving 90 degrees.
    /// </summary>
    private int[] stepResults = new int[] { 1, 4, 0, 2, 3, -1 };
    /// <summary>
    /// Draw table of 22 entries picked uniformly: -1 has 3, 0 has 7, 1 has 5, 2 has 3, 3 has 3, and
    /// 4 has 1.
    /// </summary>
    private int[] resultOutcomes = new int[] { -1, -1, -1, 0, 0,0,0,0,0,0, 1,1,1,1,1, 2,2,2, 3,3,3, 4 };
    public AnimationCurve speedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public float totalSpinTime = 3f;
    public float extraSpins = 10;

    /// <summary>
    /// Lazily cached; the serialized field wins when set in the inspector.
    /// </summary>
    public Animator animatorRef {
        get
        {
            if (cachedAnimator == null)
            {
                cachedAnimator = GetComponent<Animator>();
            }

            return cachedAnimator;
        }
    }

    public GiftExtension giftExt
    {
        get
        {
            if (cachedGiftExtension == null)
            {
                cachedGiftExtension = GameRoot.Game.GetExtension<GiftExtension>();
            }

            return cachedGiftExtension;
        }
    }

    public AudioSource audioRef
    {
        get
        {
            if (cachedAudioSource == null)
            {
                cachedAudioSource = GetComponent<AudioSource>();
            }

            return cachedAudioSource;
        }
    }

    public override void Show()
    {
        base.Show();

        animatorRef.SetTrigger("idle");

        spinButton.interactable = true;
        backButton.gameObject.SetActive(false);

        // music / sfx volume
        audioRef.volume = GameRoot.Sound.sfxVolume;

        wheel.localRotation = Quaternion.Euler(spinStartAngle, 0f, 90f);
        freeSpin = false;
    }

    public void OnSpin()
    {
        if (!freeSpin)
        {
            // After a -1 result freeSpin is set, so the next spin costs nothing; Show clears it
            // again.
            GameRoot.Game.Gameplay.AddMoney(-Config.PrizeMachineCost, false, false);
        }

        // Determine spin information.
        generatedResult = resultOutcomes[Random.Range(0, resultOutcomes.Length)];
        

        float targetAngle = 0;
        // Each result appears once in stepResults, so this finds a single slot; an unmatched
        // result would leave the angle at 0.
        for (int i=0; i<stepResults.Length; i++)
        {
            if (stepResults[i] == generatedResult)
            {
                targetAngle = i * stepAngle;
            }
        }

        // Adds whole turns so the wheel lands on the same slot: with extraSpins 10, result 2 ends
        // at 90 + 3600 = 3690 degrees.
        targetAngle += 360 * extraSpins;

        spinButton.interactable = false;
        backButton.gameObject.SetActive(false);

        // play sound
        audioRef.clip = spinSound;
        audioRef.loop = true;
        audioRef.Play();

        StartCoroutine(SpinRoutine(targetAngle));
    }

    IEnumerator SpinRoutine(float targetAngle)
    {
        float progress = 0f;
        // Real time since startup is used, so the spin runs at normal speed even when timeScale is
        // changed.
        float lastUpdateTime = Time.realtimeSinceStartup;
        
        animatorRef.SetTrigger("rotate");

        // begin spin
        while (progress < totalSpinTime)
        {
            float delta =  Time.realtimeSinceStartup - lastUpdateTime;
            progress += delta;
            
            lastUpdateTime += delta;
            
            // Clamping makes the last pass evaluate the curve at exactly 1, so the wheel stops on
            // the target angle.
            progress = (progress < totalSpinTime) ? progress : totalSpinTime;

            // rotate the wheel accordingly
            wheel.localRotation = Quaternion.Euler(Mathf.Lerp(spinStartAngle, targetAngle, speedCurve.Evaluate(progress / totalSpinTime)), 0f, 90f);

            yield return new WaitForFixedUpdate();
        }

        if (generatedResult == -1)
        {
            freeSpin = true;
            animatorRef.SetTrigger("idle");

            spinButton.interactable = true;

            // play lose sound
            audioRef.clip = loseSound;
            audioRef.loop = false;
            audioRef.Play();
        }
        else
        {
            animatorRef.SetTrigger("win");
        
            // play win sound
            audioRef.Stop();

            GameRoot.Sound.Play2DSound(winSound, true);

            // WaitForSeconds counts scaled time, so 0.5 * timeScale gives about half a real second
            // whenever timeScale is above zero.
            yield return new WaitForSeconds(.5f * Time.timeScale);
            
            spinButton.interactable = true;
            
            Hide();

            // The result index is cast straight to the car class enum, so outcome values must
            // match its members.
            GameRoot.Game.Gameplay.GivePrize((PlayerData.CarClass)generatedResult);
        }
    }
}
