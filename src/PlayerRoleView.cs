/*
 * Shows a player role as an icon, a localized name and a colour. LoadTargetPlayer gets all three
 * from the static helpers. Those helpers map five PlayerType values and return an empty path, an
 * empty name or Color.clear for any other value. After the first load, a repeat call for the same
 * role returns without doing any work.
 */
using UnityEngine;

public class PlayerRoleView : MonoBehaviour
{
    public UITexture TextureIcon;
    public UILabel LblName;

    private bool _wasInitialized;
    private PlayerType _curRole;

    public void LoadTargetPlayer(PlayerType playerRole)
    {
        // _wasInitialized is needed because _curRole starts at the enum's default value, which
        // could equal the first requested role and wrongly skip the first load.
        if (_wasInitialized && _curRole == playerRole)
            return;

        string texturePath = GetRoleTexturePath(playerRole);
        if (!string.IsNullOrEmpty(texturePath))
        {
            TextureIcon.color = Color.white;
            UITextureResourceWrapper.ResourceWrapperLoad(TextureIcon, texturePath);
        }
        else
        {
            // With no texture path, the icon is hidden by a fully transparent tint; its texture is
            // not cleared.
            TextureIcon.color = Color.clear;
        }

        LblName.text = GetRoleName(playerRole);
        LblName.color = GetPlayerRoleColor(playerRole);
        _curRole = playerRole;

        _wasInitialized = true;
    }

    /// <summary>
    /// The channels are written as 0–255 values and divided by 255 to get Unity's 0–1 range, so
    /// 103/255 is about 0.404. Alpha defaults to 1.
    /// </summary>
    public static Color ColorCO = new Color(255/255f, 103/255f, 40/255f);
    public static Color ColorScientist = new Color(160 / 255f, 154 / 255f, 205 / 255f);
    public static Color ColorCommander = new Color(255 / 255f, 211 / 255f, 35 / 255f);
    public static Color ColorSquadLeader = new Color(59 / 255f, 174 / 255f, 78 / 255f);
    public static Color ColorNormal = new Color(115 / 255f, 194 / 255f, 206 / 255f);

    public static string GetRoleTexturePath(PlayerType playerRole)
    {
        switch (playerRole)
        {
            case PlayerType.CentralOfficer:
                return "Textures/RoleCO";
            case PlayerType.ChiefScientist:
                return "Textures/RoleCS";
            case PlayerType.Commander:
                return "Textures/RoleCM";
            case PlayerType.SquadLeader:
                return "Textures/RoleSL";
            case PlayerType.All:
                return "Textures/RoleAll";
        }

        // An unmapped role returns an empty path, which LoadTargetPlayer treats as having no icon.
        return string.Empty;
    }

    public static string GetRoleName(PlayerType playerRole)
    {
        switch (playerRole)
        {
            case PlayerType.CentralOfficer:
                return Localization.Get("PlayerType_CentralOfficer_Name");
            case PlayerType.ChiefScientist:
                return Localization.Get("PlayerType_ChiefScientist_Name");
            case PlayerType.Commander:
                return Localization.Get("PlayerType_Commander_Name");
            case PlayerType.SquadLeader:
                return Localization.Get("PlayerType_SquadLeader_Name");
            case PlayerType.All:
                return Localization.Get("PlayerType_AllPlayers_Name");
        }

        // An unmapped role gets an empty name instead of a localization lookup.
        return string.Empty;
    }

    public static Color GetPlayerRoleColor(PlayerType playerRole)
    {
        switch (playerRole)
        {
            case PlayerType.CentralOfficer:
                return ColorCO;
            case PlayerType.ChiefScientist:
                return ColorScientist;
            case PlayerType.Commander:
                return ColorCommander;
            case PlayerType.SquadLeader:
                return ColorSquadLeader;
            case PlayerType.All:
                return ColorNormal;
        }

        // Color.clear makes the name of an unmapped role invisible even if text were set.
        return Color.clear;
    }
}
