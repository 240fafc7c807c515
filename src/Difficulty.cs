/// <summary>
/// Five difficulty levels; a default value is Tutorial (zero), and Expert is four.
/// </summary>
public enum Difficulty
{
	Tutorial,
	Easy,
	Normal,
	Hard,
	Expert
}
