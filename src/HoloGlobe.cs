using UnityEngine;

/// <summary>
/// Spins the globe and scrolls its scanline material offset.
/// </summary>
public class HoloGlobe : MonoBehaviour
{
    public Material MatScanlines;
    public float RotationSpeed;
    public float ScanlineSpeed;

    private int _scanlineOffsetID;
    private float _scanlineOffset;
    private int cleanupFrameCounter = 0;

	// Use this for initialization
	void Start ()
    {
        // Caching the property ID avoids a string lookup on each frame's SetFloat.
        _scanlineOffsetID = Shader.PropertyToID("_ScanOffset");
	}
	
	// Update is called once per frame
	void Update ()
    {
        _scanlineOffset += ScanlineSpeed * Time.deltaTime;
        MatScanlines.SetFloat(_scanlineOffsetID, _scanlineOffset);

        // prevent _scanlineOffset from becoming too large,
        // which will cause the float value to lose precision.
        cleanupFrameCounter++;
        if (cleanupFrameCounter > 1000)
        {
            Cleanup();
        }

        transform.Rotate(Vector3.up, RotationSpeed * Time.deltaTime, Space.Self);
	}

    /// <summary>
    /// Keeps only the fractional part, e.g. 1234.56 becomes about 0.56, so the scroll continues
    /// from the same position.
    /// </summary>
    void Cleanup()
    {
        while (_scanlineOffset > 1.0f)
        {
            _scanlineOffset -= (int)_scanlineOffset; //reduce by whole number
        }
        cleanupFrameCounter = 0;
    }
}
