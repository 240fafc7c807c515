/*
 * Annihilation AI plan: one more final-mission spawn than the base plan, one less budget each
 * round, a fixed starting panic layout with the HQ at level 3, and a crisis count drawn each
 * round.
 */
using System.Collections.Generic;

public class AIAnnihilation : AIBase {
    
    public AIAnnihilation(XCOMGame game) : base(game) {
        _typeID = AIPlanType.Annihilation;
    }
    
    public override int GetFinalMissionRoundSpawnModifier() {
        return base.GetFinalMissionRoundSpawnModifier() + 1;
    }
    
    public override int GenerateBudgetForRound() {
        return base.GenerateBudgetForRound() - 1;
    }
    
    public override List<Location> GenerateLocations() {
        List<LocationType> locationTypes = Location.GetListOfContinentLocationTypes();
        // The five counts add up to six, the same number of locations the fixed easy Occupation
        // layout builds by hand.
        int[] panicCounts = new int[]{0, 3, 2, 1, 0};
        int hqPanicLevel = 3;
        return CreateLocationsToPanicLevels(locationTypes, panicCounts, hqPanicLevel);
    }
    
    protected override int GetNumberOfCrises(int roundNum) {
        // Crisis count comes from FENVIBEXTools.RandomVariance with arguments 3 and 2.
        return FENVIBEXTools.RandomVariance(3, 2);
    }
}
