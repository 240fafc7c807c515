using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks the round's resolution pages one at a time. Page positions in ResolutionPages or
/// FinalMissionResolutionPages line up one-to-one with entries in _instructionalSteps, so both must
/// keep the same order.
/// </summary>
public class ResolutionController : MonoBehaviour, IGameScreen, IGameInput
{
    /// <summary>
    /// Back button is used to go back to previous page;
    /// </summary>
    public UIButton ButtonBack;
    /// <summary>
    /// Next button is used to go to next page
    /// </summary>
    public UIButton ButtonNext;
    /// <summary>
    /// Label which denotes next button or commands about end of game
    /// </summary>
    public UILabel LblNext;
    /// <summary>
    /// Instructional page to display the instruction steps
    /// </summary>
    public ResolutionInstructionsPage InstructionsPage;
    /// <summary>
    /// Title / Header of the instructions
    /// </summary>
    public UILabel ResolutionTitle;
    /// <summary>
    /// Pages to run through on game
    /// </summary>
    public MenuPageBase[] ResolutionPages;
    /// <summary>
    /// Final mission pages which are to run through on game.
    /// </summary>
    public MenuPageBase[] FinalMissionResolutionPages;

    /// <summary>
    /// Index of base destroyed
    /// </summary>
    public static int IndexBaseDestroyed = 7;

    /// <summary>
    /// Index of continent panic
    /// </summary>
    public static int IndexContinentPanic = 9;

    /// <summary>
    /// Index of Mission Complete
    /// </summary>
    public static int IndexMissionComplete = 10;

    /// <summary>
    /// Index of UFOs in obit
    /// </summary>
    public static int IndexUFOsInOrbit = 13;

    /// <summary>
    /// List of Resolution steps
    /// </summary>
    private List<ResolutionInstructionsPage.ResolutionInitializer> _instructionalSteps;
    // Private Variables
    private int _curPageIndex = 0;

    /// <summary>
    /// If mission is completed
    /// </summary>
    public static bool MissionCompleted = false;
    /// <summary>
    /// If Game is Tutorial
    /// </summary>
    private bool _isTutorial = false;

