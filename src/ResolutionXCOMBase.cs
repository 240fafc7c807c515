/*
 * Asks whether the XCOM base was destroyed. Selection index 1 marks it destroyed, which shows the
 * warning and means the game ends on Next. Next stays hidden until an option is chosen.
 */
using UnityEngine;

public class ResolutionXCOMBase : MenuPageSelectionsBase, ICanEndGame
{
    public UILabel LblWarning;

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        base.LoadResolutionInstructionPage(game);
        LblWarning.gameObject.SetActive(_curIndex == 1);
        GameController.Instance.ResolutionScreen.SetNextButtonVisible(_curIndex >= 0);
    }

    public bool WillGameEndOnNext()
    {
        return _curIndex == 1;
    }

    protected override void HandleButtonSelected(SelectionButton selection)
    {
        base.HandleButtonSelected(selection);

        XCOMGame game = XCOMGame.CurrentGame;
        game.XCOMBaseDestroyed = _curIndex == 1;

        // After a selection, the warning follows the game's overall game-over flag, not only this
        // page's choice.
        if (game.IsGameOver)
        {
            LblWarning.gameObject.SetActive(true);
        }
        else
        {
            LblWarning.gameObject.SetActive(false);
        }

        GameController.Instance.ResolutionScreen.SetNextButtonVisible(_curIndex >= 0);
    }
}
