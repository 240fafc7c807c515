//In-game help/rules system
//Should be all the help that is available in game and accessible through a compendium menu, etc.
//Also to be used for help buttons within the game where terms/help is context sensitive

using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;


/// <summary>
/// The Help Controller loads the help pages from the "Help" xml asset, builds a sorted Table of Contents,
/// provides the prefabs for each template type and keeps the back/forward history of visited pages.
/// </summary>



[AddComponentMenu("XCOM/UIScreens/Help Controller")]
public class HelpController : MonoBehaviour
{
    /// <summary>
    /// HelpContentView manages main view of the helpwindow.
    /// </summary>
    public HelpContentView HelpPage;

    public UIButton ButtonBack;
    public UIButton ButtonForward;

    /// <summary>
    /// All prefabs defined here are dynamically loaded.
    /// </summary>
    public GameObject PrefabTitle;
    public GameObject PrefabText;
    public GameObject PrefabTexture;
    public GameObject PrefabSubsection;
    public GameObject PrefabLink;
    public GameObject PrefabBullet;
    public GameObject PrefabURLs;
    public GameObject PrefabFAQQuestion;

    #region Constants
    /// <summary>
    /// Fake page ID; its XML is built in LoadPages from the sorted page list.
    /// </summary>
    public const string kToCPageID = "TableOfContents";							//Hardcoding the ToC to load when help starts
    public const string kFAQPageID = "FAQ";
    /// <summary>
    /// A link "page|subsection" splits into the page ID and subsection ID.
    /// </summary>
    public const char kLinkDelim = '|';											//Delineating char for page and subsection in href's
    #endregion

    public enum HelpTemplateType
    {
        SubSection,
        Title,
        Text,
        Texture,
        Links
    }

