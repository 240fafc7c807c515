/*
 * Builds a scrolling tutorial page from XML. Load clears the objects from the previous page, then
 * clones a template under the layout table for each Title, Text, Image, Aliens or Message child. A
 * Button child creates nothing and only records NextAction. Show and Hide fade the window with
 * TweenVisible. Show repositions the layout at once and again over the next few frames so it can
 * settle after anchors update. Every created object is tracked so ClearLayout can unload its
 * textures and destroy it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class TutorialWindow : MonoBehaviour
{
    public UIPanel PanelMain;
    public UIScrollView ScrollMain;
    public UITable LayoutMain;

    public UIPanel PanelScroll;
    public TweenAlpha TweenVisible;
    
    public UITexture LibraryImage;
    public UILabel LibraryText;
    public UILabel LibraryTitle;
    public TutorialAliens LibraryAliens;
    public ActiveMessageArea LibraryActiveTask;

    /// <summary>
    /// Holds the action of the last Button element loaded; Load does not reset it, so a page
    /// without a button keeps the previous value.
    /// </summary>
    private string _nextAction = string.Empty;
    private bool _isVisible;
    private static Dictionary<string, int> tutorialImageSizes = new Dictionary<string, int>
    {
        {"CaptainLanding", 200},
    };

    private List<GameObject> _layoutObjects = new List<GameObject>();

    public string NextAction { get { return _nextAction; } }

    public bool IsVisible { get { return _isVisible; } }

    public void Load(XElement xmlPage)
    {
        // The scroll panel sits at depth 7 while the page is rebuilt and is raised to 9 only at
        // the end of CoroutineWaitFrameAndReposition.
        PanelScroll.depth = 7;

        ClearLayout();

        foreach (XElement xmlElement in xmlPage.Elements())
        {
            CreateElement(xmlElement);
        }

        // Repositioning happens once, after all children have been added.
        LayoutMain.Reposition();
        ScrollMain.ResetPosition();
    }

    public void Show(bool withAnimation)
    {
        gameObject.SetActive(true);
        _isVisible = true;

        if (withAnimation)
        {
            // Resetting tweenFactor to 0 restarts the fade from its start. Without animation, the
            // tween is set to its end and the panel alpha is forced to fully visible.
            TweenVisible.tweenFactor = 0f;
            TweenVisible.PlayForward();
        }
        else
        {
            TweenVisible.tweenFactor = 1f;
            PanelMain.alpha = 1f;
        }

        //The anchors become invalid until the next frame, UIScrollview.ResetPosition uses anchored bounds, so it's best to give Unity an extra frame for the anchors to update.
        PanelScroll.ResetAndUpdateAnchors();
        LayoutMain.Reposition();
        ScrollMain.ResetPosition();
        if (PanelScroll != null)
        {
            StartCoroutine(CoroutineWaitFrameAndReposition());
        }
    }

    public void Hide()
    {
        // The visibility flag stops a second Hide from starting another disable coroutine.
        if (_isVisible)
        {
            StartCoroutine(FENVIBEXTools.CoroutineDisableObjectAfterTweenCompletion(gameObject, TweenVisible));
            _isVisible = false;
        }
    }

    /// <summary>
    /// Spreads the settling work over three frames. The first frame repositions the layout and
    /// scroll view, the second updates the main panel's anchors, and the third restores the scroll
    /// panel depth.
    /// </summary>
    private IEnumerator CoroutineWaitFrameAndReposition()
    {
        yield return null;
        LayoutMain.Reposition();
        ScrollMain.ResetPosition();
        // Wait another frame for the panel reposition to settle in, otherwise dragging can behave in unexpected ways.
        yield return null;
        PanelMain.ResetAndUpdateAnchors();
        yield return null;
        PanelScroll.depth = 9;
    }

    private GameObject CreateElement(XElement toCreate)
    {
        if (toCreate == null)
            return null;

        GameObject createdElement = null;
        // The element name selects a template; an unrecognised name creates nothing and returns
        // null.
        switch (toCreate.Name.ToString())
        {
            case "Title":
                createdElement = NGUITools.AddChild(LayoutMain.gameObject, LibraryTitle.gameObject);
                UILabel lblTitle = createdElement.GetComponent<UILabel>();
                if (lblTitle != null)
                    lblTitle.text = Localization.Get(toCreate.Value);
                break;

            case "Text":
                createdElement = NGUITools.AddChild(LayoutMain.gameObject, LibraryText.gameObject);
                UILabel lblText = createdElement.GetComponent<UILabel>();
                if (lblText != null)
                {
					string innerText = Localization.Get(toCreate.Value);
					// For text containing NGUI's "[-]" colour-end tag, the normal colour is
					// written as a leading inline colour and the tint is set to white, so inline
					// colour sections are not tinted by the label colour.
					if (innerText.Contains("[-]"))
					{
						lblText.color = Color.white;
						lblText.text = ColorExtensions.GetNGUIHexColor(GameController.ColorNormal) + innerText;
					}
					else
					{
						lblText.color = GameController.ColorNormal;
						lblText.text = innerText;
					}
                }
                break;

            case "Button":
                // A Button element only records the action for NextAction; no layout object is
                // created.
                _nextAction = toCreate.Element("Action").Value;
                break;

            case "Image":
                createdElement = NGUITools.AddChild(LayoutMain.gameObject, LibraryImage.gameObject);
                UITexture uiImage = createdElement.GetComponent<UITexture>();
                if (uiImage != null)
                {
                    UITextureResourceWrapper.ResourceWrapperLoad(uiImage, "Textures/Tutorial/" + toCreate.Value);
                    // A missing texture is replaced by the tutorial ERROR texture, so a broken
                    // reference stays visible instead of showing blank.
                    if (uiImage.mainTexture == null)
                    {
                        Debug.LogWarning("Invalid Image: " + toCreate.Value);
                        uiImage.mainTexture = Resources.Load<Texture>("Textures/Tutorial/ERROR");
                    }

                    XAttribute xmlAttribWidth = toCreate.Attribute("width");
                    // If TryParse fails, outWidth becomes 0, so a value like "abc" sets the size
                    // to 0. The same variable is reused for the height.
                    int outWidth = 0;
                    if (xmlAttribWidth != null)
                    {
                        int.TryParse(xmlAttribWidth.Value, out outWidth);
                        uiImage.width = outWidth;
                    }
					xmlAttribWidth = toCreate.Attribute("height");
                    if (xmlAttribWidth != null)
                    {
                        int.TryParse(xmlAttribWidth.Value, out outWidth);
                        uiImage.height = outWidth;
                    }
                }
                break;

            case "Aliens":
                // The cloned aliens view runs its own Start, which loads its fixed set of aliens.
                createdElement = NGUITools.AddChild(LayoutMain.gameObject, LibraryAliens.gameObject);
                break;

            case "Message":
                createdElement = NGUITools.AddChild(LayoutMain.gameObject, LibraryActiveTask.gameObject);
                ActiveMessageArea activeMsg = createdElement.GetComponent<ActiveMessageArea>();
                // The Message element itself is passed to MessageBase.Deserialize.
                if (activeMsg != null)
                    activeMsg.LoadMessage(MessageBase.Deserialize(toCreate));
                break;
        }

        if (createdElement != null)
        {
            // Each created clone is activated and tracked so the next ClearLayout can remove it.
            createdElement.SetActive(true);
            _layoutObjects.Add(createdElement);
        }

        return createdElement;
    }

    private void ClearLayout()
    {
        for (int i = 0; i < _layoutObjects.Count; ++i)
        {
            // Textures loaded through the wrapper are released through it before their objects are
            // destroyed.
            UITexture[] texturesInObj = _layoutObjects[i].GetComponentsInChildren<UITexture>();
            foreach (var tex in texturesInObj)
            {
                UITextureResourceWrapper.ResourceWrapperUnload(tex);
            }
            // DestroyImmediate removes the old children at once, so the Reposition in Load does
            // not lay them out beside the new ones.
            DestroyImmediate(_layoutObjects[i]);
        }
        _layoutObjects.Clear();
    }
}
