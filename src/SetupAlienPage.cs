/*
 * Shows the game's three alien types in the first three views, and any elite form in the matching
 * view three slots later, then reveals the description with a typewriter effect. Loading hides the
 * description label. A coroutine waits one frame, then processes the text and finishes the effect.
 * After a second frame it makes the label visible and restarts the typing.
 */
using System.Collections;
using UnityEngine;

public class SetupAlienPage : MenuPageBase
{
    public SetupAlienView[] TexAliens;
    public UIGrid LayoutAliens;
    public UILabel LblAlienThreatDesc;
    public TypewriterEffect EffectDesc;

    public void OnHelpButtonClicked()
    {
        HelpController.ShowHelpPage("Enemy");
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        AlienType[] contableTypes = game.AlienTypes;

        // Any other count logs and leaves the page unloaded, since the views are addressed as i
        // and i + 3.
        if (contableTypes.Length != 3)
        {
            Debug.Log("SetupAlienPage.LoadPage() - Expecting 3 alien types but did not receive 3");
            return;
        }

        string currentEliteType = string.Empty;
        // The grid hides inactive views only when no type has an elite form; a single elite turns
        // this off for the whole layout.
        LayoutAliens.hideInactive = true;
        for (int i = 0; i < contableTypes.Length; i++)
        {
            TexAliens[i].Load(contableTypes[i].ToString());

            currentEliteType = GetEliteAlienNameForType(contableTypes[i]);

            if (string.IsNullOrEmpty(currentEliteType))
            {
                // Types other than Sectoid and Muton have no elite form, so their slot i + 3 is
                // deactivated.
                TexAliens[i + 3].gameObject.SetActive(false);
            }
            else
            {
                TexAliens[i + 3].Load(currentEliteType);
                LayoutAliens.hideInactive = false;
            }
        }

        LayoutAliens.Reposition();

        LblAlienThreatDesc.text = string.Format(Localization.Get("UI_Setup_Aliens_Description"));

        EffectDesc.GetComponent<UILabel>().alpha = 0.0f;

        StartCoroutine(CoroutineFinishLoad());
    }

    protected override void UnloadPage()
    {
        base.UnloadPage();
        for (int i = 0; i < TexAliens.Length; i++)
        {
            TexAliens[i].Unload();
        }
    }

    static string GetEliteAlienNameForType(AlienType alien)
    {
        switch (alien)
        {
            case AlienType.Sectoid:
                return "SectoidCommander";
            case AlienType.Muton:
                return "MutonElite";
            default:
                return string.Empty;
        }
    }

    private IEnumerator CoroutineFinishLoad()
    {
        yield return null;
        LblAlienThreatDesc.ProcessText();
        EffectDesc.Finish();

        yield return null;

        EffectDesc.GetComponent<UILabel>().alpha = 1.0f;
        EffectDesc.ResetToBeginning();
    }
}
