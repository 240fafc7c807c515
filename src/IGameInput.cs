/// <summary>
/// Five input handlers, one each for back, next, menu, done and pause.
/// </summary>
public interface IGameInput
{
	void HandleInputBack();

	void HandleInputNext();

	void HandleInputMenu();

	void HandleInputDone();

	void HandleInputPause();
}
