/*
 * Lets the player step through invasion plans, showing each plan's image with its localized name
 * and description. The chosen plan goes to the setup screen when moving on to the next page.
 * Loading starts from the game's current plan. The description is typed out after a two-frame
 * delay that first processes the text and then reveals it.
 */
using System.Collections;
using UnityEngine;

public class SetupInvasionPage : MenuPageBase
{
    public UITexture TexInvasion;
    public UILabel LblInvasionName;
    public UILabel LblInvasionDesc;
    public TypewriterEffect EffectDesc;

    int _planIndex;

    public void NextInvasionPlan()
    {
        _planIndex++;
        // Seven plans are cycled with the expansion and five without, so the last two plan values
        // can only be reached with the expansion.
        int cycleNum = 7;

        if (!GameSettings.EvolutionExpansion)
            cycleNum -= 2;

        // Stepping past the end wraps to plan 0; without the expansion, index 5 wraps to 0.
        if (_planIndex >= cycleNum)
        {
            _planIndex = 0;
        }

        LoadPlanType((AIPlanType)_planIndex);

        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void PrevInvasionPlan()
    {
        _planIndex--;
        int cycleNum = 7;

        if (!GameSettings.EvolutionExpansion)
            cycleNum -= 2;

        // Stepping back from 0 wraps to the last available plan, index 6 or 4.
        if (_planIndex < 0)
        {
            _planIndex = cycleNum - 1;
        }

        LoadPlanType((AIPlanType)_planIndex);

        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void OnHelpButtonClicked()
    {
        HelpController.ShowHelpPage("InvasionPlan");
    }

    public override void OnNextPage()
    {
        // The chosen index goes to the setup screen before the base handles the page change.
        GameController.Instance.SetupScreen.SetAlienInvasionPlanType((AIPlanType)_planIndex);
        base.OnNextPage();
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        _planIndex = (int)game.InvasionPlanType;

        LoadPlanType(game.InvasionPlanType);

        EffectDesc.GetComponent<UILabel>().alpha = 0.0f;

        StartCoroutine(CoroutineFinishLoad());
    }

    protected override void UnloadPage()
    {
        UnloadTexture(TexInvasion);
    }

    public static string GetInvasionResourcePath(AIPlanType invasionPlan)
    {
        return string.Format("Textures/Invasion_{0}", invasionPlan.ToString());
    }

    void LoadPlanType(AIPlanType plan)
    {
        // -- Load localized texture specific to the language
        UnloadTexture(TexInvasion);
        // Tries a language-specific image first, the plan path with an underscore and the current
        // language appended. It falls back to the plain path when nothing loads.
        string localizedTextureFilepath = string.Format("{0}_{1}", GetInvasionResourcePath(plan), Localization.language);
        TexInvasion.mainTexture = Resources.Load<Texture2D>(localizedTextureFilepath);
        if (TexInvasion.mainTexture == null)
        {
            // No localized image exists -- use the default texture.
            TexInvasion.mainTexture = Resources.Load<Texture2D>(GetInvasionResourcePath(plan));
        }

        string planName = AIBase.GetLocalizedName(plan);
        LblInvasionName.text = planName;
        LblInvasionDesc.text = string.Format(GameController.TextColorPrefix + Localization.Get("UI_Setup_InvasionPlanDescription"), planName);
    }

    private IEnumerator CoroutineFinishLoad()
    {
        yield return null;
        LblInvasionDesc.ProcessText();
        EffectDesc.Finish();

        yield return null;

        EffectDesc.GetComponent<UILabel>().alpha = 1.0f;
        EffectDesc.ResetToBeginning();
    }
}
