/*
 * Pops a reminder panel in and out with a fade and a scale tween, blocking input while either
 * animation runs. Show activates the object before starting its coroutine, since Unity cannot
 * start a coroutine on an inactive object. Hide deactivates the object only after the reverse
 * scale tween ends.
 */
using UnityEngine;
using System.Collections;

public class CompanionReminder : MonoBehaviour {
    public TweenAlpha TweenFade;
    public TweenScale TweenSize;
    public GameObject InputBlocker;

    public void Show() {
        gameObject.SetActive(true);
        StartCoroutine(CoroutineShow());
    }

    IEnumerator CoroutineShow() {
        InputBlocker.SetActive(true);
        TweenFade.PlayForward();
        AudioController.Play(SoundHookID.UI_MenuOpen);
        // The fade runs alongside, but only the scale tween is waited on before the second sound
        // plays and input is released.
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayForward(TweenSize));
        AudioController.Play(SoundHookID.UI_SetupScreen);
        InputBlocker.SetActive(false);
    }

    public void Hide() {
        StartCoroutine(CoroutineHide());
        AudioController.Play(SoundHookID.UI_MenuClose);
    }

    IEnumerator CoroutineHide() {
        InputBlocker.SetActive(true);
        TweenFade.PlayReverse();
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenSize));
        gameObject.SetActive(false);
        InputBlocker.SetActive(false);
    }
}
