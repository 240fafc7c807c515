/*
 * Occupation AI plan: at construction it picks continents that UFOs will mostly leave alone, one
 * at low difficulty and up to three at higher levels. These are kept across saves as an Ignored
 * child of the base plan's XML. GetUFODestination drops them from the candidates. The plan also
 * cuts each round's budget by 1 or 2, clamps the crisis and EXALT counts, and on difficulty 0 uses
 * a fixed starting layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

public class AIOccupation : AIBase {
    protected const string kXMLIgnoredLocations = "Ignored";
    /// <summary>
    /// Filled in the constructor, replaced by DeserializeXML when a save has an Ignored element,
    /// and read by GetUFODestination.
    /// </summary>
    List<LocationType> _ignoredUFOLocations = new List<LocationType>();
    protected char[] _delim = new char[]{','};
    
    public AIOccupation(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Occupation;
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        _ignoredUFOLocations.Clear();
        _ignoredUFOLocations.Add(FENVIBEXTools.GetRandomElementAndRemove<LocationType>(locationTypes));
        // Difficulty 0 or 1 ignores one continent, 2 ignores two, and 3 or above ignores three,
        // each drawn from the same local list.
        if ((int)_game.GameDifficulty >= 2) {
            _ignoredUFOLocations.Add(FENVIBEXTools.GetRandomElementAndRemove<LocationType>(locationTypes));
        }
        if ((int)_game.GameDifficulty >= 3) {
            _ignoredUFOLocations.Add(FENVIBEXTools.GetRandomElementAndRemove<LocationType>(locationTypes));
        }
    }
    
    public override List<Location> GenerateLocations() {
        // On difficulty 0 the random layout is skipped for a fixed six-continent one with Africa
        // as the HQ.
        if ((int)_game.GameDifficulty == 0) {
            List<Location> locations = new List<Location>();
            locations.Add(new Location(LocationType.SouthAmerica, 0));
            locations.Add(new Location(LocationType.Europe, 0));
            Location hq = new Location(LocationType.Africa, 1);
            locations.Add(hq);
            hq.IsHQ = true;
            locations.Add(new Location(LocationType.Australia, 1));
            locations.Add(new Location(LocationType.NorthAmerica, 2));
            locations.Add(new Location(LocationType.Asia, 2));
            return locations;
        }
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        int[] panicCounts = new int[]{1, 3, 1, 1, 0};
        int hqPanicLevel = 2;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    public override int GenerateBudgetForRound() {
        int budget = base.GenerateBudgetForRound();
        // Integer Random.Range excludes the upper bound, so 1 or 2 is taken off; a base budget of
        // 10 becomes 8 or 9.
        budget -= UnityEngine.Random.Range(1, 3);
        return budget;
    }
    
    public override void DeserializeXML(XElement xml) {
        base.DeserializeXML(xml);
        // Looked up under the same xml the base read. If this element or its Ignored child is
        // missing, the constructor's picks stay.
        XElement dataElement = xml.Element(kXMLElementAIData);
        if (dataElement == null) {
            Debug.Log("AIOccupation.DeserializeXML() - Unable to find AIData element");
            return;
        }
        XElement ignoredElement = dataElement.Element(kXMLIgnoredLocations);
        if (ignoredElement != null) {
            _ignoredUFOLocations.Clear();
            // The trailing comma from SerializeXML leaves an empty last piece, which
            // RemoveEmptyEntries drops; names that parse to INVALID are skipped.
            string[] entries = ignoredElement.Value.Split(_delim, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < entries.Length; i++) {
                LocationType location = FENVIBEXTools.ParseEnumFromString<LocationType>(entries[i]);
                if (location != LocationType.INVALID) {
                    _ignoredUFOLocations.Add(location);
                }
            }
        }
    }
    
    public override XElement SerializeXML() {
        XElement element = base.SerializeXML();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _ignoredUFOLocations.Count; i++) {
            // Append(object) writes the enum name, so two ignored continents give "Asia,Europe,".
            sb.Append(_ignoredUFOLocations[i]);
            sb.Append(_delim);
        }
        element.Add(new XElement(kXMLIgnoredLocations, sb.ToString()));
        return element;
    }
    
    protected override int GetNumberOfCrises(int roundNum) {
        // Clamped to 1 through 5; the EXALT count below is clamped to 2 through 4.
        return Mathf.Clamp(FENVIBEXTools.RandomVariance(2, 3), 1, 5);
    }
    
    protected override int GetNumberOfExalt(int roundNum) {
        return Mathf.Clamp(FENVIBEXTools.RandomVariance(2, 2), 2, 4);
    }
    
    protected override LocationType GetUFODestination(List<LocationType> excluding) {
        List<LocationType> candidates = Location.GetListOfLocationTypesExcluding(excluding);
        // Orbit is chosen first when RandomPercent is under 0.15 and Orbit is not excluded; after
        // that Orbit is removed, so the later random pick cannot return it.
        if (FENVIBEXTools.RandomPercent() < 0.15f && candidates.Contains(LocationType.Orbit)) {
            return LocationType.Orbit;
        }
        candidates.Remove(LocationType.Orbit);
        // Most of the time every ignored continent is taken out of the candidates.
        if (FENVIBEXTools.RandomPercent() <= 0.8f) {
            int i = 0;
            while (i < _ignoredUFOLocations.Count) {
                candidates.Remove(_ignoredUFOLocations[i++]);
            }
        }
        // When the exclusions and ignored continents leave nothing, an error is logged and Orbit
        // is returned as the fallback.
        if (candidates.Count <= 0) {
            Debug.LogError("AIDomination.GetUFODestination() - No locations left to attack");
            return LocationType.Orbit;
        }
        return FENVIBEXTools.GetRandomElement<LocationType>(candidates);
    }
}
