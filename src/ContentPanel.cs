/*
 * Drives the art area beside a message. It swaps two textures on a shared material to match the
 * message type, shows a landing map for UFO-appearance messages, and can show a forecast map in
 * place of the other content. A texture swap loads the new pair, assigns it, then unloads the old
 * pair, and _curType lets a repeat of the same panel type skip reloading. On destroy the
 * material's textures are cleared and unloaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContentPanel : MonoBehaviour {
    private const string kMapKey = "Map";

    public UFOLandingMapView ForecastView;
    public GameObject NonForecastViewParent;


    public UFOLandingMapView LandingView;
    public GameObject ArtContentParent;

    public Material MatContentPanel;
    /// <summary>
    /// Shader property IDs for the base and outline textures, set in Awake only when a material is
    /// assigned.
    /// </summary>
    private int _idMain;
    private int _idLines;

    /// <summary>
    /// Panel name currently on the material; it starts empty so the first named panel always loads.
    /// </summary>
    private string _curType;

    public bool ForecastViewVisible { get { return ForecastView.gameObject.activeInHierarchy; } }

    void Awake() {
        if (MatContentPanel != null) {
            _idMain = Shader.PropertyToID("_MainTex");
            _idLines = Shader.PropertyToID("_OutlineTex");
        }
        _curType = string.Empty;
    }

    void OnDestroy() {
        if (MatContentPanel == null) {
            return;
        }
        // The textures are read before the slots are cleared so they can still be unloaded
        // afterwards.
        Texture textureMain = MatContentPanel.GetTexture(_idMain);
        Texture textureLines = MatContentPanel.GetTexture(_idLines);
        MatContentPanel.SetTexture(_idMain, null);
        MatContentPanel.SetTexture(_idLines, null);
        if (textureMain != null) {
            Resources.UnloadAsset(textureMain);
        }
        if (textureLines != null) {
            Resources.UnloadAsset(textureLines);
        }
    }

    public void ShowForecastViewVisible(Dictionary<LocationType, int> forecastedUFOs) {
        ForecastView.gameObject.SetActive(true);
        NonForecastViewParent.gameObject.SetActive(false);
        ForecastView.ShowUFOsForContinents(forecastedUFOs);
    }

    public void HideForecastView() {
        ForecastView.gameObject.SetActive(false);
        NonForecastViewParent.gameObject.SetActive(true);
    }

    public void NewRound(XCOMGame gameState) {
        HideForecastView();
        LandingView.LoadMapForGameState(gameState);
    }

    public void LoadContentPanelForMessage(MessageBase msgToLoad) {
        // Only MessageUFOAppear carries landing locations; for any other message the landing map
        // is hidden.
        MessageUFOAppear msgTypeTest = msgToLoad as MessageUFOAppear;
        if (msgTypeTest != null) {
            LandingView.gameObject.SetActive(true);
            LandingView.ResetView();
            LandingView.ShowUFOsForContinents(msgTypeTest.LandingLocations);
        } else {
            LandingView.gameObject.SetActive(false);
        }

        string panelType = GetPanelResourceNameForMessage(msgToLoad.ID);
        // The same type, or a type with no art, keeps the current textures, so a message without a
        // panel name leaves the previous art in place; the landing map above has already been
        // updated either way.
        if (_curType == panelType || string.IsNullOrEmpty(panelType)) {
            return;
        }

        // The old textures are fetched before reassignment so they can be unloaded once the new
        // pair is on the material.
        Texture textureMain = MatContentPanel.GetTexture(_idMain);
        Texture textureLines = MatContentPanel.GetTexture(_idLines);

        MatContentPanel.SetTexture(_idMain, Resources.Load<Texture>("Textures/ContentArea/" + panelType));
        // For example, DeployInts maps to "DeployInterceptors", which loads
        // "Textures/ContentArea/DeployInterceptors" and
        // "Textures/ContentArea/DeployInterceptors_Lines".
        MatContentPanel.SetTexture(_idLines, Resources.Load<Texture>(string.Format("Textures/ContentArea/{0}_Lines", panelType)));

        if (textureMain != null) {
            Resources.UnloadAsset(textureMain);
        }
        if (textureLines != null) {
            Resources.UnloadAsset(textureLines);
        }

        _curType = panelType;
    }

    /// <summary>
    /// Maps a message type to the base name of its art under Textures/ContentArea. Some types share
    /// art: ChooseMission with RevealFinalMission, and both UFO types with MapBG. Types not listed
    /// return an empty string.
    /// </summary>
    public static string GetPanelResourceNameForMessage(MessageBase.MessageType msgID) {
        switch (msgID) {
            case MessageBase.MessageType.Budget:
                return "Budget";
            case MessageBase.MessageType.ChooseMission:
            case MessageBase.MessageType.RevealFinalMission:
                return "ChooseMission";
            case MessageBase.MessageType.Crisis:
                return "Crisis";
            case MessageBase.MessageType.DeployInts:
                return "DeployInterceptors";
            case MessageBase.MessageType.DeploySats:
                return "DeploySatellites";
            case MessageBase.MessageType.DeploySquad:
                return "DeploySquadToMission";
            case MessageBase.MessageType.DeploySquadFinal:
                return "DeploySquadToFinalMission";
            case MessageBase.MessageType.EmergencyFunding:
                return "EmergencyFunding";
            case MessageBase.MessageType.EnemyBase:
                return "IncomingEnemy";
            case MessageBase.MessageType.DefendBase:
                return "DefendTheBase";
            case MessageBase.MessageType.NewTech:
                return "NewTechnology";
            case MessageBase.MessageType.Research:
                return "Research";
            case MessageBase.MessageType.UFOAppear:
            case MessageBase.MessageType.UFOFromOrbit:
                return "MapBG";
            case MessageBase.MessageType.EndTimedPhase:
                return "EndTimedPhase";
            case MessageBase.MessageType.Exalt:
                return "Exalt";
        }
        return string.Empty;
    }
}
