/*
 * Shows the end-of-game screen for the current game's outcome. Show turns the object on, reads the
 * localized difficulty and the game-over reason from XCOMGame.CurrentGame, and starts one of three
 * animators with non-looping music. Hide turns off whichever animator is active, clears the save
 * game and hides the screen. Back, Next, Menu and Done all pass to GameController to end the game
 * or quit, while Pause does nothing.
 */
using UnityEngine;

[AddComponentMenu("XCOM/Cutscene/Game Over Cutscene Controller")]
public class GameOverCutsceneController : MonoBehaviour, IGameScreen, IGameInput 
{
    public Animator DefeatBaseDestroyedAnim;
    public Animator DefeatPanicAnim;
    public Animator VictoryAnim;

    public GameObject[] VictorySoldiers;
    public UILabel VictoryDifficulty;

    /// <summary>
    /// Set in Show and read by StartVictory, so Show must run before the victory label is filled.
    /// </summary>
    private string _difficultyDisplay;

    public void Show()
    {
        this.gameObject.SetActive(true);

        // With no current game the screen becomes active but no outcome, music or difficulty text
        // is started.
        if (XCOMGame.CurrentGame == null)
        {
            return;
        }


        _difficultyDisplay = Localization.Get("UI_Setup_Difficulty" + XCOMGame.CurrentGame.GameDifficulty.ToString());

        // A reason not matched by these cases leaves the screen active with no animation.
        switch (XCOMGame.CurrentGame.GameOverReason)
        {
            case GameOverType.LossPanic:
                // Panic is DEFEAT PANIC
                StartDefeatPanic();
                break;
            case GameOverType.LossBase:
                StartBaseDestroyed();
                break;
            case GameOverType.Victory:
                StartVictory();
                break;
        }
        
    }

    public void Hide()
    {
        // Base-destroyed is checked first, then panic; if neither is active, HideVictory runs even
        // when victory was never shown.
        if (DefeatBaseDestroyedAnim.gameObject.activeInHierarchy)
        {
            HideDefeatBaseDestroyed();
        }
        else if (DefeatPanicAnim.gameObject.activeInHierarchy)
        {
            HideDefeatPanic();
        }
        else
        {
            HideVictory();
        }

        GameController.ClearSaveGame();

        this.gameObject.SetActive(false);
    }

    public void HandleInputBack()
    {
        OnContinueClicked();
    }

    public void HandleInputNext()
    {
        OnContinueClicked();
    }

    public void HandleInputMenu()
    {
        OnContinueClicked();
    }

    public void HandleInputDone()
    {
        OnContinueClicked();
    }

    public void HandleInputPause()
    {
    }

    public void OnContinueClicked()
    {
        GameController.Instance.EndGameOrQuit();
    }

    void StartBaseDestroyed()
    {
        AudioController.PlayMusicNoLoop("GameOver_BaseDestroyed");

        
        DefeatBaseDestroyedAnim.gameObject.SetActive(true);
    }

    void HideDefeatBaseDestroyed()
    {
        DefeatBaseDestroyedAnim.gameObject.SetActive(false);
    }

    void StartDefeatPanic()
    {
        AudioController.PlayMusicNoLoop("GameOver_PanicMax");

        DefeatPanicAnim.gameObject.SetActive(true);
    }

    void HideDefeatPanic()
    {
        DefeatPanicAnim.gameObject.SetActive(false);
    }

    void StartVictory()
    {
        // All soldiers are hidden first, then the first playerCount are shown, e.g. 2 players with
        // 4 soldiers shows indices 0 and 1; playerCount must not exceed the array length or the
        // indexing throws.
        foreach (GameObject go in VictorySoldiers)
        {
            go.SetActive(false);
        }

        int playerCount = XCOMGame.CurrentGame.PlayerCount;

        Debug.Log("Displaying victory for - " + playerCount + " players at " + _difficultyDisplay + " difficulty.");
        for (int i = 0; i < playerCount; i++)
        {
            VictorySoldiers[i].SetActive(true);
        }
        VictoryDifficulty.text = _difficultyDisplay;

        VictoryAnim.gameObject.SetActive(true);

        AudioController.PlayMusicNoLoop("Victory");
    }

    void HideVictory()
    {
        VictoryAnim.gameObject.SetActive(false);
    }
}
