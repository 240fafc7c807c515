/*
 * Runs the title screen. On first start it zooms the camera, hides the logo and buttons, and waits
 * 1.25 s before taking one of three paths. It shows the companion-app reminder, or a resume dialog
 * when a game is in progress, or it fades in the menu buttons and logo. The resume dialog's resume
 * and restart buttons reverse its tween and then load the saved game or clear it and reveal the
 * menu. Show, used on later returns, makes everything visible at once without animation.
 */
using System.Collections;
using UnityEngine;


public class TitleScreenController : MonoBehaviour, IGameScreen, IGameInput
{
	public TweenAlpha TweenResumeDialog;
	
	public Animation CameraZoom;
	public TweenAlpha LogoBackgroundTween;

    public TweenAlpha[] ButtonAlphaTweens;
    public TweenScale[] ButtonScaleTweens;
    public Renderer XCOMTitleLogo;

    public CompanionReminder ReminderScreen;

    private void Start()
	{
        StartCoroutine(CoroutineShowFirstTime());
	}
    private IEnumerator CoroutineShowFirstTime()
    {
        CameraZoom.Play();

        // The logo's shader alpha and the button tweens start at zero so the later fade-in begins
        // from invisible.
        XCOMTitleLogo.material.SetFloat("_TotalAlpha", 0f);

        foreach (TweenAlpha tween in ButtonAlphaTweens)
        {
            tween.value = 0;
        }
        LogoBackgroundTween.value = 0f;

        yield return new WaitForSeconds(1.25f);
        
        // The reminder takes priority. The resume-or-menu choice is then made by
        // CoroutineHideAppReminder after the player taps to continue.
        if (GameController.ShowCompanionAppReminder())
        {
            ReminderScreen.Show();
        }
        else
        {

            if (GameController.GameInProgress())
            {
                TweenResumeDialog.gameObject.SetActive(true);
                TweenResumeDialog.PlayForward();
            }
            else
            {
                TweenResumeDialog.gameObject.SetActive(false);
                StartCoroutine(CoroutineShowMenuButtons());
            }
        }
    }

    private IEnumerator CoroutineShowMenuButtons()
    {
        foreach (TweenAlpha tween in ButtonAlphaTweens)
        {
            tween.ResetPlayForward();
        }

        foreach (TweenScale tween in ButtonScaleTweens)
        {
            tween.ResetPlayForward();
        }

        LogoBackgroundTween.ResetPlayForward();

        float animationTimeLength = 1f;
        float t = 0.0f;

        // Fades the logo over animationTimeLength seconds with smoothstep easing. At 60 fps t
        // grows about 0.0167 per frame, so the loop runs about 61 frames. SmoothStep clamps t
        // above 1, so the final frame sets full alpha.
        while (t <= 1.0f)
        {
            t += Time.deltaTime / animationTimeLength;
            XCOMTitleLogo.material.SetFloat("_TotalAlpha", Mathf.Lerp(0, 1, Mathf.SmoothStep(0, 1, t)));
            yield return null;
        }
    }


    /// <summary>
    /// Returning to the title sets the logo and buttons fully visible at once, skipping the
    /// first-start animation.
    /// </summary>
    public void Show()
    {
        XCOMTitleLogo.material.SetFloat("_TotalAlpha", 1f);

        foreach (TweenAlpha alpha in ButtonAlphaTweens)
        {
            alpha.value = 1;
        }

        TweenResumeDialog.gameObject.SetActive(false);
		gameObject.SetActive(true);
		
		AudioController.PlayMusicLooping("MainMenu");
		
		// Unload unused assets from previous screen
		Resources.UnloadUnusedAssets();
	}

    public void Hide()
    {
        // Deactivation waits 0.3 s so the screen stays visible briefly after hiding is requested.
        StartCoroutine(CoroutineHide());
	}
	private IEnumerator CoroutineHide()
	{
		yield return new WaitForSeconds(0.3f);		
		gameObject.SetActive(false);
	}
               
    #region IGameScreen implementation


    public void HandleInputBack()
    {
    }

    public void HandleInputNext()
    {
    }

    public void HandleInputMenu()
    {        
        OnMenuButton();      
    }

    public void HandleInputDone()
    {        
		OnPlay();        
    }

    public void HandleInputPause()
    {
        
    }
    #endregion

    public void OnMenuButton()
    {
		GameController.ShowInGameMenu();
        
		AudioController.Play(SoundHookID.UI_ButtonSelect);
        AudioController.Play(SoundHookID.UI_MenuOpen);
    }

    public void OnResumeButton()
    {
        StartCoroutine(CoroutineWaitForTweenAndResumeSavedGame());
    }
    /// <summary>
    /// The dialog's reverse tween finishes before it is deactivated and the saved game is loaded.
    /// </summary>
    private IEnumerator CoroutineWaitForTweenAndResumeSavedGame()
    {
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenResumeDialog));
        TweenResumeDialog.gameObject.SetActive(false);

        GameController.LoadGame();
		
		AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void OnRestartButton()
    {
        // The save is cleared at once, before the dialog's closing animation and the menu reveal
        // that follow it.
        GameController.ClearSaveGame();

        StartCoroutine(CoroutineWaitForTweenAndHideResumeDialog());
		AudioController.Play(SoundHookID.UI_ButtonSelect);
	}

	public void OnPlay()
	{
		// Resets the time scale to 1 so the next screen's time runs even if a menu left it frozen
		// at 0.
		Time.timeScale=1;
		GameController.Instance.TransitionToGameScreen(GameController.GameStates.GameSelection);
		
		AudioController.Play(SoundHookID.UI_ButtonSelect);
	}

    public void OnTapToContinue()
    {
        StartCoroutine(CoroutineHideAppReminder());
    }
    private IEnumerator CoroutineHideAppReminder()
    {
        // Marks the reminder as seen, then waits 0.6 s for it to hide before taking the same
        // resume-or-menu branch as the first start.
        GameController.CompanionAppReminderSeen();
        ReminderScreen.Hide();

        yield return new WaitForSeconds(0.6f);

        if (GameController.GameInProgress())
        {
            TweenResumeDialog.gameObject.SetActive(true);
            TweenResumeDialog.PlayForward();
        }
        else
        {
            TweenResumeDialog.gameObject.SetActive(false);
            StartCoroutine(CoroutineShowMenuButtons());
        }
    }

    private IEnumerator CoroutineWaitForTweenAndHideResumeDialog()
    {
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenResumeDialog));
        TweenResumeDialog.gameObject.SetActive(false);

        StartCoroutine(CoroutineShowMenuButtons());
    }
}
