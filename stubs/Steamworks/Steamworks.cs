// Stand-in for the Steam client as Steamworks.NET shows it (the global SteamManager and
// Steamworks.SteamUserStats): whether the client runs is the host's setting, and achievements
// that are marked and then stored are kept in a list the host can read. Nothing leaves the process.
using System;
using System.Collections.Generic;

/// <summary>Steamworks.NET's manager: Initialized is true while the (stand-in) Steam client runs.</summary>
public static class SteamManager
{
    /// <summary>Host setting: whether the stand-in Steam client runs (false by default).</summary>
    public static bool ClientRunning;

    public static bool Initialized
    {
        get { return ClientRunning; }
    }
}

namespace Steamworks
{
    /// <summary>Achievements: SetAchievement marks one, StoreStats stores the marked ones.</summary>
    public static class SteamUserStats
    {
        static readonly List<string> marked = new List<string>();

        /// <summary>The achievements stored so far, oldest first (for the host).</summary>
        public static readonly List<string> StoredAchievements = new List<string>();

        /// <summary>Called with each achievement's name as it is stored (for the host).</summary>
        public static Action<string> AchievementStored;

        /// <summary>Marks the achievement for the next StoreStats; false (and nothing marked) while Steam does not run.</summary>
        public static bool SetAchievement(string pchName)
        {
            if (!SteamManager.Initialized)
                return false;
            if (!string.IsNullOrEmpty(pchName) && !marked.Contains(pchName))
                marked.Add(pchName);
            return true;
        }

        /// <summary>Stores the marked achievements; false (and nothing stored) while Steam does not run.</summary>
        public static bool StoreStats()
        {
            if (!SteamManager.Initialized)
                return false;
            var toStore = new List<string>(marked);
            marked.Clear();
            foreach (var name in toStore)
            {
                if (StoredAchievements.Contains(name))
                    continue;
                StoredAchievements.Add(name);
                AchievementStored?.Invoke(name);
            }
            return true;
        }

        /// <summary>Forgets marked and stored achievements and the hooks (for the host, between runs).</summary>
        public static void Reset()
        {
            marked.Clear();
            StoredAchievements.Clear();
            AchievementStored = null;
        }
    }
}
