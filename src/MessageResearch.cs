/// <summary>
/// Asks the chief scientist to assign research task I, II or III, with the task name formatted into
/// the localized title. Saving puts the task's enum name as the element's first text, ahead of any
/// Scrambled element, so task II saves as "II". The XML constructor reads that leading text back
/// through GetPayload and ParseEnumFromString.
/// </summary>
public class MessageResearch : MessageBase
{
    public enum ResearchTask
    {
        I,
        II,
        III
    }

    private ResearchTask _task;

    public MessageResearch(ResearchTask taskNum)
    {
        Initialize(taskNum);
    }

    public MessageResearch(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        var parsedTask = FENVIBEXTools.ParseEnumFromString<ResearchTask>(GetPayload(xml));
        Initialize(parsedTask);
    }

    public override void CacheSaveXML()
    {
        base.CacheSaveXML();
        // The task goes ahead of the Scrambled element written by the base.
        if (_saveXML != null)
            _saveXML.AddFirst(_task);
    }

    private void Initialize(ResearchTask taskNum)
    {
        _typeID = MessageType.Research;
        _task = taskNum;
        _title = string.Format(Localization.Get("Message_Research_Title"), _task);
        _duration = 15f;
        _targetPlayer = PlayerType.ChiefScientist;
        _eventSound = SoundHookID.Event_AssignResearch;
        _helpTopicID = "Research|AssignToResearch";
    }
}
