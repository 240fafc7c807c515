/*
 * A page of choice buttons where at most one is selected; its index is kept in _curIndex, and -1
 * means none. On load, each button is subscribed, reset or restored to the earlier selection, set
 * to alpha 0 and faded in with its TweenAlpha.
 */
using UnityEngine;

public class MenuPageSelectionsBase : MenuPageBase
{
    public SelectionButton[] Choices;

    protected int _curIndex = -1;
    protected bool _isLoading;

    public override void ResetPage()
    {
        // Clears the selection and returns every button to Available. AddMissingComponent makes
        // sure each button has the TweenAlpha that ShowButtons plays, and leaves it disabled.
        _curIndex = -1;
        foreach(SelectionButton s in Choices)
        {
            s.SetButtonState(SelectionButton.ButtonState.Available, false);
            TweenAlpha ta = s.gameObject.AddMissingComponent<TweenAlpha>();
            ta.enabled = false;
        }
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        // While _isLoading is true, HandleButtonSelected passes false as the second SetButtonState
        // argument, unlike a selection arriving through the Selected event.
        _isLoading = true;
        
        base.LoadResolutionInstructionPage(game);

        SelectionButton button = null;
        for (int i = 0; i < Choices.Length; i++)
            Choices[i].SpriteButton.alpha = 0;
 
        // A selection kept from an earlier load is reapplied; for example, _curIndex 2 marks
        // Choices[2] Selected and the others NotSelected.
        if (_curIndex >= 0)
            HandleButtonSelected(Choices[_curIndex]);

        for (int i = 0; i < Choices.Length; i++)
        {
            button = Choices[i];

            // Removing before adding keeps one subscription per button across repeated loads.
            button.Selected -= HandleButtonSelected;
            button.Selected += HandleButtonSelected;
            if (_curIndex < 0)
                button.SetButtonState(SelectionButton.ButtonState.Available, false);

            button.SpriteButton.alpha = 0;
        }

        ShowButtons();

        _isLoading = false;
    }

    private void OnDisable()
    {
    }

    protected override void UnloadPage()
    {
        base.UnloadPage();

        foreach(SelectionButton b in Choices)
        {
            // Unsubscribes so the buttons no longer call into this page after it unloads.
            b.Selected -= HandleButtonSelected;
        }
    }

    protected virtual void HandleButtonSelected(SelectionButton selection)
    {
        // Example with three choices: selecting Choices[1] sets _curIndex to 1, marks it Selected,
        // and marks Choices[0] and Choices[2] NotSelected.
        for (int i = 0; i < Choices.Length; i++)
        {
            if (Choices[i] == selection)
            {
                _curIndex = i;
                selection.SetButtonState(SelectionButton.ButtonState.Selected, !_isLoading);
            }
            else
            {
                Choices[i].SetButtonState(SelectionButton.ButtonState.NotSelected, !_isLoading);
            }
        }
    }

    public void ShowButtons()
    {
        for (int i = 0; i < Choices.Length; i++)
        {
            FENVIBEXTools.ResetPlayForward(Choices[i].GetComponent<TweenAlpha>());
        }
    }
}
