/// <summary>
/// Carries the round's budget amount, stored as the element value in XML.
/// </summary>
public class MessageBudget : MessageBase
{
    private int _budget;

    public MessageBudget(int budgetAmount)
    {
        Initialize(budgetAmount);
    }

    public MessageBudget(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        // If parsing fails, the budget loads as 0.
        int value = 0;
        int.TryParse(GetPayload(xml), out value);
        Initialize(value);
    }
    

    public int Budget { get { return _budget; } }


    public override void ExecuteMessage(XCOMGame gameState)
    {
        base.ExecuteMessage(gameState);
        // Secretly update the budget + reveal as soon as we execute this message
        gameState.RoundBudget = _budget;
    }

    /// <summary>
    /// The budget message keeps its full 10 seconds whatever the time multiplier is.
    /// </summary>
    public override void ApplyMessageTimeModifier(float timeMultiplier)
    {
        // Never speed up the Budget message
    }

    public override void CacheSaveXML()
    {
        base.CacheSaveXML();
        // The budget goes into the element value, ahead of the Scrambled element if one was
        // written.
        if (_saveXML != null)
            _saveXML.AddFirst(_budget);
    }

    private void Initialize(int budgetAmt)
    {
        _typeID = MessageType.Budget;
        _budget = budgetAmt;
        _title = string.Format(Localization.Get("Message_Budget_Title"), _budget);
        _duration = 10f;
        _targetPlayer = PlayerType.Commander;
        _eventSound = SoundHookID.Event_Budget;
        _helpTopicID = "Budget|XCOMBudget";
    }
}
