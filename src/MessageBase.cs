/// <summary>
/// Base for every timed phase message. Each subclass sets its type, title, target player, sound,
/// help topic and duration in its own Initialize.
/// </summary>
public abstract class MessageBase
{
    // XML Keys used for setting / getting the state.
    public const string kXMLParentName = "Message";
    protected const string kXMLParentType = "type";
    private const string kXMLScrambled = "Scrambled";


    public enum MessageType
    {
        INVALID,
        Budget,
        ChooseMission,
        Crisis,
        DefendBase,
        DeployInts,
        DeploySats,
        DeploySquad,
        DeploySquadFinal,
        EmergencyFunding,
        EnemyBase,
        Exalt,
        NewTech,
        Research,
        RevealFinalMission,
        UFOAppear,
        UFOForecast,
        UFOFromOrbit,
        EndTimedPhase
    }
    
    protected MessageType _typeID;
    protected string _title;
    protected PlayerType _targetPlayer;
    protected float _duration;      // If the message is auto-progress, this is the time the message is on-screen
    protected bool _wasJammed;      // If the message was 'JAMMED', this Alien message was actually lost
    protected bool _hiddenMessage;  // Hidden messages don't display on-screen

    protected bool _autoProgress = true; // Determines whether we should move to the next message when out of time

    protected string _helpTopicID;
    protected string _tutorialPageID;
    protected SoundHookID _eventSound;

    // We cache the XML for saving in the event the messages were sent from another thread
    // (i.e. server avoidance of locks / threading issues).
    protected System.Xml.Linq.XElement _saveXML;


    public MessageBase() { }

    /// <summary>
    /// Only the Scrambled flag is read here. Subclasses read their own payload from the element's
    /// value.
    /// </summary>
    public MessageBase(System.Xml.Linq.XElement element)
    {
        var scrambled = element.Element(kXMLScrambled);
        // If the element is missing, or TryParse fails, the message counts as not jammed.
        if (scrambled != null)
            bool.TryParse(scrambled.Value, out _wasJammed);
    }

    /// <summary>
    /// The payload that subclasses save as the element's leading text, without the Scrambled
    /// element's text.
    /// </summary>
    protected static string GetPayload(System.Xml.Linq.XElement element)
    {
        var text = element.FirstNode as System.Xml.Linq.XText;
        return (text != null) ? text.Value : string.Empty;
    }

    public SoundHookID EventSound { get { return _eventSound; } }

    public MessageType ID { get { return _typeID; } }
    public string Title { get { return _title; } }
    public virtual string HistoryTitle { get { return _title; } }
    public PlayerType TargetPlayer { get { return _targetPlayer; } }
    public float Duration { get { return _duration; } }
    public bool AutoProgress { get { return _autoProgress; } }
    public bool IsHidden { get { return _hiddenMessage; } }
    public bool WasScrambled { 
        get { return _wasJammed; }
        set { _wasJammed = value; }
    }

    public string HelpTopicID
    {
        get { return _helpTopicID; }
        set { _helpTopicID = value; }
    }

    public string TutorialPageID
    {
        get { return _tutorialPageID; }
        set { _tutorialPageID = value; }
    }


    /// <summary>
    /// Scales how long the message stays on screen. For example, 20 s times 0.5 gives 10 s.
    /// Subclasses can ignore the scaling.
    /// </summary>
    public virtual void ApplyMessageTimeModifier(float timeMultiplier)
    {
        _duration *= timeMultiplier;
    }


    // Performs whatever actions are needed.  Called by the XCOMGame Processes.
    // NOT called for messages received / loaded, only unique for every game round.
    public virtual void ExecuteMessage(XCOMGame gameState) { }


