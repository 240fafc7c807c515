/*
 * A mission-outcome page whose choices record success or failure in
 * ResolutionController.MissionCompleted. The question text and final-mission sprite depend on
 * whether the final mission has been revealed. Once it has, any success choice makes
 * WillGameEndOnNext true, and the game-over type it reports is Victory.
 */
using UnityEngine;

public class ResolutionMission : MenuPageSelectionsBase, ICanEndGame
{
    public UISprite SpriteFinalMission;
    public UILabel LblQuestion;
    public UILabel LblMeldTokenReminder;

    public GameOverType GetGameOverType()
    {
        return GameOverType.Victory;
    }

    public bool WillGameEndOnNext()
    {
        return ( XCOMGame.CurrentGame.FinalMissionRevealed && (_curIndex != 0) );
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        base.LoadResolutionInstructionPage(game);

        // The meld-token reminder starts hidden and appears only after a failure choice.
        LblMeldTokenReminder.gameObject.SetActive(false);
        SpriteFinalMission.gameObject.SetActive(game.FinalMissionRevealed);
        if (game.FinalMissionRevealed)
            LblQuestion.text = Localization.Get("UI_Resolution_FinalMissionComplete");
        else
            LblQuestion.text = Localization.Get("UI_Resolution_MissionComplete");
    }

    protected override void HandleButtonSelected(SelectionButton selection)
    {
        base.HandleButtonSelected(selection);

        // Next becomes available as soon as any outcome is picked.
        GameController.Instance.ResolutionScreen.SetNextButtonVisible(true);

        // NOTE: index 0 is failure, any other index is success
        ResolutionController.MissionCompleted = (_curIndex != 0);

        if (ResolutionController.MissionCompleted == false)
        {
            LblMeldTokenReminder.gameObject.SetActive(true);
        }
        else{
            LblMeldTokenReminder.gameObject.SetActive(false);
        }
    }
}
