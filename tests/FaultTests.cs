/*
 * Four end-to-end checks, each pushing the running game into a state through its public calls and
 * then reading the result back from UI labels, saved XML or PlayerPrefs: the easy game's
 * resolution screen, the Occupation plan's save round trip, the countdown label, and a language
 * choice surviving a restart. Tests that need screens start a scene with TestScene.Start before
 * building a model with XCOMGame.CreateNewGame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The four faults found by following the jobs.</summary>
public class FaultTests
{
    [Fact]
    public void EasyGameOpensItsResolutionScreenWithoutTheTutorial()
    {
        GameController game = TestScene.Start();
        XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Infiltration).SetupNextRound();

        game.TransitionToGameScreen(GameController.GameStates.Resolution);

        Assert.True(game.ResolutionScreen.gameObject.activeInHierarchy);
        Assert.Equal("Resolution Step 1 of 14", game.ResolutionScreen.ResolutionTitle.text);
        Assert.False(game.Tutorial.IsVisible);
    }

    [Fact]
    public void OccupationSaveRoundTrips()
    {
        XElement saved = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Occupation).SaveGame();
        Dictionary<LocationType, int> ufoCounts = new Dictionary<LocationType, int> { { LocationType.Europe, 2 }, { LocationType.Asia, 1 } };
        // The AI element gets a UFOSpawnQty child for Europe 2 and Asia 1, so the round trip must
        // carry that field as well as the plan's own data.
        saved.Element("AI").AddFirst(new XElement("UFOSpawnQty", MessageUFOAppear.CreateXMLStringForUFOs(ufoCounts)));

        XCOMGame.LoadGame(saved);

        Assert.Equal(saved.Element("AI").ToString(), XCOMGame.CurrentGame.SaveGame().Element("AI").ToString());
    }

    [Fact]
    public void CountdownLabelReadsTheRemainingTime()
    {
        GameController game = TestScene.Start();
        XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration).SetupNextRound();
        game.TransitionToGameScreen(GameController.GameStates.Timed);
        Engine.Run(1f);

        string text = game.TimedScreen.ButtonCountdown.LblTimeRemaining.text;
        float remaining = XCOMGame.CurrentGame.RemainingMessageTime;
        Assert.Matches(@"^00:\d\d\.\d\d$", text);
        // The expected value is truncated to hundredths. For example, 8.4567 s gives
        // FloorToInt(845.67) = 845, which is 8.45. Substring(3) drops "00:" from "00:08.45", so
        // the label must read 8.45.
        Assert.Equal(Mathf.FloorToInt(remaining * 100) / 100.0, double.Parse(text.Substring(3), CultureInfo.InvariantCulture), 2);
    }

    [Fact]
    public void LanguageSetInOptionsIsLoadedOnTheNextStart()
    {
        GameController game = TestScene.Start();
        GameController.ShowInGameMenu();
        Options options = game.Menu.OptionsParent;
        options.Show();
        options.PopupLanguage.value = "Deutsch";
        options.LanguageSelected();
        Assert.True(options.LanguageChangeDialogue.activeSelf);

        options.ConfirmLanguageChange();
        Engine.Run(2f);
        // Quit writes PlayerPrefs to their file and Reload reads them back, which stands for
        // closing and reopening the game.
        Application.Quit();
        PlayerPrefs.Reload();
        // Resets GameSettings' private static _initialized flag by reflection so that Load runs as
        // on a fresh start.
        typeof(GameSettings).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GameSettings.Load();

        Assert.Equal("German", GameSettings.LanguageSetting);
        // Puts the language back, since GameSettings is static and shared with the other tests.
        GameSettings.LanguageSetting = "English";
    }
}
