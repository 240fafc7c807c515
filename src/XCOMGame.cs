/*
 * Runs one session of the board game. CreateNewGame builds a single static current game with an AI
 * plan, three alien types and the starting locations. For each round, SetupNextRound, or the
 * scripted tutorial or test setup, fills an ordered message timeline. StartRoundTimer then starts
 * it, and UpdateCall, called every frame, times the active message, pausing, overdue penalties and
 * auto-progress. ConfirmedActiveMessage and ProgressToNextMessage step through the timeline,
 * executing each message against this game, until EndRound raises RoundDone. Pause time is a
 * per-round pool in which a negative total means pausing is unlimited, and SaveGame and LoadGame
 * carry the counters, AI state and timeline through XML.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
	
public class XCOMGame 
{
	//CONSTANTS
	private const int kFinalRound = 7;
	/// <summary>
	/// Once this many locations are panicked the game is lost; IsGameOver and GameOverReason both
	/// test against it.
	/// </summary>
	public const int kNumPanicLocationsEndGame = 2;
	/// <summary>
	/// In a Tutorial game, rounds up to this number use the scripted timelines of
	/// SetupTutorialForCurrentRound instead of generated ones.
	/// </summary>
	public const int kNumTutorialRounds = 2;

	
	//XML ENUMS
	
	private const string kXMLRoot = "XCOMGame";
	/// <summary>
	/// SaveGame writes and LoadGame reads these element names, so both sides must use the same
	/// string for a value to come back.
	/// </summary>
	private const string kXMLDifficulty = "Difficulty";
	private const string kXMLNumPlayers = "NumPlayers";
	private const string kXMLMissionsComplete = "MissionCompleted";
	private const string kXMLNumUFOsOrbit = "OrbitUFOs";
	private const string kXMLNumRounds = "NumRounds";
	private const string kXMLFinalMission = "FinalMissionUnlocked";
	private const string kXMLAIType = "AIType";
	private const string kXMLMessagesParent = "RoundMessages";
	private const string kXMLMessageIndex = "MessageIndex";
	private const string kXMLPauseTime = "PauseTime";
	private const string kXMLRoundBudget = "RoundBudget";
	
	
	//FIELDS	
	private AIBase _gameAI;
	private List<AlienType> _aliens = new List<AlienType>();
	private List<Location> _locations = new List<Location>();
	/// <summary>
	/// Count of forecast UFOs per location, cleared at every round setup; RemoveForecastedUFOs
	/// drops a key once its count reaches zero or less.
	/// </summary>
	private Dictionary<LocationType, int> _forecastedUFOs = new Dictionary<LocationType, int>();
	
	private Difficulty _gameDifficulty;
	private int _numPlayers = 0;
	
	//Round state variables
	private int _numRounds = 0;
	private int _missionsCompleted = 0;
	/// <summary>
	/// Set to -1 at every round setup.
	/// </summary>
	private int _roundBudget = 0;
	private int _numUFOsOrbit = 0;
	
	private bool _finalMissionUnlocked = false;
	private bool _xcomDestroyed = false;
	
	private GameOverType _gameOverReason;
	
	private LocationType _hqLocation;
	
	/// <summary>
	/// Ordered messages of the current round; _curMessageIndex points into it, and an index past
	/// the end means the round is over.
	/// </summary>
	private List<MessageBase> _roundTimeline;
	private MessageBase _activeMessage;
	/// <summary>
	/// Set to -1 by EndRound. StartRoundTimer decrements it before ProgressToNextMessage increments
	/// it, so the message at the stored index is the first one shown.
	/// </summary>
	private int _curMessageIndex = 0;
	
	/// <summary>
	/// The round's pause pool: total seconds available and seconds used so far. A total of -1 (Easy
	/// and Tutorial) means pausing never runs out and no pause time is awarded.
	/// </summary>
	float _pauseTimeTotal = 0.0f;
	float _pauseTimeSpent = 0.0f;
	
	//timestamps
	float _pauseTimestamp = -1.0f;
	/// <summary>
	/// Each timestamp is -1 when not in use; with no round running, UpdateCall and SetPaused do
	/// nothing and RemainingMessageTime returns 0.
	/// </summary>
	float _startRoundTimestamp = -1.0f;
	/// <summary>
	/// Moved forward on resume so that time spent paused does not count against the active message.
	/// </summary>
	float _startMessageTimestamp = -1.0f;
	/// <summary>
	/// Set on the first overdue frame of a message so the penalty on the next timed message is
	/// applied only once; ProgressToNextMessage clears it.
	/// </summary>
	float _startOverdueTimestamp = -1.0f;
	
	//local variables for pausing
	float _pausedMessageSpent = 0.0f; //Time spent disregarding paused time
	
	//EVENTS
	public Action<MessageBase> MessageExpired = delegate(MessageBase a) {};
	/// <summary>
	/// Each event starts as an empty delegate, so it can be raised with no subscribers.
	/// PauseTimeAwarded receives the amount gained, and ForecastedUFOsChanged receives the change
	/// in the forecast total rather than the new total.
	/// </summary>
	public Action<MessageBase> NewMessage = delegate(MessageBase a) {};
	public Action RoundDone = delegate() {};
	public Action<float> PauseTimeChanged = delegate(float a) {};
	public Action<float> PauseTimeAwarded = delegate(float a) {};
	public Action<int> ForecastedUFOsChanged = delegate(int a) {};

	
	//STATIC
	private static XCOMGame _currentGame;
	
	//PROPERTIES
	public static XCOMGame CurrentGame { get { return _currentGame; } }
	public int RoundNumber { get { return _numRounds; } }
	/// <summary>
	/// The AI's adjustment to kFinalRound, used when working out the round in which the final
	/// mission appears.
	/// </summary>
	public int FinalRoundModfier { get { return _gameAI.GetFinalMissionRoundSpawnModifier(); } }
	public Difficulty GameDifficulty { get { return _gameDifficulty; } set { _gameDifficulty = value; } }
	public AIPlanType InvasionPlanType { get { return _gameAI.ID; } }
	/// <summary>
	/// Returns a new array each call, so changing it does not change the game's aliens.
	/// </summary>
	public AlienType[] AlienTypes { get { return _aliens.ToArray(); } }
	public int PlayerCount { get { return _numPlayers; } set { _numPlayers = value; } }
	public int RoundBudget { get { return _roundBudget; } set { _roundBudget = value; } }
	public int NumMissionsCompleted { get { return _missionsCompleted; } set { _missionsCompleted = value; } }
	public bool FinalMissionRevealed { get { return _finalMissionUnlocked; } set { _finalMissionUnlocked = value; } }
	public bool XCOMBaseDestroyed { get { return _xcomDestroyed; } set { _xcomDestroyed = value; } }
	public int NumUFOsInOrbit { get { return _numUFOsOrbit; } set { _numUFOsOrbit = value; } }
	public LocationType HQLocation { get { return _hqLocation; } set { _hqLocation = value; } }
	
	public bool IsPaused 
	{
		// Paused exactly while _pauseTimestamp is positive; SetPaused and UpdateCall are the only
		// places that move it.
		get { return _pauseTimestamp > 0.0f; }
		set { SetPaused(value); }
	}
	
	/// <summary>
	/// Only a timed message, one with Duration above 0, whose remaining time has gone negative
	/// counts as overdue.
	/// </summary>
	public bool IsOverdue {
		get { return (RemainingMessageTime < 0.0f) && 
				     _activeMessage != null && _activeMessage.Duration > 0.0f; }
	}
	
	public bool IsGameOver { 
		get { return GetNumberOfLocationsInState(Location.Status.Panic) >= kNumPanicLocationsEndGame || 
											_xcomDestroyed; } 
	}
	
	public GameOverType GameOverReason { 
		get {
			// Panic is tested first, so a game with both panic and a destroyed base reports
			// LossPanic. Victory is also returned while the game is still running, so check
			// IsGameOver first.
			if (GetNumberOfLocationsInState(Location.Status.Panic) >= kNumPanicLocationsEndGame)
			{
				return GameOverType.LossPanic;
			}
			else if (_xcomDestroyed)
			{
				return GameOverType.LossBase;
			}
			
			return GameOverType.Victory;
		}
	}
	
	/// <summary>
	/// Remaining pause seconds; with an unlimited pool (total -1) and nothing spent this reads -1.
	/// </summary>
	public float PauseTime { get { return _pauseTimeTotal - _pauseTimeSpent; } }
	
	public MessageBase CurrentMessage 
	{ 
		get 
		{ 
			// Fills _activeMessage from the stored index when it is empty, as it is straight after
			// LoadGame. This only reads the message and does not execute it.
			if (_activeMessage == null && _roundTimeline != null && _curMessageIndex >= 0 && _curMessageIndex < _roundTimeline.Count)
			{
				_activeMessage = _roundTimeline[_curMessageIndex];
			}
			
			return _activeMessage; 
		} 
	}
	
	public float RemainingMessageTime {
		get {
			// Returns 0 when there is no active message or no round is running.
			if (_activeMessage == null || _startRoundTimestamp < 0.0f)
			{
				return 0.0f;
			}
			
			if (_pauseTimestamp > 0.0f)
			{
				// While paused, the elapsed time captured when the pause began is used, so the
				// value stays frozen.
				return _activeMessage.Duration - _pausedMessageSpent;
			}
			// Goes negative once the message runs over; a Duration of 10 started 12 s ago gives
			// -2.
			return _activeMessage.Duration - (Time.time - _startMessageTimestamp);
		}
	}

	public Location[] AllLocations { get { return _locations.ToArray(); } }
	
	public Dictionary<LocationType, int> ForecastedUFOs { get { return new Dictionary<LocationType, int>(_forecastedUFOs); } }
	
	public List<MessageBase> PastMessages { 
		get { 
			// Returns null once the index is at or past the end of the timeline. An index of -1
			// gives an empty list.
			if (_roundTimeline == null || _roundTimeline.Count <= _curMessageIndex)
			{
				return null;
			}
			
			List<MessageBase> pastMessages = new List<MessageBase>();
			for (int i = 0; i < _curMessageIndex; i++)
			{
				// Hidden messages never reach the player, so they are left out of the history.
				if (_roundTimeline[i].IsHidden)
				{
					continue;
				}
				pastMessages.Add(_roundTimeline[i]);
			}
			return pastMessages; 
		} 
	}
	
	//FUNCTIONS
	public static XCOMGame CreateNewGame(Difficulty difficulty, int numPlayers, AIPlanType planType = AIPlanType.Random)
	{
		// Replaces any earlier static game; CurrentGame always refers to the latest one created or
		// loaded.
		_currentGame = new XCOMGame(difficulty, numPlayers, planType);
		return _currentGame;
	}
	
	private XCOMGame(Difficulty difficulty, int numPlayers, AIPlanType planType = AIPlanType.Random)
	{
		_numPlayers = numPlayers;
		_gameDifficulty = difficulty;
		
		// A tutorial game always uses the occupation AI and ignores planType.
		if (_gameDifficulty == Difficulty.Tutorial){ // setup specific tutorial AI Here
			_gameAI = new AIOccupation(this);
		}
		else{
			_gameAI = AIBase.CreateAIForPlan(planType, this);
		}
		
		// Aliens depend only on difficulty and the expansion setting; locations come from the AI
		// just chosen.
		GenerateAliensForDifficulty();
		GenerateStartingLocations();
	}
	
	public void StartRoundTimer()
	{
		// Marks the round as running. The index is stepped back so that ProgressToNextMessage
		// lands on the current entry: 0 after round setup, or the saved index after LoadGame.
		_startRoundTimestamp = Time.time;
		_curMessageIndex--;
		_startMessageTimestamp = Time.time;
		ProgressToNextMessage();
	}
	
	public void SetPaused(bool paused)
	{
		// Ignored when no round is running or the pool is used up; a pool of 0 therefore cannot be
		// paused at all. An unlimited total of -1 never matches the seconds spent, so pausing is
		// always allowed.
		if (_startRoundTimestamp < 0.0f || Mathf.Approximately(_pauseTimeSpent, _pauseTimeTotal))
		{
			return;
		}
		
		if (paused)
		{
			// Records how far into the active message the pause began so that it can be resumed
			// from that point.
			_pausedMessageSpent = _activeMessage.Duration - RemainingMessageTime;
			// The timestamp is backdated by the seconds already spent, so UpdateCall's Time.time
			// minus _pauseTimestamp gives the round's total pause use. With 5 s spent earlier and
			// a pause at t=100, the stamp is 95 and at t=103 the total is 8.
			_pauseTimestamp = Time.time - _pauseTimeSpent;
		}
		else
		{
			_pauseTimestamp = -1.0f;
			// Moving the message start forward restores the remaining time it had at the moment of
			// pausing.
			_startMessageTimestamp = Time.time - _pausedMessageSpent;
			PauseTimeChanged(PauseTime);
		}
	}
	
	public void ConfirmedActiveMessage()
    {
        // Unpausing first puts the message clock back on live time before the remaining time is
        // read.
        if (IsPaused) IsPaused = false;

        float timeRemaining = RemainingMessageTime;

        // Pause time is awarded only for answering early, only when the pool is limited (total 0
        // or more), and not for alien messages.
        if (_activeMessage != null && timeRemaining > 0 
            && _pauseTimeTotal >= 0 && !(_activeMessage is MessageAlienBase)) //Don't give back pause time for alien UI
        {
            // Half of the time left, capped at 2 s: 3 s left gives 1.5 s, and 10 s left gives 2 s.
            float gainedPauseTime = Mathf.Clamp(timeRemaining / 2.0f, 0.0f, 2.0f);
            _pauseTimeTotal += gainedPauseTime;
            PauseTimeAwarded(gainedPauseTime);
            PauseTimeChanged(PauseTime);
        }

        ProgressToNextMessage();
    }
	
	public void UpdateCall()
	{
		// Does nothing between EndRound and the next StartRoundTimer.
		if (_startRoundTimestamp < 0.0f)
		{
			return;
		}
		
		if (_pauseTimestamp > 0.0f)
		{
			// While paused, the seconds spent grow in real time from the backdated timestamp.
			_pauseTimeSpent = Time.time - _pauseTimestamp;
			
			// A limited pool that runs dry forces an unpause, and the message clock resumes from
			// where the pause started.
			if (_pauseTimeTotal >= 0.0f && _pauseTimeSpent >= _pauseTimeTotal)
			{
				_pauseTimeSpent = _pauseTimeTotal;
				_pauseTimestamp = -1.0f;
				
				_startMessageTimestamp = Time.time - _pausedMessageSpent;
			}
			
			PauseTimeChanged(_pauseTimeTotal - _pauseTimeSpent);
		}
		else 
		{
			// A null entry in the timeline leaves _activeMessage null, so the next frame moves
			// past it.
			if (_activeMessage == null)
			{
				ProgressToNextMessage();
			}
			else if (_activeMessage.Duration >= 0.0f)
			{
				// A duration of exactly 0 moves an auto-progress message on at the first frame after
				// it starts, and leaves any other untimed, as IsOverdue does; negative durations
				// never expire.
				if (Time.time - _startMessageTimestamp > _activeMessage.Duration)
				{
					// Auto-progress messages move on as soon as their time passes, with no
					// confirmation needed.
					if (_activeMessage.AutoProgress)
					{
						ProgressToNextMessage();
					}
					else if (_activeMessage.Duration > 0.0f)
					{
						// Raised on every frame for as long as the message stays overdue, not just
						// once.
						MessageExpired(_activeMessage);
						
						if (_startOverdueTimestamp < 0.0f)
						{
							_startOverdueTimestamp = Time.time;
							
							//Find next layer with a timer and make it worth 1/2
							for (int layerIdx = _curMessageIndex + 1; layerIdx < _roundTimeline.Count; layerIdx++)
							{
								if (_roundTimeline[layerIdx].Duration > 0.0f)
								{
									_roundTimeline[layerIdx].ApplyMessageTimeModifier(0.5f);
									break;
								}
							}
						}
						
						// While a message is overdue, the pause pool also drains by each frame's
						// length and never falls below zero remaining.
						if (_pauseTimeTotal > 0.0f)
						{
							_pauseTimeSpent = Mathf.Min(_pauseTimeTotal, _pauseTimeSpent + Time.deltaTime);
							PauseTimeChanged(_pauseTimeTotal - _pauseTimeSpent);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a fixed timeline with no randomness: three messages in round 1 and six in later
	/// rounds. No time modifier, end-phase message or XML cache is added.
	/// </summary>
	public void SetupNextTestRound()
	{
		if (_roundTimeline == null)
		{
			_roundTimeline = new List<MessageBase>();
		}
		
		_forecastedUFOs.Clear();
		_roundTimeline.Clear();
		_curMessageIndex = 0;
		_startOverdueTimestamp = -1.0f;
		
		_roundBudget = -1;
		// The difficulty pause time and the AI modifier are added and floored at -1; for example
		// 20 with a modifier of -3 gives 17.
		_pauseTimeTotal = Mathf.Max(GetRoundPauseTimeForDifficulty() + _gameAI.GetPauseTimeModifier(), -1);
		
		PauseTimeChanged(_pauseTimeTotal);
		_pauseTimeSpent = 0.0f;
		
		_numRounds += 1;
		
		_activeMessage = null;

		if (_numRounds == 1) 
		{
			_roundTimeline.Add(new MessageNewTech());
			_roundTimeline.Add(new MessageBudget(13));
			_roundTimeline.Add(new MessageDeployInts() {WasScrambled = true});
		}
		else 
		{
			_roundTimeline.Add(new MessageNewTech());
			_roundTimeline.Add(new MessageBudget(13));
			_roundTimeline.Add(new MessageUFOAppear(new Dictionary<LocationType, int>()));
			_roundTimeline.Add(new MessageResearch(MessageResearch.ResearchTask.II));
			_roundTimeline.Add(new MessageUFOAppear(new Dictionary<LocationType, int>()));
			_roundTimeline.Add(new MessageDeployInts());
		}
	}
	
	/// <summary>
	/// Builds a generated round in three sections, main, top and bottom. Each section is shuffled
	/// on its own and they are appended in that order, so a message's section sets roughly how
	/// early it can come.
	/// </summary>
	public void SetupNextRound()
	{
		if (_roundTimeline == null)
		{
			_roundTimeline = new List<MessageBase>();
		}
		
		_forecastedUFOs.Clear();
		_roundTimeline.Clear();
		_curMessageIndex = 0;
		// Clears any pause left over from the previous round.
		_pauseTimestamp = -1.0f;
		_roundBudget = -1;
		_startOverdueTimestamp = -1.0f;
		
		_numRounds += 1;
		
		_activeMessage = null;
		
		_pauseTimeSpent = 0.0f;
		
		//Pause time 
		_pauseTimeTotal = GetRoundPauseTimeForDifficulty();
		
		// An unlimited pool of -1 is kept as it is. A limited pool gets the AI modifier and is
		// floored at 0, so Expert's 5 with a modifier of -7 gives no pause at all.
		if (_pauseTimeTotal > 0.0f)
		{
			_pauseTimeTotal = Mathf.Max(_pauseTimeTotal + _gameAI.GetPauseTimeModifier(), 0);
		}
		
		PauseTimeChanged(_pauseTimeTotal);
		
		// Scripted tutorial rounds replace everything below; their script already ends with its
		// own MessageEndTimedPhase.
		if (_gameDifficulty == Difficulty.Tutorial && _numRounds <= kNumTutorialRounds)
		{
			SetupTutorialForCurrentRound();
			return;
		}
		
		// UFO messages go in by index: 0 at the very front of the round, 1 in main, 2 and 4 in
		// top, and 3 in bottom. Missing or null entries are skipped.
		List<MessageBase> ufoMessages = _gameAI.GenerateUFOLandingMessages(_numUFOsOrbit, _locations);
		
		// Each section draws one task at random and removes it, so all three research tasks appear
		// once in different sections.
		List<MessageResearch.ResearchTask> researchActions = new List<MessageResearch.ResearchTask>() { MessageResearch.ResearchTask.I,
																										MessageResearch.ResearchTask.II,
																										MessageResearch.ResearchTask.III };
		
		List<MessageBase> mainRoundSection = new List<MessageBase>();
		// Null once the final mission is unlocked, in which case main gets no mission message.
		MessageBase newMissionMessage = GenerateNewMissionMessage();
		if (newMissionMessage != null) mainRoundSection.Add(newMissionMessage);
		GetUFOMessageForIndexAndAddToCollection(ufoMessages, 1, mainRoundSection);
		mainRoundSection.Add(new MessageResearch(researchActions.GetRandomElementAndRemove()));
		
		
		List<MessageBase> topSection = new List<MessageBase>();
		MessageBase deploySquadMessage = GenerateDeploySquadMessage();
		topSection.Add(deploySquadMessage);
		GetUFOMessageForIndexAndAddToCollection(ufoMessages, 2, topSection);
		GetUFOMessageForIndexAndAddToCollection(ufoMessages, 4, topSection);
		topSection.Add(new MessageResearch(researchActions.GetRandomElementAndRemove()));
		topSection.Add(new MessageEmergencyFunding());
		
		List<MessageBase> bottomSection = new List<MessageBase>();
		GetUFOMessageForIndexAndAddToCollection(ufoMessages, 3, bottomSection);
		bottomSection.Add(new MessageResearch(researchActions.GetRandomElementAndRemove()));
		
		// Enemy base, crisis and Exalt messages are dealt in turn, so the 1st, 4th and so on go to
		// main, the 2nd and 5th to top, and the 3rd and 6th to bottom.
		DistributeMessagesInStages(_gameAI.GenerateBaseEnemyMessages(_numRounds), mainRoundSection, topSection, bottomSection);
		DistributeMessagesInStages(_gameAI.GenerateCrisisMessages(_numRounds), mainRoundSection, topSection, bottomSection);
		if (GameSettings.EvolutionExpansion)
		{
			DistributeMessagesInStages(_gameAI.GenerateExaltMessages(_numRounds), mainRoundSection, topSection, bottomSection);
		}
		
		//Sat / Int Slots
		List<MessageBase> scrambleList = new List<MessageBase>();
		// Each of these three slot messages appears exactly once per round, which is what
		// DebugIsRoundValid checks.
		scrambleList.Add(new MessageDefendBase());
		scrambleList.Add(new MessageDeploySats());
		scrambleList.Add(new MessageDeployInts());
		
		// Messages the AI scrambles are flagged and always go into the top section.
		int scrambledCount = _gameAI.GetNumMessagesScrambled();
		for (int i = 0; i < scrambledCount && scrambleList.Count > 0; i++)
		{
			MessageBase tempScrambledMessage = scrambleList.GetRandomElementAndRemove();
			tempScrambledMessage.WasScrambled = true;
			
			topSection.Add(tempScrambledMessage);
		}
		
		for (int i = 0; i < scrambleList.Count; i++)
		{
			// A roll of 0 to 5 plus the UFOs in orbit: 8 or more puts the message in main,
			// scrambled; 6 or 7 puts it in top, scrambled; anything lower puts it in bottom,
			// unscrambled. With 3 in orbit and a roll of 4, the total of 7 sends it to top.
			int randomValue = UnityEngine.Random.Range(0, 6) + _numUFOsOrbit;
			
			if (randomValue >= 8)
			{
				scrambleList[i].WasScrambled = true;
				mainRoundSection.Add(scrambleList[i]);
			}
			else if (randomValue >= 6) 
			{
				scrambleList[i].WasScrambled = true;
				topSection.Add(scrambleList[i]);
			}
			else 
			{
				bottomSection.Add(scrambleList[i]);
			}
		}
		
		// Only the order inside each section is shuffled; the sections keep their relative order.
		mainRoundSection.Randomize();
		_roundTimeline.AddRange(mainRoundSection);
		
		topSection.Randomize();
		_roundTimeline.AddRange(topSection);
		
		bottomSection.Randomize();
		_roundTimeline.AddRange(bottomSection);
		
		//Keep types that can stack from clumping up
		_roundTimeline = SpaceOutMessages<MessageEnemyBase>(_roundTimeline);
		_roundTimeline = SpaceOutMessages<MessageCrisis>(_roundTimeline);
		_roundTimeline = SpaceOutMessages<MessageUFOAppear>(_roundTimeline);
		if (GameSettings.EvolutionExpansion)
		{
			_roundTimeline = SpaceOutMessages<MessageExalt>(_roundTimeline);
		}
		
		// If spacing or shuffling left the deploy squad message ahead of the mission message, the
		// two swap places so the mission is chosen before the squad deploys. The first removal and
		// insertion leave the length unchanged, so missionIdx is still valid for the second.
		if (newMissionMessage != null)
		{
			int missionIdx = _roundTimeline.IndexOf(newMissionMessage);
			int deploySquadIdx = _roundTimeline.IndexOf(deploySquadMessage);
			
			if (deploySquadIdx < missionIdx)
			{
				_roundTimeline.RemoveAt(deploySquadIdx);
				_roundTimeline.Insert(deploySquadIdx, newMissionMessage);
				
				_roundTimeline.RemoveAt(missionIdx);
				_roundTimeline.Insert(missionIdx, deploySquadMessage);
			}
		}
		
		
		// Inserted at 0 in reverse, so the round opens with ufoMessages[0] if present, then
		// MessageNewTech, then the budget.
		_roundTimeline.Insert(0, new MessageBudget(_gameAI.GenerateBudgetForRound()));
		_roundTimeline.Insert(0, new MessageNewTech());

		if (ufoMessages != null && ufoMessages.Count > 0 && ufoMessages[0] != null)
		{
			_roundTimeline.Insert(0, ufoMessages[0]);
		}
		
		// Each real landing, but not a UFO coming down from orbit, gets an earlier forecast. Each
		// landing UFO has a 75% chance of being forecast, and a forecast one shows its true
		// location with chance 1 minus 0.12 per UFO in orbit. Otherwise it shows a location chosen
		// by the AI, and is dropped if that location is INVALID. With 5 in orbit, 60% of the
		// forecasts point elsewhere.
		MessageUFOAppear ufoAppear = null;
		Dictionary<LocationType, int> originalLandings = new Dictionary<LocationType, int>();
		Dictionary<LocationType, int> falseLandings = new Dictionary<LocationType, int>();
		for (int i = 0; i < _roundTimeline.Count; i++) {
			ufoAppear = _roundTimeline[i] as MessageUFOAppear;
			
			if (!(ufoAppear != null) || (ufoAppear is MessageUFOFromOrbit))
			{
				continue;
			}
			
			falseLandings = null;
			originalLandings = ufoAppear.LandingLocations;
			falseLandings = new Dictionary<LocationType, int>();
			
			foreach (KeyValuePair<LocationType, int> ufo in originalLandings)
			{
				for (int j = 0; j < ufo.Value; j++)
				{
					if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.75f)
					{
						if (UnityEngine.Random.Range(0.0f, 1.0f) > (_numUFOsOrbit * 0.12f))
						{
							AddOrIncrementDictionaryKey(falseLandings, ufo.Key);
						}
						else 
						{
							LocationType falseID = _gameAI.GenerateFakeUFOForecast();
							if (falseID != LocationType.INVALID)
							{
								AddOrIncrementDictionaryKey(falseLandings, falseID);
							}
						}
					}
				}
			}
			
			if (falseLandings.Count <= 0)
			{
				continue;
			}
			
			// The forecast goes 2 to 6 places before its landing, clamped to the start of the
			// timeline. The extra i++ skips the landing message, which the insert shifted one
			// place on.
			_roundTimeline.Insert(Mathf.Clamp(i - UnityEngine.Random.Range(2, 7), 0, i), new MessageUFOForecast(falseLandings));
			i++;
		}

		// The game-wide time modifier reaches every message, forecasts included, but not the
		// end-phase message appended after it.
		ApplyTimeModifierToCurrentRound();
		_roundTimeline.Add(new MessageEndTimedPhase());

		// Each message caches its save XML once the timeline is final, before any of them run.
		CacheMessageSaveXML();
		DebugLogTimeline(_roundTimeline);
	}
	
	/// <summary>
	/// Checks for exactly one each of the base-defence, satellite and interceptor messages; on
	/// failure it logs the round and pauses the editor with Debug.Break.
	/// </summary>
	public bool DebugIsRoundValid()
	{
		int numDefendBase = _roundTimeline.Count(msg => {return msg is MessageDefendBase;});
		int numDeploySats = _roundTimeline.Count(msg => {return msg is MessageDeploySats;});
		int numDeployInts = _roundTimeline.Count(msg => {return msg is MessageDeployInts;});
		if (numDefendBase != 1 || numDeploySats != 1 || numDeployInts != 1)
		{
			Debug.Log("INVALID ROUND FOUND! NumDefendBase: " + numDefendBase + " NumDeploySats: " + numDeploySats + " NumDeployInts: " + numDeployInts + " AIType: " + _gameAI + " NumPlayers: " + _numPlayers + " NumRounds: " + _numRounds);
			// Used in spec testing to break when route is invalid.
			DebugLogTimeline(_roundTimeline);
			Debug.Break();
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Sets only the first location with the matching ID; an unknown ID is logged and nothing
	/// changes.
	/// </summary>
	public void SetLocationStatus(LocationType locID, Location.Status newStatus)
	{
		foreach (Location location in _locations)
		{
			if (location.ID == locID)
			{
				location.State = newStatus;
				return;
			}
		}
		
		Debug.LogError("XCOMGame.SetLocationStatus() - Unable to find location id: " + locID + " in locations");
	}

	/// <summary>
	/// Uses up the whole pool at the end of a phase; unlimited (-1) and empty pools are left as
	/// they are.
	/// </summary>
	public void PhaseEndConsumePause()
	{
		if (_pauseTimeTotal > 0)
		{
			_pauseTimeSpent = _pauseTimeTotal;
			PauseTimeChanged(PauseTime);
		}
	}
	
	public Location.Status GetLocationStatus(LocationType locID)
	{
		foreach (Location location in _locations)
		{
			if (location.ID == locID)
			{
				return location.State;
			}
		}
		
		// An unknown ID is logged and treated as Normal.
		Debug.LogError("XCOMGame.GetLocationPanicked() - Unable to find location id: " + locID + " in locations");
		return Location.Status.Normal;
	}
	
	/// <summary>
	/// The event reports the change in total: 3 forecast before adding {Africa: 2} gives +2.
	/// </summary>
	public void AddForecastedUFOs(Dictionary<LocationType, int> forecasts)
	{
		int oldForecastedUFOs = GetNumForecastedUFOs();
		
		foreach (KeyValuePair<LocationType, int> pair in forecasts)
		{
			if (_forecastedUFOs.ContainsKey(pair.Key))
			{
				_forecastedUFOs[pair.Key] += pair.Value;
			}
			else 
			{
				_forecastedUFOs.Add(pair.Key, pair.Value);
			}
		}
		
		ForecastedUFOsChanged(GetNumForecastedUFOs() - oldForecastedUFOs);
	}
	
	/// <summary>
	/// Keys not being forecast are ignored, and a count that reaches zero or less removes its key.
	/// Removing 3 from an Asia count of 1 therefore reports -1, not -3.
	/// </summary>
	public void RemoveForecastedUFOs(Dictionary<LocationType, int> forecasts)
	{
		int oldForecastedUFOs = GetNumForecastedUFOs();
		
		foreach (KeyValuePair<LocationType, int> pair in forecasts)
		{
			if (_forecastedUFOs.ContainsKey(pair.Key))
			{
				_forecastedUFOs[pair.Key] -= pair.Value;
				
				if (_forecastedUFOs[pair.Key] <= 0)
				{
					_forecastedUFOs.Remove(pair.Key);
				}
			}
		}
		
		ForecastedUFOsChanged(GetNumForecastedUFOs() - oldForecastedUFOs);
	}
	
	public int GetNumForecastedUFOs()
	{
		int numForecast = 0;
		foreach (KeyValuePair<LocationType, int> pair in _forecastedUFOs)
		{
			numForecast += pair.Value;
		}
		
		return numForecast;
	}
	
	//This is to ensure that messages of type T are well spaced out
	private List<MessageBase> SpaceOutMessages<T>(List<MessageBase> allMessages) where T : MessageBase
	{
		// Works on a copy; the first pass only looks for any two T messages side by side and
		// returns the copy unchanged if there are none.
		List<MessageBase> retList = new List<MessageBase>(allMessages);
		
		int numT = 0;
		bool last = false;
		
		bool foundMultiple = false;
		
		for (int i = 0; i < allMessages.Count; i++)
		{
			if (allMessages[i] is T)
			{
				numT++;
				
				if (last)
				{
					foundMultiple = true;
				}
				
				last = true;
			}
			else 
			{
				last = false;
			}
		}
		
		if (!foundMultiple)
		{
			return retList;
		}
		
		int firstIdx = -1;
		int spaceIdx = -1;
		MessageBase tempMsg = null;
		// firstIdx is the last T seen. When a T directly follows it, a non-T spacer is moved in
		// between. A non-T at least three places past the last T is remembered in advance as a
		// spacer.
		for (int i = 0; i < retList.Count; i++)
		{
			tempMsg = retList[i];
			if (tempMsg is T)
			{
				if (firstIdx >= 0 && i - firstIdx == 1)
				{
					if (spaceIdx < 0)
					{
						//Find a good space
						for (int j = i; j >= 0; j--)
						{
							if (j == 0)
							{
								if (!(retList[j] is T))
								{
									spaceIdx = j;
								}
								break;
							}
							
							if (retList[j] is T || retList[j - 1] is T)
							{
								continue;
							}
							spaceIdx = j;
							break;
						}
						
						if (spaceIdx < 0)
						{
							for (int j = i; j < retList.Count; j++)
							{
								if (j == retList.Count - 1)
								{
									if (!(retList[j] is T))
									{
										spaceIdx = j;
									}
									break;
								}
								if (retList[j] is T || retList[j + 1] is T)
								{
									continue;
								}
								spaceIdx = j;
								break;
							}
						}
						
						if (spaceIdx < 0)
						{
							return retList;
						}
					}
					
					MessageBase tempProbMsg = retList[spaceIdx];
					// The spacer is copied in at i and its old slot removed. An old slot after i
					// has moved on by one. An old slot before i shifts everything back, so
					// firstIdx and i step back. For example, [A,T,T,B,C] becomes [T,A,T,B,C].
					retList.Insert(i, tempProbMsg);
					if (spaceIdx > i)
					{
						spaceIdx++;
					}
					else { firstIdx--; i--; }
					retList.RemoveAt(spaceIdx);
					spaceIdx = -1;
				}
				else 
				{
					firstIdx = i;
				}
			}
			else if (firstIdx >= 0 && i - firstIdx > 2)
			{
				spaceIdx = i;
			}
		}
		
		return retList;
	}

	/// <summary>
	/// Only rounds 1 and 2 have scripts; any other round adds nothing here.
	/// </summary>
	private void SetupTutorialForCurrentRound()
	{
		switch (_numRounds)
		{
			case 1:
			{
				SetupTutorialRound1();
				break;
			}
				
			case 2:
			{
				SetupTutorialRound2();
				break;
			}
		}
	}
	
	private void SetupTutorialRound1()
	{
		// The page ID ties each message to a tutorial page; LoadGame uses these IDs to rebuild the
		// tutorial history.
		AddTutorialMessageWithPageID(new MessageNewTech(), "MessageNewTech");
		AddTutorialMessageWithPageID(new MessageBudget(12), "MessageBudget");

		Dictionary<LocationType, int> ufoAppear = new Dictionary<LocationType, int>()
		{
			{ LocationType.NorthAmerica, 1 },
			{ LocationType.SouthAmerica, 1 }
		};
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO1");
		
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.II), "AssignResearch2");
		
		AddTutorialMessageWithPageID(new MessageChooseMission(), "ChooseMission");
		
		AddTutorialMessageWithPageID(new MessageCrisis(), "Crisis1");
		
		ufoAppear.Clear();
		ufoAppear.Add(LocationType.Africa, 2);
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO2");
		
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.I), "AssignResearch1");
		
		AddTutorialMessageWithPageID(new MessageEnemyBase(), "EnemyBase1");
		AddTutorialMessageWithPageID(new MessageDeploySquad(), "DeploySquad");
		
		ufoAppear.Clear();
		ufoAppear.Add(LocationType.Orbit, 2);
		ufoAppear.Add(LocationType.SouthAmerica, 1);
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO3");

		AddTutorialMessageWithPageID(new MessageEmergencyFunding(), "EmergencyFunding");
		
		AddTutorialMessageWithPageID(new MessageDeploySats(), "DeploySats");
		AddTutorialMessageWithPageID(new MessageCrisis(), "Crisis2");
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.III), "AssignResearch3");
		
		AddTutorialMessageWithPageID(new MessageDeployInts(), "DeployInts");
		AddTutorialMessageWithPageID(new MessageEnemyBase(), "EnemyBase2");
		AddTutorialMessageWithPageID(new MessageDefendBase(), "DefendBase");
		
		ufoAppear.Clear();
		ufoAppear.Add(LocationType.Africa, 1);
		ufoAppear.Add(LocationType.Asia, 1);
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO4");
		
		AddTutorialMessageWithPageID(new MessageEndTimedPhase(), "EndRound1");
	}
	
	private void SetupTutorialRound2()
	{
		AddTutorialMessageWithPageID(new MessageNewTech(), "MessageNewTech_2");
		AddTutorialMessageWithPageID(new MessageBudget(11), "MessageBudget_2");
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.I), "AssignResearch1_2");
		
		AddTutorialMessageWithPageID(new MessageCrisis(), "Crisis1_2");
		
		AddTutorialMessageWithPageID(new MessageEnemyBase(), "EnemyBase1_2");
		
		AddTutorialMessageWithPageID(new MessageChooseMission(), "ChooseMission_2");
		
		AddTutorialMessageWithPageID(new MessageEmergencyFunding(), "EmergencyFunding_2");

		Dictionary<LocationType, int> ufoAppear = new Dictionary<LocationType, int>()
		{
			{ LocationType.NorthAmerica, 2 }
		};
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO1_2");
		
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.II), "AssignResearch2_2");
		
		AddTutorialMessageWithPageID(new MessageDeploySats(), "DeploySats_2");
		
		AddTutorialMessageWithPageID(new MessageDeployInts(), "DeployInts_2");
		
		ufoAppear.Clear();
		ufoAppear.Add(LocationType.Africa, 1);
		ufoAppear.Add(LocationType.Asia, 1);
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO2_2");
		
		AddTutorialMessageWithPageID(new MessageEnemyBase(), "EnemyBase2_2");
		
		AddTutorialMessageWithPageID(new MessageDeploySquad(), "DeploySquad_2");
		
		AddTutorialMessageWithPageID(new MessageCrisis(), "Crisis2_2");
		
		AddTutorialMessageWithPageID(new MessageResearch(MessageResearch.ResearchTask.III), "AssignResearch3_2");
		
		ufoAppear.Clear();
		ufoAppear.Add(LocationType.Orbit, 1);
		ufoAppear.Add(LocationType.Australia, 1);
		ufoAppear.Add(LocationType.Asia, 1);
		AddTutorialMessageWithPageID(new MessageUFOAppear(ufoAppear), "MessageUFO3_2");
		
		AddTutorialMessageWithPageID(new MessageDefendBase(), "DefendBase_2");

		AddTutorialMessageWithPageID(new MessageEndTimedPhase(), "EndRound2_2");
	}
	
	/// <summary>
	/// Multiplies every message in the timeline by the same factor from GetGameTimeModifier.
	/// </summary>
	private void ApplyTimeModifierToCurrentRound()
	{
		float timeModifier = GetGameTimeModifier();
		
		foreach (MessageBase message in _roundTimeline)
		{
			message.ApplyMessageTimeModifier(timeModifier);
		}
	}

	private void CacheMessageSaveXML()
	{
		// A null or empty timeline is only warned about, with nothing cached.
		if (_roundTimeline == null || _roundTimeline.Count == 0)
		{
			Debug.LogWarning("XCOMGame.CacheMessageSaveXML() - Unable to cache roundtimeline, null or empty: " + _roundTimeline);
			return;
		}
		
		for (int i = 0; i < _roundTimeline.Count; i++)
		{
			_roundTimeline[i].CacheSaveXML();
		}
	}
	
	private void AddTutorialMessageWithPageID(MessageBase newMsg, string tutorialID)
	{
		newMsg.TutorialPageID = tutorialID;
		_roundTimeline.Add(newMsg);
	}
	
	private void EndRound()
	{
		// Puts the game in the between-rounds state that UpdateCall and SetPaused check for, until
		// StartRoundTimer runs again.
		_curMessageIndex = -1;
		_startRoundTimestamp = -1.0f;
		_startMessageTimestamp = -1.0f;
		
		RoundDone();
	}
	
	/// <summary>
	/// Seconds of pause per round by difficulty; Easy and Tutorial get -1, the unlimited pool.
	/// </summary>
	private float GetRoundPauseTimeForDifficulty()
	{
		switch (_gameDifficulty)
		{
			case Difficulty.Normal:
			{
				return 20.0f;
			}
			
			case Difficulty.Hard:
			{
				return 15.0f;
			}
			
			case Difficulty.Expert:
			{
				return 5.0f;
			}
		}
		
		//Easy / Tutorial use original calculated pause time
		return -1.0f;
	}

	/// <summary>
	/// The player-count factor times the difficulty factor; four or more players, or Normal,
	/// contribute 1. Two players on Hard give 1.2 × 0.9 = 1.08, and one player on Easy gives 1.3 ×
	/// 1.2 = 1.56.
	/// </summary>
	private float GetGameTimeModifier()
	{
		float multiplier = 1.0f;

		//Multiply by player count and difficulty factors
		switch (_numPlayers)
		{

			case (3):
			{
				multiplier *= 1.1f;
				break;
			}
			case (2):
			{
				multiplier *= 1.2f;
				break;
			}
			case (1):
			{
				multiplier *= 1.3f;
				break;
			}
		}

		switch(_gameDifficulty)
		{
			case (Difficulty.Tutorial):
			{
				multiplier *= 1.5f;
				break;
			}
			case (Difficulty.Easy):
			{
				multiplier *= 1.2f;
				break;
			}
			case (Difficulty.Hard):
			{
				multiplier *= 0.9f;
				break;
			}
			case (Difficulty.Expert):
			{
				multiplier *= 0.8f;
				break;
			}
		}
		
		return multiplier;
	}
	
	private void DistributeMessagesInStages(List<MessageBase> msgs, List<MessageBase> stage1, List<MessageBase> stage2, List<MessageBase> stage3)
	{
		if (msgs == null || stage1 == null || stage2 == null || stage3 == null)
		{
			Debug.LogError("XCOMGame.DistributeMessagesInStages - received null parameter Msgs: " + msgs + " stage1: " + stage1 + " stage2: " + stage2 + " stage3: " + stage3);
			return;
		}
		
		for (int i = 0; i < msgs.Count; i++)
		{
			// Deals messages in turn: index 0, 3, 6 to stage1, 1, 4 to stage2, and 2, 5 to stage3.
			switch (i % 3)
			{
				case 0:
				{
					stage1.Add(msgs[i]);
					break;
				}
				
				case 1:
				{
					stage2.Add(msgs[i]);
					break;
				}
				
				case 2:
				{
					stage3.Add(msgs[i]);
					break;
				}
			}
		}
	}
		
	
	/// <summary>
	/// Each message executes as soon as it becomes active. A hidden one is executed and skipped at
	/// once through recursion, without raising NewMessage. Stepping past the last message ends the
	/// round.
	/// </summary>
	private void ProgressToNextMessage()
	{
		_curMessageIndex++;
		
		if (_curMessageIndex >= _roundTimeline.Count)
		{
			EndRound();
			return;
		}
		
		
		// The new message gets a fresh clock and a fresh overdue state.
		_startOverdueTimestamp = -1.0f;
		_startMessageTimestamp = Time.time;
		_activeMessage = _roundTimeline[_curMessageIndex];
		
		if (_activeMessage != null)
		{
			_activeMessage.ExecuteMessage(this);
			if (_activeMessage.IsHidden)
			{
				ProgressToNextMessage();
			}
			else 
			{
				NewMessage(_activeMessage);
			}
		}
	}

	private void DebugLogTimeline(List<MessageBase> timeline)
	{
	}
	
	private void GetUFOMessageForIndexAndAddToCollection(List<MessageBase> ufoMessages, int index, List<MessageBase> collection)
	{
		// Indexes beyond the AI's list, or null entries, add nothing.
		if (ufoMessages == null || ufoMessages.Count <= index || ufoMessages[index] == null)
		{
			return;
		}
		
		collection.Add(ufoMessages[index]);
	}

	public override string ToString()
	{
		// Reading CurrentMessage here can fill _activeMessage from the stored index, so calling
		// ToString may change that field.
		return string.Format("[XCOMGame: RoundNumber={0}, GameDifficulty={1}, InvasionPlanType={2}, AlienTypes={3}, PlayerCount={4}, RoundBudget={5}, NumMissionsCompleted={6}, FinalMissionRevealed={7}, XCOMBaseDestroyed={8}, NumUFOsInOrbit={9}, HQLocation={10}, IsPaused={11}, IsOverdue={12}, IsGameOver={13}, GameOverReason={14}, PauseTime={15}, AllLocations={16}, ForecastedUFOs={17}, CurrentMessage={18}, RemainingMessageTime={19}, PastMessages={20}]", RoundNumber, GameDifficulty, InvasionPlanType, AlienTypes, PlayerCount, RoundBudget, NumMissionsCompleted, FinalMissionRevealed, XCOMBaseDestroyed, NumUFOsInOrbit, HQLocation, IsPaused, IsOverdue, IsGameOver, GameOverReason, PauseTime, AllLocations, ForecastedUFOs, CurrentMessage, RemainingMessageTime, PastMessages);
	}
	
	public int GetNumberOfLocationsInState(Location.Status stateToCheck)
	{
		int retVal = 0;
		for (int i = 0; i < _locations.Count; i++)
		{
			if (_locations[i].State == stateToCheck)
			{
				retVal++;
			}
		}
		return retVal;
	}
	

	/// <summary>
	/// Returns the first match in list order, or INVALID when no location has that state.
	/// </summary>
	public LocationType GetFirstLocationInState(Location.Status stateToCheck)
	{
		for (int i = 0; i < _locations.Count; i++)
		{
			if (_locations[i].State == stateToCheck)
			{
				return _locations[i].ID;
			}
		}
		return LocationType.INVALID;
	}

	/// <summary>
	/// The final mission is revealed in round kFinalRound + modifier - missions completed, and only
	/// after at least one mission is done. A modifier of 0 with 2 missions completed reveals it in
	/// round 5. Before that the round offers a mission to choose, and after it no mission message
	/// is produced.
	/// </summary>
	private MessageBase GenerateNewMissionMessage()
	{
		Debug.Log("Unlock FINAL MISSION on stage: " + (kFinalRound + FinalRoundModfier - _missionsCompleted));
		if (!_finalMissionUnlocked)
		{
			if (_missionsCompleted > 0 && _numRounds >= kFinalRound + FinalRoundModfier - _missionsCompleted)
			{
				return new MessageRevealFinalMission();
			}

			return new MessageChooseMission();
		}

		return null;
	}

	private MessageBase GenerateDeploySquadMessage()
	{
		// Uses the final squad deployment once the mission is unlocked, or when the threshold
		// round is reached even with no missions done. With a modifier of 0 and no missions, that
		// is round 7.
		if (_finalMissionUnlocked || _numRounds >= kFinalRound + FinalRoundModfier - _missionsCompleted)
		{
			return new MessageDeploySquadFinal();
		}

		return new MessageDeploySquad();
	}

	private void AddOrIncrementDictionaryKey<T>(Dictionary<T, int> dictToIncrement, T key)
	{
		if (dictToIncrement.ContainsKey(key))
		{
			dictToIncrement[key]++;
		}
		else {
			dictToIncrement.Add(key, 1);
		}
	}

	private void GenerateStartingLocations()
	{
		_locations.Clear();
		
		// The AI's list replaces the current one. Orbit is then added as an extra location, and
		// the HQ is the last location flagged IsHQ.
		_locations = _gameAI.GenerateLocations();
		_locations.Add(new Location(LocationType.Orbit, 0));
		
		foreach (Location location in _locations)
		{
			if (location.IsHQ)
			{
				_hqLocation = location.ID;
			}
		}
	}
	
	private void GenerateAliensForDifficulty()
	{
		// A HashSet pool per difficulty, plus expansion aliens when enabled. Tutorial's pool holds
		// exactly three aliens, so it always uses all of them.
		HashSet<AlienType> aliensPicked = new HashSet<AlienType>();
		
		switch (_gameDifficulty)
		{
			//tutorial==muton, sectoid, floater
			case Difficulty.Tutorial: {
				aliensPicked.Add(AlienType.Muton);
				aliensPicked.Add(AlienType.Sectoid);
				aliensPicked.Add(AlienType.Floater);
				break;
			}
			case Difficulty.Easy: {
				aliensPicked.Add(AlienType.Floater);
				aliensPicked.Add(AlienType.Sectoid);
				aliensPicked.Add(AlienType.Outsider);
				aliensPicked.Add(AlienType.Thinman);
				aliensPicked.Add(AlienType.Muton);
				aliensPicked.Add(AlienType.Chryssalid);
				break;
			}
			case Difficulty.Normal: {
				aliensPicked.Add(AlienType.Floater);
				aliensPicked.Add(AlienType.Sectoid);
				aliensPicked.Add(AlienType.Outsider);
				aliensPicked.Add(AlienType.Muton);
				aliensPicked.Add(AlienType.Thinman);
				aliensPicked.Add(AlienType.Chryssalid);
				aliensPicked.Add(AlienType.CyberDisc);
				aliensPicked.Add(AlienType.Sectopod);
				break;
			}
			case Difficulty.Hard: {
				aliensPicked.Add(AlienType.Sectoid);
				aliensPicked.Add(AlienType.Outsider);
				aliensPicked.Add(AlienType.Muton);
				aliensPicked.Add(AlienType.Chryssalid);
				aliensPicked.Add(AlienType.CyberDisc);
				aliensPicked.Add(AlienType.Sectopod);
				aliensPicked.Add(AlienType.Ethereal);
				break;
			}
			case Difficulty.Expert: {
				aliensPicked.Add(AlienType.Muton);
				aliensPicked.Add(AlienType.Chryssalid);
				aliensPicked.Add(AlienType.CyberDisc);
				aliensPicked.Add(AlienType.Sectopod);
				aliensPicked.Add(AlienType.Ethereal);
				break;
			}
		}

		//Add Evolution Expansion enemies
		if (GameSettings.EvolutionExpansion) {
			switch (_gameDifficulty)
			{
				case Difficulty.Tutorial: {
					break;
				}
				case Difficulty.Easy: {
					aliensPicked.Add(AlienType.Drone);
					aliensPicked.Add(AlienType.Seeker);
					break;
				}
				case Difficulty.Normal: {
					aliensPicked.Add(AlienType.Drone);
					aliensPicked.Add(AlienType.Seeker);
					aliensPicked.Add(AlienType.Mechtoid);
					break;
				}
				case Difficulty.Hard: {
					aliensPicked.Add(AlienType.Seeker);
					aliensPicked.Add(AlienType.Mechtoid);
					break;
				}
				case Difficulty.Expert: {
					aliensPicked.Add(AlienType.Seeker);
					aliensPicked.Add(AlienType.Mechtoid);
					break;
				}
			}
		}
		
		
		_aliens.Clear();
		// Each pick is removed from the pool, so the three alien types are always distinct.
		for (int i = 0; i < 3; i++)
		{
			AlienType addedType = aliensPicked.GetRandomElement();
			aliensPicked.Remove(addedType);
			_aliens.Add(addedType);
		}
	}
	
	/// <summary>
	/// Builds a fresh game through CreateNewGame, then overwrites its counters from the XML.
	/// Missing difficulty, plan type and player count fall back to Easy, Random and 4.
	/// </summary>
	public static void LoadGame(XElement xmlRoot)
	{
		Difficulty difficulty = Difficulty.Easy;
		AIPlanType planType = AIPlanType.Random;
		
		XElement rootChild = xmlRoot.Element(kXMLDifficulty);
		if (rootChild != null)
		{
			difficulty = rootChild.Value.ParseEnumFromString<Difficulty>();
		}
		
		rootChild = xmlRoot.Element(kXMLAIType);
		if (rootChild != null)
		{
			planType = rootChild.Value.ParseEnumFromString<AIPlanType>();
		}
		
		int numPlayers = 4;
		xmlRoot.Element(kXMLNumPlayers).TryParseInt(out numPlayers, 4);
		
		XCOMGame game = CreateNewGame(difficulty, numPlayers, planType);
		
		xmlRoot.Element(kXMLMissionsComplete).TryParseInt(out game._missionsCompleted);
		xmlRoot.Element(kXMLNumUFOsOrbit).TryParseInt(out game._numUFOsOrbit);
		xmlRoot.Element(kXMLNumRounds).TryParseInt(out game._numRounds, -1);
		// The saved value is the remaining pause time. Loading it as the total, with spent still
		// at 0, keeps the same remaining time.
		xmlRoot.Element(kXMLPauseTime).TryParseFloat(out game._pauseTimeTotal, -1);
		xmlRoot.Element(kXMLRoundBudget).TryParseInt(out game._roundBudget, -1);
		
		rootChild = xmlRoot.Element(kXMLFinalMission);
		if (rootChild != null)
		{
			bool.TryParse(rootChild.Value, out game._finalMissionUnlocked);
		}

		game._gameAI.DeserializeXML(xmlRoot);
		
		// SaveGame writes no messages for scripted tutorial rounds, so their timeline is rebuilt
		// from the script and the tutorial history is filled from the messages before the saved
		// index.
		bool isTutorial = (game._gameDifficulty == Difficulty.Tutorial && game._numRounds <= kNumTutorialRounds);
		
		if (isTutorial)
		{
			GameController.Instance.Tutorial.StartTutorial(false);
		}
		
		XElement roundMessageParent = xmlRoot.Element(kXMLMessagesParent);
		if (roundMessageParent != null)
		{
			if (game._roundTimeline == null)
			{
				game._roundTimeline = new List<MessageBase>();
			}
			
			game._roundTimeline.Clear();
			roundMessageParent.Element(kXMLMessageIndex).TryParseInt(out game._curMessageIndex);
			
			if (isTutorial)
			{
				game.SetupTutorialForCurrentRound();
				foreach (MessageBase message in game.PastMessages)
				{
					GameController.Instance.Tutorial.AddHistoryPage(message.TutorialPageID);
				}
			}
			else 
			{
				MessageBase outMessage = null;
				
				foreach (XElement messageChild in roundMessageParent.Elements(MessageBase.kXMLParentName))
				{
					outMessage = MessageBase.Deserialize(messageChild);
					if (outMessage == null)
					{
						Debug.LogWarning("Deserialize of message failed: " + messageChild);
						continue;
					}
					
					game._roundTimeline.Add(outMessage);
					
					// Messages before the saved index run again to restore their effects. The
					// message at the index is left for StartRoundTimer, which executes it on
					// resume.
					if (game._roundTimeline.Count - 1 < game._curMessageIndex)
					{
						outMessage.ExecuteMessage(game);
					}
				}
				
				game.ApplyTimeModifierToCurrentRound();
			}
		}
	}
	
	public XElement SaveGame()
	{
		XElement retXML = new XElement(kXMLRoot);
		
		retXML.Add(new XElement(kXMLDifficulty, _gameDifficulty));
		retXML.Add(new XElement(kXMLNumPlayers, _numPlayers));
		retXML.Add(new XElement(kXMLAIType, _gameAI.ID));
		retXML.Add(new XElement(kXMLMissionsComplete, _missionsCompleted));
		retXML.Add(new XElement(kXMLNumUFOsOrbit, _numUFOsOrbit));
		retXML.Add(new XElement(kXMLNumRounds, _numRounds));
		retXML.Add(new XElement(kXMLFinalMission, _finalMissionUnlocked));
		retXML.Add(new XElement(kXMLPauseTime, PauseTime));
		retXML.Add(new XElement(kXMLRoundBudget, _roundBudget));
		
		retXML.Add(_gameAI.SerializeXML());
		
		// The timeline is saved only mid-round, while the index lies inside it; for scripted
		// tutorial rounds only the index is written.
		if (_curMessageIndex >= 0 && _roundTimeline != null && _curMessageIndex < _roundTimeline.Count)
		{		
			XElement parentElement = new XElement(kXMLMessagesParent);
			
			parentElement.Add(new XElement(kXMLMessageIndex, _curMessageIndex));
			
			if (!(_gameDifficulty == Difficulty.Tutorial && _numRounds <= kNumTutorialRounds))
			{
				for (int i = 0; i < _roundTimeline.Count; i++)
				{
					parentElement.Add(_roundTimeline[i].Save());
				}
			}
			
			retXML.Add(parentElement);
		}
		
		return retXML;
	}
}
