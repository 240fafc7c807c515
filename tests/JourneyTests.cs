/*
 * Walks whole player journeys through the live scene: timed play, saving and resuming, the
 * tutorial loop, help, the menu, options, the store, the version label and the news ticker. Input
 * comes as one-frame key presses (Engine.PressKey), direct button handlers and timed waits
 * (Engine.Run, Engine.Step). Resume stands for a restart on the same install: it rebuilds the
 * scene and loads the saved game, so the checks after it prove that state made the trip through
 * the save. Several tests compare a value read before and after Resume, or read the model through
 * its save XML with MessageIndex.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Journeys through the first commit's screens as the program joins them.</summary>
public class JourneyTests
{
    /// <summary>Restarts the app on the same install and resumes the saved game.</summary>
    static GameController Resume()
    {
        // Builds a fresh scene and runs one frame so its scripts are up before the saved game is
        // loaded into them.
        Scene.Load();
        Engine.Step();
        GameController.LoadGame();
        return GameController.Instance;
    }

    static int MessageIndex(XCOMGame model)
    {
        // Reads the message position from the save's RoundMessages/MessageIndex, the same data a
        // resume starts from.
        return int.Parse(model.SaveGame().Element("RoundMessages").Element("MessageIndex").Value);
    }

    [Fact]
    public void GameSavedMidRoundResumesAtTheSameMessageAndPauseTime()
    {
        GameController game = TestScene.Start();
        XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration).SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Timed);
        // Each pass waits 1.5 s and then holds D for one frame. The assertion below checks that
        // the two passes moved the round past its first message.
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(1.5f);
            Engine.PressKey(KeyCode.D);
            Engine.Step();
        }
        XCOMGame before = XCOMGame.CurrentGame;
        Assert.True(MessageIndex(before) > 0);

        game = Resume();

        XCOMGame after = XCOMGame.CurrentGame;
        // A different model instance shows that Resume built the game from the save rather than
        // keeping the old object.
        Assert.NotSame(before, after);
        Assert.Equal(before.RoundNumber, after.RoundNumber);
        Assert.Equal(MessageIndex(before), MessageIndex(after));
        Assert.Equal(before.CurrentMessage.GetType(), after.CurrentMessage.GetType());
        // Pause time must match to three decimal places, so a resume neither refunds nor charges
        // pause time.
        Assert.Equal(before.PauseTime, after.PauseTime, 3);
        Assert.True(game.TimedScreen.gameObject.activeSelf);
    }

    [Fact]
    public void GamesSavedAsEachPhaseEndsResumeAtTheNextCutscene()
    {
        GameController game = TestScene.Start();
        XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Infiltration).SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Timed);
        // The loop is capped at 100 passes (150 s of play) so the test ends even if the resolution
        // cutscene never shows.
        for (int i = 0; i < 100 && !game.ResolutionCutsceneScreen.gameObject.activeSelf; i++)
        {
            Engine.Run(1.5f);
            Engine.PressKey(KeyCode.D);
            Engine.Step();
        }

        game = Resume();
        Assert.True(game.ResolutionCutsceneScreen.gameObject.activeSelf);
        // The cutscene ends round 1 without starting round 2, so the resumed game is still in
        // round 1.
        Assert.Equal(1, XCOMGame.CurrentGame.RoundNumber);

        game.ResolutionCutsceneScreen.OnProceedButton();
        // Jumps straight to the UFOs-in-orbit page and picks its fourth choice; the assertions
        // after the next resume expect three UFOs in orbit from this pick.
        game.ResolutionScreen.GoToPage(ResolutionController.IndexUFOsInOrbit);
        ((ResolutionUFOs)game.ResolutionScreen.ResolutionPages[ResolutionController.IndexUFOsInOrbit]).Choices[3].OnClick();
        // N held for one frame moves the game on from resolution; the timed cutscene of round 2
        // must then be showing before it is saved and resumed.
        Engine.PressKey(KeyCode.N);
        Engine.Step();
        Assert.True(game.TimedCutsceneScreen.gameObject.activeSelf);

        game = Resume();
        Assert.True(game.TimedCutsceneScreen.gameObject.activeSelf);
        Assert.Equal(2, XCOMGame.CurrentGame.RoundNumber);
        Assert.Equal(3, XCOMGame.CurrentGame.NumUFOsInOrbit);
    }

    [Fact]
    public void TutorialStartsOnItsStartPageAndNextWalksBothRoundsToRoundThree()
    {
        GameController game = TestScene.Start();
        XCOMGame.CreateNewGame(Difficulty.Tutorial, 4);
        TutorialController tutorial = game.Tutorial;

        // TestScene.Log captures what the action writes. Debug.LogError prefixes "Error: ", so any
        // logged error fails the last assertion.
        string log = TestScene.Log(() =>
        {
            tutorial.StartTutorial();
            Assert.True(tutorial.TutorialWindow.IsVisible);
            // The start page is recognised by its first label reading "Tutorial" and by having no
            // TutorialAliens section.
            Assert.Equal("Tutorial", tutorial.TutorialWindow.LayoutMain.GetComponentsInChildren<UILabel>()[0].text);
            Assert.Empty(tutorial.TutorialWindow.GetComponentsInChildren<TutorialAliens>());

            // Capped at 20000 passes. Each pass taps only the first screen that will take input,
            // in this order: the tutorial window by N, the timed cutscene once its proceed button
            // is enabled, the resolution cutscene, then the next resolution page.
            for (int i = 0; i < 20000 && XCOMGame.CurrentGame.RoundNumber < 3; i++)
            {
                bool tapped = true;
                if (tutorial.TutorialWindow.IsVisible) Engine.PressKey(KeyCode.N);
                else if (game.TimedCutsceneScreen.gameObject.activeSelf && game.TimedCutsceneScreen.ButtonProceed.enabled) game.TimedCutsceneScreen.OnProceedButton();
                else if (game.ResolutionCutsceneScreen.gameObject.activeSelf) game.ResolutionCutsceneScreen.OnProceedButton();
                else if (game.ResolutionScreen.gameObject.activeSelf) game.ResolutionScreen.NextPage();
                else tapped = false;
                // After a tap it waits 1.5 s for the transition; with nothing to tap it runs one
                // frame, so timers move on in small steps.
                Engine.Run(tapped ? 1.5f : Engine.FrameTime);
            }
        });

        Assert.Equal(3, XCOMGame.CurrentGame.RoundNumber);
        Assert.DoesNotContain("Error", log);
    }

    [Fact]
    public void HelpListsTopicsByTitleIgnoringExpansionMarksAndOpensAPage()
    {
        GameController game = TestScene.Start();

        Assert.Equal("Budget", (string)HelpController.GetHelpPageXML("Budget").Attribute("id"));
        Assert.Equal("Aliens", HelpController.GetTitleOfPage("Enemy"));
        // The links are taken in their order in the contents page.
        string[] topics = HelpController.GetHelpPageXML(HelpController.kToCPageID).Elements("Link").Select(link => link.Value).ToArray();
        // The expected order follows page titles rather than ids, which is why Enemy, titled
        // Aliens, comes first.
        Assert.Equal(new[] { "Enemy", "BaseDefense", "Budget", "Crises", "ExaltTokens", "FinalMission", "GlobalDefense", "Assets",
            "InvasionPlan", "Mission", "OrbitalDefense", "Panic", "Refresh", "Research", "ReturnUnits", "TimedPhase", "UFOs" }, topics);

        // The assertion below expects the part before '|' to choose the page.
        HelpController.ShowHelpPage("Research|ResolveResearch");
        Engine.Run(0.5f);

        Assert.True(game.Help.HelpPage.gameObject.activeInHierarchy);
        Assert.Equal("Research", game.Help.HelpPage.HelpPageTopicID);

        // pages loaded by a query before the controller wakes still fill the contents
        UnityEngine.Object.Destroy(game.gameObject);
        // Destroy only queues the removal; this Step carries it out, so the query on the next line
        // runs with no live controller.
        Engine.Step();
        HelpController.GetHelpPageXML("Budget");
        Scene.Load();
        Engine.Step();
        // The rebuilt contents page must list as many topics as before, even though a page was
        // loaded while no controller existed.
        Assert.Equal(topics.Length, HelpController.GetHelpPageXML(HelpController.kToCPageID).Elements("Link").Count());
    }

    [Fact]
    public void MenuOffersQuitOnTitleAndEndGameInAGameWhichReturnsToTitle()
    {
        GameController game = TestScene.Start();
        GameController.ShowInGameMenu();
        // On the title screen the end button offers to quit the app; in a game (below) it offers
        // to end the game.
        Assert.Equal(Localization.Get("UI_Menu_ExitApp"), game.Menu.LabelEndGameButton.text);
        game.Menu.HideMainMenu();
        Engine.Run(1f);
        // A tween value of 0 after one second means the menu has faded out fully.
        Assert.Equal(0f, game.Menu.TweenVisible.value);

        XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Infiltration).SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Timed);
        Engine.Run(1f);
        GameController.ShowInGameMenu();
        Assert.Equal(Localization.Get("UI_Menu_EndGame"), game.Menu.LabelEndGameButton.text);
        game.Menu.ConfirmEndGame();
        Engine.Run(1f);

        Assert.True(game.TitleScreen.gameObject.activeSelf);
        Assert.False(game.TimedScreen.gameObject.activeSelf);
    }

    [Fact]
    public void OptionsSaveTheVolumesForTheNextStart()
    {
        GameController game = TestScene.Start();
        GameController.ShowInGameMenu();
        game.Menu.ShowOptions();
        Options options = game.Menu.OptionsParent;
        options.SliderMusic.value = 0.25f;
        options.SliderMusicChanged();
        options.SliderSFx.value = 0.5f;
        options.SliderSoundChanged();
        options.Hide();
        Engine.Run(1f);

        // Reload drops what is in memory and reads the file, so the volumes only survive if the
        // options code saved them.
        PlayerPrefs.Reload();
        Scene.Load();
        Engine.Step();

        Assert.Equal(0.25f, AudioController.Instance.MusicVolume);
        Assert.Equal(0.5f, AudioController.Instance.SFxVolume);
    }

    [Fact]
    public void StoreItemsOpenTheirAddresses()
    {
        GameController game = TestScene.Start();
        var urls = new[]
        {
            Tuple.Create(StoreItem.ItemID.BLC, "https://www.boardgamepublisher.example/en/products/battlelore-command/"),
            Tuple.Create(StoreItem.ItemID.HTMF, "macappstore://itunes.apple.com/us/app/hey-thats-my-fish!/id434986997?mt=12"),
            Tuple.Create(StoreItem.ItemID.ElderSignOmens, "https://itunes.apple.com/us/app/elder-sign-omens/id475812598?mt=12&uo=4"),
            Tuple.Create(StoreItem.ItemID.SWDice, "https://itunes.apple.com/us/app/star-wars-dice/id549973398?ls=1&mt=8"),
        };
        foreach (var item in urls)
            Assert.Equal("OpenURL: " + item.Item2, TestScene.Log(() => game.StoreScreen.OnMoreInfoClicked(item.Item1)).Trim());
    }

    [Fact]
    public void VersionLabelShowsTheVersionResource()
    {
        UILabel label = TestScene.Start().TitleScreen.gameObject.GetComponentInChildren<UIVersion>().GetComponent<UILabel>();

        // The label must be "v" followed by the file's exact contents, with nothing trimmed.
        Assert.Equal("v" + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "_version.txt")), label.text);
    }

    [Fact]
    public void NewsTickerShowsTheCurrentActsItems()
    {
        GameController game = TestScene.Start();
        XCOMGame model = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        model.SetupNextRound();
        NewsTicker news = game.TimedScreen.News;

        news.LoadNewsTicker(model);

        // Act 1 has two items, so the third label takes the first again, but never the one just before it.
        string[] expected = Enumerable.Range(0, 2).Select(i => " - " + Localization.Get("Newsticker_Act1_Message" + i).ToUpper()).ToArray();
        string[] shown = news.NewsLabels.Select(l => l.text).ToArray();
        // Three labels: the first two are the two act-1 items in either order, and the third
        // repeats the first.
        Assert.Equal(3, shown.Length);
        Assert.Equal(expected.OrderBy(t => t), shown.Take(2).OrderBy(t => t));
        Assert.Equal(shown[0], shown[2]);
    }
}
