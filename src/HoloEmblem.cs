/*
 * A MonoBehaviour whose Start and Update bodies are empty, adding no behaviour.
 */
using UnityEngine;

public class HoloEmblem : MonoBehaviour
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
