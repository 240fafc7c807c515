/// <summary>
/// Reveals the final mission to the squad leader. Its base constructor first applies
/// MessageChooseMission's values, which this Initialize then replaces with a 10-second
/// RevealFinalMission setup. Executing it runs the inherited empty ExecuteMessage and then sets the
/// game's FinalMissionRevealed flag.
/// </summary>
public class MessageRevealFinalMission : MessageChooseMission
{
    public MessageRevealFinalMission()
    {
        Initialize();
    }

    public MessageRevealFinalMission(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    public override void ExecuteMessage(XCOMGame gameState)
    {
        base.ExecuteMessage(gameState);
        gameState.FinalMissionRevealed = true;
    }

    private void Initialize()
    {
        _typeID = MessageType.RevealFinalMission;
        _title = Localization.Get("Message_FinalMission_Title");
        _duration = 10f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_RevealFinalMission;
        _helpTopicID = "FinalMission";
    }
}
