/// <summary>
/// Orbit variant of the UFO landing message. The base constructor copies the landings, sets the
/// duration and builds the history title; that title uses this class's GetHistoryStarter, because
/// the virtual call dispatches to the override even during base construction. Initialize then sets
/// the type and help topic and recounts the total for the title, so 3 UFOs at one location and 1 at
/// another give 4.
/// </summary>
public class MessageUFOFromOrbit : MessageUFOAppear
{
    public MessageUFOFromOrbit(System.Collections.Generic.Dictionary<LocationType, int> ufoDestinations)
        : base(ufoDestinations)
    {
        Initialize();
    }
    public MessageUFOFromOrbit(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize();
    }

    protected override string GetHistoryStarter()
    {
        return Localization.Get("Message_UFOLandingFromOrbit_History");
    }

    private void Initialize() 
    {
        _typeID = MessageType.UFOFromOrbit;
        int numUFOs = 0;
        foreach (var landing in _ufoLandings)
        {
            numUFOs += landing.Value;
        }
        _title = string.Format(Localization.Get("Message_UFOLandingOrbit_Title"), numUFOs);
        _helpTopicID = "UFOs|MoveUFOsFromOrbit";
    }
}
