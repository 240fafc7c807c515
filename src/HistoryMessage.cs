/*
 * Shows one message model's history title in a list entry. A null model hides the entry and keeps
 * the old label text, and ShowAnimated activates the entry and replays the show tween from the
 * start.
 */
using UnityEngine;

public class HistoryMessage : MonoBehaviour
{
    public MessageBase Model { get { return _model; } }

    public TweenScale TweenShow;

    public UILabel LblMessage;
    public UILabel LblMissed;

    private MessageBase _model;

    public void LoadModel(MessageBase toLoad)
    {
        _model = toLoad;
        
        if(_model == null)
        {
            gameObject.SetActive(false);
            return;
        }

        LblMessage.text = _model.HistoryTitle;
    }

    public void ShowAnimated()
    {
        gameObject.SetActive(true);
        FENVIBEXTools.ResetPlayForward(TweenShow);
    }
}
