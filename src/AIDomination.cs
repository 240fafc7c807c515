/*
 * Domination AI plan: at construction it takes the continent types in the order
 * FENVIBEXTools.Randomize leaves them and keeps one target per round, which SerializeXML writes
 * out and DeserializeXML restores. GetUFODestination reads the current round's entry to steer UFOs
 * toward that continent. The plan also takes 5 off the pause time and uses its own starting panic
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

public class AIDomination : AIBase {
    public AIDomination(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Domination;
        _roundTargets = Location.GetListOfContinentLocationTypes();
        FENVIBEXTools.Randomize<LocationType>(_roundTargets);
    }
    
    public override float GetPauseTimeModifier() {
        return base.GetPauseTimeModifier() - 5f;
    }
    
    public override List<Location> GenerateLocations() {
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        int[] panicCounts = new int[]{3, 0, 1, 2, 0};
        int hqPanicLevel = 2;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    // XML
    
    List<LocationType> _roundTargets = new List<LocationType>();
    protected char[] _delim = new char[]{','};
    
    /// <summary>
    /// Only the round targets are written, each followed by a comma, so Asia then Europe gives
    /// "Asia,Europe,".
    /// </summary>
    public override XElement SerializeXML() {
        XElement element = new XElement(kXMLElementAIData);
        StringBuilder sb = new StringBuilder();
        foreach (LocationType target in _roundTargets) {
            sb.Append(target.ToString());
            sb.Append(_delim);
        }
        element.SetValue(sb.ToString());
        return element;
    }
    
    /// <summary>
    /// Expects the element that holds the AIData child, one level above what SerializeXML returns.
    /// RemoveEmptyEntries drops the empty piece after the trailing comma, and names that parse to
    /// INVALID are skipped, so the list can come back shorter than it was saved.
    /// </summary>
    public override void DeserializeXML(XElement xml) {
        if (xml == null) {
            return;
        }
        XElement dataElement = xml.Element(kXMLElementAIData);
        if (dataElement == null) {
            Debug.Log("AIDomination.DeserializeXML() - Unable to locate any AI data element");
            return;
        }
        string[] entries = dataElement.Value.Split(_delim, StringSplitOptions.RemoveEmptyEntries);
        _roundTargets.Clear();
        for (int i = 0; i < entries.Length; i++) {
            LocationType target = FENVIBEXTools.ParseEnumFromString<LocationType>(entries[i]);
            if (target != LocationType.INVALID) {
                _roundTargets.Add(target);
            }
        }
    }
    
    /// <summary>
    /// Orbit wins first when RandomPercent is under 0.15 and Orbit is not excluded. Round 1 then
    /// tries _roundTargets[0] when a second draw is under 0.8. If the round is past the end of the
    /// list or that continent is excluded, a random candidate other than Orbit is picked instead.
    /// </summary>
    protected override LocationType GetUFODestination(List<LocationType> excluding) {
        List<LocationType> candidates = Location.GetListOfLocationTypesExcluding(excluding);
        if (FENVIBEXTools.RandomPercent() < 0.15f && candidates.Contains(LocationType.Orbit)) {
            return LocationType.Orbit;
        }
        candidates.Remove(LocationType.Orbit);
        int roundIndex = _game.RoundNumber - 1;
        if (FENVIBEXTools.RandomPercent() < 0.8f && roundIndex < _roundTargets.Count && candidates.Contains(_roundTargets[roundIndex])) {
            return _roundTargets[roundIndex];
        }
        return FENVIBEXTools.GetRandomElement<LocationType>(candidates);
    }
}
