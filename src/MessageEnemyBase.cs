/// <summary>
/// Alien alert of an enemy inside the base for the squad leader, shown for 7.5 seconds.
/// MessageAlienBase turns auto-progress off, and both constructors then set the same fields.
/// </summary>
public class MessageEnemyBase : MessageAlienBase
{
    public MessageEnemyBase() : base() {
        Initialize();
    }

    public MessageEnemyBase(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.EnemyBase;
        _title = Localization.Get("Message_EnemyBase_Title");
        _duration = 7.50f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_EnemyInBase;
        _helpTopicID = "BaseDefense|EnemyInBaseAction";
    }
}
