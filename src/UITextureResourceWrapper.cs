/*
 * Loads UITexture images from Resources and tracks, for each texture, the widgets that use it, so
 * a texture is unloaded only once no widget refers to it. ResourceWrapperLoad drops the widget's
 * old reference before registering the new one, and ResourceWrapperUnload drops the reference and
 * clears the widget. When a texture loses its last user, the unload waits one frame and is skipped
 * if the texture was registered again in that time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class UITextureResourceWrapper {
    private static Dictionary<Texture, List<UITexture>> _listTextures = new Dictionary<Texture, List<UITexture>>();

    private static void RemoveTextureReference(UITexture texToRemove) {
        if (texToRemove == null) {
            Debug.LogWarning("Attemping to remove a texture that is null");
            return;
        }
        Texture curTexture = texToRemove.mainTexture;
        if (curTexture == null) {
            return;
        }
        bool valueFound = _listTextures.ContainsKey(texToRemove.mainTexture);
        List<UITexture> listAppearances = null;
        if (valueFound) {
            listAppearances = _listTextures[texToRemove.mainTexture];
            if (listAppearances != null) {
                listAppearances.RemoveAll(tex => tex == texToRemove);
            }
        }

        if (listAppearances == null || listAppearances.Count <= 0) {
            if (_listTextures.ContainsKey(curTexture)) {
                _listTextures.Remove(curTexture);
            }
            // With no GameController instance the entry is still removed, but no unload is
            // scheduled.
            if (GameController.Instance != null) {
                GameController.Instance.StartCoroutine(CoroutineWaitFrameAndUnload(curTexture));
            }
        }
    }

    static IEnumerator CoroutineWaitFrameAndUnload(Texture toUnload) {
        yield return null;
        if (_listTextures.ContainsKey(toUnload)) {
            yield break;
        }
        Resources.UnloadAsset(toUnload);
    }

    public static void ResourceWrapperLoad(this UITexture tex2D, string resourcePath) {
        if (tex2D == null) {
            return;
        }

        // The language-specific file is tried first: "Textures/XCOM_logo" with language "English"
        // looks for "Textures/XCOM_logo_English", then falls back to the plain path.
        string resourceWithLanguage = resourcePath + "_" + Localization.language;
        Texture toLoad = Resources.Load<Texture>(resourceWithLanguage);
        if (toLoad == null) {
            toLoad = Resources.Load<Texture>(resourcePath);
        }

        // The widget already shows this texture, so there is nothing to count or reassign.
        if (tex2D.mainTexture == toLoad) {
            return;
        }

        // A failed load keeps the widget's old texture assigned and counted.
        if (toLoad == null) {
            Debug.LogWarning("Unable to load texture for TexturePath: " + resourcePath);
            return;
        }

        // The old reference goes before the new one is added, which may schedule the old texture's
        // unload.
        RemoveTextureReference(tex2D);

        if (_listTextures.ContainsKey(toLoad)) {
            _listTextures[toLoad].AddUniqueItem(tex2D);
        } else {
            _listTextures[toLoad] = new List<UITexture>() { tex2D };
        }

        toLoad.mipMapBias = -0.3f;

        tex2D.mainTexture = toLoad;
    }

    public static void ResourceWrapperUnload(this UITexture tex2D) {
        RemoveTextureReference(tex2D);
        tex2D.mainTexture = null;
        tex2D.MarkAsChanged();
    }

}
