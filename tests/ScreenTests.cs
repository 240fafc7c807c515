/*
 * Drives the game's screens through GameController, starting each test from TestScene.Start. The
 * tests cover the title and its reminder, game selection, the set-up pages, the timed phase, the
 * resolution pages and the game-over cutscene. Each one checks which screen objects are active
 * after a transition. Tests that skip the early screens build a model with XCOMGame.CreateNewGame
 * and SetupNextRound and jump to a state with TransitionToGameScreen. Key input is a PressKey
 * followed by one Engine.Step. Tests that set the static ResolutionController.MissionCompleted
 * reset it at the end, because it outlives the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The screens as GameController joins them: title, selection, set-up, timed, resolution, game over.</summary>
public class ScreenTests
{
    [Fact]
    public void StartShowsTheTitleAndTheReminderOnlyOnTheFirstStart()
    {
        GameController game = TestScene.Start();
        MonoBehaviour[] others = { game.GameSelectionScreen, game.SetupScreen, game.TimedCutsceneScreen, game.TimedScreen,
                                   game.ResolutionCutsceneScreen, game.ResolutionScreen, game.EndGameCutsceneScreen, game.StoreScreen };
        Assert.True(game.TitleScreen.gameObject.activeSelf);
        Assert.All(others, screen => Assert.False(screen.gameObject.activeSelf));

        // The reminder fade has not begun after 1.1 seconds but has after 1.6, which brackets when
        // the reminder appears on a first start.
        TweenAlpha fade = game.TitleScreen.ReminderScreen.TweenFade;
        Engine.Run(1.1f);
        Assert.Equal(0f, fade.tweenFactor);
        Engine.Run(0.5f);
        Assert.True(fade.tweenFactor > 0f);

        game.TitleScreen.OnTapToContinue();
        Engine.Run(1f);
        // Scene.Load is called directly rather than TestScene.Start, so the PlayerPrefs written
        // during the first start survive and this counts as a second start.
        Scene.Load();
        Engine.Step();
        Engine.Run(2f);
        // Read from GameController.Instance after the reload, so the check is on the newly loaded
        // title screen.
        TweenAlpha secondFade = GameController.Instance.TitleScreen.ReminderScreen.TweenFade;
        Assert.Equal(0f, secondFade.tweenFactor);
        Assert.False(secondFade.enabled);
    }

    [Fact]
    public void GameSelectionSetsTheExpansionAndOpensSetup()
    {
        GameController game = TestScene.Start();

        game.TitleScreen.OnPlay();
        game.GameSelectionScreen.PlayEvolution();
        // The 1.5 seconds let the screen transition finish before the active flags are checked.
        Engine.Run(1.5f);
        Assert.True(GameSettings.EvolutionExpansion);
        Assert.True(game.SetupScreen.gameObject.activeSelf);
        Assert.False(game.GameSelectionScreen.gameObject.activeSelf);
        Assert.False(game.SetupScreen.TutorialButton.activeSelf);

        // Returning to game selection directly, without running frames, is enough for PlayCoreGame
        // to switch the flag and open set-up again.
        game.TransitionToGameScreen(GameController.GameStates.GameSelection);
        game.GameSelectionScreen.PlayCoreGame();
        Assert.False(GameSettings.EvolutionExpansion);
        Assert.True(game.SetupScreen.gameObject.activeSelf);
        Assert.True(game.SetupScreen.TutorialButton.activeSelf);
        Assert.False(game.TimedCutsceneScreen.gameObject.activeSelf);
    }

    [Fact]
    public void SetupPagesMakeTheGameAndTheHQPageNamesItsHQ()
    {
        GameController game = TestScene.Start();
        // Forced off so the page count reads "of 6" and the tutorial dialog appears.
        GameSettings.EvolutionExpansion = false;
        SetupController setup = game.SetupScreen;
        game.TransitionToGameScreen(GameController.GameStates.Setup);
        Assert.Equal("Step 1 of 6", setup.LblSetupStep.text);
        Assert.NotEqual(AIPlanType.Infiltration, XCOMGame.CurrentGame.InvasionPlanType);

        ((MenuPageSelectionsBase)setup.pages[0]).Choices[(int)Difficulty.Expert].OnClick();
        setup.OnNextPage();
        // The tutorial dialog appears after the first Next; skipping it lets set-up continue.
        Assert.True(setup.TweenTutorialDialog.gameObject.activeSelf);
        setup.TutorialStartSkip();
        ((MenuPageSelectionsBase)setup.pages[1]).Choices[1].OnClick();
        // The second choice on the player-count page gives two players.
        Assert.Equal(2, XCOMGame.CurrentGame.PlayerCount);
        AlienType[] expertPool = { AlienType.Muton, AlienType.Chryssalid, AlienType.CyberDisc, AlienType.Sectopod, AlienType.Ethereal };
        // Expert draws three different alien types, all from the five in expertPool.
        Assert.Equal(3, XCOMGame.CurrentGame.AlienTypes.Distinct().Count());
        Assert.All(XCOMGame.CurrentGame.AlienTypes, alien => Assert.Contains(alien, expertPool));
        setup.SetAlienInvasionPlanType(AIPlanType.Infiltration);
        for (int i = 0; i < 3; i++) setup.OnNextPage();
        Engine.Run(0.1f);

        XCOMGame made = XCOMGame.CurrentGame;
        Assert.Equal(Difficulty.Expert, made.GameDifficulty);
        Assert.Equal(2, made.PlayerCount);
        Assert.Equal(AIPlanType.Infiltration, made.InvasionPlanType);
        // Infiltration starts two continents at panic 0, three at 1 and one at 3, with the HQ at 3.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 3 }, made.AllLocations.Where(l => l.ID != LocationType.Orbit).Select(l => l.StartingPanicLevel).OrderBy(p => p));
        // Exactly one location is the HQ, and it must match HQLocation.
        Location hq = Assert.Single(made.AllLocations, l => l.IsHQ);
        Assert.Equal(made.HQLocation, hq.ID);
        Assert.Equal(3, hq.StartingPanicLevel);
        Assert.Equal("Step 5 of 6", setup.LblSetupStep.text);
        Assert.EndsWith("Headquarters: " + Localization.Get("Location_" + made.HQLocation + "_Name"), ((SetupHQPage)setup.pages[4]).LblHQTitle.text);
    }

    [Fact]
    public void TimedPhaseRunsMessagesPausesAndEndsInTheResolutionCutscene()
    {
        GameController game = TestScene.Start();
        // Normal difficulty, four players and Infiltration; the same model set-up recurs in the
        // later tests.
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        model.SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Timed);
        UILabel title = game.TimedScreen.ActiveMessage.LblTitle;
        // The start button stays hidden while a message is active.
        Assert.False(game.TimedScreen.ButtonStart.gameObject.activeSelf);
        Assert.True(game.TimedScreen.ActiveMessage.gameObject.activeSelf);
        Assert.Equal("New Technology", title.text);
        // an open forecast view shows new forecasts at once
        game.TimedScreen.OnForecastButton();
        model.AddForecastedUFOs(new System.Collections.Generic.Dictionary<LocationType, int> { { LocationType.Asia, 2 } });
        Assert.Equal(2, game.TimedScreen.ContentArea.ForecastView.AsiaLocations.Count(ufo => ufo.gameObject.activeSelf));
        // With the forecast view already open, the new forecasts show at once and the button's
        // "new" tween stays off.
        Assert.False(game.TimedScreen.ButtonForecast.TweenNew.enabled);

        // 10.2 seconds of frames bring the budget message up.
        Engine.Run(10.2f);
        Assert.Equal("Budget: 13", title.text);
        // Pressing D at this point leaves the budget message in place.
        Engine.PressKey(KeyCode.D);
        Engine.Step();
        Assert.Equal("Budget: 13", title.text);

        // While paused, two seconds pass without RemainingMessageTime changing, and PauseTime sits
        // near 18.
        Engine.PressKey(KeyCode.P);
        Engine.Step();
        float left = model.RemainingMessageTime;
        Engine.Run(2f);
        Assert.True(model.IsPaused);
        Assert.Equal(left, model.RemainingMessageTime);
        Assert.InRange(model.PauseTime, 17.9f, 18.05f);
        Engine.PressKey(KeyCode.P);
        Engine.Step();
        Assert.False(model.IsPaused);

        // After unpausing, D moves on to the mission choice.
        Engine.PressKey(KeyCode.D);
        Engine.Step();
        Assert.Equal("Choose Mission", title.text);

        // Each pass waits 1.1 seconds and confirms the active message until the timed screen
        // closes; the bound of 60 keeps a screen that never closes from looping forever.
        for (int i = 0; i < 60 && game.TimedScreen.gameObject.activeSelf; i++)
        {
            Engine.Run(1.1f);
            game.TimedScreen.OnActiveMessageConfirmed();
        }
        Assert.False(game.TimedScreen.gameObject.activeSelf);
        Assert.True(game.ResolutionCutsceneScreen.gameObject.activeSelf);
        Assert.True(GameController.GameInProgress());
    }

    /// <summary>
    /// Presses N and runs one frame so the key is handled before the caller checks anything.
    /// </summary>
    static void PressNext()
    {
        Engine.PressKey(KeyCode.N);
        Engine.Step();
    }

    [Fact]
    public void PanicTrackMovesContinentsAndTwoPanicsEndTheGame()
    {
        GameController game = TestScene.Start();
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        model.SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Resolution);
        game.ResolutionScreen.GoToPage(ResolutionController.IndexContinentPanic);
        ResolutionPanicTrack track = (ResolutionPanicTrack)game.ResolutionScreen.ResolutionPages[ResolutionController.IndexContinentPanic];
        // One frame so the panic page is laid out before its tokens are moved.
        Engine.Step();

        // The tokens are indexed by LocationType value minus one.
        ResolutionPanicTrackContinent europe = track.ContinentTokens[(int)LocationType.Europe - 1];
        // The token is placed in the panic layout and its change handler called directly, which
        // marks Europe as in panic.
        track.LayoutPanic.AddChild(europe.transform);
        europe.PanicLevelChanged(europe);
        Assert.Equal(Location.Status.Panic, model.GetLocationStatus(LocationType.Europe));
        Assert.Equal("Europe is in panic.", track.LblPanicReminder.text);
        // One continent in panic does not end the game; a second one (Asia) does.
        Assert.False(track.WillGameEndOnNext());

        ResolutionPanicTrackContinent asia = track.ContinentTokens[(int)LocationType.Asia - 1];
        track.LayoutPanic.AddChild(asia.transform);
        asia.PanicLevelChanged(asia);
        Assert.True(track.WillGameEndOnNext());
        Assert.True(track.LblPanicWarning.gameObject.activeSelf);

        PressNext();
        Assert.True(game.EndGameCutsceneScreen.gameObject.activeSelf);
        Assert.False(game.ResolutionScreen.gameObject.activeSelf);
    }

    [Fact]
    public void BaseMissionAndUFOChoicesSetTheOutcomeAndPassingTheLastPageStartsTheNextRound()
    {
        GameController game = TestScene.Start();
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        model.SetupNextRound();
        ResolutionController resolution = game.ResolutionScreen;
        game.TransitionToGameScreen(GameController.GameStates.Resolution);
        Assert.Equal("Resolution Step 1 of 14", resolution.ResolutionTitle.text);
        // Starting on page 0, IndexBaseDestroyed Next presses reach the base page.
        for (int i = 0; i < ResolutionController.IndexBaseDestroyed; i++) PressNext();
        ResolutionXCOMBase xcomBase = Assert.IsType<ResolutionXCOMBase>(resolution.ResolutionPages[ResolutionController.IndexBaseDestroyed]);
        Assert.True(xcomBase.gameObject.activeSelf);
        // Next stays hidden until a base choice is made.
        Assert.False(resolution.ButtonNext.gameObject.activeSelf);

        // The second choice destroys the base and would end the game; the first choice undoes
        // both.
        xcomBase.Choices[1].OnClick();
        Assert.True(model.XCOMBaseDestroyed);
        Assert.True(xcomBase.WillGameEndOnNext());
        xcomBase.Choices[0].OnClick();
        Assert.False(model.XCOMBaseDestroyed);
        Assert.False(xcomBase.WillGameEndOnNext());
        for (int i = ResolutionController.IndexBaseDestroyed; i < ResolutionController.IndexMissionComplete; i++) PressNext();

        ResolutionMission mission = Assert.IsType<ResolutionMission>(resolution.ResolutionPages[ResolutionController.IndexMissionComplete]);
        Assert.True(mission.gameObject.activeSelf);
        mission.Choices[1].OnClick();
        Assert.True(ResolutionController.MissionCompleted);
        Assert.False(mission.WillGameEndOnNext());
        for (int i = ResolutionController.IndexMissionComplete; i < ResolutionController.IndexUFOsInOrbit; i++) PressNext();
        ((ResolutionUFOs)resolution.ResolutionPages[ResolutionController.IndexUFOsInOrbit]).Choices[2].OnClick();
        // Next on the UFO page, the last one, ends the round: round 2 starts with one mission
        // completed, two UFOs in orbit from the third choice, and the timed cutscene showing.
        PressNext();

        Assert.Equal(2, model.RoundNumber);
        Assert.Equal(1, model.NumMissionsCompleted);
        Assert.Equal(2, model.NumUFOsInOrbit);
        Assert.True(game.TimedCutsceneScreen.gameObject.activeSelf);
        Assert.False(game.ResolutionScreen.gameObject.activeSelf);
        // MissionCompleted is static, so it is reset to keep it from leaking into other tests.
        ResolutionController.MissionCompleted = false;
    }

    [Fact]
    public void FinalMissionSuccessEndsTheGame()
    {
        GameController game = TestScene.Start();
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        model.SetupNextRound();
        model.FinalMissionRevealed = true;
        game.TransitionToGameScreen(GameController.GameStates.Resolution);
        Assert.Equal("Resolution Step 1 of 15", game.ResolutionScreen.ResolutionTitle.text);
        game.ResolutionScreen.GoToPage(ResolutionController.IndexMissionComplete + 1);
        // With the final mission revealed, the mission page sits one index after
        // IndexMissionComplete, in FinalMissionResolutionPages.
        ResolutionMission mission = Assert.IsType<ResolutionMission>(game.ResolutionScreen.FinalMissionResolutionPages[ResolutionController.IndexMissionComplete + 1]);

        mission.Choices[1].OnClick();
        Assert.True(mission.WillGameEndOnNext());
        game.ResolutionScreen.NextPage();

        Assert.True(game.EndGameCutsceneScreen.gameObject.activeSelf);
        // The game ends without a new round starting, so the round number stays at 1.
        Assert.Equal(1, model.RoundNumber);
        ResolutionController.MissionCompleted = false;
    }

    [Fact]
    public void GameOverShowsTheOutcomeAndContinueReturnsToTheTitleWithoutTheSave()
    {
        GameController game = TestScene.Start();
        GameOverCutsceneController end = game.EndGameCutsceneScreen;
        Animator[] anims = { end.VictoryAnim, end.DefeatPanicAnim, end.DefeatBaseDestroyedAnim };
        // All three animations start inactive, so Assert.Single can find the one the cutscene
        // turned on.
        foreach (Animator anim in anims) anim.gameObject.SetActive(false);
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Hard, 2, AIPlanType.Infiltration);

        // Shows the cutscene, saves, then continues; continuing must return to the title and leave
        // no game in progress even though a save was just made.
        Animator ShownThenContinue()
        {
            game.TransitionToGameScreen(GameController.GameStates.EndGameCutscene);
            Animator shown = Assert.Single(anims, anim => anim.gameObject.activeSelf);
            GameController.SaveActiveGame();
            end.OnContinueClicked();
            Assert.True(game.TitleScreen.gameObject.activeSelf);
            Assert.False(end.gameObject.activeSelf);
            Assert.False(GameController.GameInProgress());
            return shown;
        }

        Assert.Same(end.VictoryAnim, ShownThenContinue());
        Assert.Equal("Hard", end.VictoryDifficulty.text);
        // Two of the victory soldier slots are active for the two-player game.
        Assert.Equal(2, end.VictorySoldiers.Count(soldier => soldier.activeSelf));
        model.XCOMBaseDestroyed = true;
        Assert.Same(end.DefeatBaseDestroyedAnim, ShownThenContinue());
        // XCOMBaseDestroyed is still true here, so two continents in panic select the panic defeat
        // over the base-destroyed one.
        model.SetLocationStatus(LocationType.Europe, Location.Status.Panic);
        model.SetLocationStatus(LocationType.Asia, Location.Status.Panic);
        Assert.Same(end.DefeatPanicAnim, ShownThenContinue());
    }
}
