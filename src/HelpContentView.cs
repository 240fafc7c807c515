/*
 * Displays one help page built from XML templates and handles the back, next and menu inputs.
 * LoadPage clears the old page, hides the panel and scrollbars, and starts a coroutine that, over
 * several frames, builds the elements, lays them out, sets the scroll position and then reveals
 * the page. HidePage fires Dismissed, reverses the tweens and deactivates the object. Page IDs and
 * XML come from HelpController, and link clicks inside a page go back to it to open another topic.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System;

public class HelpContentView : MonoBehaviour, IGameInput {

    public bool IsVisible { get { return gameObject.activeInHierarchy; } }

    #region Input

    /// <summary>
    /// Back and next act only when HelpController reports the matching history step as available.
    /// </summary>
    public void HandleInputBack() {
        if (HelpController.isButtonBackEnabled()) {
            HelpController.Instance.HistoryBack();
        }
    }

    public void HandleInputNext() {
        if (HelpController.isButtonForwardEnabled()) {
            HelpController.Instance.HistoryForward();
        }
    }

    public void HandleInputMenu() {
        HelpController.CloseHelp();
        GameController.ShowInGameMenu();
    }

    public void HandleInputDone() {
        //ignore
    }

    public void HandleInputPause() {
        //ignore
    }

    #endregion Input

    public TweenAlpha TweenVisible;
    public TweenScale TweenShowScale;
    public UIPanel MainPanel;
    public UIScrollView ScrollContent;
    public UIScrollBar ScrollBarContent;
    public UITable LayoutContent;

    [SerializeField]
    private GameObject ScrollTarget;

    private string _modelTopicID;

    private UISprite[] SpritesScrollbar;

    /// <summary>
    /// Each callback starts with an empty handler so it can be invoked without a null check.
    /// </summary>
    public Action Dismissed = () => { };
    public Action ShowDone = () => { };
    public Action ShowLoading = () => { };

    public string HelpPageTopicID { get { return _modelTopicID; } }
    public float HelpPageScrollAmt { get { return ScrollBarContent.value; } }
    private bool _animated = true;

    public void LoadPage(string pageIDWithSubsection, float scrollAmt = -1f, bool withAnimation = true) { 
        ClearPage();
        _animated = withAnimation;
        if (TweenVisible != null && _animated) {
            // A near-zero alpha keeps the panel out of sight while it is built, until the fade
            // tween plays.
            MainPanel.alpha = 0.02f;
        }
        transform.localScale = Vector3.one;
        _modelTopicID = HelpController.GetHelpPageID(pageIDWithSubsection);

        SetScrollBarsVisible(false);
        // A negative scrollAmt, the default -1, tells the loading coroutine to scroll to the
        // page's subsection instead of restoring a position.
        ScrollBarContent.value = scrollAmt;
        // Activated before the coroutine starts, because Unity cannot run a coroutine on an
        // inactive object.
        gameObject.SetActive(true);
        StartCoroutine(CoroutineFinishLoading(pageIDWithSubsection, scrollAmt));
    }

    public void HidePage() {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(CoroutineHideHelp());
            AudioController.Play(SoundHookID.UI_MenuClose);
        }
    }

    private IEnumerator CoroutineHideHelp() {
        Dismissed();

        if (TweenShowScale != null) {
            TweenShowScale.PlayReverse();
        }

        if (TweenVisible != null) {
            yield return StartCoroutine(FENVIBEXTools.CoroutinePlayReverse(TweenVisible));
        }

        yield return null;

        gameObject.SetActive(false);
    }

    private IEnumerator CoroutineFinishLoading(string pageIDWithSubsection, float scrollAmt) {
        ShowLoading();    

        // Depth 0 while the page is built; it is raised to 22 once the page is ready.
        ScrollContent.panel.depth = 0;
        ScrollContent.panel.ResetAndUpdateAnchors();

        yield return null;
        LoadHelpTemplate(HelpController.GetHelpPageXML(_modelTopicID));

        yield return null; //need to wait at least one frame for objects to load before Repositioning
        LayoutContent.Reposition();

        yield return null;
        ScrollContent.ResetPosition();

        yield return null;
        // A value such as 0.5 is put straight onto the scroll bar, half way down; a negative value
        // scrolls to the subsection named in the page ID instead.
        if (scrollAmt < 0) {
            ScrollToSection(HelpController.GetSubsectionID(pageIDWithSubsection));
        } else {
            ScrollBarContent.value = scrollAmt;
        }

        yield return null;
        SetScrollBarsVisible(true);

        ScrollContent.panel.depth = 22;

        if (TweenVisible != null  && _animated) {
            TweenVisible.PlayForward();
        }

        if (TweenShowScale != null && _animated) {
            TweenShowScale.PlayForward();
        }
        ShowDone();

    }
    private void ScrollToSection(string section) {
        // Cleared first so a failed search leaves no target from an earlier page.
        ScrollTarget = null;

        if (string.IsNullOrEmpty(section)) { 
            return;
        }

        // Note: makes the assumption that we are going to have a flat nesting of subsections
        HelpSubsection[] allSubsections = LayoutContent.GetComponentsInChildren<HelpSubsection>(true);
        for (int i = 0; i < allSubsections.Length; ++i) {
            if (allSubsections[i].ID == section) {
                ScrollTarget = allSubsections[i].gameObject;
                break;
            }
        }

        if (ScrollTarget != null) { 
            // Moving by the negated local position brings the subsection to the top, less 20 units
            // of padding: a subsection at y -300 gives a move of 280.
            Vector3 delta = -ScrollTarget.transform.localPosition;
            delta.x = 0f;
            delta.y = delta.y - 20f; //pad for nicer display
            ScrollContent.ResetPosition();
            ScrollContent.MoveRelative(delta);
        }
    }

    private void ClearPage() {
        // Destroy takes effect at the end of the frame, so the children stay in place while this
        // loop indexes them.
        for (int i = 0; i < LayoutContent.transform.childCount; ++i) {
            Destroy(LayoutContent.transform.GetChild(i).gameObject);
        }
    }

    private void HandleURLClicked(string helpTopicID) {
        HelpController.GoToHelpPageWithHistory(helpTopicID);
    }

    private void SetScrollBarsVisible(bool isVisible) {
        if (SpritesScrollbar == null) {
            SpritesScrollbar = ScrollBarContent.GetComponentsInChildren<UISprite>(true);
        }

        if (SpritesScrollbar != null) {
            for (int i = 0; i < SpritesScrollbar.Length; ++i) {
                SpritesScrollbar[i].color = (isVisible ? GameController.ColorNormal : Color.black);
            }
        }
    }
    // ------------------------------------------------------------------------------
    #region XML
    // ------------------------------------------------------------------------------

    private void LoadHelpTemplate(XElement xmlParent) {
        GameObject newObj = null;
        HelpBase helpComp = null;
        if (xmlParent == null) {
            Debug.LogWarning("Unable to find help topic");
            return;
        }

        foreach (XElement helpTemplate in xmlParent.Elements()) {
            if (helpTemplate == null) {
                continue;
            }

            // The element's tag name picks the prefab; tags with no prefab are skipped.
            newObj = HelpController.GetPrefabForTemplateType(helpTemplate.Name.ToString());
            if (newObj == null) {
                continue; //move onto the next available element
            }

            newObj = NGUITools.AddChild(LayoutContent.gameObject, newObj);
            helpComp = null;
            if (newObj != null) {
                helpComp = newObj.GetComponentInChildren<HelpBase>();

                if (helpComp != null) {
                    helpComp.LoadXML(helpTemplate);
                    // Each element gets the scroll panel's width minus 20, for example 480 for a
                    // 500-wide panel.
                    helpComp.SetContainerWidth((int)ScrollContent.panel.width - 20);
                }
            }
        }

        foreach (HelpLink newLink in LayoutContent.GetComponentsInChildren<HelpLink>()) {
            // Removing the handler before adding it keeps each link subscribed once, even if it
            // was already wired.
            newLink.Clicked -= HandleURLClicked;
            newLink.Clicked += HandleURLClicked;
        }
    }
    #endregion XML
}
