/*
 * Marks a Steam achievement unlocked and stores stats, only once Steam is initialized.
 */
using UnityEngine;
using Steamworks;

public class AchievementHelper {

	public static void UnlockAchievement(string achName){
		if (SteamManager.Initialized) {
			SteamUserStats.SetAchievement (achName);
			SteamUserStats.StoreStats ();
		}
	}
}