    /// <summary>
    /// Sets the next button visiblity
    /// </summary>
    /// <param name="isVisible">If visible, display it</param>
    public void SetNextButtonVisible(bool isVisible)
    {
        // HandleInputNext checks this object's active state, so hiding the button also blocks Next
        // from keyboard or controller input.
        ButtonNext.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Handles the 'previous page' button
    /// </summary>
    public void PrevPage()
    {
        // In the tutorial, Back belongs to the tutorial controller, and the select sound plays
        // instead of the back sound.
        if (_isTutorial)
        {
            AudioController.Play(SoundHookID.UI_ButtonSelect);
            GameController.Instance.Tutorial.GoBack();
            return;
        }
        // On page 0 this reloads page 0, because GoToPage clamps negative indexes to 0.
        GoToPage(_curPageIndex - 1);
        AudioController.Play(SoundHookID.UI_ButtonBack);
    }

    /// <summary>
    /// Handle the 'next page' button
    /// </summary>
    public void NextPage()
    {
        // Determine which set of menu pages to check against
        MenuPageBase[] ResPages = ResolutionPages;
        // This must pick the same array as GoToPage, or _curPageIndex would point into the wrong
        // set of pages.
        if (XCOMGame.CurrentGame.FinalMissionRevealed)
        {
            ResPages = FinalMissionResolutionPages;
        }

        // Pages that do not implement ICanEndGame give null here and always advance normally.
        ICanEndGame pageCanEnd = ResPages[_curPageIndex] as ICanEndGame;

        if (pageCanEnd != null && pageCanEnd.WillGameEndOnNext())
        {
            // the current page is a page that could end the game, and pressing
            // Next will indeed do so, destroying our base or causing a continent to panic
            GameOver();
        }
        else
        {
            // In the tutorial, Next hides this screen and gives control back to the tutorial
            // controller. Only the four marked pages fire a tutorial action.
            if (_isTutorial)
            {
                Debug.Log("In Tutorial !");
                Debug.Log("Current Page : " + _curPageIndex);
                TutorialController tutorial = GameController.Instance.Tutorial;
                // The tutorial runs in rounds 1 and 2, and round 2 uses the "_2" actions.
                bool isFirstRound = XCOMGame.CurrentGame.RoundNumber == 1;
                
                if (_curPageIndex == IndexBaseDestroyed)
                {
                    tutorial.PerformAction(isFirstRound ? "ResolutionMission" : "ResolutionMission_2", true);
                }
                else if (_curPageIndex == IndexContinentPanic)
                {
                    tutorial.PerformAction(isFirstRound ? "ResolutionMissionEntry" : "ResolutionMissionEntry_2", true);
                }
                else if (_curPageIndex == IndexMissionComplete)
                {
                    tutorial.PerformAction(isFirstRound ? "ResolutionRefresh" : "ResolutionRefresh_2", true);
                }
                else if (_curPageIndex == IndexUFOsInOrbit)
                {
                    tutorial.PerformAction(isFirstRound ? "ResolutionDone" : "ResolutionDone_2", true);
                }
                
                AudioController.Play(SoundHookID.UI_ButtonSelect);
                Hide();
                // Returning here skips the shared sound below, so the select sound plays only
                // once.
                return;
            }
            else
            {
                GoToPage(_curPageIndex + 1);
            }
        }
        // This also plays after GameOver, since that branch does not return.
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    /// <summary>
    /// Handles the in-game menu button
    /// </summary>
    public void OnMenuButton()
    {
        GameController.ShowInGameMenu();
        AudioController.Play(SoundHookID.UI_MenuOpen);
    }

    /// <summary>
    /// Sets this screen to active, shows all
    /// elements and focuses on the proper objects
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        AudioController.PlayMusicLooping("Setup");
        // The debug game turns on the final mission, so the final-mission page set is the one
        // shown.
        if (XCOMGame.CurrentGame == null)
        {
            Debug.Log("Generating Resolution Debug Game");
            // If the game state has not been created, we are likely debugging
            // Let's create a debug game so that we can look at some visuals
            XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Random);
            XCOMGame.CurrentGame.SetupNextRound();
            XCOMGame.CurrentGame.FinalMissionRevealed = true;
        }

        // This is rebuilt on every show because the budget text and the final-mission entry depend
        // on the current game state. It must run after the null-game check, because it reads
        // CurrentGame.
        CreateInstructionSteps();

        // Every page is reset and hidden, so only the page that GoToPage turns on is visible.
        // Empty slots are skipped.
        foreach (MenuPageBase page in ResolutionPages)
        {
            if (page == null)
                continue;
            page.ResetPage();
            page.gameObject.SetActive(false);
        }
        foreach (MenuPageBase page in FinalMissionResolutionPages)
        {
            if (page == null)
                continue;
            page.ResetPage();
            page.gameObject.SetActive(false);
        }

        // GoToPage activates this object and Hide turns it off again, so the tutorial drives the
        // screen from the base-destroyed page.
        if (XCOMGame.CurrentGame.GameDifficulty == Difficulty.Tutorial && XCOMGame.CurrentGame.RoundNumber <= 2)
        {
            GameController.Instance.Tutorial.ShowTutorialResolution();
            _isTutorial = true;
            GoToPage(IndexBaseDestroyed);
            Hide();
        }
        else
        {
            _isTutorial = false;
            // This is reset before GoToPage, which hides the page at the old index before it shows
            // the new one.
            _curPageIndex = 0;
            GoToPage(_curPageIndex);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region InputHandling
    public void HandleInputBack()
    {
        PrevPage();
    }

    public void HandleInputNext()
    {
        // Selection pages hide Next, so input cannot skip past them either.
        if (ButtonNext.gameObject.activeInHierarchy)
            NextPage();
    }

    public void HandleInputMenu()
    {
        OnMenuButton();
    }

    /// <summary>
    /// Done and Pause have no effect on this screen.
    /// </summary>
    public void HandleInputDone()
    {

    }

    public void HandleInputPause()
    {

    }
    #endregion

    /// <summary>
    /// Called when pressing 'next' on the Loss of Continent or the Loss
    /// of the Base UI elements.
    /// </summary>
    public void GameOver()
    {
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.EndGameCutscene);
    }

    public void GoToPage(int nextPageIndex)
    {
        // This comes first because the tutorial path may have hidden the screen.
        gameObject.SetActive(true);

        // Determine which set of menu pages to check against
        MenuPageBase[] ResPages = ResolutionPages;
        if (XCOMGame.CurrentGame.FinalMissionRevealed)
        {
            ResPages = FinalMissionResolutionPages;
        }

        // Keep the next page index above a value of 0
        if (nextPageIndex < 0)
        {
            nextPageIndex = 0;
        }

        int curPage = _curPageIndex;

        // If the next page is beyond the last page available,
        // pass control to the cutscene. i.e. end this screen
        if (nextPageIndex >= ResPages.Length)
        {
            // Going past the last page ends the phase. The current page and the title are left
            // unchanged.
            ResolutionPhaseDone();
        }
        else
        {
            // Back is hidden on the first page.
            ButtonBack.gameObject.SetActive(nextPageIndex > 0);
            // This covers GoToPage being called before Show has built the steps.
            if (_instructionalSteps == null)
                CreateInstructionSteps();
            ResPages[curPage].gameObject.SetActive(false);

            Debug.Log("Current Page Index : " + curPage + ". Next Page Inxed : " + nextPageIndex);
            if (ResPages[nextPageIndex] is ResolutionInstructionsPage)
            {
                // We have any instructional pages in our page flow
                // we need to treat these differently
                Debug.Log("This is an instruction page !");
                // A single shared InstructionsPage shows the step at the same index, so that entry
                // must not be null wherever the page slot holds a ResolutionInstructionsPage.
                InstructionsPage.LoadResolutionInstructionPage(_instructionalSteps[nextPageIndex]);
                                
                SetNextButtonVisible(true);
            }
            else
            {
                if (ResPages[nextPageIndex] is MenuPageSelectionsBase)
                {
                    // Next stays hidden until something calls SetNextButtonVisible(true). Other
                    // non-instruction pages leave Next as it was.
                    SetNextButtonVisible(false);
                }
                Debug.Log("This is not an instruction page !");
                ResPages[nextPageIndex].gameObject.SetActive(true);
            }
            
            _curPageIndex = nextPageIndex;

            // store localized title element
            int LocalizedPageNum = _curPageIndex + 1;
            int LocalizedTotalPages = ResPages.Length;
            ResolutionTitle.text = string.Format(Localization.Get("UI_Resolution_Title"), LocalizedPageNum, LocalizedTotalPages);
        }
    }

    private int AdjustPageIndexForInstructionalSteps(int pageIndex)
    {
        return pageIndex;
    }
    /// <summary>
    /// called once we reach the last page in the resolution phase,
    /// the 'Refresh' page. Does cleanup after the resolution phase
    /// </summary>
    private void ResolutionPhaseDone()
    {
        XCOMGame Game = XCOMGame.CurrentGame;
        // With no game there is no save and no transition, so the screen stays as it is.
        if (Game == null)
            return;

        if (MissionCompleted)
        {
            // MissionCompleted is static and is only read here, not reset.
            Game.NumMissionsCompleted++;
        }

        // The save happens before SetupNextRound, so it holds the finished round, including the
        // mission count above.
        GameController.SaveActiveGame();

        Game.SetupNextRound();

        // the next cut scene is the one with the planes in alternating side-to-side routes
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.TimedCutscene);
    }

