/*
 * Shows the starting panic track. Each of the six non-orbit continents gets a token placed in the
 * layout for its starting panic level, and a localized description is typed out afterward.
 * Locations are sorted by starting level, so tokens fill their slots in ascending order. A
 * two-frame coroutine processes the text and then reveals it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SetupPanic : MenuPageBase
{
    public UITexture PanicTrack;
    public UIGrid[] PanicLayouts;
    public UITexture[] TexTokens;
    public UILabel LblPanicDescription;
    public TypewriterEffect EffectDesc;

    public void OnHelpButtonClicked()
    {
        HelpController.ShowHelpPage("Panic");
    }

    protected override void LoadResolutionInstructionPage(XCOMGame game)
    {
        base.LoadResolutionInstructionPage(game);
        PanicTrack.mainTexture = Resources.Load<Texture2D>("Textures/PanicTrack");

        List<Location> locations = new List<Location>(game.AllLocations);
        locations.RemoveAll(loc => loc.ID == LocationType.Orbit);
        // Sorting by starting level decides which token slot each continent uses. List.Sort is not
        // stable, so continents with equal levels may land in either order.
        locations.Sort((x, y) => x.StartingPanicLevel.CompareTo(y.StartingPanicLevel));

        // If either size check fails, the page logs an error and is left without tokens or a
        // description.
        if (locations.Count != 6)
        {
            Debug.LogError("SetupPanic.LoadPage - Expected 6 locations, but had: " + locations.Count);
            return;
        }

        if (TexTokens.Length != locations.Count)
        {
            Debug.LogError("SetupPanic has " + locations.Count + " locations but : " + TexTokens.Length + " textures");
            return;
        }

        StringBuilder builder = new StringBuilder();
        builder.Append(Localization.Get("UI_Setup_PanicTrack"));

        // -- For each location sorted by their level and with ascending index, assign them to their proper layout
        for (int i = 0; i < locations.Count; ++i)
        {
            Location loc = locations[i];
            TexTokens[i].mainTexture = Resources.Load<Texture2D>(GetContinentTokenResourcePathForLocation(loc.ID));

            // The starting panic level is used directly as the layout index, so it must fall
            // within PanicLayouts; level 2 puts the token under PanicLayouts[2].
            TexTokens[i].transform.parent = PanicLayouts[loc.StartingPanicLevel].transform;
        }

        // -- Refresh layouts
        for (int i = 0; i < PanicLayouts.Length; i++)
        {
            PanicLayouts[i].Reposition();
        }

        LblPanicDescription.text = builder.ToString();

        EffectDesc.GetComponent<UILabel>().alpha = 0.0f;

        StartCoroutine(CoroutineFinishLoad());
    }

    protected override void UnloadPage()
    {
        base.UnloadPage();
        for (int i = 0; i < TexTokens.Length; i++)
        {
            UnloadTexture(TexTokens[i]);
        }
    }

    public static string GetContinentTokenResourcePathForLocation(LocationType locType)
    {
        // Europe gives Textures/Token_Europe; the panic-track continent tokens load from this same
        // path.
        return string.Format("Textures/Token_{0}", locType.ToString());
    }

    private IEnumerator CoroutineFinishLoad()
    {
        yield return null;
        LblPanicDescription.ProcessText();
        EffectDesc.Finish();

        yield return null;

        EffectDesc.GetComponent<UILabel>().alpha = 1.0f;
        EffectDesc.ResetToBeginning();
    }
}
