/*
 * Reads the version text from a Resources text file on first use and keeps it both raw and with a
 * "v" prefix. Each property loads lazily whenever its own field is empty.
 */
using UnityEngine;

public static class Version {

    #region Properties

    private const string kFileName = "_version";

    private static string _version;
    public static string RawVersion {
        get {
            if (string.IsNullOrEmpty(_version)) {
                ReadVersion();
            }
            return _version;
        }
    }

    private static string _versionApp;
    public static string AppVersion {
        get {
            if (string.IsNullOrEmpty(_versionApp)) {
                ReadVersion();
            }
            return _versionApp;
        }
    }

    #endregion Properties

    public static void ReadVersion() {
        TextAsset toLoad = Resources.Load<TextAsset>(kFileName);
        if (toLoad == null) {
            Debug.LogWarning("Unable to load version number from resources: _version");
            // On failure only the raw value is set, so AppVersion stays null and retries the load
            // on each read.
            _version = "err";
            return;
        }
        _version = toLoad.text;
        _versionApp = "v" + _version;

        // The text has already been copied into a string, so the asset can be unloaded at once.
        Resources.UnloadAsset(toLoad);
    }
}
