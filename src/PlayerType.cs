/// <summary>
/// Four roles lie between Invalid at zero and All at five.
/// </summary>
public enum PlayerType
{
	Invalid,
	Commander,
	CentralOfficer,
	ChiefScientist,
	SquadLeader,
	All
}
