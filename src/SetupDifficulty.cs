/*
 * Plays a select sound and passes the chosen button index, cast to Difficulty, to the setup
 * screen.
 */
using UnityEngine;

public class SetupDifficulty : MenuPageSelectionsBase
{
    protected override void HandleButtonSelected(SelectionButton selection)
    {
        base.HandleButtonSelected(selection);

        AudioController.Play(SoundHookID.UI_ButtonSelect);

        GameController.Instance.SetupScreen.SetupPickedDifficulty((Difficulty)_curIndex);
    }
}
