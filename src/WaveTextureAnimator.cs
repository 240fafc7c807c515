using UnityEngine;

public class WaveTextureAnimator : MonoBehaviour {
    public UITexture TexToSync;
    public Material MatToSync;

    public float StartVal;
    public float EndVal;
    public float Duration;
    public AnimationCurve AnimCurve;
    public Color WaveColor;

    private UIDrawCall _ourDrawCall;
    private float _curveDiff;
    private Color _lastRenderColor;

    void Start() {
        _ourDrawCall = TexToSync.drawCall;
        _curveDiff = EndVal - StartVal;
        // Looping post-wrap lets Time.time / Duration grow without bound while the wave repeats
        // every Duration seconds.
        AnimCurve.postWrapMode = WrapMode.Loop;
    }

    void Update() {
        // NGUI can rebuild or swap the draw call; when it changes the frame is skipped and the new
        // one is adopted, since its material may not be ready yet. Its material is sent the colour
        // again.
        if (_ourDrawCall == null || _ourDrawCall != TexToSync.drawCall) {
            _ourDrawCall = TexToSync.drawCall;
            _lastRenderColor = Color.clear;
            return;
        }

        if (TexToSync.drawCall.dynamicMaterial != null) {
            TexToSync.drawCall.dynamicMaterial.SetFloat("_WavePos", StartVal + _curveDiff * AnimCurve.Evaluate(Time.time / Duration));
            // Colour is pushed only on change, or to a new draw call's material.
            if (_lastRenderColor != WaveColor) {
                TexToSync.drawCall.dynamicMaterial.SetColor("_WaveColor", WaveColor);
                _lastRenderColor = WaveColor;
            }
        }
    }
}
