/*
 * Keeps a checkbox state and shows it by tweening the check mark forward or back, or by setting it
 * at once; clicks go to the Clicked callback.
 */
using System;
using UnityEngine;

public class OptionToggle : MonoBehaviour
{
	public UISprite SpriteCheck;
	public TweenAlpha TweenCheck;
	public Action Clicked;

	bool _value;

	public bool IsChecked
	{
		get { return _value; }
	}

	public void SetChecked(bool isChecked, bool withAnimation = true)
	{
		_value = isChecked;

		if (withAnimation)
		{
			if (isChecked)
			{
				TweenCheck.PlayForward();
			}
			else
			{
				TweenCheck.PlayReverse();
			}
		}
        else
        {
            // Without animation the tween is skipped, so the mark jumps straight to fully shown or
            // fully hidden.
            SpriteCheck.alpha = isChecked ? 1.0f : 0.0f;
        }
	}

	public void OnClick()
	{
		if (Clicked != null)
		{
			Clicked();
		}
	}
}