    private static HelpController _instance;
    /// <summary>
    /// Returns current instance
    /// </summary>
    public static HelpController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Returns if the UI is visible
    /// </summary>
    public static bool IsVisible
    {
        get
        {
            if (_instance == null)
            {
                return false;
            }

            return _instance.gameObject.activeInHierarchy;
        }
    }
    #region MonoBehaviours
    void Awake()
    {
        // A second controller destroys only its own component, not its GameObject.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }

        //Setup Event controls here for when Help Page is loading and when it is done.
        //Want to disable buttons while transition is in place
        HelpPage.ShowLoading -= new System.Action(DisableButtons);
        HelpPage.ShowDone -= new System.Action(EnableButtons);

        HelpPage.ShowLoading += new System.Action(DisableButtons);
        HelpPage.ShowDone += new System.Action(EnableButtons);

        _instance = this;

        if (!_initialized)
            LoadPages();

    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;

            // Pages are static, so they are cleared here so that the next instance reloads them
            // instead of logging duplicate IDs. A destroyed duplicate leaves them to the live one.
            _initialized = false;
            _helpPages.Clear();
        }
    }
    #endregion

    #region Button Control
    /// <summary>
    /// Returns true if back button is enabled
    /// </summary>
    /// <returns></returns>
    public static bool isButtonBackEnabled()
    {
        if (_instance == null)
        {
            Debug.LogError("Missing instance for singleton HelpController");
            return false;
        }

        return _instance.ButtonBack.isEnabled;
    }

    /// <summary>
    /// Returns true if forward button is enabled
    /// </summary>
    /// <returns></returns>
    public static bool isButtonForwardEnabled()
    {
        if (_instance == null)
        {
            Debug.LogError("Missing instance for singleton HelpController");
            return false;
        }

        return _instance.ButtonForward.isEnabled;
    }
    #endregion
    /// <summary>
    /// Returns GameObject that represents specific template type, this is set as part of the Prefab gameobjects above.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static GameObject GetPrefabForTemplateType(string type)
    {
        if (_instance == null)
        {
            return null;
        }

        // Matches the template element names used in the help XML, e.g. "Image" maps to
        // PrefabTexture; unknown names give null.
        switch (type)
        {
            case "Link":
                return _instance.PrefabLink;

            case "SubSection":
                return _instance.PrefabSubsection;

            case "Text":
                return _instance.PrefabText;

            case "Image":
                return _instance.PrefabTexture;

            case "Title":
                return _instance.PrefabTitle;

            case "Bullet":
                return _instance.PrefabBullet;

            case "URLs":
                return _instance.PrefabURLs;

            case "Question":
                return _instance.PrefabFAQQuestion;

        }

        return null;
    }

    #region Help Navigation
    /// <summary>
    /// Clears the history and shows the given help page
    /// </summary>
    public static void ShowHelpPage(string helpPageID)
    {
        if (_instance == null)
        {
            return;
        }
        
        // Opening help always starts a fresh history with this page as its only entry.
        HistoryClear();
        AudioController.Play(SoundHookID.UI_MenuOpen);
			
        //Update history buttons
        _instance.UpdateButtons();

        //Load page and add to history
        LoadHelpPage(helpPageID, -1, true);  //Pass in a -1 salt to start content

        HistoryAddCurrentPage();
    }

    /// <summary>
    /// Adds an input page to history and moves to the next page in history (clears all pages following current page)
    /// </summary>
    public static void GoToHelpPageWithHistory(string helpPagePath)
    {
        // The scroll position of the page being left is saved first so Back returns to the same
        // spot.
        HistoryUpdateCurrentPageScroll();
        _instance.UpdateButtons();

        //Load new page and add to history
        LoadHelpPage(helpPagePath, -1, false);  //Pass in a -1 salt to start content

        HistoryAddCurrentPage();
    }


    /// <summary>
    /// Runs the main Help View to load the xml and start populating all window information
    /// </summary>
    private static void LoadHelpPage(string helpPagePath, float scrollAmt, bool withAnimation)
    {
        if (_instance == null)
        {
            return;
        }

        _instance.HelpPage.LoadPage(helpPagePath, scrollAmt, withAnimation);
    }
    #endregion

    /// <summary>
    /// Closes help screen
    /// </summary>
    public static void CloseHelp()
    {
        if (_instance == null)
        {
            return;
        }
        AudioController.Play(SoundHookID.UI_MenuClose);
        _instance.HelpPage.HidePage();
    }

    /// <summary>
    /// Gets help page topic IDs
    /// </summary>
    /// <returns></returns>
    public static List<string> GetHelpPageTopicIDs()
    {
        if (_instance == null)
        {
            return null;
        }

        if (!_initialized)
        {
            LoadPages();
        }

        List<string> retList = new List<string>(_helpPages.Keys);

        return retList;
    }

    //Flag to make HelpController resource load safe
    //  (so controls can query in a static manner)
    static bool _initialized = false;
    /// <summary>
    /// Pages without an id attribute are skipped; a duplicate id keeps the first page and logs a
    /// warning.
    /// </summary>
    public static void LoadPages()
    {
        XElement nodeXML = FENVIBEXTools.GetXElementFromAsset("Help");
        XAttribute attr = null;

        List<KeyValuePair<string, XElement>> sorter = new List<KeyValuePair<string, XElement>>();

        foreach (XElement page in nodeXML.Elements("Page"))
        {
            if (page == null)
            {
                continue;
            }

            attr = page.Attribute("id");
            if (attr != null)
            {
                if (_helpPages.ContainsKey(attr.Value))
                {
                    Debug.LogWarning("Help Page already contains a page for ID: " + attr.Value);
                    continue;
                }
                _helpPages.Add(attr.Value, page);
                sorter.Add(new KeyValuePair<string, XElement>(attr.Value, page));
            }
        }

        // Every page must have a non-empty localized Title, or Element("Title") or the
        // first-character check throws.
        sorter.Sort((a, b) =>
        {
            XElement curPage = a.Value;
            XElement nextPage = b.Value;
            string x = Localization.Get(curPage.Element("Title").Value);
            string y = Localization.Get(nextPage.Element("Title").Value);

            //Removing CORE and EVO or any other expansions from the title when were're OR'ing the visibility
            //Otherwise we'll see all the Evo. chapters at the top during sort
            for (int j = 0; j < GameController.ExpansionSymbols.Length; ++j)
            {
                if (x.ToCharArray()[0] == GameController.ExpansionSymbols[j])
                {
                    x = x.Substring(1).Trim();
                }
                if (y.ToCharArray()[0] == GameController.ExpansionSymbols[j])
                {
                    y = y.Substring(1).Trim();
                }
            }

            // Culture-sensitive compare of the localized titles, so the order depends on the
            // current language.
            return string.Compare(x, y);
        });

        _xmlFAQ = FENVIBEXTools.GetXElementFromAsset(kFAQPageID);
        _xmlToC = new XElement(kToCPageID);
        _xmlToC.Add(new XElement("Title", "Help_Reference_Rules_Title"));

        foreach (var sortedPair in sorter)
        {
            // The ToC stores page IDs only; titles are looked up when each link is shown.
            _xmlToC.Add(new XElement("Link", sortedPair.Key));
        }

        _initialized = true;
    }

    //Parses ID into page id and sub id
    public static string GetHelpPageID(string fullLink)
    {
        // Split always returns at least one element, so the empty-string fallback is never
        // reached.
        string[] vals = fullLink.Split(kLinkDelim);

        if (vals.Length > 0)
        {
            return vals[0];
        }
        return string.Empty;
    }

    /// <summary>
    /// Parses non-XML compliant strings into two parts deliminated by kLinkDelim (return second part as string)
    /// </summary>
    /// <param name="fullLink"></param>
    /// <returns></returns>
    public static string GetSubsectionID(string fullLink)
    {
        string[] vals = fullLink.Split(kLinkDelim);

        if (vals.Length > 1)
        {
            return vals[1];
        }
        return string.Empty;
    }

    public static XElement GetHelpPageXML(string pageID)
    {
        if (!_initialized)
        {
            LoadPages();
        }

        // Real pages win over the FAQ and ToC names if the help asset defines one with the same
        // id.
        if (_helpPages.ContainsKey(pageID))
        {
            return _helpPages[pageID];
        }

        //Since FAQ is not tagged properly, we need to manually pull it out
        if (pageID == kFAQPageID)
        {
            return _xmlFAQ;
        }

        if (pageID == kToCPageID)
        {
            return _xmlToC;
        }

        return null;
    }

    //Name only
    public static string GetTitleOfPage(string pageID)
    {
        // Only pages from the Help asset have titles here; the FAQ and ToC return empty.
        if (!_helpPages.ContainsKey(pageID))
        {
            return string.Empty;
        }

        XElement page = _helpPages[pageID];
        XElement tEle = page.Element("Title");

        if (tEle == null || string.IsNullOrEmpty(tEle.Value))
        {
            return string.Empty;
        }

        return Localization.Get(tEle.Value);
    }

    /// <summary>
    /// Function that manages the logic for what buttons should be shown and on what pages
    /// </summary>
    void UpdateButtons()
    {
        if (_instance == null)
        {
            return;
        }

        //Hack to hide controls if we're in FAQ mode
        if (_instance.HelpPage.HelpPageTopicID == kFAQPageID)
        {
            ButtonBack.gameObject.SetActive(false);
            ButtonForward.gameObject.SetActive(false);
        }
        else
        {
            ButtonBack.gameObject.SetActive(true);
            ButtonForward.gameObject.SetActive(true);
        }

        // Back is disabled on the first entry, and also at index -1 while the history is empty.
        ButtonBack.isEnabled = (_instance.HelpPage.HelpPageTopicID != kFAQPageID && _curHistoryIndex != 0);
        // Forward is possible only when a later entry exists, e.g. index 1 of 3 entries.
        ButtonForward.isEnabled = ((_curHistoryIndex >= 0) && (_curHistoryIndex < _historyPages.Count - 1));
    }

    #region History Logic
    //ScrollView doesn't track forwards or backwards page, so we're storing the stack of pages here
    static List<PageHistory> _historyPages = new List<HelpController.PageHistory>();
    /// <summary>
    /// One history entry: the page shown and how far it was scrolled.
    /// </summary>
    public class PageHistory
    {
        public string PageID;
        public float ScrollAmount;

        public PageHistory(HelpContentView curHelpView)
        {
            PageID = curHelpView.HelpPageTopicID;
            ScrollAmount = curHelpView.HelpPageScrollAmt;
        }
    }

    public void HistoryBack()
    {
        if (_instance == null)
        {
            Debug.LogError("Missing instance for singleton HelpController");
            return;
        }
        HistoryUpdateCurrentPageScroll();
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        _historyPages[_curHistoryIndex].ScrollAmount = _instance.HelpPage.HelpPageScrollAmt;
        // Clamped at 0 so Back on the first entry reloads that page instead of going out of range.
        _curHistoryIndex = Mathf.Max(_curHistoryIndex - 1, 0);
        HistoryLoadCurrentIndex();
    }

    public void HistoryForward()
    {
        HistoryUpdateCurrentPageScroll();
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        // Clamped to the last entry; with an empty history this gives -1 and the load below does
        // nothing.
        _curHistoryIndex = Mathf.Min(_curHistoryIndex + 1, _historyPages.Count - 1);
        HistoryLoadCurrentIndex();
    }

    static void HistoryLoadCurrentIndex()
    {
        if (_instance == null || (_curHistoryIndex < 0 || _curHistoryIndex >= _historyPages.Count))
        {
            return;
        }

        PageHistory curPage = _historyPages[_curHistoryIndex];
        _instance.UpdateButtons();
        LoadHelpPage(curPage.PageID, curPage.ScrollAmount, false);
    }

    static void HistoryAddCurrentPage()
    {
        //If we're not at the end of the history stack, we need to clear all items following current index (purge history)
        if (_curHistoryIndex < _historyPages.Count - 1)
        {
            Debug.Log("Purging history Count: " + _historyPages.Count + " StartIndex: " + (_curHistoryIndex + 1) + " NumToPurge: " + (_historyPages.Count - _curHistoryIndex - 1));
            _historyPages.RemoveRange(_curHistoryIndex + 1, _historyPages.Count - 1 - _curHistoryIndex);
        }

        //Add current page to history
        _historyPages.Add(new PageHistory(_instance.HelpPage));
        _curHistoryIndex = _historyPages.Count - 1;
    }

    static void HistoryUpdateCurrentPageScroll()
    {
        if (_instance == null || (_curHistoryIndex < 0 || _curHistoryIndex >= _historyPages.Count))
        {
            return;
        }

        _historyPages[_curHistoryIndex].ScrollAmount = _instance.HelpPage.HelpPageScrollAmt;
    }

    static void HistoryClear()
    {
        _historyPages.Clear();
        // Starts at -1 so that the first added page puts the index at 0.
        _curHistoryIndex = -1;  //Help is closing so just set history to -1 so UpdateButton Logic won't get tripped
    }
    #endregion
    #region Loading Events
    /// <summary>
    /// Buttons are disabled while a page loads and restored by UpdateButtons when ShowDone fires.
    /// </summary>
    void DisableButtons()
    {
        ButtonBack.isEnabled = false;
        ButtonForward.isEnabled = false;
    }

    void EnableButtons()
    {
        _instance.UpdateButtons();
    }
    #endregion

    //Storing all help pages we've loaded in global dict.
    static Dictionary<string, XElement> _helpPages = new Dictionary<string, XElement>();
    /// <summary>
    /// Starts at 0 even before any history exists; ShowHelpPage resets it to -1.
    /// </summary>
    static int _curHistoryIndex = 0;
    static XElement _xmlFAQ;
    static XElement _xmlToC;
}
