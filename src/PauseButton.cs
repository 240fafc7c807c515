/*
 * Drives a pause button's labels and colours from an XCOMGame model's pause time. LoadModel
 * attaches handlers to the model's events, and UnloadModel detaches them. Each pause-time change
 * or message expiry re-derives a PauseState. UpdateButtonForState then relabels and recolours the
 * button, but only when that state differs from the last one applied. UpdateLabels chooses which
 * label is visible from PauseTime: a negative value shows the infinite label, approximately zero
 * shows the disabled label, and a positive value shows the name and amount. A pause-time award
 * shows a fading "+" label unless time is unlimited.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    /// <summary>
    /// INVALID is value 0, the default of _curState, so it never matches a real state and the first
    /// UpdateButtonForState call always applies.
    /// </summary>
    public enum PauseState
    {
        INVALID = 0,
        Enabled,
        Disabled,
        Active,
        Expired,
    }

    public UISprite SpriteButtonBorder;
    public UILabel LblPauseTimeName;
    public UILabel LblPauseTimeAmount;
    public UILabel LblPauseTimeInfinite;
    public UILabel LblPauseDisabled;

    public UILabel LblBonusTime;
    public TweenAlpha TweenBonus;

    public Color ColorDisabled;

    private PauseState _curState;
    private XCOMGame _model;

    public void LoadModel(XCOMGame model)
    {
        // Detaches handlers from any previous model before _model is replaced; RegisterModelEvents
        // can only unregister from the new model.
        UnregisterModelEvents();
        _model = model;

        UpdateLabels();
        RegisterModelEvents();
        // Evaluates the state immediately so the button is correct before the model raises its
        // first change event.
        OnPauseTimeChanged(_model.PauseTime);

        // The bonus label stays hidden until OnPauseTimeAwarded shows it.
        LblBonusTime.gameObject.SetActive(false);
    }

    public void UnloadModel()
    {
        UnregisterModelEvents();
    }

    //
    // Model Events
    //

    public void OnPauseTimeChanged(float newTime)
    {
        // The amount text is only written while its label is active, which UpdateLabels allows
        // only for a positive pause time.
        if (LblPauseTimeAmount.gameObject.activeInHierarchy)
            LblPauseTimeAmount.text = string.Format("{0:00.00}", newTime);

        // The checks run in priority order: zero time beats overdue, and overdue beats paused. For
        // example, PauseTime 0 while paused gives Disabled. A negative (unlimited) time is not
        // approximately zero, so it falls through to the later checks.
        if (Mathf.Approximately(_model.PauseTime, 0f))
            UpdateButtonForState(PauseState.Disabled);
        else if (_model.IsOverdue)
            UpdateButtonForState(PauseState.Expired);
        else if (_model.IsPaused) // Paused already
            UpdateButtonForState(PauseState.Active);
        else
            UpdateButtonForState(PauseState.Enabled);
    }

    private void OnPauseTimeAwarded(float bonusTime)
    {
        // A negative pause time counts as unlimited, matching UpdateLabels, so no bonus is shown.
        if (_model.PauseTime < 0f) // Unlimited
            return;

        UpdateLabels();

        LblBonusTime.gameObject.SetActive(true);
        // For example, a bonus of 2.5 is shown as "+02.50".
        LblBonusTime.text = string.Format("+{0:00.00}", bonusTime);
        FENVIBEXTools.ResetPlayForward(TweenBonus);
    }

    private void OnMessageExpired(MessageBase msg)
    {
        // An expired message can change IsOverdue, so the state is re-derived from the current
        // time.
        OnPauseTimeChanged(_model.PauseTime);
    }

    //
    // Model Event Registration
    //

    private void RegisterModelEvents()
    {
        if (_model == null)
            return;

        // Removing the handlers before adding them keeps a repeated call from subscribing twice.
        UnregisterModelEvents();
        _model.PauseTimeChanged += OnPauseTimeChanged;
        _model.PauseTimeAwarded += OnPauseTimeAwarded;
        _model.MessageExpired += OnMessageExpired;
    }

    private void UnregisterModelEvents()
    {
        if (_model == null)
            return;

        _model.PauseTimeChanged -= OnPauseTimeChanged;
        _model.PauseTimeAwarded -= OnPauseTimeAwarded;
        _model.MessageExpired -= OnMessageExpired;
    }

    //
    // View
    // 

    private void UpdateLabels()
    {
        if (_model.PauseTime < 0f)
        {
            LblPauseTimeName.gameObject.SetActive(false);
            LblPauseTimeAmount.gameObject.SetActive(false);
            LblPauseTimeInfinite.gameObject.SetActive(true);
            LblPauseDisabled.gameObject.SetActive(false);
        }
        else if (Mathf.Approximately(_model.PauseTime, 0f))
        {
            LblPauseTimeName.gameObject.SetActive(false);
            LblPauseTimeAmount.gameObject.SetActive(false);
            LblPauseTimeInfinite.gameObject.SetActive(false);
            LblPauseDisabled.gameObject.SetActive(true);
        }
        else
        {
            LblPauseTimeName.gameObject.SetActive(true);
            LblPauseTimeAmount.gameObject.SetActive(true);
            LblPauseTimeInfinite.gameObject.SetActive(false);
            LblPauseDisabled.gameObject.SetActive(false);
        }
    }

    private void UpdateButtonForState(PauseState newState)
    {
        // A repeated state returns early, so neither the colours nor the label visibility are
        // refreshed.
        if (newState == _curState)
            return;

        Color colorToUse = Color.white;
        switch (newState)
        {
            case PauseState.Active:
                LblPauseTimeName.text = Localization.Get("UI_Resume");
                LblPauseTimeInfinite.text = Localization.Get("UI_Resume");
                colorToUse = GameController.ColorRed;
                break;

            // The Disabled state keeps whatever name text was last set; only the colour changes.
            case PauseState.Disabled:
                SpriteButtonBorder.color = ColorDisabled;
                colorToUse = ColorDisabled;
                break;

            case PauseState.Enabled:
                LblPauseTimeName.text = Localization.Get("UI_Pause");
                LblPauseTimeInfinite.text = Localization.Get("UI_Pause");
                colorToUse = GameController.ColorNormal;
                break;

            case PauseState.Expired:
                LblPauseTimeName.text = Localization.Get("UI_Expired");
                LblPauseTimeInfinite.text = Localization.Get("UI_Expired");
                colorToUse = GameController.ColorOrange;
                break;
        }

        // The chained assignment gives the border and three labels one colour; LblPauseDisabled
        // keeps its own colour.
        SpriteButtonBorder.color = LblPauseTimeName.color = LblPauseTimeAmount.color = LblPauseTimeInfinite.color = colorToUse;
        // The pause time may have crossed zero, so label visibility is recomputed whenever the
        // state changes.
        UpdateLabels();
        _curState = newState;
    }
}
