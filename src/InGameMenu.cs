/*
 * Drives the in-game pause menu. ShowMainMenuWithQuit activates it, plays the fade and scale
 * tweens, and waits for the fade to finish before letting Menu input dismiss it and raising
 * ShowDone. Back input closes the innermost open sub-view first and closes the whole menu only
 * when none is open. Whether Exit quits at once or asks for confirmation depends on the flag
 * passed to the last show. Visibility lives in a static field shared by every instance and is
 * cleared through the Dismissed event.
 */
using UnityEngine;
using System.Collections;

public class InGameMenu : MonoBehaviour, IGameInput
{
    public TweenAlpha TweenVisible;
    public TweenScale TweenScaleVisible;
    public UIButton ButtonExit;
    public UILabel LblExit;
    public GameOverview GameOverviewParent;
    public GameObject MainMenuParent;
    public Options OptionsParent;
    public Credits CreditsParent;
    public TweenAlpha TweenConfirmEndGameDialog;
    public UIButton ButtonEndGame;
    public UILabel LabelEndGameButton;

    /// <summary>
    /// Both events start as empty handlers so they can be invoked without a null check.
    /// </summary>
    public System.Action ShowDone = () => { };
    public System.Action Dismissed = () => { };

    private GameObject _curView;    
    private bool _canDismiss;
    private bool _quitApp;

	/// <summary>
	/// Static, so IsVisible is shared across instances; it is set on show and cleared when
	/// Dismissed fires.
	/// </summary>
	private static bool _isVisible = false;
	public static bool IsVisible	{get {return _isVisible;}}

    void Start()
    {
        // Removing before adding keeps HandleDismissed attached to Dismissed only once.
        Dismissed -= HandleDismissed;
        Dismissed += HandleDismissed;
    }

    public void ShowMainMenuWithQuit(bool withQuit)
    {
		gameObject.SetActive(true);
        FENVIBEXTools.ResetPlayForward(TweenVisible);
        FENVIBEXTools.ResetPlayForward(TweenScaleVisible);

        _quitApp = withQuit;

        // The confirmation dialog is hidden on each show so it does not carry over from an earlier
        // opening.
        TweenConfirmEndGameDialog.gameObject.SetActive(false);
        
        _isVisible = true;

        // The end-game button is activated and relabeled only when its label is assigned; with
        // withQuit true it reads as exit-app, otherwise as end-game.
        if (LabelEndGameButton != null){
            ButtonEndGame.gameObject.SetActive(true);
            LabelEndGameButton.text = (withQuit) ? Localization.Get("UI_Menu_ExitApp") : Localization.Get("UI_Menu_EndGame");
        }

        // _canDismiss stays false until the fade tween stops, so a Menu press during the opening
        // animation is ignored.
        StartCoroutine(CoroutineWaitForTweenShow());
    }

    #region INPUT

    public void HandleInputBack()
    {
        BackMenu();
    }

    public void HandleInputNext()
    {
        // NOOP
    }

    public void HandleInputMenu()
    {
        // Unlike Back, Menu acts only after the opening tween has finished.
        if(_canDismiss)
            BackMenu();
    }

    public void HandleInputDone()
    {
        // NOOP
    }

    public void HandleInputPause()
    {
        // NOOP
    }
    
    /// <summary>
    /// Order matters: credits are checked before options, then the overview, and the whole menu
    /// closes only when none of them is open.
    /// </summary>
    private void BackMenu()
    {
        if (CreditsParent.gameObject.activeInHierarchy)
        {
            CreditsParent.Hide();
        }
        else if (OptionsParent.gameObject.activeInHierarchy)
        {
            // Go back to main menu
            OptionsParent.Hide();
        }
        else if (GameOverviewParent.gameObject.activeInHierarchy)
        {
            GameOverviewParent.Hide();
        }
        else
        {
            // Close Menu
            HideMainMenu();
        }
    }

    public void HideMainMenu()
    {
        // Dismissed is raised first, which clears IsVisible before the reverse tweens start; the
        // menu object itself is not deactivated here.
        Dismissed();

        FENVIBEXTools.ResetPlayReverse(TweenVisible);
        FENVIBEXTools.ResetPlayReverse(TweenScaleVisible);

        AudioController.Play(SoundHookID.UI_ButtonSelect);
        AudioController.Play(SoundHookID.UI_MenuClose);
    }

    #endregion

    #region SUB-MENUS

    public void ShowOptions()
    {
        OptionsParent.Show();
        AudioController.Play(SoundHookID.UI_MenuOpen);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void ShowGameOverview()
    {
        GameOverviewParent.Show();
        AudioController.Play(SoundHookID.UI_MenuOpen);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void ShowHelpReference()
    {
        HelpController.ShowHelpPage("TableOfContents");
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void ShowHelpFAQ()
    {
        HelpController.ShowHelpPage("FAQ");
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void ShowCredits()
    {
        CreditsParent.Show();
        AudioController.Play(SoundHookID.UI_MenuOpen);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void Exit()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        // With _quitApp false the confirmation dialog is shown and ConfirmEndGame or CancelEndGame
        // resolves it; with it true the menu hides and the game ends or quits at once.
        if (!_quitApp)
        {
            TweenConfirmEndGameDialog.gameObject.SetActive(true);
            TweenConfirmEndGameDialog.PlayForward();
        }
        else
        {
            HideMainMenu();
            GameController.Instance.EndGameOrQuit();
        }
    }

    public void ConfirmEndGame()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        TweenConfirmEndGameDialog.PlayReverse();
        
        HideMainMenu();
        GameController.Instance.EndGameOrQuit();
    }

    public void CancelEndGame()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        TweenConfirmEndGameDialog.PlayReverse();
    }

    public void ShowView(GameObject newParent)
    {
        // Deactivates the previously shown view, so only the view passed to ShowView last is
        // active.
        if (_curView != null)
        {
            _curView.gameObject.SetActive(false);
        }

        _curView = newParent;
        _curView.gameObject.SetActive(true);
    }

    #endregion

    private IEnumerator CoroutineWaitForTweenShow()
    {
        _canDismiss = false;
        // Polls once per frame until the fade tween disables itself on completion.
        while (TweenVisible.enabled)
            yield return null;

        _canDismiss = true;

        ShowDone();
    }

    private void HandleDismissed()
    {
        _isVisible = false;
    }
}
