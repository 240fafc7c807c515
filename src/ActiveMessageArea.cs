/*
 * Shows the current message's title and target player, and tints the title label and background
 * sprite by the message's kind. LoadMessage is the entry point; colour changes go through
 * SetColorForState, which remembers the last state so a run of messages of the same kind skips
 * re-tinting.
 */
using UnityEngine;

public class ActiveMessageArea : MonoBehaviour {
    public UILabel LblTitle;
    public UISprite SpriteBG;
    public PlayerRoleView PlayerView;
    
    public enum MessageAreaState {
        Normal, Scrambled, Alien
    }
    /// <summary>
    /// Starts as Normal, so a first Normal message leaves both widgets in their scene colours.
    /// </summary>
    private MessageAreaState _curState;
    
    private const int kPanelWidth = 146;

    public void LoadMessage(MessageBase msgToLoad) {
        LblTitle.text = msgToLoad.Title;
        PlayerView.LoadTargetPlayer(msgToLoad.TargetPlayer);
        ColorAreaForMessage(msgToLoad);
    }

    private void ColorAreaForMessage(MessageBase newMessage) {
        // Checked first, so a message that does not auto-progress is shown red even when it was
        // also scrambled; only auto-progressing scrambled messages turn yellow.
        if (!newMessage.AutoProgress) {
            SetColorForState(MessageAreaState.Alien);
        } else if (newMessage.WasScrambled) {
            SetColorForState(MessageAreaState.Scrambled);
        } else {
            SetColorForState(MessageAreaState.Normal);
        }
    }

    private void SetColorForState(MessageAreaState state) {
        if (_curState == state) {
            return;
        }

        Color toColor = GameController.ColorNormal;
        switch (state) {
            case MessageAreaState.Normal:
                break;
            case MessageAreaState.Alien:
                toColor = GameController.ColorRed;
                break;
            case MessageAreaState.Scrambled:
                toColor = GameController.ColorYellow;
                break;
        }
        LblTitle.color = SpriteBG.color = toColor;
        _curState = state;
    }
}
