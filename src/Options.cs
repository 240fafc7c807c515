using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Options panel: shows music and sound volume, one saved toggle and the language choice; settings
/// are written to disk only when the panel is hidden.
/// </summary>
public class Options : MonoBehaviour
{
    private const string kOption1Key = "GameOption1";
    public TweenAlpha TweenVisible;

    public TweenAlpha LanguageChangeFade;

    public UIPopupList PopupLanguage;
    public UILabel LblLanguage;

    public UISlider SliderMusic;
    public UISlider SliderSFx;

    public OptionToggle ToggleOption1;

    public GameObject LanguageChangeDialogue;

    public UITable LanguageSelectLabels;
    public GameObject LanguageSelectWarning;

    private bool _isHiding;
    private bool _isInitializing;

    public void Awake()
    {
        // Removing before adding keeps a single subscription if Awake runs again on the same
        // instance.
        ToggleOption1.Clicked -= Option1Clicked;
        ToggleOption1.Clicked += Option1Clicked;
    }
	
	#region View

    public void Show()
    {
        gameObject.SetActive(true);
        _isHiding = false;
        // Stays true for one frame so that slider callbacks fired by loading the saved values play
        // no sound.
        _isInitializing = true;

        // Load preferences
        SliderMusic.value = AudioController.Instance.MusicVolume;
        SliderSFx.value = AudioController.Instance.SFxVolume;
        // PlayerPrefs.GetInt returns 0 when the key was never written, so the toggle starts
        // unchecked on a first run.
        ToggleOption1.SetChecked(PlayerPrefs.GetInt(kOption1Key) != 0, withAnimation: true);
        SetupLanguagePopup(GameSettings.LanguageSetting);

        // Tween
        TweenVisible.PlayForward();

        // Wait a frame so we don't cause unintended values to get save out
        StartCoroutine(CoroutineWaitCompleteInitialization());
    }

    public void Hide()
    {
        // Guards against a second Hide while the fade-out is still running, which would save and
        // play the close sounds twice.
        if (_isHiding) return;
        AudioController.Play(SoundHookID.UI_MenuClose);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        _isHiding = true;

        // Save currently edited options
        AudioController.Save();
        PlayerPrefs.SetInt(kOption1Key, (ToggleOption1.IsChecked) ? 1 : 0);
        PlayerPrefs.Save();

        StartCoroutine(CoroutineWaitForHideThenDisable());
    }

    private IEnumerator CoroutineHideOptions()
    {
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenVisible));
        gameObject.SetActive(false);
    }

	#endregion

	#region Slider

    public void SliderMusicDown()
    {
        // Step down a single step on the slider
        SliderMusic.value = Mathf.Max(SliderMusic.value - (1f / (SliderMusic.numberOfSteps - 1)), 0f);
    }

    public void SliderMusicUp()
    {
        // Step up a single step on the slider
        SliderMusic.value = Mathf.Min(SliderMusic.value + (1f / (SliderMusic.numberOfSteps - 1)), 1f);
    }

    public void SliderMusicChanged()
    {
        // Skips the write when the value is unchanged, such as when Show sets the slider from the
        // stored volume.
        if (Mathf.Approximately(AudioController.Instance.MusicVolume, SliderMusic.value) == false)
        {
            AudioController.Instance.MusicVolume = SliderMusic.value;
        }
    }

    public void SliderSoundDown()
    {
        // Step down a single step on the slider
        SliderSFx.value = Mathf.Max(SliderSFx.value - (1f / (SliderSFx.numberOfSteps - 1)), 0f);
    }

    public void SliderSoundUp()
    {
        // Step up a single step on the slider
        SliderSFx.value = Mathf.Min(SliderSFx.value + (1f / (SliderSFx.numberOfSteps - 1)), 1f);
    }

    public void SliderSoundChanged()
    {
        if (Mathf.Approximately(AudioController.Instance.SFxVolume, SliderSFx.value) == false)
        {
            AudioController.Instance.SFxVolume = SliderSFx.value;

            // Play sound only when the player is actively changing the volume (and not initializing the controls)
            if (_isInitializing == false)
            {
                AudioController.Play(SoundHookID.UI_ButtonDone);
            }
        }
    }

	#endregion

	#region PopupLanguage

    public void LanguageSelected()
    {
        // The dialogue only appears when the chosen language differs from the one currently
        // active; picking the same language does nothing.
        if ((string)PopupLanguage.data != Localization.language)
        {
            // We only support full translation right now as new languages are added. Show a warning until we're 100% done.
            if ((string)PopupLanguage.data == "English" || (string)PopupLanguage.data == "Italian" || 
                (string)PopupLanguage.data == "Polish" || (string)PopupLanguage.data == "German")
                LanguageSelectWarning.SetActive(false);
            else
                LanguageSelectWarning.SetActive(true);
            
            // The warning row is shown or hidden first, so the table is asked to lay itself out
            // again.
            LanguageSelectLabels.repositionNow = true;

            LanguageChangeDialogue.SetActive(true);
            FENVIBEXTools.ResetPlayForward(LanguageChangeDialogue.GetComponent<TweenAlpha>());
            AudioController.Play(SoundHookID.UI_MenuOpen);
        }
    }

    public void ConfirmLanguageCancel()
    {
        LanguageChangeDialogue.SetActive(false);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void ConfirmLanguageChange()
    {
        StartCoroutine(CoroutineChangeLanguage());
    }

    private IEnumerator CoroutineChangeLanguage()
    {
        // Restores normal time so the fade tween advances even if the game was paused.
        Time.timeScale = 1f;
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayForward(LanguageChangeFade));

        // Clear the save game, it may have states that are not localized (dialogue for example)
        GameController.ClearSaveGame();

        // The setting and the active localization are both updated before the scene reload, so the
        // restarted scene starts in the new language.
        GameSettings.LanguageSetting = PopupLanguage.data as string;
        GameSettings.Save();
        Localization.language = PopupLanguage.data as string;
        SceneManager.LoadScene(0);
    }

    public void Option1Clicked()
    {
        ToggleOption1.SetChecked(!ToggleOption1.IsChecked, withAnimation: false);
    }

    private void SetupLanguagePopup(string curLanguage)
    {
        // General pattern should be to use the native language name such as "русский язык"
        List<string> languageDisplayName = new List<string> { "English", "Español", "Italiano", "Français", "Polski", "Česky", "Português Brasileiro", "Deutsch" };

        // Item data must stay in the same order as the display names above; the index found here
        // is used to pick the display name.
        List<object> languageList = new List<object> {  "English", "Spanish", "Italian", "French", "Polish", "Czech", "Portuguese", "German" };
        // An unknown or empty stored language gives IndexOf -1, which falls back to index 0
        // (English).
        int curLanguageIndex = Mathf.Max(languageList.IndexOf(curLanguage), 0);

        Debug.Log("CurLanguage: " + curLanguage + " Index: " + curLanguageIndex );

        PopupLanguage.items = languageDisplayName;
        PopupLanguage.itemData = languageList;
        PopupLanguage.value = languageDisplayName[curLanguageIndex];
    }

	#endregion

	#region Coroutines

    private IEnumerator CoroutineWaitCompleteInitialization()
    {
        // Wait a frame so we don't change options
        yield return null;
        // Cleared after one frame, once the slider change callbacks from Show have already run.
        _isInitializing = false;
    }

    private IEnumerator CoroutineWaitForHideThenDisable()
    {
        // Tween
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenVisible));
        gameObject.SetActive(false);
    }

	#endregion
}
