/// <summary>
/// A single method that returns whether the game will end on the next step.
/// </summary>
public interface ICanEndGame
{
	bool WillGameEndOnNext();
}
