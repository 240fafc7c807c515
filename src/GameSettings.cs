/// <summary>
/// Keeps five user settings in static fields and moves them to and from Unity PlayerPrefs. Load
/// runs once: a second call logs and returns, because _initialized is set at its end. Booleans are
/// stored as ints, 1 for true and 0 for false; they default to false for the expansion and true for
/// cutscenes, auto-pause and first play. The language defaults to the system language when it is
/// one of seven listed, else English, and a stored language value overrides that default. Setters
/// change memory only, and Save writes all five back. Before Load, properties return field
/// defaults, such as a null LanguageSetting.
/// </summary>
public static class GameSettings
{
    const string kEvolutionExpansion = "XCOM_EvolutionExpansion";
    const string kKeyTransitionCutscenes = "XCOM_ShowTransitionCutscenes";
    const string kAutoPauseTimedPhase = "XCOM_AutoPauseTimedPhase";
    const string kLanguageSetting = "XCOM_LanguageSetting";
    const string kFirstPlay = "XCOM_FirstPlay";

    static bool _evolutionExpansion;
    static bool _showTransitionCutscenes;
    static bool _autoPauseTimedPhase;
    static string _languageSetting;
    static bool _initialized = false;
    static bool _firstPlay = true;

    public static bool EvolutionExpansion
    {
        get { return _evolutionExpansion; }
        set { _evolutionExpansion = value; }
    }
    public static bool ShowCutscenes
    {
        get { return _showTransitionCutscenes; }
        set { _showTransitionCutscenes = value; }
    }
    public static bool AutoPauseTimedPhase
    {
        get { return _autoPauseTimedPhase; }
        set { _autoPauseTimedPhase = value; }
    }
    public static string LanguageSetting
    {
        get { return _languageSetting; }
        set { _languageSetting = value; }
    }
    public static bool IsFirstPlay
    {
        get { return _firstPlay; }
        set { _firstPlay = value; }
    }

    static void CheckInitialization()
    {
        if (!_initialized)
        {
            GameSettings.Load();
        }
    }

    public static void Load()
    {
        if (_initialized)
        {
            UnityEngine.Debug.Log("GameSettings.Load - attemping to load twice");
            return;
        }

        _evolutionExpansion = PlayerPrefsGetBool(kEvolutionExpansion, false);
        _showTransitionCutscenes = PlayerPrefsGetBool(kKeyTransitionCutscenes, true);
        _autoPauseTimedPhase = PlayerPrefsGetBool(kAutoPauseTimedPhase, true);
        _firstPlay = PlayerPrefsGetBool(kFirstPlay, true);

        // Default to system setting and English in other cases
        string systemLang = "English";
        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.English:
                systemLang = "English";
                break;
            case UnityEngine.SystemLanguage.Spanish:
                systemLang = "Spanish";
                break;
            case UnityEngine.SystemLanguage.Italian:
                systemLang = "Italian";
                break;
            case UnityEngine.SystemLanguage.French:
                systemLang = "French";
                break;
            case UnityEngine.SystemLanguage.Czech:
                systemLang = "Czech";
                break;
            case UnityEngine.SystemLanguage.Polish:
                systemLang = "Polish";
                break;
            case UnityEngine.SystemLanguage.Portuguese:
                systemLang = "Portuguese";
                break;
            default:
                systemLang = "English";
                break;
        }
        _languageSetting = UnityEngine.PlayerPrefs.GetString(kLanguageSetting, systemLang);

        _initialized = true;
    }

    public static void Save()
    {
        PlayerPrefsSetBool(kEvolutionExpansion, _evolutionExpansion);
        PlayerPrefsSetBool(kKeyTransitionCutscenes, _showTransitionCutscenes);
        PlayerPrefsSetBool(kAutoPauseTimedPhase, _autoPauseTimedPhase);
        PlayerPrefsSetBool(kFirstPlay, _firstPlay);

        UnityEngine.PlayerPrefs.SetString(kLanguageSetting, _languageSetting);
    }

    static bool PlayerPrefsGetBool(string key, bool defaultValue)
    {
        return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    static void PlayerPrefsSetBool(string key, bool value)
    {
        UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
