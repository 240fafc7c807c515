/// <summary>
/// Carries a copy of how many UFOs land at each location, and on execution removes those landings
/// from the game's forecast. Initialize sets the on-screen time to 5 seconds plus 2.5 per UFO, so 2
/// plus 1 landings give 12.5 seconds. It builds the history title once, from a localized starter
/// followed by "count abbreviation" pairs joined by commas. Saves write each entry as "Key-Count,"
/// ahead of any Scrambled element, for example "Orbit-3,". Loading splits on commas and dashes and
/// logs and skips pieces without exactly two parts. It reads an unparsable count as 0 and throws on
/// a repeated key, because Dictionary.Add rejects duplicates.
/// </summary>
public class MessageUFOAppear : MessageAlienBase
{
    private static char[] _delimQty = {'-'};
    private static char[] _delimLocation = {','};

    private string _historyTitle;
    protected System.Collections.Generic.Dictionary<LocationType, int> _ufoLandings;

    public MessageUFOAppear(System.Collections.Generic.Dictionary<LocationType, int> ufoDestinations)
    {
        Initialize(ufoDestinations);
    }

    public MessageUFOAppear(System.Xml.Linq.XElement xml)
        : base(xml)
    {
        Initialize(CreateUFODictFromXMLString(GetPayload(xml)));
    }


    public System.Collections.Generic.Dictionary<LocationType, int> LandingLocations
    {
        get { return new System.Collections.Generic.Dictionary<LocationType, int>(_ufoLandings); }
    }

    public override string HistoryTitle { get { return _historyTitle; } }


    public override void ExecuteMessage(XCOMGame gameState)
    {
        gameState.RemoveForecastedUFOs(_ufoLandings);
    }

     // This allows us to cache the XML for this message so we can send it out later from
    // another thread (i.e. server).  We're caching it so we don't need to access unity's
    // thread safe mono calls in case the messages are sent by the server instead.
    //
    // At the very least, we can now get rid of a Unity assert on the Server build.
    public override void CacheSaveXML()
    {
        base.CacheSaveXML();

        if (_saveXML != null)
            _saveXML.AddFirst(CreateXMLStringForUFOs(_ufoLandings));
    }


    private int TotalNumUFOs()
    {
        int numUFOs = 0;
        foreach (var landing in _ufoLandings)
        {
            numUFOs += landing.Value;
        }
        return numUFOs;
    }

    protected virtual string GetHistoryString()
    {
        var history = new System.Text.StringBuilder(GetHistoryStarter());
        
        bool isFirst = true;
        foreach (var landing in _ufoLandings)
        {
            if (isFirst)
            {
                history.AppendFormat("{0} {1}", landing.Value, Location.GetLocationAbbreviation(landing.Key));
                isFirst = false;
            }
            else
            {
                history.AppendFormat(", {0} {1}", landing.Value, Location.GetLocationAbbreviation(landing.Key));
            }
        }

        return history.ToString();
    }

    protected virtual string GetHistoryStarter()
    {
        return Localization.Get("Message_UFOLanding_History");
    }

    private void Initialize(System.Collections.Generic.Dictionary<LocationType, int> ufoDestinations)
    {
        _typeID = MessageType.UFOAppear;
        _ufoLandings = new System.Collections.Generic.Dictionary<LocationType, int>(ufoDestinations);
        _title = Localization.Get("Message_UFOLanding_Title");
        _duration = 5f + (2.5f * TotalNumUFOs());
        _targetPlayer = PlayerType.CentralOfficer;
        _eventSound = SoundHookID.Event_UFOAppear;
        _historyTitle = GetHistoryString();
        _helpTopicID = "UFOs|UFOsDetected";
    }

    public static string CreateXMLStringForUFOs(System.Collections.Generic.Dictionary<LocationType, int> ufoDestinations)
    {
        var ufoDest = new System.Text.StringBuilder();
        foreach (var dest in ufoDestinations)
        {
            ufoDest.Append(dest.Key);
            ufoDest.Append(_delimQty);
            ufoDest.Append(dest.Value);
            ufoDest.Append(_delimLocation);
        }
        return ufoDest.ToString();
    }

    public static System.Collections.Generic.Dictionary<LocationType, int> CreateUFODictFromXMLString(string value)
    {
        var ufoLanding = new System.Collections.Generic.Dictionary<LocationType, int>();
        var splitLanding = value.Split(_delimLocation, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var l in splitLanding)
        {
            if (string.IsNullOrEmpty(l))
                continue;

            var locEntry = l.Split(_delimQty, System.StringSplitOptions.RemoveEmptyEntries);
            if (locEntry == null || locEntry.Length != 2)
            {
                UnityEngine.Debug.LogWarning("Unable to parse location KV: " + l);
                continue;
            }
                
            LocationType locKey = FENVIBEXTools.ParseEnumFromString<LocationType>(locEntry[0]);
            int val = 0;
            int.TryParse(locEntry[1], out val);
            ufoLanding.Add(locKey, val);
        }
        return ufoLanding;
    }
}
