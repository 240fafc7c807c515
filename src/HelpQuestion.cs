/*
 * Fills a question label and an answer label from the localized text of the Query and Answer child
 * elements; a missing child leaves its label unchanged.
 */
using UnityEngine;
using System.Xml.Linq;

public class HelpQuestion : HelpBase
{
    public UILabel LblQuestion;
    public UILabel LblAnswer;

    public override void LoadXML(XElement xml)
    {
        if (xml == null)
            return;

        XElement e;

        e = xml.Element("Query");
        if (e != null)
            LblQuestion.text = Localization.Get(e.Value);

        e = xml.Element("Answer");
        if (e != null)
            LblAnswer.text = Localization.Get(e.Value);
    }
}
