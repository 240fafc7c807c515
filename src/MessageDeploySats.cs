/// <summary>
/// Tells the central officer to deploy satellites, shown for 15 seconds. Both constructors fill the
/// same fields through Initialize, and loading from XML also restores the Scrambled flag.
/// </summary>
public class MessageDeploySats : MessageBase
{
    public MessageDeploySats() {
        Initialize();
    }

    public MessageDeploySats(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.DeploySats;
        _title = Localization.Get("Message_DeploySats_Title");
        _duration = 15f;
        _targetPlayer = PlayerType.CentralOfficer;
        _eventSound = SoundHookID.Event_DeploySatellites;
        _helpTopicID = "OrbitalDefense|DeploySatellites";
    }
}