    /// <summary>
    /// Create instruction steps from the resolution phase of the game.
    /// This also localizes the title and synopsis for each step respectively
    /// </summary>
    private void CreateInstructionSteps()
    {
        // The list is reused and cleared, so calling this again never duplicates entries.
        if (_instructionalSteps == null)
            _instructionalSteps = new List<ResolutionInstructionsPage.ResolutionInitializer>();

        _instructionalSteps.Clear();
        
        // RoundBudget is formatted into the localized budget text.
        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.Commander,
            "Budget|AuditTheBudget",
            string.Format(Localization.Get("UI_Resolution_AuditBudget"), XCOMGame.CurrentGame.RoundBudget),
            Localization.Get("UI_Resolution_AuditBudget_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.Commander,
            "Budget|RecruitSoldiersBuildInterceptors",
            Localization.Get("UI_Resolution_RecruitSolders"),
            Localization.Get("UI_Resolution_RecruitSoldiers_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.Commander,
            "Crises|ResolveCrises",
            Localization.Get("UI_Resolution_ResolveCrises"),
            Localization.Get("UI_Resolution_ResolveCrises_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.ChiefScientist,
            "Research|ResolveResearch",
            Localization.Get("UI_Resolution_ResolveResearch"),
            Localization.Get("UI_Resolution_ResolveResearch_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.CentralOfficer,
            "OrbitalDefense|ResolveOrbitalDefense",
            Localization.Get("UI_Resolution_ResolveOrbitalDefense"),
            Localization.Get("UI_Resolution_ResolveOrbitalDefense_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.Commander,
            "GlobalDefense|ResolveGlobalDefense",
            Localization.Get("UI_Resolution_ResolveGlobalDefense"),
            Localization.Get("UI_Resolution_ResolveGlobalDefense_Synopsis")));

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.SquadLeader,
            "BaseDefense|ResolveBaseDefense",
            Localization.Get("UI_Resolution_ResolveBaseDefense"),
            Localization.Get("UI_Resolution_ResolveBaseDefense_Synopsis")));

        // A null entry marks a page slot that is not an instruction page. This one sits at index
        // 7, which equals IndexBaseDestroyed.
        _instructionalSteps.Add(null);

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.SquadLeader,
            "Mission|ResolveMission",
            Localization.Get("UI_Resolution_ResolveMission"),
            Localization.Get("UI_Resolution_ResolveMission_Synopsis")));
        // This null sits at index 9, which equals IndexContinentPanic.
        _instructionalSteps.Add(null);

