/*
 * Sets the title label to the localized string keyed by the element's text, then runs base
 * loading.
 */
using UnityEngine;
using System.Xml.Linq;

public class HelpTitle : HelpBase
{
    public UILabel Text;
    public override void LoadXML(XElement xml)
    {
        if (xml != null)
        {
            Text.text = Localization.Get(xml.Value);
        }
        base.LoadXML(xml);
    }
}
