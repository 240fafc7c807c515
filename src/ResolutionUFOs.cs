/*
 * Stores the chosen button's index as the UFO count in orbit and reveals the Next button.
 */
using UnityEngine;

public class ResolutionUFOs : MenuPageSelectionsBase
{
    protected override void HandleButtonSelected(SelectionButton selection)
    {
        base.HandleButtonSelected(selection);
        GameController.Instance.ResolutionScreen.SetNextButtonVisible(true);
        XCOMGame.CurrentGame.NumUFOsInOrbit = _curIndex;
    }
}
