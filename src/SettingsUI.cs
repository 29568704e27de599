/*
 * Settings menu that binds the volume sliders, the quality and language toggle groups, and the
 * restore-purchase popup to the game's sound, quality, localisation and store services. Show loads
 * the current values into the controls and subscribes to them, and Hide unsubscribes. Show and
 * Hide must therefore alternate, or handlers accumulate. Restoring a purchase opens the popup with
 * a waiting message and disables Continue until the store reports back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsUI : MenuPanel
{
    public Slider musicVol, sfxVol;
    
    public ToggleGroupExt qualityToggles;
    public string[] languageCodes;
    public ToggleGroupExt languageToggles;
    public GameObject restorePurchasePopup;
    public Text restorePurchaseLabel;
    public Button restorePurchaseContinue;
    
    public override void Show()
    {
        base.Show ();

        // set up volume sliders
        musicVol.value = GameRoot.Sound.musicVolume;
        sfxVol.value = GameRoot.Sound.sfxVolume;
        
        musicVol.onValueChanged.AddListener(OnMusicVolChanged);
        sfxVol.onValueChanged.AddListener(OnSFXVolChanged);
        
        // quality options
        int currentQuality = (int)GameRoot.Quality.qualityLevel;
        
        // The toggle is checked before subscribing, so setting the initial state does not call
        // back into SetQualityLevel.
        qualityToggles.CheckToggle(currentQuality);
        qualityToggles.onToggleChecked += HandleQualityLevelChanged;
        
        // localization
        string currentLanguage = GameRoot.Local.currentLanguage;
        // The current language code must appear in languageCodes, whose order has to match the
        // language toggles.
        int currentIndex = Array.IndexOf(languageCodes, currentLanguage);
        
        languageToggles.CheckToggle(currentIndex);
        languageToggles.onToggleChecked += HandleLanguageChanged;

        // hide the restore popup
        restorePurchasePopup.SetActive(false);
    }

    void HandleLanguageChanged(Toggle toggle, int toggleIdx)
    {
        GameRoot.Local.SetLanguage(languageCodes[toggleIdx]);
    }

    void HandleQualityLevelChanged(Toggle toggle, int toggleIdx)
    {
        // The toggle index is used directly as the quality enum value, so toggle order must match
        // the enum order.
        GameRoot.Quality.SetQualityLevel((QualityManager.QualityLevel)toggleIdx, false);
    }
    
    public override void Hide ()
    {
        base.Hide ();
        
        musicVol.onValueChanged.RemoveListener(OnMusicVolChanged);
        sfxVol.onValueChanged.RemoveListener(OnSFXVolChanged);
        
        qualityToggles.onToggleChecked -= HandleQualityLevelChanged;
        
        languageToggles.onToggleChecked -= HandleLanguageChanged;
    }
    
    private void OnMusicVolChanged(float value)
    {
        GameRoot.Sound.AdjustMusicVolume(value);
    }
    
    private void OnSFXVolChanged(float value)
    {
        GameRoot.Sound.AdjustSfxVolume(value);
    }

    public void OnRestorePurchase()
    {
        restorePurchasePopup.SetActive(true);
        restorePurchaseLabel.text = GameRoot.Local.GetText("Menu.ContactingStore");
        restorePurchaseContinue.interactable = false;
        // Subscribed before the request so that a completion reported during RestorePurchase
        // itself is still caught.
        GameRoot.Store.onRestorePurchaseComplete += HandleonRestorePurchaseComplete;
        GameRoot.Store.RestorePurchase();
    }

    private void HandleonRestorePurchaseComplete(bool success)
    {
        // The handler removes itself, so each restore request updates the popup once.
        GameRoot.Store.onRestorePurchaseComplete -= HandleonRestorePurchaseComplete;
        restorePurchaseLabel.text = GameRoot.Local.GetText((success) ? "Menu.RestoreSuccess" : "Menu.RestoreFail");
        restorePurchaseContinue.interactable = true;
    }
}
