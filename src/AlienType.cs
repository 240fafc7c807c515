/// <summary>
/// Lists twelve alien kinds, numbered from zero (Drone) to eleven (Ethereal).
/// </summary>
public enum AlienType
{
	Drone,
	Floater,
	Sectoid,
	Thinman,
	Seeker,
	Outsider,
	Muton,
	Chryssalid,
	CyberDisc,
	Mechtoid,
	Sectopod,
	Ethereal
}
