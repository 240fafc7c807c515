/*
 * Builds a related-links list. The title is localized, and each Link child of the given element
 * instantiates the Link template prefab under the table and loads it as a HelpLink; afterwards the
 * table is repositioned. A width set on this section is passed on to every child link.
 */
using UnityEngine;
using System.Xml.Linq;

public class HelpURLs : HelpBase
{
    public UILabel LblURLsTitle;
    public UITable LayoutLinks;
    public System.Action<string> URLClicked;

    public static string kURLTextColor = "[F37421]";

    private void OnDestroy()
    {
        URLClicked = null;
    }

    private void Start()
    {
        // Lays the table out again when the object starts, in addition to the pass at the end of
        // LoadXML.
        LayoutLinks.Reposition();
    }

    public override void LoadXML(XElement xmlParent)
    {
        LblURLsTitle.text = Localization.Get("Help_RelatedLinks_Title");

        GameObject link = null;
        HelpLink linkScript = null;
        GameObject prefab = HelpController.GetPrefabForTemplateType("Link");

        foreach (XElement xmlLink in xmlParent.Elements("Link"))
        {
            // A child that fails to instantiate or lacks a HelpLink component is skipped, and the
            // loop goes on with the next Link element.
            link = NGUITools.AddChild(LayoutLinks.gameObject, prefab);
            if (link == null)
                continue;

            linkScript = link.GetComponent<HelpLink>();
            if (linkScript == null)
                continue;

            linkScript.LoadXML(xmlLink);
        }

        LayoutLinks.Reposition();
    }

    public override void SetContainerWidth(int width)
    {
        base.SetContainerWidth(width);
        foreach (HelpLink c in LayoutLinks.GetComponentsInChildren<HelpLink>())
            c.SetContainerWidth(width);
    }
}
