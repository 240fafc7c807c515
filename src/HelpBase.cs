/*
 * Base for help page elements built from XML. It sets the container width, and it hides the object
 * when the element's "hidden" attribute parses as true.
 */
using UnityEngine;
using System.Xml.Linq;

public abstract class HelpBase : MonoBehaviour {
    public UIWidget Container;

    public virtual void SetContainerWidth(int width) {
        Container.width = width;
    }

    public virtual void LoadXML(XElement xml) {
        if (xml == null) {
            return;
        }

        XAttribute attrHidden = xml.Attribute("hidden");
        if (attrHidden != null) {
            bool isHidden = false;
            // A value that bool.TryParse rejects leaves the active state unchanged.
            if (bool.TryParse(attrHidden.Value, out isHidden)) {
                gameObject.SetActive(!isHidden);
            }
        }
    }
}
