using UnityEngine;

/// <summary>
/// Drives two scrolling offsets on a shared scanline material each frame.
/// </summary>
public class ScanLineContentView : MonoBehaviour
{
    public Material MatScanlines;
    public float ScanlineSpeed;
    public float WaveSpeed;

    private int _scanlineOffsetID;
    private int _glowLineOffsetID;

    private float _scanlineOffset;
    private float _glowLinesOffset;

    private void Start()
    {
        _scanlineOffsetID = Shader.PropertyToID("_ScanOffset");
        _glowLineOffsetID = Shader.PropertyToID("_WavePos");
    }

    /// <summary>
    /// Every 1000 frames the offsets are wrapped back into a small range.
    /// </summary>
    private int cleanupFrameCounter = 0;

    private void Update()
    {
        _scanlineOffset += ScanlineSpeed * Time.deltaTime;
        _glowLinesOffset -= WaveSpeed * Time.deltaTime;

        MatScanlines.SetFloat(_scanlineOffsetID, _scanlineOffset);
        MatScanlines.SetFloat(_glowLineOffsetID, _glowLinesOffset);

        cleanupFrameCounter++;
        if (cleanupFrameCounter > 1000)
            Cleanup();
    }

    private void Cleanup()
    {
        // Loop to keep scanlines from getting too high a value, causing them to not animate after a long session
        while (_scanlineOffset > 1f)
            _scanlineOffset -= (int)_scanlineOffset;

        // Loop to keep glowing lines from getting too high a value, causing them to not animate after a long session
        while (_glowLinesOffset < -(Mathf.PI * 2f))
            _glowLinesOffset += (Mathf.PI * 2f);

        cleanupFrameCounter = 0;
    }
}
