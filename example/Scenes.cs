// The example's scenes, built from code as the engine would load them: the first scene
// (ProgressManager), "Setup" (SetupManager) and "Main" (the world: managers, screen objects, menus,
// camera, the nine areas, the player and the prefab templates). Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using Ibuprogames.VintageAsset;
using TMPro;
using TMPro.Examples;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Layer indices given to every area's ground collider and to every wall collider; the
        /// beetle's collide mask is built from WallLayer as 1 &lt;&lt; 9, which is 512.
        /// </summary>
        public const int GroundLayer = 8;
        public const int WallLayer = 9;
        /// <summary>Half the width and depth of every area.</summary>
        public const float AreaHalfSize = 6f;
        /// <summary>Half the width of home, narrower so that every way to its front exit passes the wounded bug.</summary>
        public const float HomeHalfWidth = 3f;
        /// <summary>How far past an edge line the inner face of its wall stands: far enough for the player's pelvis to cross the line.</summary>
        public const float WallGap = 0.5f;
        /// <summary>The fixed north wall of a limitNorth area (GameManager's "CAN'T GO THAT WAY!").</summary>
        public const float LimitNorthZ = 12f;

        /// <summary>The NPC text bubbles of the Main scene, for the screen watcher.</summary>
        public static readonly List<NpcText> NpcTexts = new List<NpcText>();
        /// <summary>The areas of the Main scene in save order.</summary>
        public static readonly List<AreaScript> Areas = new List<AreaScript>();

        /// <summary>
        /// The first scene holds a single root object carrying ProgressManager and nothing else.
        /// </summary>
        public static void BuildFirst()
        {
            // The cast picks the Transform overload of Obj, because a bare null would fit both the
            // Transform and the GameObject overloads and the call would not compile.
            Obj("ProgressManager", (Transform)null).AddComponent<ProgressManager>();
        }

        public static void BuildSetup()
        {
            Obj("SetupManager", (Transform)null).AddComponent<SetupManager>();
        }

        public static void BuildMain()
        {
            // Both lists are static and only ever appended to by BuildAreas and BuildNpcText, so
            // they are emptied first; otherwise building Main a second time would keep the old
            // entries, and Areas[0] would no longer be the new home.
            NpcTexts.Clear();
            Areas.Clear();
            var templates = Obj("Templates", (Transform)null);
            // The container is deactivated before BuildPrefabs fills it, so every template built
            // under it is inactive in the hierarchy from the start.
            templates.SetActive(false);
            BuildPrefabs(templates.transform);

            var audio = Obj("AudioManager", (Transform)null).AddComponent<AudioManager>();
            // Every public instance field of AudioManager whose type is AudioClip[] gets its own
            // new array of two blank clips. Fields of any other type are left as they are.
            foreach (var f in typeof(AudioManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(AudioClip[])) f.SetValue(audio, new[] { new AudioClip(), new AudioClip() });
            var music = Obj("MusicManager", (Transform)null).AddComponent<MusicManager>();
            // The three music sources are children of MusicManager, so they move and are destroyed
            // with it.
            music.daySource0 = Obj("day", music.transform).AddComponent<AudioSource>();
            music.combatSource0 = Obj("combat0", music.transform).AddComponent<AudioSource>();
            music.combatSource1 = Obj("combat1", music.transform).AddComponent<AudioSource>();
            Obj("PlayerInput", (Transform)null).AddComponent<PlayerInput>();

            var gm = Obj("GameManager", (Transform)null).AddComponent<GameManager>();
            // A new game starts at home's front spawn, as a game whose intro is unseen does (Awake).
            gm.curPlayerAreaEnterType = GameManager.AreaEnterType.Back;
            // Debug features of GameManager are disabled exactly when Game.Debug is false.
            gm.disabledDebug = !Game.Debug;
            gm.playerStrong = false;
            gm.skipIntro = false;
            // The order matters. BuildCamera sets gm.mainCameraTransform, which BuildScreen and
            // BuildMenus parent their containers to. BuildAreas fills Areas, which the player and
            // the content builders below index into.
            BuildCamera(gm);
            BuildScreen(gm);
            BuildMenus(gm);
            BuildAreas(gm);

            // Areas[0] is home, the first name in the list BuildAreas walks. Its front spawn was
            // moved to local (0, 0, -5), and home sits at the origin, so the player starts at
            // world (0, 0, -5).
            var home = Areas[0];
            gm.playerCharacter = BuildCharacter("Player", null, home.spawnTransformFront.position, CharacterMotor.CharacterType.Player, home, true);
            gm.mainCameraScript.characterFollow = gm.playerCharacter;
            // The two outro characters stand 2 apart at z = 3, at x = -1 and x = 1.
            gm.playerOutroCharacter = BuildCharacter("PlayerOutro", null, new Vector3(-1f, 0f, 3f), CharacterMotor.CharacterType.Player, home, false);
            gm.playerOutroCharacter.isOutro = true;
            gm.playerOutroCharacter.isFriendly = true;
            gm.brotherOutroCharacter = BuildCharacter("BrotherOutro", null, new Vector3(1f, 0f, 3f), CharacterMotor.CharacterType.Player, home, false);
            gm.brotherOutroCharacter.isOutro = true;
            gm.brotherOutroCharacter.isBrother = true;
            gm.brotherOutroCharacter.isFriendly = true;
            // The brother's text anchor uses the same x and z as the brother outro position, 2.5
            // higher. It is local to home, which sits at the origin.
            gm.brotherTextTransform = Obj("brotherText", home.transform, new Vector3(1f, 2.5f, 3f)).transform;
            // Neither the intro bubble nor the outro bubble can be talked to. The intro bubble
            // follows the player and the outro bubble follows the brother outro character.
            BuildNpcText("IntroText", home.transform, NpcText.TextType.Player, home, gm.playerCharacter, false);
            BuildNpcText("OutroText", home.transform, NpcText.TextType.Outro, home, gm.brotherOutroCharacter, false);

            BuildMovementContent(gm);
            // The combat content runs after BuildAreas, so its changes win. It replaces
            // gm.ginsengGoHomeArea (meadow there) with stream east, and it gives stream east a
            // front link to home.
            BuildCombatContent(gm);
            BuildPickupContent(gm);
            BuildNpcContent(gm);
            BuildComponentContent(gm);
        }

        // The world's content by part, each in a file of its own, built after the areas and the player.
        static partial void BuildMovementContent(GameManager gm);
        static partial void BuildCombatContent(GameManager gm);
        static partial void BuildPickupContent(GameManager gm);
        static partial void BuildNpcContent(GameManager gm);
        static partial void BuildComponentContent(GameManager gm);

        static void BuildCamera(GameManager gm)
        {
            // The camera sits 8 up and 10 back from the origin, pitched 35 degrees down.
            var cam = Obj("MainCamera", (Transform)null, new Vector3(0f, 8f, -10f));
            cam.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
            cam.AddComponent<Camera>();
            var script = cam.AddComponent<CameraScript>();
            script.inputRefTransform = Obj("inputRef", (Transform)null).transform;
            script.outroRefTransform = Obj("outroRef", (Transform)null, new Vector3(0f, 3f, -2f)).transform;
            gm.mainCameraTransform = cam.transform;
            gm.mainCameraScript = script;
            // Two separate VintageAden components are added, one kept as the popup effect and one
            // as the menu effect. The four effects all live on the camera object.
            gm.popupImageEffect = cam.AddComponent<VintageAden>();
            gm.menuImageEffect = cam.AddComponent<VintageAden>();
            gm.playerDeadImageEffect = cam.AddComponent<VintageToaster>();
            gm.rainImageEffect = cam.AddComponent<VintageNashville>();
        }

        static void BuildScreen(GameManager gm)
        {
            // The screen container is a child of the camera at local z = 1, so every screen text
            // and plate moves with the camera.
            var ui = Obj("Screen", gm.mainCameraTransform, new Vector3(0f, 0f, 1f)).transform;
            gm.titleText0 = Text("title0", ui);
            gm.titleText1 = Text("title1", ui);
            gm.narrateText = Text("narrate", ui);
            gm.creditText = Text("credit", ui);
            gm.endText = Text("end", ui);
            gm.playerDeadText = Text("dead", ui);
            gm.globalTimerText = Text("timer", ui);
            gm.leavingAreaText = Text("leavingArea", ui);
            gm.leavingAreaColNormal = Color.white;
            gm.leavingAreaColBlink = Color.red;
            gm.interactionTextContainerObject = Obj("interaction", ui);
            gm.interactionText = Text("text", gm.interactionTextContainerObject.transform);
            gm.popupContainerObject = Obj("popup", ui);
            gm.popupText = Text("text", gm.popupContainerObject.transform);
            gm.popupBackMeshRenderer = Back("back", gm.popupContainerObject.transform);
            gm.screenOverlayMeshRenderer = Back("overlay", ui);
            gm.screenFrameTransform = Obj("frame", ui).transform;
            gm.transitionEndContainer = Obj("transitionEnd", ui).transform;
            // The top and bottom children are not stored on GameManager. They can be reached only
            // through transitionEndContainer.
            Obj("top", gm.transitionEndContainer);
            Obj("bottom", gm.transitionEndContainer);
            gm.playerUIObject = Obj("playerUI", ui);
            var playerUI = gm.playerUIObject.transform;
            gm.playerGreenLeafText = Text("green", playerUI);
            gm.playerBlueLeafText = Text("blue", playerUI);
            gm.playerRedLeafText = Text("red", playerUI);
            gm.playerUIHeadContainer = Obj("heads", playerUI).transform;
            // This builds three blank children, head0 to head2, under the heads container. None of
            // them is stored on GameManager.
            for (int i = 0; i < 3; i++) Obj("head" + i, gm.playerUIHeadContainer);
        }

        static void BuildMenus(GameManager gm)
        {
            // The menus hang under the camera at the same local offset as the screen container.
            var menus = Obj("Menus", gm.mainCameraTransform, new Vector3(0f, 0f, 1f)).transform;
            gm.menuBackColSelected = Color.white;
            gm.menuBackColUnselected = new Color(0.3f, 0.3f, 0.3f, 1f);
            gm.menuBackColDisabled = new Color(0.1f, 0.1f, 0.1f, 1f);
            gm.menuWeaponStatBarColEquipped = Color.yellow;
            gm.menuWeaponStatBarColUnequipped = Color.white;
            gm.menuWeaponStatTextColEquipped = Color.yellow;
            gm.menuWeaponStatTextColUnequipped = Color.white;
            gm.pickWeaponBackColSelected = Color.white;
            gm.pickWeaponBackColUnselected = new Color(0.3f, 0.3f, 0.3f, 1f);
            gm.menuBackMeshSelected = new Mesh();
            gm.menuBackMeshUnselected = new Mesh();
            gm.settingsMenuBackMeshSelected = new Mesh();
            gm.settingsMenuBackMeshUnselected = new Mesh();
            gm.weaponsMenuBackMeshSelected = new Mesh();
            gm.weaponsMenuBackMeshUnselected = new Mesh();
            gm.weaponsMenuBackMeshEquipped = new Mesh();
            gm.weaponsMenuBarMatBase0 = new Material();
            gm.weaponsMenuBarMatEdge0 = new Material();

            (gm.mainMenuOptionBackContainer, gm.mainMenuOptionTextContainer) = Menu("main", menus, 1);
            (gm.pausedMenuOptionBackContainer, gm.pausedMenuOptionTextContainer) = Menu("paused", menus, 4);
            (gm.settingsMenuOptionBackContainer, gm.settingsMenuOptionTextContainer) = Menu("settings", menus, 5);
            (gm.weaponsMenuOptionBackContainer, gm.weaponsMenuOptionTextContainer) = Menu("weapons", menus, 4);
            (gm.weaponsMenuLevelBackContainer, gm.weaponsMenuLevelTextContainer) = Menu("weaponsLevel", menus, 3);
            (gm.weaponsMenuStatsBackContainer, gm.weaponsMenuStatsTextContainer) = Menu("weaponsStats", menus, 3);
            (gm.pickWeaponBackContainer, gm.pickWeaponTextContainer) = Menu("pick", menus, 3);
            (gm.pickWeaponStatsBackContainer, gm.pickWeaponStatsTextContainer) = Menu("pickStats", menus, 3);
        }

        /// <summary>
        /// This builds two sibling containers whose children pair up by index. Back row i is a
        /// MeshRenderer plate and text row i is a TextMeshPro. For example, Menu("paused", menus,
        /// 4) gives pausedBack/row0..row3 and pausedText/row0..row3.
        /// </summary>
        static (Transform back, Transform text) Menu(string name, Transform parent, int rows)
        {
            var back = Obj(name + "Back", parent).transform;
            var text = Obj(name + "Text", parent).transform;
            for (int i = 0; i < rows; i++)
            {
                Back("row" + i, back);
                Text("row" + i, text);
            }
            return (back, text);
        }

        /// <summary>The nine areas of the map, all around the origin (the area edges are world coordinates); only the current one is active.</summary>
        static void BuildAreas(GameManager gm)
        {
            var container = Obj("Areas", (Transform)null).transform;
            gm.areaContainerObject = container;
            // The order of these names fixes each area's index, which the rest of the code uses
            // directly. Index 0 is home, 1 meadow, 2 toll, 3 stream west, 4 stream east, 5 rain, 6
            // frog, 7 wasp and 8 beetle.
            string[] names = { "home", "meadow", "toll", "streamWest", "streamEast", "rain", "frog", "wasp", "beetle" };
            foreach (var n in names)
            {
                // Each area is created at the container's origin, so its local coordinates are
                // also world coordinates.
                var go = Obj(n, container);
                var a = go.AddComponent<AreaScript>();
                a.maxDstLeft = -AreaHalfSize;
                a.maxDstRight = AreaHalfSize;
                a.maxDstBack = -AreaHalfSize;
                a.maxDstFront = AreaHalfSize;
                a.camFollowDstMax = 4f;
                // Each spawn stands 4.5 in from its edge, 1.5 from the centre. For example, -6 +
                // 4.5 gives x = -1.5 for the left spawn.
                a.spawnTransformLeft = Obj("spawnLeft", go.transform, new Vector3(-AreaHalfSize + 4.5f, 0f, 0f)).transform;
                a.spawnTransformRight = Obj("spawnRight", go.transform, new Vector3(AreaHalfSize - 4.5f, 0f, 0f)).transform;
                a.spawnTransformFront = Obj("spawnFront", go.transform, new Vector3(0f, 0f, AreaHalfSize - 4.5f)).transform;
                a.spawnTransformBack = Obj("spawnBack", go.transform, new Vector3(0f, 0f, -AreaHalfSize + 4.5f)).transform;
                // The ground box is 1 high and centred at y = -0.5, so its top is at y = 0. It is
                // 12 × 2.5 = 30 across and reaches ±15, past the farthest wall, the beetle area's
                // front wall, whose outer face is at 13.5.
                var ground = Obj("ground", go.transform, new Vector3(0f, -0.5f, 0f));
                ground.layer = GroundLayer;
                ground.AddComponent<BoxCollider>().size = new Vector3(LimitNorthZ * 2.5f, 1f, LimitNorthZ * 2.5f);
                Areas.Add(a);
            }
            var A = Areas;
            // Home is never passed to Link, so front, to the meadow, is the only neighbour it gets
            // here.
            A[0].isStartingArea = true;
            A[0].areaFront = A[1];
            // Home: narrow, and every spawn (the player's start is the front one) at the back, out
            // of the wounded bug's range (WorldNpcs).
            A[0].maxDstLeft = -HomeHalfWidth;
            A[0].maxDstRight = HomeHalfWidth;
            // All four spawns keep their x but move to z = -6 + 1 = -5. The left and right spawns
            // stay at x = ±1.5, inside home's ±3 width.
            foreach (var spawn in new[] { A[0].spawnTransformLeft, A[0].spawnTransformRight, A[0].spawnTransformFront, A[0].spawnTransformBack })
                spawn.localPosition = new Vector3(spawn.localPosition.x, 0f, -AreaHalfSize + 1f);
            // Link writes all four sides, so any side left out is cleared. The links are made on
            // both ends: the meadow's right is stream west, whose left is the meadow. Stream east
            // is not linked here.
            Link(A[1], back: A[0], front: A[2], right: A[3], left: A[5]);
            Link(A[2], back: A[1], front: A[6]);
            Link(A[3], left: A[1]);
            Link(A[5], right: A[1]);
            Link(A[6], back: A[2], front: A[7]);
            Link(A[7], back: A[6], front: A[8]);
            Link(A[8], back: A[7]);
            // This only moves the beetle area's front wall, out to z = 12 in BuildWalls.
            A[8].limitNorth = true;
            gm.bossAreaScripts = new List<AreaScript> { A[6], A[7], A[8] };
            gm.flyAreaScripts = new List<AreaScript> { A[3] };
            gm.rainAreaScripts = new List<AreaScript> { A[5] };
            gm.ginsengGoHomeArea = A[1];
            gm.outroArea = A[0];
            gm.curPlayerArea = A[0];
            // Walls are built last because BuildWalls reads home's narrowed width and the beetle
            // area's limitNorth flag. Built any earlier, home would get ±6 walls and the beetle
            // area a front wall at 6.
            foreach (var a in A) BuildWalls(a);
        }

        /// <summary>
        /// Walls on the four sides, just past each edge line: crossing an open edge still starts the
        /// area change, and a refused one holds the player in the area; a limitNorth area's north
        /// wall stands at z = 12.
        /// </summary>
        static void BuildWalls(AreaScript a)
        {
            const float thick = 1f, height = 3f;
            float front = a.limitNorth ? LimitNorthZ : a.maxDstFront;
            // For a plain area the inner faces are at ±6.5. Home's side faces are at ±3.5. The
            // beetle area's north face is at 12 + 0.5 = 12.5.
            float left = a.maxDstLeft - WallGap, right = a.maxDstRight + WallGap, back = a.maxDstBack - WallGap, north = front + WallGap;
            // For the beetle area, midZ = (-6.5 + 12.5) / 2 = 3 and depth = 19 + 2 = 21, so its
            // side walls run from z = -7.5 to 13.5.
            float midX = (left + right) * 0.5f, midZ = (back + north) * 0.5f;
            // Each span adds one thickness at both ends, so the walls overlap at the corners. For
            // a plain area, width = 13 + 2 = 15, running from -7.5 to 7.5.
            float width = right - left + thick * 2f, depth = north - back + thick * 2f;
            // Each wall is centred half a thickness beyond its line, so its inner face lies on the
            // line. Its centre is half the height up, so it stands on the ground top at y = 0. For
            // a plain area the left wall's centre x is -6.5 - 0.5 = -7.
            Wall("wallLeft", a, new Vector3(left - thick * 0.5f, height * 0.5f, midZ), new Vector3(thick, height, depth));
            Wall("wallRight", a, new Vector3(right + thick * 0.5f, height * 0.5f, midZ), new Vector3(thick, height, depth));
            Wall("wallBack", a, new Vector3(midX, height * 0.5f, back - thick * 0.5f), new Vector3(width, height, thick));
            Wall("wallFront", a, new Vector3(midX, height * 0.5f, north + thick * 0.5f), new Vector3(width, height, thick));
        }

        static void Wall(string name, AreaScript area, Vector3 position, Vector3 size)
        {
            var go = Obj(name, area.transform, position);
            // Walls carry WallLayer, which is the only layer the beetle's collide mask includes.
            go.layer = WallLayer;
            go.AddComponent<BoxCollider>().size = size;
        }

        static void Link(AreaScript a, AreaScript back = null, AreaScript front = null, AreaScript left = null, AreaScript right = null)
        {
            // The default arguments are null, so every side not named in the call is cleared.
            a.areaBack = back;
            a.areaFront = front;
            a.areaLeft = left;
            a.areaRight = right;
        }

        /// <summary>A text bubble: content/text (TextMeshPro), a back mesh, three blank back meshes.</summary>
        public static NpcText BuildNpcText(string name, Transform parent, NpcText.TextType type, AreaScript area, CharacterMotor follow, bool canBeTalkedTo)
        {
            var go = Obj(name, parent);
            var content = Obj("content", go.transform);
            // The TextMeshPro goes under content/text. The NpcText itself lies on the bubble root
            // and keeps no reference to its text.
            Text("text", content.transform);
            var npc = go.AddComponent<NpcText>();
            npc.myTextType = type;
            npc.myAreaScript = area;
            npc.characterFollow = follow;
            npc.canBeTalkedTo = canBeTalkedTo;
            // These are defaults. Bubble replaces camMonologueOffX with NpcCamLean for every NPC
            // bubble.
            npc.objectScale = 1f;
            npc.camMonologueOffX = 0f;
            npc.lineMat = new Material();
            npc.backMeshes = new[] { new Mesh(), new Mesh(), new Mesh() };
            npc.myBackMeshRenderer = Back("back", content.transform);
            // Back creates its MeshFilter before the renderer, so this lookup finds it.
            npc.myBackMeshFilter = npc.myBackMeshRenderer.GetComponent<MeshFilter>();
            // Every bubble built through here is registered, including those made by Bubble, so
            // NpcTexts lists all bubbles of the Main scene.
            NpcTexts.Add(npc);
            return npc;
        }

        // ---- small builders ----

        public static GameObject Obj(string name, Transform parent, Vector3 localPosition = default)
        {
            var go = new GameObject(name);
            // Parenting happens before the position is set, and the local values are kept. With no
            // parent, the local position is the world position.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// The GameObject overload parents under that object's transform.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent) => Obj(name, parent.transform);

        /// <summary>A screen text: TextMeshPro with the text effects the menus read.</summary>
        public static TextMeshPro Text(string name, Transform parent)
        {
            var go = Obj(name, parent);
            go.AddComponent<MeshRenderer>();
            var t = go.AddComponent<TextMeshPro>();
            // Every screen text gets the same three vertex effects, whether it sits on the screen,
            // in a menu or in a bubble.
            go.AddComponent<VertexColorDual>();
            go.AddComponent<VertexWaveExtended>();
            go.AddComponent<VertexJitter>();
            return t;
        }

        /// <summary>A blank back plate: MeshRenderer and MeshFilter.</summary>
        public static MeshRenderer Back(string name, Transform parent)
        {
            var go = Obj(name, parent);
            go.AddComponent<MeshFilter>();
            var r = go.AddComponent<MeshRenderer>();
            // Each plate gets its own new material, so no two plates share one.
            r.sharedMaterial = new Material();
            return r;
        }
    }
}
