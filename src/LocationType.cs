/// <summary>
/// Seven locations from Orbit (zero) to Australia (six); NUM_LOCS is seven, and INVALID comes after
/// it.
/// </summary>
public enum LocationType
{
	Orbit,
	NorthAmerica,
	SouthAmerica,
	Europe,
	Africa,
	Asia,
	Australia,
	NUM_LOCS,
	INVALID
}
