/*
 * Displays a world map with a panic texture per region and groups of UFO sprites. Start collects
 * every UITweener under all seven sprite arrays once, so ResetUFOAnimations can rewind them
 * together. ShowUFOsForContinents hides every UFO and rewinds the animations, then shows the first
 * N sprites for each location in its dictionary. GetUFOGraphicsForLocation maps each LocationType
 * to its sprite array.
 */
using System.Collections.Generic;
using UnityEngine;

public class UFOLandingMapView : MonoBehaviour 
{
    public UITexture[] PanicTextures;

    public UISprite[] OrbitLocations;
    public UISprite[] NALocations;
    public UISprite[] SALocations;
    public UISprite[] AfricaLocations;
    public UISprite[] EuropeLocations;
    public UISprite[] AsiaLocations;
    public UISprite[] AustrailiaLocations;

    private MessageUFOAppear _modelMessage;

    /// <summary>
    /// FindTweens overwrites this array on Start, replacing whatever was assigned in the inspector.
    /// </summary>
    public UITweener[] _viewTweens;
	
	void Start () 
    {
        FindTweens();
	}

    public void LoadMapForGameState(XCOMGame gameState)
    {
        foreach (Location map in gameState.AllLocations)
        {
            // The whole loop stops (return, not continue) at the first location with ID 0, so
            // later locations get no texture.
            if ((int)map.ID == 0)
                return;
            else
            {
                // The ID's name fills "{0}", giving "Textures/Continents/<ID>_Normal", and the
                // texture goes into PanicTextures at the ID's numeric index.
                string textureStr = "Textures/Continents/";
                textureStr += "{0}_Normal";
                PanicTextures[(int)map.ID].mainTexture = Resources.Load<Texture>(string.Format(textureStr, map.ID.ToString()));
            }
        }
    }

    public void ResetView()
    {
        ClearUFOsFromMap();
    }

    private void ClearUFOsFromMap()
    {
        // Casts 0 to 6 to LocationType. Values with no sprite array get null from
        // GetUFOGraphicsForLocation and are skipped.
        const int numLocations = 7;
        for (int l = 0; l < numLocations; ++l)
        {
            UISprite[] locSprites = GetUFOGraphicsForLocation((LocationType)l);
            if (locSprites == null)
                continue;

            for (int s = 0; s < locSprites.Length; ++s)
            {
                locSprites[s].gameObject.SetActive(false);
            }
        }
    }

    public void ShowUFOsForContinents(Dictionary<LocationType, int> ufoLocations)
    {
        ClearUFOsFromMap();
        ResetUFOAnimations();

        foreach (var kvp in ufoLocations)
        {
            UISprite[] locSprites = GetUFOGraphicsForLocation(kvp.Key);
            if (locSprites == null)
                continue;

            for (int i = 0; i < locSprites.Length; ++i)
            {
                // The count sets how many sprites are shown, starting from the first. For example,
                // a count of 2 over four sprites shows the first two. A count above the array
                // length shows all of them, and 0 or less shows none.
                locSprites[i].gameObject.SetActive(i < kvp.Value);
            }
        }
    }
    
    public void ResetUFOAnimations()
    {
        for (int i = 0; i < _viewTweens.Length; ++i)
        {
            _viewTweens[i].ResetToBeginning();
        }
    }
    
    private void FindTweens()
    {
        List<UITweener> tweenList = new List<UITweener>();

        // Passing true includes inactive children, so tweens under currently hidden sprites are
        // collected too.
        foreach (var item in OrbitLocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in NALocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in SALocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in AfricaLocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in EuropeLocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in AsiaLocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        foreach (var item in AustrailiaLocations)
            tweenList.AddRange(item.GetComponentsInChildren<UITweener>(true));

        _viewTweens = tweenList.ToArray();
    }

    private UISprite[] GetUFOGraphicsForLocation(LocationType locType)
    {
        switch (locType)
        {
            case LocationType.Africa:
                return AfricaLocations;
            case LocationType.Asia:
                return AsiaLocations;
            case LocationType.Australia:
                return AustrailiaLocations;
            case LocationType.Europe:
                return EuropeLocations;
            case LocationType.NorthAmerica:
                return NALocations;
            case LocationType.Orbit:
                return OrbitLocations;
            case LocationType.SouthAmerica:
                return SALocations;
        }

        // Returning null lets both callers skip the location after this log entry.
        Debug.Log("UFOLandingMapView - Unable to locate ufo graphics for location: " + locType);
        return null;
    }
}
