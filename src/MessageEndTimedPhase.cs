public class MessageEndTimedPhase : MessageBase
{
    public MessageEndTimedPhase()
    {
        Initialize();
    }

    public MessageEndTimedPhase(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    /// <summary>
    /// The duration is set at execution time from difficulty and pause state. A duration of -1
    /// means no pause.
    /// </summary>
    public override void ExecuteMessage(XCOMGame gameState)
    {
        base.ExecuteMessage(gameState);

        if (gameState.GameDifficulty <= Difficulty.Normal)
        {
            // Don't pause on the lower difficulties
            _duration = -1;
        }
        else if (gameState.PauseTime >= 0)
        {
            // Pause 3 seconds or for duration of entire phase panel, whichever is longer.
            _duration = UnityEngine.Mathf.Max(3, gameState.PauseTime);
        }

        // We've taken care of the pause, so reset it to indefinite.
        gameState.PhaseEndConsumePause();
    }

    private void Initialize()
    {
        _typeID = MessageType.EndTimedPhase;
        _duration = 1f;
        _title = Localization.Get("Message_EndingTimedPhase_Title");
        _targetPlayer = PlayerType.All;
        _helpTopicID = "TimedPhase|EndofRound";
        _eventSound = SoundHookID.Event_EndTimedPhase;
    }
}
