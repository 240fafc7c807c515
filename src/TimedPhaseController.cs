/*
 * Runs the timed phase of a round. It mirrors an XCOMGame model onto countdown, pause, forecast,
 * budget, history and content widgets. Show binds the model, restores the screen and starts the
 * round timer. Update then ticks the model every frame and refreshes the countdown. The model's
 * events (new message, round done, forecast changes) drive the rest of the screen, and RoundDone
 * hands control to the resolution cutscene. The in-game menu and help page pause time at scale
 * zero and hide this screen, and their dismissal events restore both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimedPhaseController : MonoBehaviour, IGameScreen, IGameInput
{
#region Fields
	public UIButton ButtonStart;

	public ActiveMessageArea	ActiveMessage;
	public CountdownButton		ButtonCountdown;
	public PauseButton			ButtonPause;
	public NewsTicker			News;

	public UIScrollView			ScrollHistory;
	public UITable				LayoutHistory;
	public GameObject			PrefabHistoryMessage;
	public List<HistoryMessage>	PastMessageViews;

	public UFOLandingMapView	MapView;

	public ContentPanel			ContentArea;

	public TweenAlpha			TweenBudget;
	public UILabel				LblBudgetValue;

	public TweenAlpha			TweenFinalMission;

	public ForecastButton ButtonForecast;
	/// <summary>
	/// True while the content panel shows the forecast list; used to choose between refreshing that
	/// list and flagging the button.
	/// </summary>
	private bool _showingForecasts { get { return ContentArea.ForecastViewVisible; } }
	
	/// <summary>
	/// Seconds after a new message arrives during which Done is ignored, so a tap meant for the
	/// previous message cannot confirm the new one.
	/// </summary>
	private const float kDoneWaitDuration = 1.0f;
    public bool BlockInput
    {
        get
        {
            return _blockInput;
        }
        set
        {
            _blockInput = value;
        }
    }
    /// <summary>
    /// Advances the model once per frame and reads the remaining message time before choosing the
    /// countdown state, since GetCountdownStateForActiveMessage reads the cached field.
    /// </summary>
    private void Update()
    {
        if (_model == null)
        {
            return;
        }

        _model.UpdateCall();

        _remainingTimeForMessage = _model.RemainingMessageTime;
        ButtonCountdown.SetTimeReamining(_model.RemainingMessageTime, GetCountdownStateForActiveMessage());
        // Tick sound for the last seconds of a timed message: the threshold starts at 3 and drops
        // by one per tick, so remaining 2.9 plays and sets 2, 1.95 plays and sets 1, 0.9 plays and
        // sets 0, after which remaining > 0 can no longer be <= 0, giving three ticks.
        if (_model.CurrentMessage != null
            && _model.CurrentMessage.Duration > 0
            && _remainingTimeForMessage > 0
            && _remainingTimeForMessage <= _nextCountdownSecondSFx)
        {
            AudioController.Play(SoundHookID.UI_Countdown);
            _nextCountdownSecondSFx--;
        }
    }

    private bool _blockInput = false;
	
	private XCOMGame	_model;
	
	private int     _historyIndex;
	private float   _remainingTimeForMessage;

    /// <summary>
    /// Next whole-second threshold for the countdown tick; set to -2 for untimed messages so it
    /// never fires.
    /// </summary>
    private float _nextCountdownSecondSFx;

    /// <summary>
    /// Time.time of the last new message, compared against kDoneWaitDuration in
    /// OnActiveMessageConfirmed.
    /// </summary>
    private float _lastDoneTapTimestamp = -1.0f;
#endregion



#region IGameScreen
	public void Show()
	{
		ActiveMessage.gameObject.SetActive(false);
		ButtonStart.gameObject.SetActive(true);

        //This should never happen, its a PlayTest only catch case.
        _model = XCOMGame.CurrentGame;
        // With no current game, a debug game (Easy, 4, random AI) is created and its first round
        // set up so the screen can still run.
        if (_model == null)
        {  
            _model = XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Random);
            Debug.LogWarning("Game not setup, creating debug game AI: " + _model.InvasionPlanType);

            _model.SetupNextRound();
        }

		ScrollHistory.ResetPosition();
        // Input is blocked only in the first two tutorial rounds.
        _blockInput = (((XCOMGame.CurrentGame.GameDifficulty == Difficulty.Tutorial) && (XCOMGame.CurrentGame.RoundNumber <= 2)) ? true : false);

		ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Disabled);
		gameObject.SetActive(true);

		ShowBudget();

		LoadPastMessages(_model.PastMessages);
		SetFinalMissionVisible(_model.FinalMissionRevealed);

		ContentArea.NewRound(_model);
		
		HandleForecastedUFOsChanged(_model.GetNumForecastedUFOs());
		
		News.LoadNewsTicker(_model);
        AudioController.PlayRandomMusic();

		// Events are subscribed after the views are loaded from the model, and Show ends by
		// starting the round timer, so the screen goes straight into play without waiting for the
		// start button.
		RegisterModelEvents();

		ScrollHistory.ResetPosition();

        OnStartButton();
    }
	
	/// <summary>
	/// Unsubscribing before deactivation stops model events from updating a hidden screen.
	/// </summary>
	public void Hide()
	{
		UnregisterModelEvents();
			
		gameObject.SetActive(false);
	}
               
    public void HandleInputBack()
    {
    }

    public void HandleInputNext()
    {
    }

    public void HandleInputMenu()
    {
        if (!_blockInput)
        {
            OnMenuTapped();
        }
    }

    public void HandleInputDone()
    {
        OnActiveMessageConfirmed();
    }

    public void HandleInputPause()
    {		
		OnPauseButton();
    }
#endregion

	
	/// <summary>
	/// Raised by the model for each new message. It plays the message sound, rebuilds history,
	/// closes an open forecast view through the toggle, loads the matching content panel, and
	/// refreshes budget or final-mission widgets for those message types. It then arms the
	/// countdown tick and saves the game.
	/// </summary>
	public void HandleNewActiveMessage(MessageBase newMessage)
	{
		AudioController.Play(newMessage.EventSound);

		ActiveMessage.LoadMessage(newMessage);

		LoadPastMessages(_model.PastMessages);
		ScrollHistory.ResetPosition();
		
		if(ContentArea.ForecastViewVisible)
		{
			OnForecastButton();
		}
		
		ContentArea.LoadContentPanelForMessage(newMessage);
		
		if(newMessage is MessageBudget)
		{
			ShowBudget();
		}
		if(newMessage is MessageRevealFinalMission)
		{
			SetFinalMissionVisible(true);
		}

        if (newMessage.Duration > 0)
        {
            _nextCountdownSecondSFx = 3;
        }
        else
        {
            _nextCountdownSecondSFx = -2;
        }
        GameController.SaveActiveGame();
        // Starts the Done lockout window for this message.
        _lastDoneTapTimestamp = Time.time;
	}

    public void OnMenuTapped()
    {
        if (_blockInput)
        {
            return;
        }

        // Freezes game time while the menu is open; HandleInGameMenuDismissed sets it back to 1.
        Time.timeScale = 0.0f;
        AudioController.Play(SoundHookID.UI_MenuOpen);

        GameController.ShowInGameMenu();

        // Removing before adding keeps exactly one subscription, however often the menu is opened.
        GameController.Instance.Menu.Dismissed -= HandleInGameMenuDismissed;
        GameController.Instance.Menu.Dismissed += HandleInGameMenuDismissed;
        GameController.Instance.Menu.ShowDone -= HandleFullScreenShowing;
        GameController.Instance.Menu.ShowDone += HandleFullScreenShowing;
    }

	public void OnActiveMessageConfirmed()
	{
        if (_blockInput)
        {
            return;
        }

        // Example: a message arrives at Time.time 10.0; a Done tap at 10.8 is ignored and one at
        // 11.1 is accepted.
        if (Time.time - _lastDoneTapTimestamp <= kDoneWaitDuration)
        {
            return;
        }

        ScrollHistory.InvalidateBounds();
		_model.ConfirmedActiveMessage();
		
		ButtonPause.OnPauseTimeChanged(_model.PauseTime);
		AudioController.Play(SoundHookID.UI_ButtonDone);
	}

	public void OnActiveMessageClicked()
	{
        if (_blockInput)
        {
            return;
        }

        AudioController.Play(SoundHookID.UI_MenuOpen);
        Time.timeScale=0.0f;
        // Opens help for the current message with time frozen; HandleHelpDismissed restores the
        // time scale.
        HelpController.ShowHelpPage(_model.CurrentMessage.HelpTopicID);

        GameController.Instance.Help.HelpPage.Dismissed -= HandleHelpDismissed;
        GameController.Instance.Help.HelpPage.Dismissed += HandleHelpDismissed;
        GameController.Instance.Help.HelpPage.ShowDone -= HandleFullScreenShowing;
        GameController.Instance.Help.HelpPage.ShowDone += HandleFullScreenShowing;
    }
	
	/// <summary>
	/// Maps pastMessages[i] onto PastMessageViews[i], creating views until there are at least as
	/// many as messages. Views beyond the message count keep whatever they showed before.
	/// </summary>
	public void LoadPastMessages(List<MessageBase> pastMessages)
	{
		// If there are no past messages, hide all
		if(pastMessages == null || pastMessages.Count == 0)
		{
			foreach(HistoryMessage hist in PastMessageViews)
			{
				hist.LoadModel(null);				
			}
		}
		else
		{	
			// New views are inserted at the front of the list. Example: 2 views and 3 messages add
			// one view named "UIHistoryMessage2" at index 0.
			while(pastMessages.Count > PastMessageViews.Count)
			{
				GameObject newView = NGUITools.AddChild(LayoutHistory.gameObject, PrefabHistoryMessage);
				if(newView != null)
				{
					newView.name = "UIHistoryMessage" + PastMessageViews.Count;
					HistoryMessage msgView = newView.GetComponent<HistoryMessage>();
					if(msgView != null)
					{
						PastMessageViews.Insert(0, msgView);
					}
					LayoutHistory.Reposition();
				}
			}
			
			for(int origIndex=0; origIndex < pastMessages.Count; origIndex++)
			{
				HistoryMessage histView = PastMessageViews[origIndex];
				histView.LoadModel(pastMessages[origIndex]);
			}
	        
			// Only the view for the last message in the list animates in.
			PastMessageViews[pastMessages.Count - 1].ShowAnimated();
		}
	}
	
    public void OnPauseButton()
    {
        if (_blockInput)
        {
            return;
        }

		// Pausing is ignored once the message has no time left.
		if(_model.RemainingMessageTime <= 0)
			return;
			
		AudioController.Play(SoundHookID.UI_ButtonSelect);
		_model.IsPaused = !_model.IsPaused;
    }

	/// <summary>
	/// Toggles the forecast view. The button shows Active while the view is open with forecasts,
	/// Available while closed with forecasts, and Disabled when there are none.
	/// </summary>
	public void OnForecastButton()
	{
        if (_blockInput)
        {
            return;
        }

		AudioController.Play(SoundHookID.UI_ButtonSelect);

		if(ContentArea.ForecastViewVisible)
		{
			ContentArea.HideForecastView();

			if(_model.GetNumForecastedUFOs() > 0)
			{
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Available);
			}
			else
			{
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Disabled);
			}
		}
		else
		{
			ContentArea.ShowForecastViewVisible(_model.ForecastedUFOs);

			if(_model.GetNumForecastedUFOs() > 0)
			{
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Active);
			}
			else
			{
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Disabled);
			}
		}
	}
	
	public void HandleRoundDone()
	{
        // Between rounds, unused assets are unloaded and a collection is forced before the screen
        // resets to its start-button state. The game is then saved and control moves to the
        // resolution cutscene.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        ActiveMessage.gameObject.SetActive(false);
        ButtonStart.gameObject.SetActive(true);

        LoadPastMessages(_model.PastMessages);
        MapView.ResetView();
        GameController.SaveActiveGame();
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.ResolutionCutscene);
	}

	public void OnStartButton()
	{
		_model.StartRoundTimer();

		ButtonStart.gameObject.SetActive(false);
		ActiveMessage.gameObject.SetActive(true);
		ScrollHistory.ResetPosition();
	}
    #region Private Helpers

    /// <summary>
    /// The argument is a change in the number of forecast UFOs. A gain refreshes an open view or
    /// marks the button New. A loss or no change refreshes an open view while forecasts remain, or
    /// hides the view and disables the button when none remain.
    /// </summary>
    public void HandleForecastedUFOsChanged(int diffUFOsForecasted)
	{
		if(diffUFOsForecasted > 0)
		{
			if(_showingForecasts)
			{
				ContentArea.ShowForecastViewVisible(_model.ForecastedUFOs);
			}
			else
			{
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.New);
			}
		}
		else
		{
			// Some UFOs are were forecasted
			if(_model.GetNumForecastedUFOs() > 0)
			{
				if(_showingForecasts)
				{
					ContentArea.ShowForecastViewVisible(_model.ForecastedUFOs);
				}
			}
			else
			{
				ContentArea.HideForecastView();
				ButtonForecast.SetForecastButtonState(ForecastButton.ButtonState.Disabled);
			}
		}
	}

    void HandleHelpDismissed()
    {
        Time.timeScale = 1.0f;
        GameController.Instance.Help.HelpPage.Dismissed -= HandleHelpDismissed;

        gameObject.SetActive(true);
    }
	private void HandleMessageExpired(MessageBase expiredMsg)
	{
	}

    void HandleInGameMenuDismissed()
    {
        Time.timeScale = 1.0f;
        gameObject.SetActive(true);      
    }
    /// <summary>
    /// Hides this screen once a full-screen menu or help page has finished showing, and drops the
    /// handler from both sources since only one of them fired.
    /// </summary>
    void HandleFullScreenShowing()
    {
        this.gameObject.SetActive(false);

        GameController.Instance.Menu.ShowDone -= HandleFullScreenShowing;
        GameController.Instance.Help.HelpPage.ShowDone -= HandleFullScreenShowing;
    }



    private void RegisterModelEvents()
    {
        // Unsubscribing first keeps a single subscription per event when Show runs again.
        UnregisterModelEvents();

        ButtonPause.LoadModel(_model);
        _model.NewMessage += HandleNewActiveMessage;
        _model.RoundDone += HandleRoundDone;
        _model.MessageExpired += HandleMessageExpired;
        _model.ForecastedUFOsChanged += HandleForecastedUFOsChanged;
    }

    /// <summary>
    /// Requires _model to be set; it also detaches the menu and help dismissal handlers.
    /// </summary>
    private void UnregisterModelEvents()
    {
        ButtonPause.UnloadModel();
        _model.NewMessage -= HandleNewActiveMessage;
        _model.RoundDone -= HandleRoundDone;
        _model.MessageExpired -= HandleMessageExpired;
        _model.ForecastedUFOsChanged -= HandleForecastedUFOsChanged;

        GameController.Instance.Menu.Dismissed -= HandleInGameMenuDismissed;
        GameController.Instance.Help.HelpPage.Dismissed -= HandleHelpDismissed;
    }

	private void ShowBudget()
	{
		// The budget panel appears only for a positive round budget and is hidden at zero or less.
		if (XCOMGame.CurrentGame.RoundBudget > 0)
		{
			TweenBudget.gameObject.SetActive (true);
			TweenBudget.PlayForward ();
			LblBudgetValue.text = string.Format( Localization.Get("UI_Timed_BudgetFormat"), _model.RoundBudget );
		}
		else
		{
			TweenBudget.gameObject.SetActive (false);
		}
	}

	private void SetFinalMissionVisible(bool isVisible)
	{
		TweenFinalMission.gameObject.SetActive (isVisible);
		TweenFinalMission.PlayForward ();
	}
	
	
	/// <summary>
	/// Checks run in priority order: overdue, then paused, then time bands. Example: 5.0 s left
	/// gives Warning and 2.5 s gives Danger, while a paused message at 2.5 s still reports Paused.
	/// </summary>
	private CountdownButton.CountdownState GetCountdownStateForActiveMessage()
	{
		if(_model.IsOverdue)
			return CountdownButton.CountdownState.Overdue;

		if(_model.IsPaused)
			return CountdownButton.CountdownState.Paused;

		if(_remainingTimeForMessage < 3.0f)
			return CountdownButton.CountdownState.Danger;
		
		if(_remainingTimeForMessage < 8.0f)
			return CountdownButton.CountdownState.Warning;

		return CountdownButton.CountdownState.Normal;
	}
	
	#endregion
}
