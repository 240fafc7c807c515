/*
 * Scrolls a credits list automatically and loops it, fading in on show and out on hide, with logo
 * textures loaded through the shared texture wrapper. Show must run before the first Update, since
 * it caches the panel transform that Update moves. Hide unloads the logos at once and deactivates
 * the object after the fade reverses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour {
    public UIPanel PanelClip;
    public float ScrollSpeed;

    public UIScrollView ScrollView;

    public TweenAlpha TweenVisible;

    public float ScrollBegin;
    public float ScrollEnd;


    public UITexture TextureCompanyLogos;
    public UITexture TextureGameLogo;

    private Transform _scrollTransform;
    private Vector3 _newScrollPos;
    private bool _isHiding = false;
    private float _scrollAmt;
    private Vector2 _clipOffset;

    public void Show() {
        _isHiding = false;

        _scrollTransform = PanelClip.transform;

        gameObject.SetActive(true);
        TweenVisible.PlayForward();

        TextureGameLogo.ResourceWrapperLoad("Textures/XCOM_logo");
        TextureCompanyLogos.ResourceWrapperLoad("Textures/CompanyLogos");

        ScrollView.ResetPosition();
    }

    public void Hide() {
        if (_isHiding) {
            return;
        }
        // Stops repeated Hide calls from unloading the logos twice or stacking fade coroutines;
        // Show clears the flag.
        _isHiding = true;

        TextureGameLogo.ResourceWrapperUnload();
        TextureCompanyLogos.ResourceWrapperUnload();

        AudioController.Play(SoundHookID.UI_MenuClose);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        StartCoroutine(CoroutineHide());
    }

    void Update() {
        if (ScrollView.isDragging) {
            return;
        }

        // Unscaled time keeps the credits moving even when the game's time scale is zero.
        _scrollAmt = Time.unscaledDeltaTime * ScrollSpeed;

        _newScrollPos = _scrollTransform.localPosition;
        // The panel moves up while its clip offset moves down by the same amount, so the clip
        // window stays fixed on screen and the content scrolls through it.
        _newScrollPos.y += _scrollAmt;
        _scrollTransform.localPosition = _newScrollPos;

        _clipOffset = PanelClip.clipOffset;
        _clipOffset.y -= _scrollAmt;
        PanelClip.clipOffset = _clipOffset;

        // Past either limit the view snaps back to its start, which makes the list loop.
        if (PanelClip.clipOffset.y < ScrollEnd || PanelClip.clipOffset.y > ScrollBegin) {
            ScrollView.ResetPosition();
            return;
        }
    }

    IEnumerator CoroutineHide() {
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenVisible));
        gameObject.SetActive(false);
    }
}
