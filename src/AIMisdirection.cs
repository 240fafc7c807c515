/*
 * Misdirection AI plan: overrides the fake UFO forecast, the crisis, enemy and EXALT counts, and
 * the starting panic layout. It also sends UFOs to Orbit more often and leaves every other
 * destination to the base plan's choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIMisdirection : AIBase {
    public AIMisdirection(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Misdirection;
    }
    
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the cast receives one of the
    /// values 0 to 6.
    /// </summary>
    public override LocationType GenerateFakeUFOForecast() {
        return (LocationType)Random.Range(0, 7);
    }
    
    protected override int GetNumberOfCrises(int roundNum) {
        return FENVIBEXTools.RandomVariance(4, 2);
    }
    
    protected override int GetNumberOfEnemies(int roundNum) {
        return Mathf.Clamp(FENVIBEXTools.RandomVariance(1, 2), 1, 3);
    }
    
    protected override int GetNumberOfExalt(int roundNum) {
        // A result of 1 or lower becomes 3, so a draw of 1 gives 3 while a draw of 2 stays 2.
        int count = FENVIBEXTools.RandomVariance(2, 2);
        return count > 1 ? count : 3;
    }
    
    public override List<Location> GenerateLocations() {
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        int[] panicCounts = new int[]{1, 2, 1, 0, 2};
        int hqPanicLevel = 2;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    protected override LocationType GetUFODestination(List<LocationType> excluding) {
        List<LocationType> candidates = Location.GetListOfLocationTypesExcluding(excluding);
        if (FENVIBEXTools.RandomPercent() < 0.25f && candidates.Contains(LocationType.Orbit)) {
            return LocationType.Orbit;
        }
        // Orbit is added to a copy, so the caller's exclusion list is left unchanged.
        List<LocationType> excludingWithOrbit = new List<LocationType>(excluding);
        excludingWithOrbit.Add(LocationType.Orbit);
        return base.GetUFODestination(excludingWithOrbit);
    }
}
