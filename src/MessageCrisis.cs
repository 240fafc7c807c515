/// <summary>
/// Alien crisis message for the Commander, shown for 15 seconds, with auto-progress turned off by
/// its MessageAlienBase parent. Both constructors set the same fields through Initialize, and the
/// XML one first lets the base read the Scrambled flag.
/// </summary>
public class MessageCrisis : MessageAlienBase
{
    public const string kTypeXML = "Crisis";

    public MessageCrisis() : base() {
        Initialize();
    }

    public MessageCrisis(System.Xml.Linq.XElement xml)
        :base(xml)
    {
        Initialize();
    }



    private void Initialize()
    {
        _typeID = MessageType.Crisis;
        _title = Localization.Get("Message_Crises_Title");
        _duration = 15f;
        _targetPlayer = PlayerType.Commander;
        _eventSound = SoundHookID.Event_Crisis;
        _helpTopicID = "Crises|Crisis!";
    }
}
