/*
 * Drives a multi-page new-game setup wizard: Show resets every page, creates a default game and
 * opens the first page, and next/back input moves an index through the pages array. Each pick of
 * player count, difficulty or alien plan that differs from the stored value rebuilds the current
 * game through XCOMGame.CreateNewGame with all three stored settings. Stepping before the first
 * page returns to the title screen, and stepping past the last prepares the next round and moves
 * to the timed cutscene. Once a difficulty is picked, the next press may start the tutorial or
 * show a one-time tutorial prompt instead of advancing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetupController : MonoBehaviour, IGameScreen, IGameInput
{
    public UILabel LblSetupStep;
    public UIButton ButtonNext;
    public UILabel LblNext;
    public TweenAlpha TweenTutorialDialog;
    public GameObject TutorialButton;
    public UIGrid DifficultyGrid;

    public MenuPageBase[] pages;

    /// <summary>
    /// Set when a difficulty is picked and cleared by Show or stepping back; while set, OnNextPage
    /// checks for tutorial difficulty or a first play before advancing.
    /// </summary>
    private bool _checkTutorialStart;
    private int _setupNumPlayers;
    private Difficulty _setupDifficulty;
    private AIPlanType _setupAlienAI;

    /// <summary>
    /// Index into pages; it can reach -1 or pages.Length only for the call that leaves this screen.
    /// </summary>
    [SerializeField]
    private int _curStep;
    private MenuPageBase _curPage;


    public void Show()
    {
        gameObject.SetActive(true);

        // Setup all the pages.
        foreach (var page in pages)
        {
            page.ResetPage();
        }

        _setupDifficulty = Difficulty.Easy;
        _setupNumPlayers = 4;
        // The game is created with a random invasion plan and the chosen plan is read back, so
        // later rebuilds reuse that concrete plan instead of rolling again.
        XCOMGame.CreateNewGame(_setupDifficulty, _setupNumPlayers, AIPlanType.Random);
        _setupAlienAI = XCOMGame.CurrentGame.InvasionPlanType;

        TweenTutorialDialog.gameObject.SetActive(false);
        TweenTutorialDialog.value = 0.0f;

        _checkTutorialStart = false;

        // Start at the beginning.
        _curStep = 0;
        GoToSetupPage(_curStep);

        // Start the setup music.
        AudioController.PlayMusicLooping("Setup");

        TutorialButton.SetActive(!GameSettings.EvolutionExpansion);

        DifficultyGrid.repositionNow = true;
        DifficultyGrid.Reposition();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnNextPage()
    {
        // With tutorial difficulty chosen, Next launches the tutorial and skips the page flow; on
        // a first play outside the expansion it shows the prompt, which happens once because
        // ShowTutorialWarningDialog clears IsFirstPlay.
        if (_checkTutorialStart)
        {
            if (XCOMGame.CurrentGame.GameDifficulty == Difficulty.Tutorial)
            {
                GameSettings.IsFirstPlay = false;
                GameSettings.Save();

                GameController.Instance.Tutorial.StartTutorial(goToMainPage:true);
                AudioController.Play(SoundHookID.UI_ButtonSelect);
                return;
            }

            if (GameSettings.IsFirstPlay && !GameSettings.EvolutionExpansion)
            {
                AudioController.Play(SoundHookID.UI_ButtonSelect);

                ShowTutorialWarningDialog();
                return;
            }
        }

        // The page being left gets its OnNextPage before the step changes.
        if (_curPage != null)
        {
            _curPage.OnNextPage();
        }
        _curStep++;
        GoToSetupPage(_curStep);

        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    public void OnPrevPage()
    {
        // At step 0 this drops to -1, which GoToSetupPage turns into a return to the title screen.
        _curStep--;
        _checkTutorialStart = false;
        GoToSetupPage(_curStep);

        AudioController.Play(SoundHookID.UI_ButtonBack);
    }

    public void OnMenuButton()
    {
        GameController.ShowInGameMenu();

        AudioController.Play(SoundHookID.UI_MenuOpen);
    }

    /// <summary>
    /// The game is rebuilt only when the count changes, so reselecting the same count keeps the
    /// existing game.
    /// </summary>
    public void SetupPickedNumPlayers(int numPlayers)
    {
        if (_setupNumPlayers != numPlayers)
        {
            _setupNumPlayers = numPlayers;
            XCOMGame.CreateNewGame(_setupDifficulty, _setupNumPlayers, _setupAlienAI);
        }

        SetNextButtonVisible(true);
    }

    public void SetNextButtonVisible(bool isVisible)
    {
        ButtonNext.gameObject.SetActive(isVisible);
    }

    public void SetupPickedDifficulty(Difficulty difficulty)
    {
        if (_setupDifficulty != difficulty)
        {
            _setupDifficulty = difficulty;
            XCOMGame.CreateNewGame(_setupDifficulty, _setupNumPlayers, _setupAlienAI);
        }

        ButtonNext.gameObject.SetActive(true);

        _checkTutorialStart = true;
    }

    /// <summary>
    /// Unlike the other pickers, this neither shows the Next button nor sets the tutorial check.
    /// </summary>
    public void SetAlienInvasionPlanType(AIPlanType invasionPlan)
    {
        if (invasionPlan != _setupAlienAI)
        {
            _setupAlienAI = invasionPlan;
            XCOMGame.CreateNewGame(_setupDifficulty, _setupNumPlayers, _setupAlienAI);
        }
    }

    public void TutorialStartConfirm()
    {
        TweenTutorialDialog.gameObject.SetActive(false);

        GameController.Instance.Tutorial.StartTutorial(goToMainPage: true);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    /// <summary>
    /// IsFirstPlay was cleared when the prompt opened, so this call advances the step instead of
    /// reopening the prompt.
    /// </summary>
    public void TutorialStartSkip()
    {
        TweenTutorialDialog.gameObject.SetActive(false);
        OnNextPage();
    }

    public void HandleInputBack()
    {
        OnPrevPage();
    }
    public void HandleInputNext()
    {
        // Only move forward if we have a setup page choice made 
        // (because namely they must choose a difficulty).
        if (ButtonNext.gameObject.activeInHierarchy)
        {
            OnNextPage();
        }
    }
    public void HandleInputMenu()
    {
        OnMenuButton();
    }
    public void HandleInputDone()
    {
    }
    public void HandleInputPause()
    {
    }

    /// <summary>
    /// Example with three pages: pageNum 2 labels the button Start Game and formats the title with
    /// 3 and 3, while pageNum 3 ends setup.
    /// </summary>
    private void GoToSetupPage(int pageNum)
    {
        if (pageNum < 0)
        {
            // Backed up all the way to the beginning.
            GameController.Instance.TransitionToGameScreen(GameController.GameStates.TitleScreen);
            return;
        }

        if (pageNum >= pages.Length)
        {
            XCOMGame.CurrentGame.SetupNextRound();
            GameController.Instance.TransitionToGameScreen(GameController.GameStates.TimedCutscene);
            return;
        }

        if (pageNum == pages.Length - 1)
        {
            // Last page, change "Next" to "Start Game"
            LblNext.text = Localization.Get("UI_StartGame");
        }
        else
        {
            LblNext.text = Localization.Get("UI_Next");
        }

        var lastPage = _curPage;

        _curStep = pageNum;
        LblSetupStep.text = string.Format(Localization.Get("UI_SetupTitle"), (_curStep + 1), pages.Length);

        // Only the previous page is hidden; the others keep whatever active state they already
        // had.
        if (lastPage != null)
        {
            _curPage.gameObject.SetActive(false);
        }

        _curPage = pages[_curStep];

        // Selection pages hide Next until a pick calls SetupPickedNumPlayers or
        // SetupPickedDifficulty, and HandleInputNext follows the same visibility.
        if (_curPage is MenuPageSelectionsBase)
        {
            SetNextButtonVisible(false);
        }

        _curPage.gameObject.SetActive(true);
    }

    private void ShowTutorialWarningDialog()
    {
        // Mark first as done, if they have decided to play, the tutorial decisin is made.
        GameSettings.IsFirstPlay = false;
        GameSettings.Save();

        TweenTutorialDialog.gameObject.SetActive(true);
        TweenTutorialDialog.PlayForward();
    }

    /// <summary>
    /// Polls once per frame until the tween component is no longer enabled, then deactivates the
    /// tween's object.
    /// </summary>
    private IEnumerator CoroutineWaitForTweenThenDisable(TweenAlpha toWait)
    {
        while (toWait.enabled)
        {
            yield return null;
        }

        toWait.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs 500 frames of round generation, starting a fresh game every tenth iteration with a
    /// random difficulty from Easy to Expert inclusive and 1 to 4 players, then advancing and
    /// validating a round with random mission and UFO counts.
    /// </summary>
    private IEnumerator CoroutineTestRoundGenerator()
    {
        for (int i = 0; i < 500; ++i)
        {
            if (i % 10 == 0)
            {
                XCOMGame.CreateNewGame((Difficulty)UnityEngine.Random.Range((int)Difficulty.Easy, (int)Difficulty.Expert + 1), UnityEngine.Random.Range(1, 5), AIPlanType.Infiltration);
            }

            yield return null;

            // Iterate into a new round.
            XCOMGame.CurrentGame.NumMissionsCompleted += UnityEngine.Random.Range(0, 2);
            XCOMGame.CurrentGame.NumUFOsInOrbit = UnityEngine.Random.Range(0, 5);
            XCOMGame.CurrentGame.SetupNextRound();

            // Debug test.
            XCOMGame.CurrentGame.DebugIsRoundValid();
        }
    }
}
