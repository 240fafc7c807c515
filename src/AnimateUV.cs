/*
 * Scrolls a texture on a renderer's material by adding AnimationSpeed times frame time to a UV
 * offset each frame. Awake picks the material and applies InitialOffset, and LateUpdate then
 * advances, wraps and applies the offset.
 */
using UnityEngine;

public class AnimateUV : MonoBehaviour
{
    public Vector2 AnimationSpeed = new Vector2(0, 0.2f);
    public string TextureName;
    public Vector2 InitialOffset;
    public bool UseSharedMaterial;
    public Renderer TargetRenderer;

    Vector2 _textureOffset = Vector2.zero;

    Material _animatedMaterial;

    void Awake()
    {
        if (TargetRenderer == null)
            TargetRenderer = gameObject.GetComponent<Renderer>();

        // sharedMaterial changes the material asset used by every renderer that shares it;
        // material gives this renderer its own instance.
        _animatedMaterial = (UseSharedMaterial) ? TargetRenderer.sharedMaterial : TargetRenderer.material;
        _animatedMaterial.SetTextureOffset(TextureName, InitialOffset);
        _textureOffset = InitialOffset;
    }

    void LateUpdate()
    {
        _textureOffset += AnimationSpeed * Time.deltaTime;

        // Past ±1 an axis snaps back to 0. With a speed of 0.2 on y, it resets about every 5
        // seconds.
        if (_textureOffset.x > 1 || _textureOffset.x < -1)
            _textureOffset.x = 0;

        if (_textureOffset.y > 1 || _textureOffset.y < -1)
            _textureOffset.y = 0;

        // The offset keeps advancing while the renderer is disabled; it is only written to the
        // material while enabled.
        if (TargetRenderer.enabled)
            _animatedMaterial.SetTextureOffset(TextureName, _textureOffset);
    }
}
