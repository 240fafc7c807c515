/// <summary>
/// Final-mission form of the deploy order. The base constructor runs MessageDeploySquad's private
/// Initialize first. This class's own Initialize then overwrites the type, title, 25-second
/// duration, sound and help topic.
/// </summary>
public class MessageDeploySquadFinal : MessageDeploySquad
{

    public MessageDeploySquadFinal() : base()
    {
        Initialize();
    }

    public MessageDeploySquadFinal(System.Xml.Linq.XElement xml) : base(xml)
    {
        Initialize();
    }

    private void Initialize()
    {
        _typeID = MessageType.DeploySquadFinal;
        _title = Localization.Get("Message_DeploySquadFinal_Title");
        _duration = 25f;
        _targetPlayer = PlayerType.SquadLeader;
        _eventSound = SoundHookID.Event_DeploySquadFinal;
        _helpTopicID = "FinalMission";
    }
}
