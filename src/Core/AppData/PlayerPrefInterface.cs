/*
 * Saves the PlayerData singleton to PlayerPrefs as a JSON string, restores it on load, and records
 * when the last save happened. On load, a stored build id that is zero or older than the current
 * build id resets the current egg's health, hunger and fun to 100 and stores the new id. Saving
 * writes the JSON, stamps the time, then flushes PlayerPrefs.
 */
using GaldaLin.Analytics;
using Libs;
using UnityEngine;

namespace Game.Code.Core.AppData {
    public class PlayerPrefInterface {
        public static System.DateTime LastTimeSaved {
            get {
                // With no saved timestamp, the current UTC time is returned, so a first run treats
                // now as the last save.
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LastTimeSaved"))) {
                    return System.Convert.ToDateTime(PlayerPrefs.GetString("LastTimeSaved"));
                }
                return System.DateTime.UtcNow;
            }
            // Stored as DateTime text, which the getter parses back with Convert.ToDateTime.
            private set { PlayerPrefs.SetString("LastTimeSaved", value.ToString()); }
        }

        public static void loadPlayerData () {
            PlayerData playerData = PlayerData.GetInstance();
            JSONObject jsonObject = new JSONObject(PlayerPrefs.GetString("PlayerData"));
            playerData.LoadSettings(jsonObject);

			int lastBuildVersion = PlayerPrefs.GetInt ("LastBuildVersion");

			// GetInt yields 0 for a missing key, so a first launch also counts as a new version.
			if (lastBuildVersion< AGBuildSettings.Asset.lastBuildId || lastBuildVersion==0) {
					Debug.Log("New version.");
					playerData.CurrentEgg.health=100;
					playerData.CurrentEgg.hunger=100;
					playerData.CurrentEgg.fun=100;
					Debug.Log("Health is: "+playerData.CurrentEgg.health+" Fun is: "+playerData.CurrentEgg.fun+" Hunger is: "+playerData.CurrentEgg.hunger);

					PlayerPrefs.SetInt ("LastBuildVersion", AGBuildSettings.Asset.lastBuildId);
			}
		}

        public static void savePlayerData () {
            Debug.Log("saving");
            PlayerData playerData = PlayerData.GetInstance();
            JSONObject jsonObject = playerData.ExportSettings();
            PlayerPrefs.SetString("PlayerData", jsonObject.ToString());
            LastTimeSaved = System.DateTime.UtcNow;
            // Writes the pending PlayerPrefs changes to disk.
            PlayerPrefs.Save();
        }
    }
}
