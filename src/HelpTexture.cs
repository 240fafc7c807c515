/*
 * Loads a tutorial image named by the element's text into a texture widget through
 * UITextureResourceWrapper. It applies optional width and height attributes and unloads the image
 * again when the object is destroyed.
 */
using UnityEngine;
using System.Xml.Linq;

public class HelpTexture : HelpBase
{
    public UITexture TexImage;

    private void OnDestroy()
    {
        // Unloading is skipped when no texture was ever assigned.
        if (TexImage.mainTexture == null)
            return;

        UITextureResourceWrapper.ResourceWrapperUnload(TexImage);
    }

    public override void LoadXML(XElement xml)
    {
        if (xml == null)
            return;

        UITextureResourceWrapper.ResourceWrapperLoad(TexImage, string.Format("Textures/Tutorial/{0}", xml.Value));

        XAttribute xmlWidth = xml.Attribute("width");
        int width = 0;
        // int.TryParse writes 0 when parsing fails, so an unparseable size attribute sets that
        // dimension to 0.
        if (xmlWidth != null)
        {
            int.TryParse(xmlWidth.Value, out width);
            TexImage.width = width;
        }

        XAttribute xmlHeight = xml.Attribute("height");
        if (xmlHeight != null)
        {
            int.TryParse(xmlHeight.Value, out width);
            TexImage.height = width;
        }
        TexImage.depth = 100;

        base.LoadXML(xml);
    }
}
