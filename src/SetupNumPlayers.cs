using UnityEngine;

public class SetupNumPlayers : MenuPageSelectionsBase
{
    protected override void HandleButtonSelected(SelectionButton selection)
    {
        base.HandleButtonSelected(selection);

        AudioController.Play(SoundHookID.UI_ButtonSelect);

        // Buttons are zero-based, so the first button means one player.
        GameController.Instance.SetupScreen.SetupPickedNumPlayers(_curIndex + 1);
    }
}
