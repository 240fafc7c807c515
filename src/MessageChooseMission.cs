/// <summary>
/// Asks the squad leader to choose a mission. Both constructors run Initialize, which sets a
/// localized title, 25 seconds on screen, the event sound and the help topic; the XML constructor
/// also restores the Scrambled flag.
/// </summary>
public class MessageChooseMission : MessageBase
{
    public MessageChooseMission()
    {
        Initialize();
    }

    public MessageChooseMission(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.ChooseMission;
        _title = Localization.Get("Message_ChooseMission_Title");
        _duration = 25f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_ChooseMission;
        _helpTopicID = "Mission|ChooseMission";
    }
}
