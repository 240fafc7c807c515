/*
 * Styles one help subsection from XML. The id attribute is kept for the ID property, the type
 * attribute picks background and text colors, and hideBG can hide the background. An optional Icon
 * names a player type whose role texture is loaded, and Text is localized into the label, with
 * base loading run last.
 */
using UnityEngine;
using System;
using System.Xml.Linq;

public class HelpSubsection : HelpBase
{
    public UISprite SpriteBG;
    public UITexture TextureIcon;
    public UILabel LblText;

    private string _id;
    public string ID { get { return _id; } }


    public override void LoadXML(XElement xmlSection)
    {
        XAttribute xmlID = xmlSection.Attribute("id");
        if (xmlID != null)
            _id = xmlID.Value;

        // Both colors default to the normal color. "alien" and "scrambled" tint both background
        // and text, "gray" tints only the background, and any other or missing type keeps both
        // normal.
        Color backing = GameController.ColorNormal;
        Color text = GameController.ColorNormal;

        XAttribute xmlType = xmlSection.Attribute("type");
        if (xmlType != null)
        {
            switch(xmlType.Value)
            {
                case "alien":
                    backing = GameController.ColorRed;
                    text = GameController.ColorRed;
                    break;
                case "gray":
                    backing = GameController.ColorGray;
                    break;
                case "scrambled":
                    backing = GameController.ColorYellow;
                    text = GameController.ColorYellow;
                    break;
            }
        }

        // Re-enabled on every load so the background shows unless hideBG parses as true; for
        // example "True" hides it, while "yes" or "false" leaves it shown.
        SpriteBG.enabled = true;
        XAttribute xmlHideBG = xmlSection.Attribute("hideBG");
        if (xmlHideBG != null)
        {
            bool hideBG = false;
            if (bool.TryParse(xmlHideBG.Value, out hideBG) && hideBG)
            {
                SpriteBG.enabled = false;
            }
        }
        SpriteBG.color = backing;

        LblText.color = text;

        XElement xmlIcon = xmlSection.Element("Icon");
        if (xmlIcon != null)
        {
            // The Icon text must parse to a PlayerType; the texture path for that role comes from
            // PlayerRoleView and is loaded from Resources.
            TextureIcon.mainTexture = Resources.Load<Texture2D>(PlayerRoleView.GetRoleTexturePath(FENVIBEXTools.ParseEnumFromString<PlayerType>(xmlIcon.Value)));
        }

        XElement xmlText = xmlSection.Element("Text");
        if (xmlText != null)
        {
            LblText.text = Localization.Get(xmlText.Value);
        }

        base.LoadXML(xmlSection);
    }
}
