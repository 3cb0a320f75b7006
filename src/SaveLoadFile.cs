/*
 * Reads and writes one SteamCloudPrefs object as JSON in a fixed-name file under Unity's
 * persistent data path, and can delete that file or apply a fullscreen resolution. Load has three
 * outcomes: the parsed object, a fresh default object when parsing fails, or null after writing a
 * default file when none existed.
 */
using UnityEngine;
using System.IO;

public static class SaveLoadFile
{
    private const string FILENAME = "SteamCloud_Brume.sav";

    public static void Save(SteamCloudPrefs steamCloudPrefs)
    {
        string locToCloudSaveFile = Path.Combine(Application.persistentDataPath, FILENAME);

        string fileJSON = JsonUtility.ToJson(steamCloudPrefs);

        File.WriteAllText(locToCloudSaveFile, fileJSON);
    }

    public static SteamCloudPrefs Load()
    {

        string locToCloudSaveFile = Path.Combine(Application.persistentDataPath, FILENAME);

        if (File.Exists(locToCloudSaveFile))
        {
            Debug.LogWarning("JAAA IK KON WEL EEN FILETJE VINDEN HOOR || " + Time.time);
            try
            {
                SteamCloudPrefs loadedSteamCloudPrefs = JsonUtility.FromJson<SteamCloudPrefs>(File.ReadAllText(locToCloudSaveFile));
                return loadedSteamCloudPrefs;
            }
            catch (System.ArgumentException)
            {
                // When the JSON cannot be parsed, a fresh default object is returned and
                // ProgressManager is asked to parse again with true. The unreadable file is left
                // on disk.
                var clearedSteamCloudPrefs = new SteamCloudPrefs();
                ProgressManager.instance.ParseData(true);
                return clearedSteamCloudPrefs;
            }
        }
        else
        {
            // A missing file is replaced by one holding all defaults before ProgressManager
            // reloads, so the next Load finds a file. This call itself returns null, which callers
            // must handle.
            Save(new SteamCloudPrefs());
            ProgressManager.instance.LoadData();
            ProgressManager.instance.ParseData(true);
            Debug.LogWarning("ER WAS GEEN FILE DUS IK MAAKTE MAAR EEN NIEUWE HE || " + Time.time);
            return null;
        }


    }

    public static void Erase()
    {
        string locToCloudSaveFile = Path.Combine(Application.persistentDataPath, FILENAME);

        if (File.Exists(locToCloudSaveFile))
        {
            File.Delete(locToCloudSaveFile);
            Debug.LogWarning("DEZE FILE GA IK FF LEKKER ERASEN || " + Time.time);
        }
        else
        {
            Debug.LogWarning("WILDE ERASE DOEN MAAR WAS GEEN FILE || " + Time.time);
        }


    }

    public static void UpdateStartResolution(Resolution _to)
    {
        // The third argument makes the resolution fullscreen.
        Screen.SetResolution(_to.width, _to.height, true);
    }


}
