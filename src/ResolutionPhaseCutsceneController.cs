/*
 * Shows the intro to the resolution phase by starting a non-looping music cue and resetting the
 * plane animation, then waits for next or done input to move the game to the Resolution screen;
 * back, menu and pause input do nothing here.
 */
using UnityEngine;

public class ResolutionPhaseCutsceneController : MonoBehaviour, IGameScreen, IGameInput
{
    public JigglePlane planeAnimation;


    public void Show()
    {
        AudioController.PlayMusicNoLoop("BeginResolutionPhase");
        gameObject.SetActive(true);

        planeAnimation.Reset();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region Input
    public void HandleInputBack()
    {
        
    }
    public void HandleInputNext()
    {
        OnProceedButton();
    }

    public void HandleInputMenu()
    {
        
    }

    /// <summary>
    /// Done behaves like next, so either input leaves the cutscene.
    /// </summary>
    public void HandleInputDone()
    {
        OnProceedButton();
    }

    public void HandleInputPause()
    {
        
    }
    #endregion

    /// <summary>
    /// Once we hit proceed, transition to the Resolution Phase
    /// </summary>
    public void OnProceedButton()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.Resolution);
    }
}
