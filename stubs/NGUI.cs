// Stand-in for the NGUI UI kit: only the widgets, layouts, tweens and helpers that the game's
// scripts use. Widgets keep what is set on them (text, colour, size, depth, sprite, texture, value),
// tweens run each frame on unscaled time and switch themselves off at the end, and NGUITools copies
// prefabs through the engine; nothing is laid out or rendered.
//
// All state is in private fields or auto-properties, which the engine copies on Instantiate; fields
// marked [NonSerialized] are not copied.
using System;
using System.Collections.Generic;
using UnityEngine;

// ---- Widgets

public abstract class UIRect : MonoBehaviour
{
    /// <summary>There are no anchors here, so there is nothing to update.</summary>
    public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;

    /// <summary>The alpha of color.</summary>
    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }

    public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";

    public void ProcessText() { }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
    [NonSerialized] UIDrawCall _drawCall;

    public Texture mainTexture { get; set; }

    /// <summary>Each texture widget has its own draw call, and so its own material; a copy gets a new one.</summary>
    public UIDrawCall drawCall
    {
        get { return _drawCall ?? (_drawCall = new UIDrawCall()); }
    }
}

public class UIDrawCall
{
    readonly Material _material = new Material();

    public Material dynamicMaterial { get { return _material; } }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled { get; set; } = true;
}

// ---- Panels and scrolling

public class UIPanel : UIRect
{
    Vector2 _viewSize = new Vector2(1024f, 768f);

    public float alpha { get; set; } = 1f;
    public int depth { get; set; }
    public Vector2 clipOffset { get; set; }

    /// <summary>The size of the clipped view, fixed here at 1024 x 768.</summary>
    public float width { get { return _viewSize.x; } }
    public Vector2 GetViewSize() { return _viewSize; }

    public Transform cachedTransform { get { return transform; } }
}

/// <summary>
/// Moves its panel: the panel's local position and its clip offset move opposite each other. There
/// are no content bounds, so nothing is clamped and vertical moves are always allowed.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    // Dragging is not simulated, so these are only kept.
    public bool iOSDragEmulation { get; set; }
    public bool smoothDragStart { get; set; }
    public DragEffect dragEffect { get; set; }
    public float momentumAmount { get; set; }
    public float scrollWheelFactor { get; set; }

    /// <summary>The UIPanel on the same object, added if there is none.</summary>
    public UIPanel panel { get { return gameObject.AddMissingComponent<UIPanel>(); } }

    /// <summary>Nothing is dragged here.</summary>
    public bool isDragging { get { return false; } }
    public bool shouldMoveVertically { get { return true; } }

    public void MoveRelative(Vector3 relative)
    {
        UIPanel p = panel;
        p.cachedTransform.localPosition = p.cachedTransform.localPosition + relative;
        Vector2 offset = p.clipOffset;
        offset.x -= relative.x;
        offset.y -= relative.y;
        p.clipOffset = offset;
    }

    /// <summary>Undoes every move, so the clip offset is back at zero.</summary>
    public void ResetPosition()
    {
        Vector2 offset = panel.clipOffset;
        MoveRelative(new Vector3(offset.x, offset.y, 0f));
    }

    public void InvalidateBounds() { }
    public void RestrictWithinBounds(bool instant) { }
    public void UpdateScrollbars() { }
}

public class UIScrollBar : MonoBehaviour
{
    float _value;

    /// <summary>Kept within 0..1.</summary>
    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UISlider : MonoBehaviour
{
    float _value;

    /// <summary>Kept within 0..1.</summary>
    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp(value, 0f, 1f); }
    }

    /// <summary>11 by default (steps of 0.1), since the scripts step by 1 / (numberOfSteps - 1).</summary>
    public int numberOfSteps { get; set; } = 11;
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items { get; set; } = new List<string>();
    public List<object> itemData { get; set; } = new List<object>();
    public string value { get; set; }

    /// <summary>The itemData entry at the index of value in items, or null.</summary>
    public object data
    {
        get
        {
            int index = items == null ? -1 : items.IndexOf(value);
            return index >= 0 && itemData != null && index < itemData.Count ? itemData[index] : null;
        }
    }
}

// ---- Layouts: children keep their positions, since nothing is drawn.

public class UITable : MonoBehaviour
{
    public bool repositionNow { get; set; }

    public void Reposition() { repositionNow = false; }

    void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow { get; set; }
    public bool hideInactive { get; set; }

