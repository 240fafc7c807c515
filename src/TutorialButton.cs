/*
 * Reads a localized label and an action string from an XML element and, on click, passes that
 * action to the game's tutorial with a show animation.
 */
using System.Xml.Linq;
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    public UISprite SpriteButton;
    public UILabel LblButtonName;

    private const string kXMLElementButtonText = "Label";
    private const string kXMLElementAction = "Action";

    private string _action;

    public void LoadXML(XElement xmlButtonParent)
    {
        // A null element leaves both the label and the action unchanged.
        if (xmlButtonParent == null)
            return;

        XElement xmlButtonName = xmlButtonParent.Element(kXMLElementButtonText);
        // The Label element holds a localization key, not the display text.
        if (xmlButtonName != null)
            LblButtonName.text = Localization.Get(xmlButtonName.Value);

        XElement xmlAction = xmlButtonParent.Element(kXMLElementAction);
        if (xmlAction != null)
            _action = xmlAction.Value;
    }

    public void OnClick()
    {
        AudioController.Play(SoundHookID.UI_ButtonSelect);
        // If no Action element was read, _action is still null when it is passed on.
        GameController.Instance.Tutorial.PerformAction(_action, withShowAnimation: true);
    }
}
