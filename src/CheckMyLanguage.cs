/*
 * Each frame rewrites two labels, one with the device's system language and one with the game's
 * language setting, so the two can be compared side by side.
 */
using UnityEngine;

public class CheckMyLanguage : MonoBehaviour {
    public UILabel MyLabel;
    public UILabel MyLabel2;
    // Update is called once per frame
    void Update () {
        MyLabel.text = "System Language: " + Application.systemLanguage.ToString();
        MyLabel2.text = "App Language: " + GameSettings.LanguageSetting.ToString();
    }
}
