/*
 * Applies a chosen render queue to this renderer's shared material, in the editor as well as in
 * play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MatRenderQueue : MonoBehaviour
{
	[SerializeField]
	private int _renderQueue = -1;

	public int RenderQueue {
		get { return _renderQueue; }
		set {
			_renderQueue = value;
			UpdateMaterialRenderQueue ();
		}
	}
	
	void Start ()
	{
		// -1 means no queue was chosen, so Start leaves the material as it is.
		if( RenderQueue != -1 ) {
			UpdateMaterialRenderQueue ();
		}
	}
	
	void UpdateMaterialRenderQueue ()
	{
		// A negative value is replaced by the material's current queue, so the material keeps its
		// order.
		if( _renderQueue < 0 ) {
			_renderQueue = GetComponent<Renderer>().sharedMaterial.renderQueue;
		}
		// The shared material is changed, which affects every renderer using it.
		GetComponent<Renderer>().sharedMaterial.renderQueue = _renderQueue;
	}
}
