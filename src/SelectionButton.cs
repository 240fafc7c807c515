/*
 * Implements a selectable button with three states: Available, Selected and NotSelected. Each
 * state has its own normal, hover and pressed colour, applied to both the label and the sprite.
 * SetButtonState records the state, and OnHover and OnPress read it to pick which colour set to
 * use. OnClick plays a sound and raises Selected with the button itself. Colour changes tween over
 * 0.2 seconds, or are applied at once when SetButtonState is not animated.
 */
using System;
using UnityEngine;

public class SelectionButton : MonoBehaviour
{
    public enum ButtonState
    {
        Available,
        Selected,
        NotSelected,
    }

    /// <summary>
    /// Starts as an empty delegate so Invoke works even with no subscribers.
    /// </summary>
    public Action<SelectionButton> Selected = delegate(SelectionButton button) { };

    public Color ColorAvailableNormal;
    public Color ColorAvailableHover;
    public Color ColorAvailablePressed;

    public Color ColorSelectedNormal;
    public Color ColorSelectedHover;
    public Color ColorSelectedPressed;

    public Color ColorNotSelectedNormal;
    public Color ColorNotSelectedHover;
    public Color ColorNotSelectedPressed;

    public UILabel LblButton;
    public UISprite SpriteButton;
    private ButtonState _curState;

    public void SetButtonState(ButtonState newState, bool animated)
    {
        // Available is the fallback; the switch only overrides it for Selected and NotSelected.
        Color endingColor = ColorAvailableNormal;
        switch (newState)
        {
            case ButtonState.Selected:
                endingColor = ColorSelectedNormal;
                break;

            case ButtonState.NotSelected:
                endingColor = ColorNotSelectedNormal;
                break;
        }

        // The stored state decides which colour set OnHover and OnPress use.
        _curState = newState;
        LblButton.color = endingColor;
        SpriteButton.color = endingColor;
        if (animated)
            TweenToColor(endingColor);
        else
            SetColor(endingColor);
    }

    public void OnClick()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        Selected.Invoke(this);
    }

    private void OnHover(bool isOver)
    {
        // This starting value only matters if _curState holds a value outside the three handled
        // cases.
        Color endingColor = ColorAvailableHover;
        switch (_curState)
        {
            case ButtonState.Available:
                endingColor = isOver ? ColorAvailableHover : ColorAvailableNormal;
                break;

            case ButtonState.NotSelected:
                endingColor = isOver ? ColorNotSelectedHover : ColorNotSelectedNormal;
                break;

            case ButtonState.Selected:
                endingColor = isOver ? ColorSelectedHover : ColorSelectedNormal;
                break;
        }
        TweenToColor(endingColor);
    }

    private void OnPress(bool pressed)
    {
        Color endingColor = ColorAvailablePressed;
        switch (_curState)
        {
            case ButtonState.Available:
                // On release the colour returns to the hover colour, not the normal one, since the
                // pointer is taken to still be over the button.
                endingColor = pressed ? ColorAvailablePressed : ColorAvailableHover;
                break;

            case ButtonState.NotSelected:
                endingColor = pressed ? ColorNotSelectedPressed : ColorNotSelectedHover;
                break;

            case ButtonState.Selected:
                endingColor = pressed ? ColorSelectedPressed : ColorSelectedHover;
                break;
        }
        TweenToColor(endingColor);
    }

    private void SetColor(Color newColor)
    {
        LblButton.color = newColor;
        SpriteButton.color = newColor;
    }

    private void TweenToColor(Color newColor)
    {
        // The label and sprite are tweened separately with the same 0.2-second duration so they
        // stay in step.
        TweenColor.Begin(LblButton.gameObject, 0.2f, newColor);
        TweenColor.Begin(SpriteButton.gameObject, 0.2f, newColor);
    }
}
