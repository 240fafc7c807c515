/// <summary>
/// Tells the Commander that emergency funding is available, shown for 25 seconds. Both constructors
/// call Initialize, and the XML constructor first lets the base restore the Scrambled flag.
/// </summary>
public class MessageEmergencyFunding : MessageBase
{
    public MessageEmergencyFunding()
    {
        Initialize();
    }

    public MessageEmergencyFunding(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.EmergencyFunding;
        _title = Localization.Get("Message_EmergencyFunding_Title");
        _duration = 25f;
        _targetPlayer = PlayerType.Commander;
        _eventSound = SoundHookID.Event_EmergencyFunding;
        _helpTopicID = "Budget|EmergencyFundingAvailable";
    }
}
