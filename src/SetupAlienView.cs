/*
 * Displays one alien's picture and localized name, both keyed by the same type-name string; for
 * example, Muton loads Textures/Aliens/Alien_Muton. Load activates the view, and Unload releases
 * the texture and hides the view.
 */
using UnityEngine;

public class SetupAlienView : MonoBehaviour
{
    public UILabel LblName;
    public UITexture TexPicture;

    const string kAlienResourcePath = "Textures/Aliens/Alien_{0}";

    public void Load(string alienTypeName)
    {
        gameObject.SetActive(true);

        TexPicture.mainTexture = Resources.Load<Texture>(string.Format(kAlienResourcePath, alienTypeName));
        LblName.text = Localization.Get(string.Format("AlienType_{0}", alienTypeName));
    }

    public void Unload()
    {
        Texture tex = TexPicture.mainTexture;
        TexPicture.mainTexture = null;
        Resources.UnloadAsset(tex);
        gameObject.SetActive(false);
    }
}