    public void Reposition() { repositionNow = false; }

    public void AddChild(Transform child) { child.parent = transform; }

    void Update()
    {
        if (repositionNow) Reposition();
    }
}

/// <summary>Nothing drives a drag here; the hooks exist for subclasses to extend.</summary>
public class UIDragDropItem : MonoBehaviour
{
    protected virtual void Start() { }
    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropEnd() { }
}

/// <summary>Shows its label's text at once, so Finish and ResetToBeginning have nothing to do.</summary>
[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    // The engine does not act on RequireComponent, so the label is added here.
    void Awake() { gameObject.AddMissingComponent<UILabel>(); }

    public void Finish() { }
    public void ResetToBeginning() { }
}

// ---- Tweens

/// <summary>
/// Moves tweenFactor from 0 to 1 (forward) or 1 to 0 (reverse) over duration seconds of unscaled
/// time while enabled, applies the value for it, and disables itself at the end. A new tween starts
/// disabled; PlayForward and PlayReverse enable it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    // Set once the tween has woken or been played, so Awake leaves a tween played before it woke,
    // or a copy of a woken one, as it is.
    bool _settled;
    bool _forward = true;
    float _factor;

    public float duration { get; set; } = 1f;

    /// <summary>Setting it applies the value for it.</summary>
    public float tweenFactor
    {
        get { return _factor; }
        set
        {
            _factor = Mathf.Clamp(value, 0f, 1f);
            Apply(_factor);
        }
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Goes to the start of the current direction: 0 forward, 1 reverse.</summary>
    public void ResetToBeginning() { tweenFactor = _forward ? 0f : 1f; }

    void Play(bool forward)
    {
        _settled = true;
        _forward = forward;
        enabled = true;
    }

    void Awake()
    {
        if (_settled) return;
        _settled = true;
        enabled = false;
    }

    void Update()
    {
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        tweenFactor = _factor + (_forward ? step : -step);
        if (_forward ? _factor >= 1f : _factor <= 0f) enabled = false;
    }

    protected abstract void Apply(float factor);
}

/// <summary>The value is the alpha of a UIWidget or UIPanel on the same object if there is one.</summary>
public class TweenAlpha : UITweener
{
    float _value = 1f;

    public float from { get; set; } = 1f;
    public float to { get; set; } = 1f;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) return widget.alpha;
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : _value;
        }
        set
        {
            _value = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = value;
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) panel.alpha = value;
        }
    }

    protected override void Apply(float factor) { value = Mathf.Lerp(from, to, factor); }
}

/// <summary>The value is the color of a UIWidget on the same object if there is one.</summary>
public class TweenColor : UITweener
{
    Color _value = Color.white;

    public Color from { get; set; } = Color.white;
    public Color to { get; set; } = Color.white;

    public Color value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.color : _value;
        }
        set
        {
            _value = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.color = value;
        }
    }

    protected override void Apply(float factor) { value = Color.Lerp(from, to, factor); }

    /// <summary>Tweens go's colour from its current value to color, starting now.</summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = go.AddMissingComponent<TweenColor>();
        tween.from = tween.value;
        tween.to = color;
        tween.duration = duration;
        tween.tweenFactor = 0f;
        tween.PlayForward();
        return tween;
    }
}

/// <summary>The value is the transform's local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from { get; set; }
    public Vector3 to { get; set; }

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void Apply(float factor) { value = Vector3.Lerp(from, to, factor); }
}

/// <summary>The value is the transform's local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from { get; set; } = Vector3.one;
    public Vector3 to { get; set; } = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void Apply(float factor) { value = Vector3.Lerp(from, to, factor); }
}

/// <summary>The value is the transform's local rotation; from and to are Euler angles.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from { get; set; }
    public Vector3 to { get; set; }

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void Apply(float factor) { value = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

/// <summary>Moves the transform between the positions of from and to, when both are set.</summary>
public class TweenTransform : UITweener
{
    public Transform from { get; set; }
    public Transform to { get; set; }

    protected override void Apply(float factor)
    {
        if (from != null && to != null) transform.position = Vector3.Lerp(from.position, to.position, factor);
    }
}

// ---- Helpers

public static class NGUITools
{
    /// <summary>A copy of prefab under parent, at its origin, unrotated, unscaled and on parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Engine.Clone(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>The first T on the transform or one of its parents, or null.</summary>
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T found = go.GetComponent<T>();
        return found != null ? found : go.AddComponent<T>();
    }
}
