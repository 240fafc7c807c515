/*
 * Disable options that match Direction's values: after reverse is -1, never is 0, after forward is
 * 1.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
