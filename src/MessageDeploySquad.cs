/// <summary>
/// Tells the squad leader to deploy the squad, with 20 seconds on screen. MessageDeploySquadFinal
/// derives from this class, so this Initialize runs first when that subclass is constructed.
/// </summary>
public class MessageDeploySquad : MessageBase
{
    public MessageDeploySquad()
    {
        Initialize();
    }

    public MessageDeploySquad(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.DeploySquad;
        _title = Localization.Get("Message_DeploySquad_Title");
        _duration = 20f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_DeploySquad;
        _helpTopicID = "Mission|DeploySquadToMission";
    }
}
