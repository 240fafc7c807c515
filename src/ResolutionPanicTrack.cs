/*
 * Shows each continent's panic level as a draggable token sorted into normal, danger and panic
 * grids, and writes a new level back to the game whenever a token is dropped. Start subscribes to
 * every token's drop event. Loading the page places the tokens by the game's current states. Each
 * drop then reads which grid the token now sits in, updates the model and refreshes the warning
 * labels. Whether the game ends is read from the current game's own game-over flag.
 */
using UnityEngine;

public class ResolutionPanicTrack : MenuPageBase, ICanEndGame
{
    public ResolutionPanicTrackContinent[] ContinentTokens;
    public UILabel LblPanicWarning;
    public UILabel LblPanicReminder;
    public UITexture TexPanicTrack;
    public UIGrid LayoutNormal;
    public UIGrid LayoutDanger;
    public UIGrid LayoutPanic;

    private XCOMGame _gameModel;

    // Use this for initialization
    void Start()
    {
        foreach (ResolutionPanicTrackContinent token in ContinentTokens)
        {
            token.PanicLevelChanged += HandleContinentPanicChanged;
        }
    }

    public bool WillGameEndOnNext()
    {
        // Game end comes from the shared current game, not from _gameModel or anything chosen on
        // this page.
        return XCOMGame.CurrentGame.IsGameOver;
    }

    protected override void LoadResolutionInstructionPage(XCOMGame gameModel)
    {
        GameController.Instance.ResolutionScreen.SetNextButtonVisible(true);

        TexPanicTrack.mainTexture = Resources.Load<Texture>("Textures/PanicTrack3");

        Location[] locs = gameModel.AllLocations;
        _gameModel = gameModel;
        Location loc = null;

        for (int i = 0; i < locs.Length; i++)
        {
            loc = locs[i];
            // if its orbit location, ignore it and continue onto the next location
            if (loc.ID == LocationType.Orbit)
            {
                continue;
            }

            // Tokens are picked by location ID minus one, so a location whose ID casts to 3 uses
            // ContinentTokens[2].
            ResolutionPanicTrackContinent continent = ContinentTokens[(int)loc.ID - 1];
            continent.LoadContinent(loc.ID);

            switch (loc.State)
            {
                case Location.Status.Danger:
                    LayoutDanger.AddChild(continent.transform);
                    break;
                case Location.Status.Panic:
                    LayoutPanic.AddChild(continent.transform);
                    break;
                // Any state other than Danger or Panic lands in the normal grid.
                default:
                    LayoutNormal.AddChild(continent.transform);
                    break;
            }
        }

        // Each grid lays out its children once, after all the tokens have been moved in.
        LayoutNormal.Reposition();
        LayoutDanger.Reposition();
        LayoutPanic.Reposition();

        // The one-continent reminder starts hidden and shows only after a drop, while the
        // two-or-more warning is set from the loaded state.
        LblPanicReminder.gameObject.SetActive(false);

        LblPanicWarning.gameObject.SetActive(_gameModel.GetNumberOfLocationsInState(Location.Status.Panic) >= 2);
    }

    protected override void UnloadPage()
    {
        // Frees each token texture and the track texture after the base unload.
        base.UnloadPage();

        foreach (ResolutionPanicTrackContinent token in ContinentTokens)
        {
            UnloadTexture(token.TexContinentToken);
        }

        UnloadTexture(TexPanicTrack);
    }

    private void HandleContinentPanicChanged(ResolutionPanicTrackContinent movedToken)
    {
        // The drop handler goes by the grid the token ended up under. Any parent that is neither
        // the normal nor the danger grid, including no grid found, counts as panic.
        UIGrid newParent = NGUITools.FindInParents<UIGrid>(movedToken.transform);
        if (newParent == LayoutNormal)
        {
            _gameModel.SetLocationStatus(movedToken.Model, Location.Status.Normal);
        }
        else if (newParent == LayoutDanger)
        {
            _gameModel.SetLocationStatus(movedToken.Model, Location.Status.Danger);
        }
        else
        {
            _gameModel.SetLocationStatus(movedToken.Model, Location.Status.Panic);
        }

        // Labels follow the panic count: 0 hides both, 1 shows the reminder naming that continent,
        // and 2 or more shows only the warning.
        int panicQty = _gameModel.GetNumberOfLocationsInState(Location.Status.Panic);
        if (panicQty > 0)
        {
            if (panicQty >= 2)
            {
                LblPanicReminder.gameObject.SetActive(false);
                LblPanicWarning.gameObject.SetActive(true);
            }
            else
            {
                LblPanicWarning.gameObject.SetActive(false);
                LblPanicReminder.gameObject.SetActive(true);

                LocationType locType = _gameModel.GetFirstLocationInState(Location.Status.Panic);
                // If the lookup yields INVALID, the handler logs a warning, keeps the reminder
                // hidden and stops.
                if (locType == LocationType.INVALID)
                {
                    Debug.LogWarning("Continent with INVALID LocationType in play");
                    LblPanicReminder.gameObject.SetActive(false);
                    return;
                }

                LblPanicReminder.text = string.Format(Localization.Get("UI_Resolution_PanicReminder"), Location.GetLocationName(locType));
            }
        }
        else
        {
            LblPanicReminder.gameObject.SetActive(false);
            LblPanicWarning.gameObject.SetActive(false);
        }
    }
}
