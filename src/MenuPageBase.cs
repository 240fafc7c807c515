/*
 * Base for menu pages that load themselves with the current game whenever they are enabled and
 * unload whenever they are disabled; subclasses override the empty virtual hooks.
 */
using UnityEngine;

public abstract class MenuPageBase : MonoBehaviour
{
    private void OnEnable()
    {
        LoadResolutionInstructionPage(XCOMGame.CurrentGame);
    }

    private void OnDisable()
    {
        UnloadPage();
    }

    public virtual void ResetPage()
    {
        // ABSTRACT
    }

    public virtual void OnNextPage()
    {
        // ABSTRACT
    }

    protected virtual void LoadResolutionInstructionPage(XCOMGame game)
    {
        // ABSTRACT
    }

    protected virtual void UnloadPage()
    {
        // ABSTRACT
    }

    protected void UnloadTexture(UITexture tex)
    {
        // The widget's reference is cleared before Resources.UnloadAsset, so the widget no longer
        // points at the unloaded asset.
        Texture t = tex.mainTexture;
        tex.mainTexture = null;
        Resources.UnloadAsset(t);
    }
}
