/*
 * Adds PC scrolling to a vertical scroll view with the Vertical axis, the mouse wheel and
 * PageUp/PageDown. Start turns off the view's own drag effects, momentum and wheel handling. Each
 * frame Update builds a new clip offset from the inputs, moves the panel to match, then clamps to
 * bounds and refreshes the scrollbars.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
[RequireComponent(typeof(UIPanel))]
public class ScrollViewPC : MonoBehaviour
{
    UIScrollView _targetScrollView;
    UIPanel _targetPanel;
    
    float _scrollAmt;

    Vector3 _newLocalPos;
    Vector2 _newClipOffset = Vector2.zero;

    float _keyboardScrollSpeed = 500f;
    float _scrollWheelScrollSpeed = 15000f;

    bool _moved = false;

    void Awake()
    {
        _targetScrollView = GetComponent<UIScrollView>();
        _targetPanel = GetComponent<UIPanel>();
    }

    void Start()
    {
        _targetScrollView.iOSDragEmulation = false;
        _targetScrollView.smoothDragStart = false;
        _targetScrollView.dragEffect = UIScrollView.DragEffect.None;
        _targetScrollView.momentumAmount = 0;
        // A wheel factor of 0 stops the scroll view's own wheel scrolling from adding to the
        // scrolling done here.
        _targetScrollView.scrollWheelFactor = 0f;

    }

    void Update()
    {
        if (_targetScrollView == null || _targetPanel == null)
            return;

        if (!_targetScrollView.shouldMoveVertically)
            return;

        _moved = false;

        // Unscaled time keeps scrolling working when timeScale is 0. An axis of 1 at 60 fps moves
        // about 8 units per frame.
        _scrollAmt = Input.GetAxisRaw("Vertical") * _keyboardScrollSpeed * Time.unscaledDeltaTime;

        if (!Mathf.Approximately(_scrollAmt, 0f))
        {
            _newClipOffset = _targetPanel.clipOffset;
            _newClipOffset.y += _scrollAmt;

            _moved = true;
            
        }

        _scrollAmt = Input.GetAxisRaw("Mouse ScrollWheel") * _scrollWheelScrollSpeed * Time.unscaledDeltaTime;

        if (!Mathf.Approximately(_scrollAmt,0f))
        {
            // Each input starts again from the panel's current offset, so when several fire
            // together the last one processed wins.
            _newClipOffset = _targetPanel.clipOffset;
            _newClipOffset.y += _scrollAmt;
            _moved = true;
        }

        if(Input.GetKeyDown(KeyCode.PageDown))
        {
            _newClipOffset = _targetPanel.clipOffset;
            // One page is the panel's visible height; PageDown is checked first and wins over
            // PageUp.
            _newClipOffset.y -= _targetPanel.GetViewSize().y;
            _moved = true;
        }
        else if(Input.GetKeyDown(KeyCode.PageUp))
        {
            _newClipOffset = _targetPanel.clipOffset;
            _newClipOffset.y += _targetPanel.GetViewSize().y;
            _moved = true;
        }
        
        if(_moved)
        {
            _newLocalPos = _targetPanel.cachedTransform.localPosition;

            // The panel is moved opposite to its clip offset so the region shown changes while the
            // clip area stays put on screen.
            _newLocalPos.y = -_newClipOffset.y;

            _targetPanel.cachedTransform.localPosition = _newLocalPos;
            _targetPanel.clipOffset = _newClipOffset;

            // Clamping happens right away, so offsets past the content's ends are pulled back in
            // the same frame.
            _targetScrollView.RestrictWithinBounds(true);
            _targetScrollView.UpdateScrollbars();
        }
    }
}
