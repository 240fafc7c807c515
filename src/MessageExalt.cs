/// <summary>
/// Alien Exalt message for the central officer, shown for 15 seconds, with auto-progress turned off
/// by MessageAlienBase. Initialize sets the same values whether the message is built new or loaded
/// from XML.
/// </summary>
public class MessageExalt : MessageAlienBase
{
    public const string kTypeXML = "Exalt";

    public MessageExalt() : base() {
        Initialize();
    }

    public MessageExalt(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.Exalt;
        _title = Localization.Get("Message_Exalt_Title");
        _duration = 15f;
        _targetPlayer = PlayerType.CentralOfficer;
        _eventSound = SoundHookID.Event_ExaltEvent;
        _helpTopicID = "ExaltTokens|ExaltSabotage";
    }
}
