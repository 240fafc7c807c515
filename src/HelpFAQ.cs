/*
 * Builds the FAQ panel from the "FAQ" XML asset, adding one question prefab under the table for
 * each "Question" element and letting each fill itself from its element. Show loads the questions
 * on first use, activates the panel and then runs a coroutine that sets child widths, waits, and
 * lays out the table and scroll view. Hide and OnMenu only deactivate the panel, with OnMenu also
 * returning to the in-game menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class HelpFAQ : MonoBehaviour
{
    public UIScrollView ScrollFAQ;
    public UITable LayoutFAQ;
    public GameObject PrefabQuestion;

    /// <summary>
    /// Set only after the asset loaded, so a missing asset is retried on the next Show.
    /// </summary>
    private bool _initialized;

    public void Show()
    {
        if(!_initialized)
            LoadQuestions();

        gameObject.SetActive(true);

        StartCoroutine(CoroutineWaitFrameAndReposition());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnMenu()
    {
        gameObject.SetActive(false);
        GameController.ShowInGameMenu();
        AudioController.Play(SoundHookID.UI_ButtonSelect);
    }

    private IEnumerator CoroutineWaitFrameAndReposition()
    {
        int startDepth = ScrollFAQ.panel.depth;
        ScrollFAQ.panel.depth = 0;

        yield return null;
        // Anchors are refreshed a frame after activation, and the second yield lets the panel
        // width settle before it is read.
        ScrollFAQ.panel.ResetAndUpdateAnchors();
        yield return null;

        HelpBase[] widthComponents = LayoutFAQ.GetComponentsInChildren<HelpBase>(true);
        foreach (HelpBase toSet in widthComponents){
            // Children get the panel width minus 30, so a 500-wide panel gives 470.
            toSet.SetContainerWidth( (int)ScrollFAQ.panel.width - 30 );
        }

        // Real time is used so the 0.1 second wait still ends when Time.timeScale is 0.
        float timescaleIndependentStart = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - timescaleIndependentStart < 0.1f)
            yield return null;

        LayoutFAQ.Reposition();
        ScrollFAQ.ResetPosition();

        ScrollFAQ.panel.depth = startDepth;
    }

    private void LoadQuestions()
    {
        XElement rootElement = FENVIBEXTools.GetXElementFromAsset("FAQ");

        if (rootElement == null)
        {
            return;
        }

        GameObject newQuestion = null;
        HelpQuestion helpQuestion = null;
        foreach (XElement questionElement in rootElement.Elements("Question"))
        {
            newQuestion = NGUITools.AddChild(LayoutFAQ.gameObject, PrefabQuestion);
            if (newQuestion == null)
                continue;

            helpQuestion = newQuestion.GetComponent<HelpQuestion>();
            if (helpQuestion == null)
                continue;

            helpQuestion.LoadXML(questionElement);
        }

        rootElement = null;
        _initialized = true;
    }
}
