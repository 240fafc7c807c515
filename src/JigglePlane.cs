/*
 * Moves an object along a fixed path from one point to another over Duration seconds, adding
 * random jitter each frame. Reset restarts the path from the current time.
 */
using UnityEngine;

public class JigglePlane : MonoBehaviour
{
    Vector3 _planeStart = new Vector3(1.7f, 0.5f, 40);
    Vector3 _planeStop = new Vector3(1.0f, 1.0f, 60);

    public float Duration;

    float _timeStart;
    float _curPercent;

    Vector3 newPos;
    Vector2 _vecShake;

    void Start ()
    {
        _timeStart = Time.time;
    }

    public void Reset()
    {
        _timeStart = Time.time;
    }

	public void Update ()
    {
        // With Duration 4, two seconds in gives 0.5 and z of 50. Lerp clamps, so the object rests
        // at the stop point afterward.
        _curPercent = (Time.time - _timeStart) / Duration;

        newPos = Vector3.Lerp(_planeStart, _planeStop, _curPercent);

        // The jitter is a new random x/y nudge up to about 0.09 units each frame; it does not
        // build up.
        _vecShake = UnityEngine.Random.insideUnitCircle;
        _vecShake *= UnityEngine.Random.Range(0.05f, 0.09f);

        newPos.x += _vecShake.x;
        newPos.y += _vecShake.y;

        transform.position = newPos;
	}
}
