/*
 * Spins its transform about its own local axes at LocalRotateAmt degrees per second.
 */
using UnityEngine;

public class BasicRotate : MonoBehaviour
{
    public Vector3 LocalRotateAmt;

    void Update()
    {
        this.transform.Rotate(LocalRotateAmt.x * Time.deltaTime, LocalRotateAmt.y * Time.deltaTime, LocalRotateAmt.z * Time.deltaTime, Space.Self);
    }
}
