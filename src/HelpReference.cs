/*
 * Builds a help table of contents in Start, with one HelpLink prefab for each topic ID from
 * HelpController. Clicking a link hides the list and loads that page into ContentView. The back
 * button returns to the list when a page is showing and otherwise leaves to the in-game menu. Show
 * always reopens on the list rather than the last page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpReference : MonoBehaviour
{
    public GameObject ParentTableOfContents;
    public UIScrollView ScrollTopics;
    public UITable LayoutTopics;
    public GameObject PrefabTopicTemplate;
    public HelpContentView ContentView;

    public void Start()
    {
        List<string> helpPageIDs = HelpController.GetHelpPageTopicIDs();

        GameObject newTopic = null;
        HelpLink helpLink = null;

        // A clone without a HelpLink stays in the table but gets no text or click handler.
        for( int i = 0; i < helpPageIDs.Count; i++)
        {
            newTopic = NGUITools.AddChild(LayoutTopics.gameObject, PrefabTopicTemplate);
            if (newTopic == null)
                continue;

            helpLink = newTopic.GetComponent<HelpLink>();
            if( helpLink == null)
                continue;

            helpLink.LoadHelpLink(helpPageIDs[i]);

            // Removing before adding keeps one LoadLink subscription per link.
            helpLink.Clicked -= LoadLink;
            helpLink.Clicked += LoadLink;
        }

        ScrollTopics.ResetPosition();
        LayoutTopics.Reposition();
    }

    public void HandleInputBackButton()
    {
        // activeInHierarchy is false when this object is inactive, so the back button then goes to
        // the menu.
        if (this.ContentView.gameObject.activeInHierarchy)
            this.ReturnToRulesList();
        else
            this.OnMenuClicked();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        ContentView.gameObject.SetActive(false);
        ParentTableOfContents.SetActive(true);

        StartCoroutine(CoroutineWaitFrameAndReposition());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnMenuClicked()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        ContentView.gameObject.SetActive(false);
        ParentTableOfContents.SetActive(false);
        gameObject.SetActive(false);
        GameController.ShowInGameMenu();
    }

    public void ReturnToRulesList()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        ContentView.gameObject.SetActive(false);
        ParentTableOfContents.SetActive(true);
    }

    private IEnumerator CoroutineWaitFrameAndReposition()
    {
        ScrollTopics.panel.ResetAndUpdateAnchors();
        yield return null;
        LayoutTopics.Reposition();
        ScrollTopics.ResetPosition();
    }

    private void LoadLink(string helpPageID)
    {
        ParentTableOfContents.SetActive(false);
        // The list is hidden before the page loads, and ReturnToRulesList restores it.
        ContentView.LoadPage(helpPageID, -1f, true);
    }
}
