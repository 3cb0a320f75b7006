// The engine's part for the game: registers the three scenes, runs frames at 60 per second, feeds
// the keyboard, mouse and pad from a script, and prints what the screen shows when it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// All of this class's state is static: Start resets it, Hold moves the engine on frame by
    /// frame and calls Watch after each frame, and Quit runs one last Watch. Print is the single
    /// place a line is written, so Log and Out always hold the same lines.
    /// </summary>
    public static class Game
    {
        /// <summary>Where the lines go (standard output by default).</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Every line printed since Start, for tests.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>
        /// Set only by Start, from its debug argument.
        /// </summary>
        public static bool Debug;
        /// <summary>
        /// Scans the data folder on every read and gives the first *.sav file there, or null when
        /// there is none.
        /// </summary>
        public static string SaveFileName => Directory.GetFiles(Application.persistentDataPath, "*.sav").FirstOrDefault();

        /// <summary>
        /// The last value seen for each label, so that Show prints a label only when its value
        /// changes.
        /// </summary>
        static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        /// <summary>
        /// Created by the first Hold that names a Pad control, then fed on every later frame; a
        /// later Hold that names no pad control feeds an empty set, which releases every button and
        /// centres both sticks.
        /// </summary>
        static InputDevice pad;
        static string lastSave, savePath;
        /// <summary>
        /// Last write time seen for savePath; default means no file has been seen yet.
        /// </summary>
        static DateTime saveStamp;
        /// <summary>Each character's last health, for the damage markers and defeats.</summary>
        static readonly Dictionary<CharacterMotor, int> health = new Dictionary<CharacterMotor, int>();
        /// <summary>
        /// int.MinValue differs from any real vsync count, so the first Watch always records it;
        /// lastStatus keeps the status line from printing twice in one frame when Quit calls Watch
        /// after Hold already has.
        /// </summary>
        static int lastVsync = int.MinValue, lastStatus = -1;
        /// <summary>
        /// NaN is unequal to every float, so the first Watch that finds a SetupManager always
        /// prints the volumes.
        /// </summary>
        static float lastAudio = float.NaN, lastMusic = float.NaN;

        /// <summary>
        /// The engine's frame count, which prefixes every printed line.
        /// </summary>
        public static int Frame => Time.frameCount;

        /// <summary>A fresh engine with the data folder, the seed and the debug hack; loads the first scene.</summary>
        public static void Start(string dataDir, int seed = 0, bool debug = false)
        {
            Host.Reset();
            InputManager.Reset();
            pad = null;
            held.Clear();
            shown.Clear();
            health.Clear();
            Log.Clear();
            lastSave = savePath = null;
            saveStamp = default;
            lastVsync = int.MinValue;
            lastStatus = -1;
            lastAudio = lastMusic = float.NaN;
            Debug = debug;
            // The folder must exist before SaveFileName runs, because Directory.GetFiles throws on
            // a missing folder.
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            PlayerPrefs.Reset();
            // The same seed gives the same random sequence, so a script replays the same way.
            UnityEngine.Random.InitState(seed);
            Steamworks.SteamUserStats.Reset();
            SteamManager.ClientRunning = true;
            Steamworks.SteamUserStats.AchievementStored = name => Print("achievement " + name);
            Screen.OnSetResolution = (w, h, full) => Print("resolution " + w + "x" + h + (full ? " fullscreen" : ""));
            Host.RegisterScene("Start", Scenes.BuildFirst);
            Host.RegisterScene("Setup", Scenes.BuildSetup);
            Host.RegisterScene("Main", Scenes.BuildMain);
            // Assigned before LoadSceneNow, so the load of the first scene reaches it too.
            Host.OnSceneLoaded = name => Print("scene " + name);
            Host.LoadSceneNow("Start");
        }

        /// <summary>Holds the controls for that many frames.</summary>
        public static void Hold(int frames, params string[] controls)
        {
            // Each control is "MouseX=N", "MouseY=N", "Pad.NAME" or "Pad.NAME=VALUE", or else a
            // KeyCode name matched case-insensitively; an unknown key name makes Enum.Parse throw.
            // For example, "Pad.LeftStick=0.5,-1" has '=' at index 13, so the name is Substring(4,
            // 9), which is "LeftStick", and the value is "0.5,-1", while "Pad.Action1" stores
            // "Action1" with the value "1".
            var keys = new List<KeyCode>();
            float mouseX = 0f, mouseY = 0f;
            var padInput = new Dictionary<string, string>();
            foreach (var c in controls)
            {
                // Seven is the length of "MouseX=" and of "MouseY="; an axis that isn't named
                // stays 0 for the whole call.
                if (c.StartsWith("MouseX=")) mouseX = Num(c.Substring(7));
                else if (c.StartsWith("MouseY=")) mouseY = Num(c.Substring(7));
                else if (c.StartsWith("Pad."))
                {
                    int eq = c.IndexOf('=');
                    padInput[eq < 0 ? c.Substring(4) : c.Substring(4, eq - 4)] = eq < 0 ? "1" : c.Substring(eq + 1);
                }
                else keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), c, true));
            }
            if (padInput.Count > 0 && pad == null)
            {
                pad = new InputDevice();
                InputManager.AttachDevice(pad);
            }
            // Stops early once the game has quit. Input is set and InputManager is updated before
            // Host.Frame, so the frame reads this step's controls, and Watch then reports what the
            // frame changed.
            for (int i = 0; i < frames && Host.Running; i++)
            {
                // The same key set is passed on every frame of this call.
                Input.SetHeld(keys);
                Input.SetAxis("Mouse X", mouseX);
                Input.SetAxis("Mouse Y", mouseY);
                if (pad != null) FeedPad(padInput);
                InputManager.Update();
                Host.Frame();
                Watch();
            }
        }

        /// <summary>
        /// A named button reads 1 whatever its value, and an unnamed one reads 0.
        /// </summary>
        static void FeedPad(Dictionary<string, string> input)
        {
            string Get(string name) => input.TryGetValue(name, out var v) ? v : null;
            float Button(string name) => Get(name) != null ? 1f : 0f;
            pad.Action1.SetValue(Button("Action1"));
            pad.Action2.SetValue(Button("Action2"));
            pad.Action3.SetValue(Button("Action3"));
            pad.LeftBumper.SetValue(Button("LeftBumper"));
            pad.RightBumper.SetValue(Button("RightBumper"));
            pad.LeftTrigger.SetValue(Button("LeftTrigger"));
            pad.RightTrigger.SetValue(Button("RightTrigger"));
            pad.Command.SetValue(Button("Command"));
            // "x,y" sets the stick, for example "0.5,-1" gives (0.5, -1); a stick that is unnamed,
            // or named with no value, is centred. A value without a comma makes parts[1] throw.
            float[] Stick(string name)
            {
                var s = Get(name);
                if (s == null || s == "1") return new[] { 0f, 0f };
                var parts = s.Split(',');
                return new[] { Num(parts[0]), Num(parts[1]) };
            }
            var l = Stick("LeftStick");
            var r = Stick("RightStick");
            pad.LeftStick.Set(l[0], l[1]);
            pad.RightStick.Set(r[0], r[1]);
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same on every locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs a script: one line per step, "FRAMES CONTROL...", '#' starts a comment.</summary>
        public static void RunScript(TextReader script)
        {
            string line;
            while (Host.Running && (line = script.ReadLine()) != null)
            {
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of
                // spaces.
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                Hold(int.Parse(parts[0]), parts.Skip(1).ToArray());
            }
        }

        /// <summary>Quits as a player does: Application.Quit, so OnApplicationQuit saves.</summary>
        public static void Quit()
        {
            // Watch runs even when the game had already stopped, so a save written while quitting
            // is still reported.
            if (Host.Running) Application.Quit();
            Watch();
        }

        public static void Print(string text)
        {
            string line = Frame + " " + text;
            Log.Add(line);
            Out.WriteLine(line);
        }

        /// <summary>
        /// The newlines are replaced so that each entry stays on one line. The first value of a
        /// label is stored silently when it is empty. For example, "timer" first seen as "" prints
        /// nothing, then "0:01" prints "timer: 0:01", and a later "" prints "timer: ".
        /// </summary>
        static void Show(string label, string value)
        {
            value = value ?? "";
            if (shown.TryGetValue(label, out var old) && old == value) return;
            bool first = !shown.ContainsKey(label);
            shown[label] = value;
            if (first && value == "") return;
            Print(label + ": " + value.Replace("\n", " | "));
        }

        /// <summary>
        /// Empty unless the component exists, is enabled and is active in the hierarchy.
        /// </summary>
        static string Text(TextMeshPro t) => t != null && t.enabled && t.gameObject.activeInHierarchy ? t.text : "";

        /// <summary>Prints what changed on the screen and in the settings and files since the last frame.</summary>
        public static void Watch()
        {
            var gm = GameManager.instance;
            // The screen texts are read only in the Main scene; the save, vsync and volume checks
            // below run in every scene.
            if (gm != null && Host.CurrentScene == "Main")
            {
                Show("title", (Text(gm.titleText0) + " " + Text(gm.titleText1)).Trim());
                Show("credit", Text(gm.creditText));
                Show("narration", Text(gm.narrateText));
                Show("interaction", gm.interactionTextContainerObject != null && gm.interactionTextContainerObject.activeInHierarchy ? Text(gm.interactionText) : "");
                Show("popup", gm.inPopup ? Text(gm.popupText) : "");
                Show("leaving", Text(gm.leavingAreaText));
                Show("dead", Text(gm.playerDeadText));
                Show("timer", Text(gm.globalTimerText));
                Show("end", Text(gm.endText));
                Show("leaves", Text(gm.playerGreenLeafText) + "/" + Text(gm.playerBlueLeafText) + "/" + Text(gm.playerRedLeafText));
                Show("menu", gm.inMenu ? gm.curMenuState + " " + MenuRows(gm) : "");
                WatchFighters(gm);
                Show("weapon stats", WeaponStats(gm));
                Show("weapon marker", WeaponMarkerText());
                foreach (var npc in Scenes.NpcTexts)
                {
                    if (npc == null || npc.myTextMesh == null) continue;
                    string t = Text(npc.myTextMesh);
                    // A line that is still being typed out counts as empty, so it prints once, in
                    // full, when every character is visible.
                    bool typed = t.Length > 0 && npc.myTextMesh.maxVisibleCharacters >= t.Length;
                    // The object name is added when it differs from the text type, which keeps two
                    // NPCs of the same type under separate labels.
                    Show("npc " + npc.myTextType + (npc.name != npc.myTextType.ToString() ? " " + npc.name : ""), typed ? t : "");
                }
                // Once every 60 frames, which is once a second at 60 frames per second.
                if (Frame % 60 == 0 && Frame != lastStatus) { lastStatus = Frame; Print(Status()); }
            }
            // The folder is scanned and the file read only when its write time changes, not every frame.
            if (savePath == null || !File.Exists(savePath)) savePath = SaveFileName;
            // With no save file the stamp stays equal to saveStamp, so nothing is read.
            var stamp = savePath != null ? File.GetLastWriteTimeUtc(savePath) : saveStamp;
            if (stamp != saveStamp)
            {
                saveStamp = stamp;
                var save = File.ReadAllText(savePath);
                if (save != lastSave)
                {
                    // A save already on disk at frame 0 is taken in silently; any later change
                    // prints.
                    if (lastSave != null || Frame > 0) Print("save written");
                    lastSave = save;
                }
            }
            // The starting value is recorded without printing; only changes after frame 0 print.
            if (QualitySettings.vSyncCount != lastVsync) { lastVsync = QualitySettings.vSyncCount; if (Frame > 0) Print("vsync " + lastVsync); }
            var setup = SetupManager.instance; // its scene is unloaded once "Main" loads; the instance stays readable
            // The cast to object compares the reference itself with null, so an instance that the
            // engine counts as destroyed is still read.
            if ((object)setup != null && (setup.audioVolume != lastAudio || setup.musicVolume != lastMusic))
            {
                lastAudio = setup.audioVolume;
                lastMusic = setup.musicVolume;
                Print("volume audio " + lastAudio.ToString("0.0", CultureInfo.InvariantCulture) + " music " + lastMusic.ToString("0.0", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>A damage marker ("damage NAME N") when a character's health drops, and "defeated NAME" when one seen alive falls.</summary>
        static void WatchFighters(GameManager gm)
        {
            if (gm.characters == null) return;
            foreach (var c in gm.characters)
            {
                // A fallen character's Hittable is destroyed, but its fields stay readable.
                var h = c != null ? c.myHittableScript : null;
                // The same reference check as for SetupManager keeps a fallen character's Hittable
                // readable.
                if ((object)h == null) continue;
                bool seen = health.TryGetValue(c, out var old);
                if (seen && h.hpCur < old) Print("damage " + c.name + " " + (old - h.hpCur));
                // int.MinValue is stored for a dead character, so "defeated" prints only once. For
                // example, with health 5 a drop to 3 prints "damage NAME 2"; a drop to 0 with dead
                // set prints "damage NAME 3" and "defeated NAME", and on later frames both tests
                // fail. A character first seen dead prints nothing.
                if (seen && c.dead && old > int.MinValue) Print("defeated " + c.name);
                health[c] = c.dead ? int.MinValue : h.hpCur;
            }
        }

        /// <summary>
        /// Picks the row texts and highlight states of the current menu, with the main menu for any
        /// other state, and marks the highlighted row with "&gt; ", for example "[&gt; A | B]".
        /// </summary>
        static string MenuRows(GameManager gm)
        {
            List<TextMeshPro> rows;
            List<VertexColorDual> duals;
            switch (gm.curMenuState)
            {
                case GameManager.MenuState.Paused: rows = gm.pausedMenuOptionTexts; duals = gm.pausedMenuVertexColorDuals; break;
                case GameManager.MenuState.Settings: rows = gm.settingsMenuOptionTexts; duals = gm.settingsMenuVertexColorDuals; break;
                case GameManager.MenuState.Weapons: rows = gm.weaponsMenuOptionTexts; duals = gm.weaponsMenuVertexColorDuals; break;
                default: rows = gm.mainMenuOptionTexts; duals = gm.mainMenuVertexColorDuals; break;
            }
            if (rows == null) return "";
            var parts = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                bool sel = duals != null && i < duals.Count && duals[i] != null && duals[i].curColType == VertexColorDual.ColType.Selected;
                parts.Add((sel ? "> " : "") + rows[i].text);
            }
            return "[" + string.Join(" | ", parts) + "]";
        }

        /// <summary>The weapons menu's level and stats of the highlighted weapon (shown under its row).</summary>
        static string WeaponStats(GameManager gm)
        {
            // Gives the first highlighted row whose level text is not empty, followed by that
            // row's stats text.
            if (!gm.inMenu || gm.curMenuState != GameManager.MenuState.Weapons || gm.weaponsMenuVertexColorDuals == null) return "";
            for (int i = 0; i < gm.weaponsMenuLevelTexts.Count && i < gm.weaponsMenuVertexColorDuals.Count; i++)
                if (gm.weaponsMenuVertexColorDuals[i].curColType == VertexColorDual.ColType.Selected && gm.weaponsMenuLevelTexts[i].text != "")
                    return gm.weaponsMenuLevelTexts[i].text + " " + gm.weaponsMenuStatsTexts[i].text;
            return "";
        }

        /// <summary>The text of the weapon marker that shows one (the player stands by a landed weapon).</summary>
        static string WeaponMarkerText()
        {
            // Gives the first active marker with text, in the order AllGameObjects lists them.
            foreach (var go in Host.AllGameObjects)
            {
                var marker = go.GetComponent<WeaponMarker>();
                if (marker != null && marker.myTextMesh != null && go.activeInHierarchy && marker.myTextMesh.text != "") return marker.myTextMesh.text;
            }
            return "";
        }

        /// <summary>
        /// Builds one summary line. The position is that of the first input joint motor, or of the
        /// root when there is none; the leaves are green/blue/red; '*' marks the equipped weapon;
        /// and the area is -1 when the player is in none.
        /// </summary>
        public static string Status()
        {
            var gm = GameManager.instance;
            var p = gm.playerCharacter;
            var setup = SetupManager.instance;
            string pos = "-", health = "-", weapons = "-";
            if (p != null)
            {
                var pelvis = p.inputJointMotors != null && p.inputJointMotors.Count > 0 ? p.inputJointMotors[0].transform.position : p.transform.position;
                pos = string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", pelvis.x, pelvis.y, pelvis.z);
                if (p.myHittableScript != null) health = p.myHittableScript.hpCur + "/" + p.myHittableScript.hpMax;
                if (p.myWeapons != null)
                    weapons = "[" + string.Join(", ", p.myWeapons.Select((w, i) => (i == p.weaponEquippedIndex ? "*" : "") + w.nameString)) + "]";
            }
            int area = gm.curPlayerArea != null ? gm.curPlayerArea.myIndex : -1;
            return "status scene " + Host.CurrentScene + " area " + area + " pos " + pos + " health " + health
                + " leaves " + setup.playerGreenLeafCount + "/" + setup.playerBlueLeafCount + "/" + setup.playerRedLeafCount
                + " weapons " + weapons + " menu " + gm.inMenu + " dead " + gm.playerDead;
        }
    }
}
