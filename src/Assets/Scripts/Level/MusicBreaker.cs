/*
 * Destroys its own GameObject on Awake when the musicEnabled setting reads "0".
 */
using UnityEngine;

public class MusicBreaker : MonoBehaviour {
    void Awake()
    {
        if (SettingsManager.GetSettingValue(SettingsManager.SETTINGS.musicEnabled) == "0")
        {
            Destroy(this.gameObject);
        }
    }
}
