using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Start class of the scene: shows one game screen at a time, sends key input to the topmost view
/// and keeps the saved game in PlayerPrefs.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// One state per screen; the order matches the screens listed in Start.
    /// </summary>
    public enum GameStates
    {
        TitleScreen,
        GameSelection,
        Setup,
        TimedCutscene,
        Timed,
        ResolutionCutscene,
        Resolution,
        EndGameCutscene,
        Store
    }

    private const string kSaveGameKey = "XCOM_SaveGame";
    private const string kSaveGameStateKey = "XCOM_SaveGameState";
    private const string kReminderSeenKey = "XCOM_CompanionReminderSeen";

    public static readonly Color ColorNormal = PlayerRoleView.ColorNormal;
    public static readonly Color ColorRed = new Color(230 / 255f, 64 / 255f, 52 / 255f);
    public static readonly Color ColorYellow = new Color(240 / 255f, 200 / 255f, 64 / 255f);
    public static readonly Color ColorGray = new Color(128 / 255f, 128 / 255f, 128 / 255f);
    public static readonly Color ColorOrange = new Color(240 / 255f, 140 / 255f, 40 / 255f);
    public static readonly string TextColorPrefix = ColorNormal.GetNGUIHexColor();

    /// <summary>
    /// Marks that start the titles of expansion chapters in the help.
    /// </summary>
    public static readonly char[] ExpansionSymbols = { '*' };

    public TitleScreenController TitleScreen;
    public GameSelectionController GameSelectionScreen;
    public SetupController SetupScreen;
    public TimedPhaseCutsceneController TimedCutsceneScreen;
    public TimedPhaseController TimedScreen;
    public ResolutionPhaseCutsceneController ResolutionCutsceneScreen;
    public ResolutionController ResolutionScreen;
    public GameOverCutsceneController EndGameCutsceneScreen;
    public MenuStore StoreScreen;

    public TutorialController Tutorial;
    public HelpController Help;
    public InGameMenu Menu;

    private static GameController _instance;
    public static GameController Instance { get { return _instance; } }

    private IGameScreen[] _screens;
    private IGameScreen _curScreen;
    private GameStates _curState;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        GameSettings.Load();
        Localization.language = GameSettings.LanguageSetting;

        _screens = new IGameScreen[] { TitleScreen, GameSelectionScreen, SetupScreen, TimedCutsceneScreen, TimedScreen,
                                       ResolutionCutsceneScreen, ResolutionScreen, EndGameCutsceneScreen, StoreScreen };
        foreach (IGameScreen screen in _screens)
        {
            ((MonoBehaviour)screen).gameObject.SetActive(false);
        }
        Tutorial.gameObject.SetActive(false);
        Help.HelpPage.gameObject.SetActive(false);
        Menu.gameObject.SetActive(false);

        TransitionToGameScreen(GameStates.TitleScreen);
    }

    /// <summary>
    /// The menu comes first, then help, then the tutorial, then the current screen. Escape is Back,
    /// as Android's back key arrives as Escape.
    /// </summary>
    void Update()
    {
        IGameInput input = _curScreen;
        if (InGameMenu.IsVisible && Menu.gameObject.activeInHierarchy)
            input = Menu;
        else if (HelpController.IsVisible && Help.HelpPage.IsVisible)
            input = Help.HelpPage;
        else if (Tutorial.IsVisible)
            input = Tutorial;

        if (Input.GetKeyDown(KeyCode.Escape)) input.HandleInputBack();
        if (Input.GetKeyDown(KeyCode.N)) input.HandleInputNext();
        if (Input.GetKeyDown(KeyCode.D)) input.HandleInputDone();
        if (Input.GetKeyDown(KeyCode.P)) input.HandleInputPause();
        if (Input.GetKeyDown(KeyCode.M)) input.HandleInputMenu();
    }

    /// <summary>
    /// The state is set before Show, so a screen that moves on from inside its own Show wins.
    /// </summary>
    public void TransitionToGameScreen(GameStates newState)
    {
        IGameScreen oldScreen = _curScreen;
        _curState = newState;
        _curScreen = _screens[(int)newState];

        if (oldScreen != null)
        {
            oldScreen.Hide();
        }
        _curScreen.Show();
    }

    /// <summary>
    /// On the title screen the menu's end button quits the app; in a game it ends the game.
    /// </summary>
    public static void ShowInGameMenu()
    {
        _instance.Menu.ShowMainMenuWithQuit(_instance._curState == GameStates.TitleScreen);
    }

    public void EndGameOrQuit()
    {
        if (_curState == GameStates.TitleScreen)
        {
            Application.Quit();
            return;
        }

        if (Tutorial.IsVisible)
        {
            Tutorial.StopTutorial();
        }
        TransitionToGameScreen(GameStates.TitleScreen);
    }

    #region Saved game

    /// <summary>
    /// The screen's state is kept with the game, so loading knows which phase to carry on with.
    /// </summary>
    public static void SaveActiveGame()
    {
        PlayerPrefs.SetString(kSaveGameKey, XCOMGame.CurrentGame.SaveGame().ToString());
        PlayerPrefs.SetString(kSaveGameStateKey, _instance._curState.ToString());
        GameSettings.Save();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A save from the timed screen holds round messages while the round runs and none once it is
    /// done; a save from the resolution screen is made as that phase ends.
    /// </summary>
    public static void LoadGame()
    {
        XElement saveXML = XElement.Parse(PlayerPrefs.GetString(kSaveGameKey));
        XCOMGame.LoadGame(saveXML);

        if (PlayerPrefs.GetString(kSaveGameStateKey) == GameStates.Resolution.ToString())
        {
            XCOMGame.CurrentGame.SetupNextRound();
            _instance.TransitionToGameScreen(GameStates.TimedCutscene);
        }
        else if (saveXML.Element("RoundMessages") == null)
        {
            _instance.TransitionToGameScreen(GameStates.ResolutionCutscene);
        }
        else
        {
            _instance.TransitionToGameScreen(GameStates.Timed);
        }
    }

    public static bool GameInProgress()
    {
        return PlayerPrefs.HasKey(kSaveGameKey);
    }

    public static void ClearSaveGame()
    {
        PlayerPrefs.DeleteKey(kSaveGameKey);
        PlayerPrefs.DeleteKey(kSaveGameStateKey);
        PlayerPrefs.Save();
    }

    #endregion

    /// <summary>
    /// The reminder shows until it has been seen once on this install.
    /// </summary>
    public static bool ShowCompanionAppReminder()
    {
        return PlayerPrefs.GetInt(kReminderSeenKey, 0) == 0;
    }

    public static void CompanionAppReminderSeen()
    {
        PlayerPrefs.SetInt(kReminderSeenKey, 1);
        PlayerPrefs.Save();
    }
}