        // With the final mission revealed, an extra entry lands at index 10, and the list grows
        // from 13 to 14 entries. Refresh moves from 11 to 12 and ReturnUnits from 12 to 13.
        if (XCOMGame.CurrentGame.FinalMissionRevealed)
        {
            _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
                PlayerType.SquadLeader,
                "FinalMission|ResolveFinalMission",
                Localization.Get("UI_Resolution_ResolveFinalMission"),
                Localization.Get("UI_Resolution_ResolveFinalMission_Synopsis")));
        }
        _instructionalSteps.Add(null);

        // The expansion changes only the synopsis key.
        if (GameSettings.EvolutionExpansion)
        {
            _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
                PlayerType.All,
                "Refresh|RefreshUnitsAndCards",
                Localization.Get("UI_Resolution_RefreshUnitsAndCards"),
                Localization.Get("UI_Resolution_RefreshUnitsAndCardsExalt_Synopsis")));
        }
        else
        {
            _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
                PlayerType.All,
                "Refresh|RefreshUnitsAndCards",
                Localization.Get("UI_Resolution_RefreshUnitsAndCards"),
                Localization.Get("UI_Resolution_RefreshUnitsAndCards_Synopsis")));
        }

        _instructionalSteps.Add(new ResolutionInstructionsPage.ResolutionInitializer(
            PlayerType.All,
            "ReturnUnits",
            Localization.Get("UI_Resolution_ReturnUnitsToReserve"),
            Localization.Get("UI_Resolution_ReturnUnitsToReserve_Synopsis")));

        // The public statics are restored to these values on every rebuild, which undoes any
        // outside change.
        IndexBaseDestroyed = 7;
        IndexContinentPanic = 9;
        IndexMissionComplete = 10;
        IndexUFOsInOrbit = 13;
    }
}
