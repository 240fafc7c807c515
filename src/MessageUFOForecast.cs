/// <summary>
/// Hidden message with zero duration. It only adds its landings to the game's forecast.
/// </summary>
public class MessageUFOForecast : MessageBase
{
    private System.Collections.Generic.Dictionary<LocationType, int> _forecastedUFOLandings;

    public MessageUFOForecast(System.Collections.Generic.Dictionary<LocationType, int> forecastedUFOs)
    {
        Initialize(forecastedUFOs);
    }

    public MessageUFOForecast(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize(MessageUFOAppear.CreateUFODictFromXMLString(GetPayload(xml)));
    }

    public override void ExecuteMessage(XCOMGame gameState)
    {
        gameState.AddForecastedUFOs(_forecastedUFOLandings);
    }

    // This allows us to cache the XML for this message so we can send it out later from
    // another thread (i.e. server).  We're caching it so we don't need to access unity's
    // thread safe mono calls in case the messages are sent by the server instead.
    //
    // At the very least, we can now get rid of a Unity assert on the Server build.
    public override void CacheSaveXML()
    {
        base.CacheSaveXML();

        // This uses the same "Key-Count," format as MessageUFOAppear, ahead of the Scrambled
        // child element.
        if (_saveXML != null)
            _saveXML.AddFirst(MessageUFOAppear.CreateXMLStringForUFOs(_forecastedUFOLandings));
    }

    private void Initialize(System.Collections.Generic.Dictionary<LocationType, int> forecastedUFOs)
    {
        _typeID = MessageType.UFOForecast;
        _title = "Forecast";
        _forecastedUFOLandings = new System.Collections.Generic.Dictionary<LocationType, int>(forecastedUFOs);
        _duration = 0f;
        _hiddenMessage = true;
    }
}
