/*
 * A resolution page that, after the base setup, inserts the game's round budget into the localized
 * audit-budget text as its first format argument.
 */
using UnityEngine;

public class ResolutionAuditBudget : ResolutionInstructions
{
    public UILabel ResolutionLabel;

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        base.LoadResolutionInstructionPage(game);

        ResolutionLabel.text = string.Format(Localization.Get("UI_Resolution_AuditBudget"), game.RoundBudget);
    }
}
