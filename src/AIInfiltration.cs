/*
 * Infiltration AI plan: scrambles one more message than the base plan, uses a fixed starting panic
 * layout with HQ panic level 3, and draws crises from FENVIBEXTools.RandomVariance(4, 2).
 */
using System.Collections.Generic;

public class AIInfiltration : AIBase {
    public AIInfiltration(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Infiltration;
    }
    
    public override List<Location> GenerateLocations() {
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        int[] panicCounts = new int[]{2, 3, 0, 1, 0};
        int hqPanicLevel = 3;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    public override int GetNumMessagesScrambled() {
        return base.GetNumMessagesScrambled() + 1;
    }
    
    protected override int GetNumberOfCrises(int roundNum) {
        return FENVIBEXTools.RandomVariance(4, 2);
    }
}
