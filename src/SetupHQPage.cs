/*
 * Shows the HQ token, the HQ continent's picture, and a title and description naming that
 * continent and its asset, then types the description out. The expansion setting chooses which
 * description text is used. Loading hides the description label. The coroutine processes the text
 * and finishes the effect one frame later, then shows the label and restarts the typing on the
 * next frame.
 */
using System.Collections;
using UnityEngine;

public class SetupHQPage : MenuPageBase
{
    public UITexture TexHQToken;
    public UITexture TexDestination;
    public UILabel LblHQTitle;
    public UILabel LblHQDescription;
    public TypewriterEffect EffectDesc;

    public void OnHelpButtonClicked()
    {
        HelpController.ShowHelpPage("Assets");
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        TexHQToken.mainTexture = Resources.Load<Texture2D>("Textures/HQ");
        TexDestination.mainTexture = Resources.Load<Texture2D>(GetResourcePathForContinent(game.HQLocation));
        // Width follows the continent picture's aspect ratio at the current height; for Europe, a
        // height of 200 gives (int)(200 * 1.53) = 306.
        TexDestination.width = (int)(TexDestination.height * ContinentSourceAspectRatio(game.HQLocation));
        LblHQTitle.text = string.Format(GameController.TextColorPrefix + Localization.Get("UI_Setup_HQSelection_Title"), Location.GetLocationName(game.HQLocation));
        // Both branches pass the same arguments; only the localization key differs.
        if(GameSettings.EvolutionExpansion)
            LblHQDescription.text = string.Format(GameController.TextColorPrefix + Localization.Get("UI_Setup_HQSelected_Description_Expansion"), Location.GetLocationName(game.HQLocation), GetAssetForHQContinent(game.HQLocation));
        else
            LblHQDescription.text = string.Format(GameController.TextColorPrefix + Localization.Get("UI_Setup_HQSelected_Description"), Location.GetLocationName(game.HQLocation), GetAssetForHQContinent(game.HQLocation));

        LblHQDescription.ProcessText();

        EffectDesc.GetComponent<UILabel>().alpha = 0.0f;

        StartCoroutine(CoroutineFinishLoad());
    }

    protected override void UnloadPage()
    {
        // Typing is forced to finish before the base unload runs.
        TypewriterEffect tw = LblHQDescription.GetComponent<TypewriterEffect>();
        tw.Finish();
        base.UnloadPage();
        UnloadTexture(TexHQToken);
        UnloadTexture(TexDestination);
    }

    protected static string GetResourcePathForContinent(LocationType loc)
    {
        return string.Format("Textures/Continents/{0}_Normal", loc.ToString());
    }

    /// <summary>
    /// Returns the Location Asset from the Localization Dec for the given continent
    /// </summary>
    public static string GetAssetForHQContinent(LocationType continent)
    {
        // The continent name goes into the key, so Europe looks up Location_Europe_Asset.
        return Localization.Get(string.Format("Location_{0}_Asset", continent.ToString()));
    }

    /// <summary>
    /// Width-to-height ratios for each continent picture; any other location, such as Orbit, gets
    /// 1.
    /// </summary>
    public static float ContinentSourceAspectRatio(LocationType locID)
    {
        switch (locID)
        {
            case LocationType.Africa:
                return 0.856f;
            case LocationType.Asia:
                return 1.364f;
            case LocationType.Australia:
                return 1.32f;
            case LocationType.Europe:
                return 1.53f;
            case LocationType.NorthAmerica:
                return 1.474f;
            case LocationType.SouthAmerica:
                return 0.674f;
            default:
                return 1;
        }
    }

    private IEnumerator CoroutineFinishLoad()
    {
        yield return null;
        LblHQDescription.ProcessText();
        EffectDesc.Finish();

        yield return null;

        EffectDesc.GetComponent<UILabel>().alpha = 1.0f;
        EffectDesc.ResetToBeginning();
    }
}
