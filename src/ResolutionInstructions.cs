/*
 * A resolution page that, on load, shows the role of its configured target player and makes the
 * resolution screen's Next button visible; it can also open its configured help topic.
 */
using UnityEngine;

public class ResolutionInstructions : MenuPageBase
{
    public PlayerType TargetPlayer;
    public string HelpTopic;
    public PlayerRoleView PlayerView;

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        base.LoadResolutionInstructionPage(game);

        PlayerView.LoadTargetPlayer(TargetPlayer);

        GameController.Instance.ResolutionScreen.SetNextButtonVisible(true);
    }

    public void GoToHelpPage()
    {
        HelpController.ShowHelpPage(HelpTopic);
    }
}
