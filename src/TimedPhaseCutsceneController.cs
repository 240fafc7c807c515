/*
 * Shows the screen before the timed phase: a proceed prompt naming the round number, then a
 * countdown once proceed is pressed. OnProceedButton disables the button and records a start time,
 * and Update counts down from five seconds each frame, displaying the remainder until it reaches
 * zero and then requesting the timed game screen once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimedPhaseCutsceneController : MonoBehaviour, IGameScreen, IGameInput
{
    private const float kCountdownDuration = 5.0f;

    public UISprite ButtonProceed;
    public UILabel LblProceed;

    public UILabel LblCountdown;

    private bool _isTransitioning = false;
    private float _curSecondsRemaining;
    /// <summary>
    /// -1 means no countdown is running; Update does nothing until OnProceedButton stores Time.time
    /// here, and Show resets it.
    /// </summary>
    private float _timestampCountdown = -1;
    private int _lastSecondUpdated = -1;

    private void Update()
    {
        if (_timestampCountdown < 0 || _isTransitioning)
        {
            return;
        }

        // Example: pressed at time 10.0, at time 12.5 this gives 5 - 2.5 = 2.5 seconds remaining.
        _curSecondsRemaining = kCountdownDuration - (Time.time - _timestampCountdown);

        if (_curSecondsRemaining <= 0)
        {
            // Hit 0, proceed to the timed phase.
            GameController.Instance.TransitionToGameScreen(GameController.GameStates.Timed);
            // Setting this stops later Update calls from requesting the transition again.
            _isTransitioning = true;
        }
        else
        {
            LblCountdown.text = _curSecondsRemaining.ToString("00:00.00");
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        ButtonProceed.enabled = true;
        LblProceed.text = string.Format(Localization.Get("UI_TimedCutscene_Proceed"), XCOMGame.CurrentGame.RoundNumber);
        LblProceed.ProcessText();
        ButtonProceed.ResetAndUpdateAnchors();

        LblCountdown.text = string.Empty;
        _timestampCountdown = -1;

        _isTransitioning = false;

        AudioController.PlayMusicLooping("BeginTimedPhase");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void HandleInputBack()
    {
    }
    public void HandleInputNext()
    {
        // After the first proceed the button stays disabled until Show, so repeated input cannot
        // restart the countdown.
        if (ButtonProceed.enabled)
        {
            OnProceedButton();
        }
    }
    public void HandleInputMenu()
    {
    }
    public void HandleInputDone()
    {
        if (ButtonProceed.enabled)
        {
            OnProceedButton();
        }
    }
    public void HandleInputPause()
    {
    }

    public void OnProceedButton()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);

        ButtonProceed.enabled = false;
        LblProceed.text = Localization.Get("UI_TimedCutscene_Wait");
        _timestampCountdown = Time.time;
        _curSecondsRemaining = kCountdownDuration;
    }

    private IEnumerator CoroutineWaitFrameAndRealignButton()
    {
        yield return null;

        LblProceed.ResetAndUpdateAnchors();
    }
}
