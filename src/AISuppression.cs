/// <summary>
/// Sets up the Suppression plan. Its locations are the continent location types, given panic levels
/// 1, 2, 1, 2, 0 and a first power start of 2. Exalt counts come from the same RandomVariance(4, 2)
/// call as crises, but the result is clamped to 2 through 4.
/// </summary>
public class AISuppression : AIBase
{
    public AISuppression(XCOMGame game) : base (game)
    {
        _typeID = AIPlanType.Suppression;
    }

    public override System.Collections.Generic.List<Location> GenerateLocations()
    {
        var nonOrbitLocations = Location.GetListOfContinentLocationTypes();
        int[] levelsOfPanic = {1, 2, 1, 2, 0};
        int firstPowerStart = 2;
        return CreateLocationsToPanicLevels(nonOrbitLocations, levelsOfPanic, firstPowerStart);
    }

    protected override int GetNumberOfCrises(int roundNum)
    {
        return FENVIBEXTools.RandomVariance(4, 2);
    }

    protected override int GetNumberOfExalt(int roundNum)
    {
        // Override the Formula in AIBase
        int crises = UnityEngine.Mathf.Clamp(FENVIBEXTools.RandomVariance(4, 2), 2, 4);
        return crises;
    }
}
