/// <summary>
/// Describes one location. Its type and starting panic level are fixed at construction, and it also
/// has an HQ flag and a Status. The Status starts at Normal, the enum's first value, and counts as
/// panicked only at Panic. The static helpers build type lists by casting the integers 0 through 6,
/// so each full list has seven entries in that order. The continent list then removes Orbit, and
/// the excluding list drops every type found in excludes. Name and abbreviation are localization
/// lookups on keys built from the type's enum name, such as "Location_Orbit_Name".
/// </summary>
public class Location
{
    public enum Status
    {
        Normal,
        Danger,
        Panic
    }



    private LocationType _typeID;   // Caution! XML change if location ids are changed
    private int _startingPanic;
    private bool _isHQ;
    private Status _status;
    


    public Location(LocationType type, int startPanicLevel)
    {
        _typeID = type;
        _startingPanic = startPanicLevel;
    }


    public LocationType ID { get {return _typeID;} }
    
    public Status State {
        get { return _status; }
        set { _status = value; }
    }

    public bool IsHQ {
        get { return _isHQ; }
        set { _isHQ = value; }
    }

    public int StartingPanicLevel { get { return _startingPanic; } }

    public bool IsPanicked { get { return _status == Status.Panic; } }

    public string Name { get { return GetLocationName(_typeID); } }



    public static System.Collections.Generic.List<LocationType> GetListOfContinentLocationTypes()
    {
        var locations = GetListOfLocationTypes();
        locations.Remove(LocationType.Orbit);
        return locations;
    }

    public static System.Collections.Generic.List<LocationType> GetListOfLocationTypes()
    {
        var locationList = new System.Collections.Generic.List<LocationType>();
        for (int locID = 0; locID < 7; locID++)
        {
            locationList.Add((LocationType)locID);
        }
        return locationList;
    }

    public static System.Collections.Generic.List<LocationType> GetListOfLocationTypesExcluding(System.Collections.Generic.List<LocationType> excludes)
    {
        var locations = GetListOfLocationTypes();
        locations.RemoveAll((LocationType locType) => { return excludes.Contains(locType); });
        return locations;
    }



    public static string GetLocationName(LocationType locType)
    {
        return Localization.Get(string.Format("Location_{0}_Name", locType));
    }

    public static string GetLocationAbbreviation(LocationType locType)
    {
        return Localization.Get(string.Format("Location_{0}_Abbr", locType));
    }
}
