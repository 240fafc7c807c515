/*
 * Draggable continent token that remembers which location it stands for and loads its picture from
 * the shared token path. It raises its depth while dragged and notifies listeners after every
 * drop.
 */
using System;
using UnityEngine;

public class ResolutionPanicTrackContinent : UIDragDropItem
{
    public UITexture TexContinentToken;
    /// <summary>
    /// Starts as an empty delegate, so OnDragDropEnd can invoke it without a null check.
    /// </summary>
    public Action<ResolutionPanicTrackContinent> PanicLevelChanged = delegate { };

    private LocationType _ourContinent;

    public LocationType Model
    {
        get { return _ourContinent; }
    }

    public void LoadContinent(LocationType locType)
    {
        _ourContinent = locType;
        TexContinentToken.mainTexture = Resources.Load<Texture>(SetupPanic.GetContinentTokenResourcePathForLocation(locType));
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        if (TexContinentToken != null)
        {
            // Depth 20 during a drag and 10 afterward keep the dragged token drawn above the
            // others.
            TexContinentToken.depth = 20;
        }
    }

    protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();
        if (TexContinentToken != null)
        {
            TexContinentToken.depth = 10;
        }

        PanicLevelChanged(this);
    }
}
