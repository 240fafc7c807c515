/*
 * Sets the forecast button's sprite and colour from its state: hidden when Disabled, the off
 * sprite when Available, the on sprite when Active, and the off sprite with a colour tween running
 * when New. A request for the current state does nothing.
 */
using UnityEngine;

public class ForecastButton : MonoBehaviour {

    private const string kButtonOff = "Forecast_OFF";
    private const string kButtonOn = "Forecast_ON";

    public UISprite SpriteButton;

    public Color AvailableColor;
    public Color DisabledColor;

    public TweenColor TweenNew;

    /// <summary>
    /// Starts as Active, so a first request for Active changes nothing.
    /// </summary>
    private ButtonState _curState = ButtonState.Active;

    public enum ButtonState {
        Disabled,
        Available,
        New,
        Active
    }

    public void SetForecastButtonState(ButtonState forecastState) {
        if (_curState == forecastState) {
            return;
        }

        // Each change stops the tween and re-shows the sprite, so only New leaves the tween
        // running and only Disabled hides the sprite.
        TweenNew.enabled = false;
        SpriteButton.gameObject.SetActive(true);

        switch (forecastState) {
            case ButtonState.Available:
                SpriteButton.spriteName = kButtonOff;
                SpriteButton.color = AvailableColor;
                break;
            case ButtonState.Disabled:
                SpriteButton.gameObject.SetActive(false);
                break;
            case ButtonState.Active:
                SpriteButton.spriteName = kButtonOn;
                SpriteButton.color = AvailableColor;
                break;
            case ButtonState.New:
                TweenNew.enabled = true;
                SpriteButton.spriteName = kButtonOff;
                SpriteButton.color = AvailableColor;
                break;
        }
        _curState = forecastState;
    }
}
