/// <summary>
/// Adds Show and Hide to the five handlers inherited from IGameInput.
/// </summary>
public interface IGameScreen : IGameInput
{
	void Show();

	void Hide();
}
