/// <summary>
/// Base-defense alert for the squad leader, shown for 20 seconds. It is not an alien message, so
/// auto-progress keeps its true default. Both constructors set the same values through Initialize.
/// </summary>
public class MessageDefendBase : MessageBase
{
    public const string kTypeXML = "DefendBase";

    public MessageDefendBase() : base() {
        Initialize();
    }

    public MessageDefendBase(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.DefendBase;
        _title = Localization.Get("Message_DefendBase_Title");
        _duration = 20f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_DefendBase;
        _helpTopicID = "BaseDefense|DefendTheBase";
    }
}
