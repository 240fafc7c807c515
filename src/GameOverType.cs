/// <summary>
/// Three game-end outcomes: Victory at zero and two kinds of loss.
/// </summary>
public enum GameOverType
{
	Victory,
	LossBase,
	LossPanic
}
