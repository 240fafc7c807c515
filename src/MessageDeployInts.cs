/// <summary>
/// Tells the Commander to deploy interceptors, with 20 seconds on screen and auto-progress left on.
/// The XML constructor differs only in letting the base restore the Scrambled flag before running
/// the same Initialize.
/// </summary>
public class MessageDeployInts : MessageBase
{
    public const string kTypeXML = "DeployInts";

    public MessageDeployInts() : base() {
        Initialize();
    }

    public MessageDeployInts(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.DeployInts;
        _title = Localization.Get("Message_DeployInts_Title");
        _duration = 20f;
        _targetPlayer = PlayerType.Commander;
        _eventSound = SoundHookID.Event_DeployInterceptors;
        _helpTopicID = "GlobalDefense|DeployInterceptors";
    }
}
