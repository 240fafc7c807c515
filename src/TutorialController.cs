/*
 * Runs the in-game tutorial: page elements are read from the Tutorial XML asset into a dictionary
 * keyed by id, and TutorialWindow shows them one at a time. A history list with a current index
 * backs the Back and Next buttons. PerformAction first replays forward history; otherwise it hands
 * control to a game screen for the Game_ actions or loads and records a content page. While active
 * it listens to NewMessage and, in rounds 1 and 2, shows that message's page two seconds later
 * with time frozen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class TutorialController : MonoBehaviour, IGameInput {
    public TutorialWindow TutorialWindow;
    public UISprite BackButton;
    public UISprite TexNextGlow;
    public UILabel LblNext;
    const string kActionGoToNextAction = "Game_GoToNextMessage";
    const string kActionGoToResolutionPhase = "Game_GoToResolutionPhase";
    
    public bool IsVisible { get { return gameObject.activeInHierarchy; } }
    
    void Start() { }
    
    /// <summary>
    /// Seeds history with Game_ReturnToSetup at index 0, so Back from the first page returns to
    /// setup; PerformAction("Start") then records Start at index 1. The handler is removed before
    /// it is added, so repeated starts subscribe only once.
    /// </summary>
    public void StartTutorial(bool goToMainPage = true) {
        gameObject.SetActive(true);
        TutorialWindow.gameObject.SetActive(false);
        LoadTutorialPages();
        _history = new List<string>();
        _curHistoryIndex = 0;
        if (goToMainPage) {
            _history.Add("Game_ReturnToSetup");
            TutorialWindow.gameObject.SetActive(true);
            PerformAction("Start", true);
        }
        GameController.Instance.SetupScreen.gameObject.SetActive(false);
        XCOMGame.CurrentGame.NewMessage -= OnNewActiveMessage;
        XCOMGame.CurrentGame.NewMessage += OnNewActiveMessage;
    }
    
    public void StopTutorial() {
        TutorialWindow.Hide();
        gameObject.SetActive(false);
        XCOMGame.CurrentGame.NewMessage -= OnNewActiveMessage;
    }
    
    /// <summary>
    /// Index 0 has nothing before it. Stepping back only moves the index and loads without
    /// recording, so later entries stay available to Next.
    /// </summary>
    public void GoBack() {
        if (_curHistoryIndex < 1) {
            return;
        }
        _curHistoryIndex--;
        string pageID = _history[_curHistoryIndex];
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        if (pageID == "Game_ReturnToSetup") {
            StopTutorial();
            GameController.Instance.SetupScreen.gameObject.SetActive(true);
            return;
        }
        LoadContentPage(pageID, false, false);
    }
    
    public void GoNext() {
        if (!TutorialWindow.IsVisible) {
            return;
        }
        PerformAction(TutorialWindow.NextAction, true);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }
    
    public void PerformAction(string actionID, bool withShowAnimation = true) {
        // After Back, Next walks forward through recorded history and ignores actionID. With
        // history [setup, Start, A, B] and index 1, this loads A and leaves the index at 2.
        if (_curHistoryIndex < _history.Count - 1) {
            _curHistoryIndex++;
            LoadContentPage(_history[_curHistoryIndex], false, false);
            return;
        }
        switch (actionID) {
        case "Game_GoToTimedPhase":
            ClearHistory();
            TutorialWindow.Hide();
            _blockMenuOpening = true;
            // RoundNumber is checked after SetupNextRound, so the tutorial stops once the new
            // round is 3 or later, which matches the round limit in OnNewActiveMessage.
            XCOMGame.CurrentGame.SetupNextRound();
            if (XCOMGame.CurrentGame.RoundNumber > 2) {
                StopTutorial();
            }
            GameController.Instance.TransitionToGameScreen(GameController.GameStates.TimedCutscene);
            break;
        case kActionGoToResolutionPhase:
            _blockMenuOpening = true;
            // The help coroutine froze time for the page; the resolution phase runs on it again.
            Time.timeScale = 1f;
            TutorialWindow.Hide();
            GameController.Instance.TransitionToGameScreen(GameController.GameStates.ResolutionCutscene);
            break;
        case kActionGoToNextAction:
            _blockMenuOpening = true;
            Time.timeScale = 1f;
            // Input is unblocked only for the confirm call and blocked again straight after.
            GameController.Instance.TimedScreen.BlockInput = false;
            TutorialWindow.Hide();
            GameController.Instance.TimedScreen.OnActiveMessageConfirmed();
            GameController.Instance.TimedScreen.BlockInput = true;
            break;
        default:
            // A content page is showing, so the menu works until one of the Game_ actions blocks
            // it again.
            _blockMenuOpening = false;
            LoadContentPage(actionID, true, withShowAnimation);
            break;
        }
    }
    
    public void OnMenuButton() {
        if (_blockMenuOpening) {
            return;
        }
        GameController.ShowInGameMenu();
        AudioController.Play(SoundHookID.UI_MenuOpen);
    }
    
    public void HandleInputBack() {
        if (TutorialWindow.IsVisible) {
            GoBack();
        }
    }
    
    public void HandleInputNext() {
        if (TutorialWindow.IsVisible) {
            GoNext();
        }
    }
    
    public void HandleInputMenu() {
        if (!_blockMenuOpening) {
            OnMenuButton();
        }
    }
    
    public void HandleInputDone() { }
    
    public void HandleInputPause() { }
    
    public void ShowTutorialResolution() {
        // Clearing history keeps Back hidden here; rounds other than 1 and 2 show nothing.
        ClearHistory();
        if (XCOMGame.CurrentGame.RoundNumber == 1) {
            PerformAction("BeginResolution", false);
        } else if (XCOMGame.CurrentGame.RoundNumber == 2) {
            PerformAction("ResolutionAuditBudget_2", false);
        }
    }
    
    /// <summary>
    /// The four resolution jumps hide the window but are still recorded, so Back and Next replay
    /// them. Any other id must be a loaded page, since the dictionary indexer throws
    /// KeyNotFoundException otherwise.
    /// </summary>
    void LoadContentPage(string pageID, bool recordHistory, bool withAnimation) {
        switch (pageID) {
        case "Game_GoToBaseDestroyed":
            TutorialWindow.Hide();
            GameController.Instance.ResolutionScreen.GoToPage(ResolutionController.IndexBaseDestroyed);
            break;
        case "Game_GoToContinentPanic":
            TutorialWindow.Hide();
            GameController.Instance.ResolutionScreen.GoToPage(ResolutionController.IndexContinentPanic);
            break;
        case "Game_GoToMissionComplete":
            TutorialWindow.Hide();
            GameController.Instance.ResolutionScreen.GoToPage(ResolutionController.IndexMissionComplete);
            break;
        case "Game_GoToUFOsOrbit":
            TutorialWindow.Hide();
            GameController.Instance.ResolutionScreen.GoToPage(ResolutionController.IndexUFOsInOrbit);
            break;
        default:
            TutorialWindow.Load(_pages[pageID]);
            TutorialWindow.Show(withAnimation);
            break;
        }
        if (recordHistory) {
            AddHistoryPage(pageID);
        }
        UpdateBackButton();
        UpdateNextButton();
    }
    
    void OnNewActiveMessage(MessageBase newMsg) {
        if (XCOMGame.CurrentGame.RoundNumber <= 2) {
            StartCoroutine(CoroutineWaitForDurationAndShowHelp(newMsg.TutorialPageID));
        }
    }
    
    public void AddHistoryPage(string actionID) {
        if (string.IsNullOrEmpty(actionID)) {
            return;
        }
        _history.Add(actionID);
        _curHistoryIndex = _history.Count - 1;
    }
    
    void ClearHistory() {
        _history.Clear();
        _curHistoryIndex = 0;
    }
    
    void UpdateBackButton() {
        // Shown only when there is an earlier entry; after Start the index is 1, so Back appears
        // and leads to setup.
        BackButton.gameObject.SetActive(_history.Count != 0 && _curHistoryIndex > 0);
    }
    
    void UpdateNextButton() {
        // These two actions leave the tutorial page, so the label reads Done at the end of history
        // and Next while forward entries remain to replay.
        if (TutorialWindow.NextAction == kActionGoToNextAction || TutorialWindow.NextAction == kActionGoToResolutionPhase) {
            if (_curHistoryIndex < _history.Count - 1) {
                LblNext.text = Localization.Get("Tutorial_ButtonNext");
            } else {
                LblNext.text = Localization.Get("Tutorial_ButtonDone");
            }
        } else {
            LblNext.text = Localization.Get("Tutorial_ButtonNext");
        }
    }
    
    IEnumerator CoroutineWaitForDurationAndShowHelp(string tutorialID) {
        // WaitForSeconds counts scaled time, and time is frozen only after the wait ends. A
        // message without a page id shows nothing and leaves time running.
        yield return new WaitForSeconds(2f);
        if (!string.IsNullOrEmpty(tutorialID)) {
            Time.timeScale = 0f;
            PerformAction(tutorialID, true);
        }
    }
    
    // XML input
    
    Dictionary<string, XElement> _pages;
    List<string> _history;
    int _curHistoryIndex;
    /// <summary>
    /// Starts true, so the menu stays blocked until PerformAction's default case loads a content
    /// page.
    /// </summary>
    bool _blockMenuOpening = true;
    
    // Read in the tutorial pages
    void LoadTutorialPages() {
        // The dictionary is reused and cleared on each StartTutorial, and it stays empty if the
        // asset fails to load. Pages without an id are skipped, and for a repeated id the first
        // page is kept and the others are logged.
        if (_pages == null) {
            _pages = new Dictionary<string, XElement>();
        }
        _pages.Clear();
        XElement root = FENVIBEXTools.GetXElementFromAsset("Tutorial");
        if (root == null) {
            Debug.LogError("Unable to load Tutorial XML");
            return;
        }
        XAttribute idAttr = null;
        foreach (XElement page in root.Elements("Page")) {
            idAttr = page.Attribute("id");
            if (idAttr != null) {
                if (_pages.ContainsKey(idAttr.Value)) {
                    Debug.LogWarning("Tutorial has duplicate page IDs: " + idAttr.Value);
                } else {
                    _pages.Add(idAttr.Value, page);
                }
            }
        }
    }
}
