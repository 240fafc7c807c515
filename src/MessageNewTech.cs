/// <summary>
/// Announces new technology to the chief scientist for 10 seconds. It overrides
/// ApplyMessageTimeModifier with an empty body, so a multiplier such as 0.5 leaves the duration at
/// 10 seconds instead of halving it to 5.
/// </summary>
public class MessageNewTech : MessageBase
{
    public MessageNewTech()
    {
        Initialize();
    }

    public MessageNewTech(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    public override void ApplyMessageTimeModifier(float timeMultiplier)
    {
        // Never speed this message up.
    }

    private void Initialize()
    {
        _typeID = MessageType.NewTech;
        _title = Localization.Get("Message_NewTech_Title");
        _duration = 10f;
        _targetPlayer = PlayerType.ChiefScientist;
        _eventSound = SoundHookID.Event_NewTech;
        _helpTopicID = "Research|NewTechnologyAvailable";
    }
}