    // This allows us to cache the XML for this message so we can send it out later from
    // another thread (i.e. server).  We're caching it so we don't need to access unity's
    // thread safe mono calls in case the messages are sent by the server instead.
    //
    // At the very least, we can now get rid of a Unity assert on the Server build.
    public virtual void CacheSaveXML()
    {
        // Save() returns null until this has run. Calling it twice adds a second type attribute,
        // and XElement throws on a duplicate attribute.
        if (_saveXML == null)
            _saveXML = new System.Xml.Linq.XElement(kXMLParentName);

        // The enum is written by name, and Deserialize parses that name back. Renaming a
        // MessageType member breaks older saves.
        _saveXML.Add(new System.Xml.Linq.XAttribute(kXMLParentType, _typeID));
        // The Scrambled element is written only when it is true. A missing element loads as false.
        if (_wasJammed)
            _saveXML.Add(new System.Xml.Linq.XElement(kXMLScrambled, _wasJammed));
    }


    /// <summary>
    /// Returns the cached XML, so state changed after CacheSaveXML is not reflected.
    /// </summary>
    public System.Xml.Linq.XElement Save()
    {
        return _saveXML;
    }


    /// <summary>
    /// Returns null for null input, a missing or empty type attribute, or INVALID. Every returned
    /// message already has its save XML cached.
    /// </summary>
    public static MessageBase Deserialize(System.Xml.Linq.XElement xmlElement)
    {
        if (xmlElement == null) 
        {
            // If we parsed and the xml matches one we expect to load, it is a problem
            UnityEngine.Debug.LogWarning("Message XML is null: " + xmlElement);
            return null;
        }

        var typeAttribute = xmlElement.Attribute(kXMLParentType);
        if (typeAttribute == null)
        {
            // If we parsed and the xml matches one we expect to load, it is a problem
            UnityEngine.Debug.LogWarning("Message Type attribute is missing: " + xmlElement);
            return null;
        }

        var typeValue = typeAttribute.Value;
        if (string.IsNullOrEmpty(typeValue))
        {
            UnityEngine.Debug.LogWarning("Unable to find type attribute value: " + typeValue);
            return null;
        }


        // The parsed type must have a case below. An unmatched type, including INVALID, gives
        // null.
        MessageType messageType = FENVIBEXTools.ParseEnumFromString<MessageType>(typeValue);
        MessageBase message = null;

        switch (messageType)
        {
            case MessageType.Budget:
                message = new MessageBudget(xmlElement);
                break;
            case MessageType.ChooseMission:
                message = new MessageChooseMission(xmlElement);
                break;
            case MessageType.Crisis:
                message = new MessageCrisis(xmlElement);
                break;
            case MessageType.DefendBase:
                message = new MessageDefendBase(xmlElement);
                break;
            case MessageType.DeployInts:
                message = new MessageDeployInts(xmlElement);
                break;
            case MessageType.DeploySats:
                message = new MessageDeploySats(xmlElement);
                break;
            case MessageType.DeploySquad:
                message = new MessageDeploySquad(xmlElement);
                break;
            case MessageType.DeploySquadFinal:
                message = new MessageDeploySquadFinal(xmlElement);
                break;
            case MessageType.EmergencyFunding:
                message = new MessageEmergencyFunding(xmlElement);
                break;
            case MessageType.EndTimedPhase:
                message = new MessageEndTimedPhase(xmlElement);
                break;
            case MessageType.EnemyBase:
                message = new MessageEnemyBase(xmlElement);
                break;
            case MessageType.Exalt:
                message = new MessageExalt(xmlElement);
                break;
            case MessageType.NewTech:
                message = new MessageNewTech(xmlElement);
                break;
            case MessageType.Research:
                message = new MessageResearch(xmlElement);
                break;
            case MessageType.RevealFinalMission:
                message = new MessageRevealFinalMission(xmlElement);
                break;
            case MessageType.UFOAppear:
                message = new MessageUFOAppear(xmlElement);
                break;
            case MessageType.UFOForecast:
                message = new MessageUFOForecast(xmlElement);
                break;
            case MessageType.UFOFromOrbit:
                message = new MessageUFOFromOrbit(xmlElement);
                break;
        }

        if (message != null)
            message.CacheSaveXML();
        return message;
    }

}
