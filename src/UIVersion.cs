/*
 * At start, puts the "v"-prefixed version from the version file into this object's label.
 */
using UnityEngine;

public class UIVersion : MonoBehaviour {
    void Start() {
        UILabel versionNumber = GetComponent<UILabel>();
        if (versionNumber != null) {
            versionNumber.text = Version.AppVersion;
        }
    }
}
