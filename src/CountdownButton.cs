/*
 * Shows a countdown as a fixed-format time label and tints it by urgency, swapping to an overdue
 * object when the state becomes Overdue. SetTimeReamining writes the digits by hand into a reused
 * StringBuilder, then passes the state to SetState, which acts only when the state changes.
 */
using UnityEngine;
using System.Text;

public class CountdownButton : MonoBehaviour {

    public GameObject Countdown;
    public GameObject Overdue;

    public UILabel LblTimeRemaining;

    public Color ColorNormal;
    public Color ColorWarning;
    public Color ColorDanger;
    public Color ColorPaused;
    public Color ColorOverdue;

    private string _curAnimation;

    public enum CountdownState {
        Normal,
        Warning,
        Danger,
        Paused,
        Overdue
    }
    /// <summary>
    /// Starts as Normal, so an initial Normal state does not recolour the label.
    /// </summary>
    private CountdownState _curState;

    //used to manage garbage collection of LblTimeRemaining
    StringBuilder _builder = new StringBuilder(10, 10);
    /// <summary>
    /// Digit lookup table, so each character is appended as a char rather than as a formatted
    /// number.
    /// </summary>
    char[] _numChar = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

    public void SetTimeReamining(float timeRemaining, CountdownState state) {
        if (timeRemaining > 0) {
            if (!Countdown.activeSelf) {
                Countdown.SetActive(true);
            }

            _builder.Length = 0;

            //TimeStr format is: [xx:xx.xx]
            int timeInt = Mathf.FloorToInt(timeRemaining * 100);

            if (timeRemaining < 0) {
                _builder.Append('-');
            }

            _builder.Append("00:");                                                 //[00:__.__]
            _builder.Append(_numChar[GetCharForPlace(ref timeInt, 1000)]);          //[00:0_.__]
            _builder.Append(_numChar[GetCharForPlace(ref timeInt, 100)]);           //[00:00__]
            _builder.Append('.');                                                   //[00:00.__]
            _builder.Append(_numChar[GetCharForPlace(ref timeInt, 10)]);            //[00:00.0_]
            // After the three place steps, timeInt holds only the hundredths digit, for example 4
            // from 1234.
            _builder.Append(_numChar[Mathf.Abs(timeInt)]);                          //[00:00.00]

            LblTimeRemaining.text = _builder.ToString();
            LblTimeRemaining.ProcessText();

        } else if (Countdown.activeSelf) {
            Countdown.SetActive(false);
        }
        SetState(state);
    }

    private void SetIsOverdue(bool isOverdue) {
        Overdue.SetActive(isOverdue);
        Countdown.SetActive(!isOverdue);
    }

    private void SetState(CountdownState newState) {
        if (_curState == newState) {
            return;
        }
        
        Color toColor = ColorNormal;
        // Each change first shows the countdown and hides the overdue object; only the Overdue
        // case reverses that.
        SetIsOverdue(false);

        switch(newState) {
            case CountdownState.Normal:
                break;
            case CountdownState.Warning:
                toColor = ColorWarning;
                break;
            case CountdownState.Danger:
                toColor = ColorDanger;
                break;
            case CountdownState.Paused:
                toColor = ColorPaused;
                break;
            case CountdownState.Overdue:
                // The expiry sound plays once per entry into Overdue, because a repeat of the same
                // state returns early.
                AudioController.Play(SoundHookID.UI_Expired);
                toColor = ColorOverdue;
                SetIsOverdue(true);
                break;
        }

        LblTimeRemaining.color = toColor;
        _curState = newState;
    }

    /// <summary>
    /// Returns the digit at the given place and leaves the remainder in val: for val 1234 and place
    /// 1000 it returns 1 and val becomes 234.
    /// </summary>
    int GetCharForPlace(ref int val, int place) {
        int buffer = val / place;
        val = val - (buffer * place);
        return Mathf.Abs(buffer);
    }
}
