/*
 * Store screen showing store items in a table, with fade and scale tweens. Show and hide requests
 * go through GameController as transitions to the Store or title-screen state, while Show and Hide
 * run the animation. Showing activates the object, plays the tweens and re-lays out the table a
 * frame later. Hiding plays the tweens backwards and deactivates the object once the fade has
 * finished. Back and Done input both return to the title screen, and a more-info click opens a
 * fixed store page for the chosen item.
 */
using System.Collections;
using UnityEngine;

public class MenuStore : MonoBehaviour, IGameScreen, IGameInput
{
    public UITable StoreItems;
    public TweenAlpha TweenStoreAlpha;
    public TweenScale TweenStoreScale;

    #region SHOW / HIDE

    public void ShowStore()
    {
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.Store);
    }

    public void HideStore()
    {
        GameController.Instance.TransitionToGameScreen(GameController.GameStates.TitleScreen);
    }

    #endregion

    #region IGameScreen

    public void Show()
    {
        gameObject.SetActive(true);
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        AudioController.Play(SoundHookID.UI_MenuOpen);

        StartCoroutine(CoroutineShow());
    }

    public void Hide()
    {
        StartCoroutine(CoroutineHide());
    }

    private IEnumerator CoroutineShow()
    {
        FENVIBEXTools.ResetPlayForward(TweenStoreAlpha);
        FENVIBEXTools.ResetPlayForward(TweenStoreScale);

        // The table is repositioned one frame after the object is activated, not in the same
        // frame.
        yield return null;

        StoreItems.Reposition();
    }

    private IEnumerator CoroutineHide()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        AudioController.Play(SoundHookID.UI_MenuClose);
        FENVIBEXTools.ResetPlayReverse(TweenStoreScale);
        // Deactivation waits only for the reversed fade; the scale tween was started backwards
        // alongside it.
        yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenStoreAlpha));

        gameObject.SetActive(false);
    }

    #endregion

    public void OnMoreInfoClicked(StoreItem.ItemID itemID)
    {
        // Each known item ID maps to its own open-URL helper; an ID with no page only logs a
        // warning and opens nothing.
        switch (itemID)
        {
            case StoreItem.ItemID.BLC:
                OpenURLBLC();
                break;
            case StoreItem.ItemID.HTMF:
                OpenURLHTMF();
                break;
            case StoreItem.ItemID.ElderSignOmens:
                OpenURLElderSignOmens();
                break;
            case StoreItem.ItemID.SWDice:
                OpenURLSWDice();
                break;
            default:
                Debug.LogWarning("No URL Available for " + itemID.ToString());
                break;
        }
    }

    #region IGameInput

    public void HandleInputBack()
    {
        HideStore();
    }

    public void HandleInputNext()
    {
        // NOOP
    }

    public void HandleInputMenu()
    {
        // NOOP
    }

    public void HandleInputDone()
    {
        HideStore();
    }

    public void HandleInputPause()
    {
        // NOOP
    }

    #endregion

    /// <summary>
    /// Each helper passes a fixed address to Application.OpenURL, which hands it to the platform to
    /// open.
    /// </summary>
    private void OpenURLBLC()
    {
        string url = string.Empty;
        url = "https://www.boardgamepublisher.example/en/products/battlelore-command/";
        Application.OpenURL(url);
    }

    private void OpenURLHTMF()
    {
        string url = string.Empty;
        url = "macappstore://itunes.apple.com/us/app/hey-thats-my-fish!/id434986997?mt=12";
        Application.OpenURL(url);
    }

    private void OpenURLElderSignOmens()
    {
        string url = string.Empty;
        url = "https://itunes.apple.com/us/app/elder-sign-omens/id475812598?mt=12&uo=4";
        Application.OpenURL(url);
    }

    private void OpenURLSWDice()
    {
        string url = string.Empty;
        url = "https://itunes.apple.com/us/app/star-wars-dice/id549973398?ls=1&mt=8";
        Application.OpenURL(url);
    }
}
