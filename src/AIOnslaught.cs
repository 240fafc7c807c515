/*
 * Onslaught AI plan: raises the alien type difficulty modifier by one and lowers the final mission
 * spawn modifier by one. It also clamps enemies per round to 1 through 3 and uses a fixed starting
 * panic layout with the HQ at level 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIOnslaught : AIBase {
    public AIOnslaught(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Onslaught;
    }
    
    public override List<Location> GenerateLocations() {
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        int[] panicCounts = new int[]{0, 1, 2, 3, 0};
        int hqPanicLevel = 3;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    public override int GetAlienTypeDifficultyModifier() {
        return base.GetAlienTypeDifficultyModifier() + 1;
    }
    
    protected override int GetNumberOfEnemies(int roundNum) {
        return Mathf.Clamp(FENVIBEXTools.RandomVariance(3, 2), 1, 3);
    }
    
    public override int GetFinalMissionRoundSpawnModifier() {
        return base.GetFinalMissionRoundSpawnModifier() - 1;
    }
}
