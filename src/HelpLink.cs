/*
 * Shows one help link whose label is the title HelpController gives for a topic ID. The ID comes
 * from LoadHelpLink or from an XML element's text, and a click plays a select sound then passes
 * that ID to Clicked.
 */
using UnityEngine;
using System.Xml.Linq;

/// <summary>
/// This script is instantiated for a specific type of HelpLink.
/// </summary>
public class HelpLink : HelpBase
{
    public UILabel LblName;
    /// <summary>
    /// Starts as an empty handler, so OnClick can invoke it before any listener attaches.
    /// </summary>
    public System.Action<string> Clicked = (a) => { };

    private string _linkID;

    private void OnDestroy()
    {
        Clicked = null;
    }

    #region INTERACTION

    private void OnClick()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);

        Clicked(_linkID);
    }

    #endregion

    public void LoadHelpLink(string helpTopicID)
    {
        _linkID = helpTopicID;
        LblName.text = HelpController.GetTitleOfPage(_linkID);
    }

    public override void LoadXML(XElement xml)
    {
        if (xml == null)
            return;

        _linkID = xml.Value;
        LblName.text = HelpController.GetTitleOfPage(_linkID);

        base.LoadXML(xml);
    }
}
