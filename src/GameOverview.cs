/*
 * Shows and hides a scrollable overview with a fade. Its labels are laid out on wake and again one
 * frame after each Show.
 */
using UnityEngine;
using System.Collections;

public class GameOverview : MonoBehaviour {
    public UIScrollView ScrollView;
    public TweenAlpha TweenVisible;
    public UITable LabelLayout;
    
    private bool _isHiding = false;

    public void Awake() {
        LabelLayout.Reposition();
        ScrollView.ResetPosition();
    }

    public void Show() {
        _isHiding = false;

        gameObject.SetActive(true);

        AudioController.Play(SoundHookID.UI_MenuOpen);
        AudioController.Play(SoundHookID.UI_ButtonSelect);

        TweenVisible.PlayForward();

        StartCoroutine(CoroutineWaitFrameAndReposition());
    }

    public void Hide() {
        if (_isHiding) {
            return;
        }
        // Stops repeated Hide calls from stacking fade coroutines and sounds until Show clears the
        // flag.
        _isHiding = true;

        AudioController.Play(SoundHookID.UI_MenuClose);
        AudioController.Play(SoundHookID.UI_ButtonSelect);

        StartCoroutine(CoroutineHide());
    }

    IEnumerator CoroutineWaitFrameAndReposition() {
        // Waiting one frame after activation lets the table's children update before the layout
        // and scroll position are reset.
        yield return null;
        LabelLayout.Reposition();
        ScrollView.ResetPosition();
    }

    IEnumerator CoroutineHide() {
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenVisible));
        gameObject.SetActive(false);
    }
}
