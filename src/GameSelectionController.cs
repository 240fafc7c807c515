/*
 * Game selection screen that fades and scales itself in and out, keeping an input blocker active
 * while each tween runs. Picking core or Evolution sets the expansion flag and moves
 * GameController to setup, Close returns to the title screen, and the input handlers do nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Game Selection Screen. 
/// </summary>
[AddComponentMenu("XCOM/UIScreens/Game Selection Controller")]
public class GameSelectionController : MonoBehaviour, IGameScreen, IGameInput
{
    public TweenAlpha TweenFade;
    public TweenScale TweenSize;
    public GameObject InputBlocker;

    public void Show()
    {
        this.gameObject.SetActive(true);

        StartCoroutine(CoroutineShow());
    }

    IEnumerator CoroutineShow()
    {
        InputBlocker.SetActive(true);

        TweenFade.PlayForward();

        // The fade is started but not awaited; only the scale tween is waited on before the
        // blocker is lifted.
        yield return (StartCoroutine(FENVIBEXTools.CoroutinePlayForward(TweenSize)));

        InputBlocker.SetActive(false);
    }

    public void Hide()
    {
        StartCoroutine(CoroutineHide());
    }

    IEnumerator CoroutineHide()
    {
        InputBlocker.SetActive(true);

        TweenFade.PlayReverse();

        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenSize));

        // The object is deactivated only after the reverse scale tween completes, so the closing
        // animation is seen.
        this.gameObject.SetActive(false);

        InputBlocker.SetActive(false);
    }

    public void Close()
    {
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.TitleScreen);
    }

    public void PlayCoreGame()
    {
        // The flag is set before StartGame so the setup screen it transitions to sees the chosen
        // mode.
        GameSettings.EvolutionExpansion = false;

        StartGame();
    }

    public void PlayEvolution()
    {
        GameSettings.EvolutionExpansion = true;

        StartGame();
    }

    void StartGame()
    {
        // Time scale is set back to 1 so the setup screen runs at normal speed.
        Time.timeScale = 1f;
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.Setup);

        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    #region InputFunctions

    public void HandleInputBack()
    {

    }

    public void HandleInputNext()
    {
    }

    public void HandleInputMenu()
    {
    }

    public void HandleInputDone()
    {
    }

    public void HandleInputPause()
    {
    }

    #endregion InputFunctions
}
