// The example's prefab templates: a PrefabManager whose arrays point at template objects kept under
// an inactive root (bodies, heads, the sword, markers, pickups, effects and the weak enemy), which
// PrefabManager clones. Art is blank placeholders.
using System;
using TMPro;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The PrefabManager (at the scene root) and its templates under <paramref name="templatesRoot"/>.</summary>
        public static PrefabManager BuildPrefabs(Transform templatesRoot)
        {
            var t = templatesRoot;
            // The PrefabManager is made at the scene root, not under templatesRoot.
            var pm = new GameObject("PrefabManager").AddComponent<PrefabManager>();
            // One body and head per character type (CharacterMotor uses bodyIndex = headIndex = type);
            // four looks for the player and the brother (SetupManager can pick index 3).
            int types = Enum.GetValues(typeof(CharacterMotor.CharacterType)).Length;
            int wasp = (int)CharacterMotor.CharacterType.Wasp;
            // Template i belongs to character type i, so every enum value has a body and a head.
            // Only the wasp body gets the sting pivot, and Winged decides whose wing renderers
            // start enabled.
            pm.bodyPrefabs = Templates(types, i => BodyTemplate("body" + i, t, i == wasp, Winged((CharacterMotor.CharacterType)i)));
            pm.headPrefabs = Templates(types, i => HeadTemplate("head" + i, t, false));
            // Four looks each for the player and the brother: none of these bodies has a sting,
            // and all their wing renderers start disabled.
            pm.playerBodyPrefabs = Templates(4, i => BodyTemplate("playerBody" + i, t, false, false));
            // Only the player's heads get HeadScript.isPlayer set.
            pm.playerHeadPrefabs = Templates(4, i => HeadTemplate("playerHead" + i, t, true));
            pm.brotherBodyPrefabs = Templates(4, i => BodyTemplate("brotherBody" + i, t, false, false));
            pm.brotherHeadPrefabs = Templates(4, i => HeadTemplate("brotherHead" + i, t, false));

            // Each of these arrays holds one template, so every clone of a kind comes from the
            // same object.
            pm.swordPrefabs = new[] { SwordTemplate(t) };
            pm.weaponPartPrefabs = new[] { WeaponPartTemplate(t) };

            var weaponMarker = Obj("weaponMarker", t);
            // The weapon marker's text sits at content/text and uses TextMeshPro, while the other
            // markers get a TextMesh from MarkerText.
            var text = Obj("text", Obj("content", weaponMarker));
            text.AddComponent<MeshRenderer>();
            text.AddComponent<TextMeshPro>();
            var wm = weaponMarker.AddComponent<WeaponMarker>();
            wm.objectScale = 0.05f;
            wm.lineMat = new Material();
            pm.weaponMarkerPrefabs = new[] { weaponMarker };

            var breakMarker = Obj("weaponBreakMarker", t);
            breakMarker.AddComponent<SwordBreakMarker>().objectScale = 0.05f;
            pm.weaponBreakMarkerPrefabs = new[] { breakMarker };

            var damageMarker = Obj("damageMarker", t);
            // The damage marker's text child sits directly under it, with no content object in
            // between, unlike the status and target markers.
            MarkerText(damageMarker.transform);
            damageMarker.AddComponent<DamageMarker>().objectScale = 0.05f;
            pm.damageMarkerPrefabs = new[] { damageMarker };

            var statusMarker = Obj("statusMarker", t);
            MarkerText(Obj("content", statusMarker).transform);
            statusMarker.AddComponent<StatusMarker>().objectScale = 0.05f;
            pm.statusMarkerPrefabs = new[] { statusMarker };

            var targetMarker = Obj("targetMarker", t);
            MarkerText(Obj("content", targetMarker).transform);
            var tm = targetMarker.AddComponent<TargetMarker>();
            tm.objectScale = 0.05f;
            // Three icon materials for the target marker to choose among.
            tm.iconMaterials = new[] { new Material(), new Material(), new Material() };
            pm.targetMarkerPrefabs = new[] { targetMarker };

            // Pickups bounce off colliders on the ground and wall layers.
            int collide = (1 << GroundLayer) | (1 << WallLayer);
            var leaf = Obj("leafCurrency", t);
            var leafContent = Obj("content", leaf).transform;
            // One child is made under content for each LeafCurrency.CurrencyType name.
            foreach (var colour in Enum.GetNames(typeof(LeafCurrency.CurrencyType))) Obj(colour, leafContent);
            leaf.AddComponent<LeafCurrency>().collideLayerMasks = collide;
            pm.leafCurrencyPrefabs = new[] { leaf };

            var ginseng = Obj("ginseng", t);
            Obj("content", ginseng);
            ginseng.AddComponent<GinsengScript>().collideLayerMasks = collide;
            pm.ginsengPrefabs = new[] { ginseng };

            var rainDrop = Obj("rainDrop", t);
            Obj("content", rainDrop);
            var shadow = Obj("shadow", rainDrop);
            shadow.AddComponent<MeshRenderer>();
            // The shadow is a sibling of content, handed to RainDrop as its shadow transform.
            rainDrop.AddComponent<RainDrop>().myShadowTransform = shadow.transform;
            pm.rainDropPrefabs = new[] { rainDrop };

            // The weak enemy is a full rig, built at the templates root with no area and not
            // player-controlled, so BuildCharacter gives it the override weapon.
            pm.weakGenericEnemyPrefabs = new[]
            {
                BuildCharacter("weakGenericEnemy", t, t.position, CharacterMotor.CharacterType.GenericWeak, null, false).gameObject,
            };

            pm.whiteOrbPrefabs = new[] { Effect("whiteOrb", t) };
            // Five impact particle templates, impactParticles0 to impactParticles4.
            pm.impactParticlesPrefabs = Templates(5, i => Effect("impactParticles" + i, t));
            pm.stepParticlesPrefabs = new[] { Effect("stepParticles", t) };
            pm.raindropParticlesPrefabs = new[] { Effect("raindropParticles", t) };
            pm.smallTeaCupPrefabs = new[] { Obj("smallTeaCup", t) };
            return pm;
        }

        /// <summary>
        /// Calls build for each index from 0 up to count - 1, in order; a count of 0 gives an empty
        /// array.
        /// </summary>
        static GameObject[] Templates(int count, Func<int, GameObject> build)
        {
            var all = new GameObject[count];
            for (int i = 0; i < count; i++) all[i] = build(i);
            return all;
        }

        /// <summary>The kinds that wear their wings; the others' wings show only where the game turns them on.</summary>
        static bool Winged(CharacterMotor.CharacterType type) =>
            type == CharacterMotor.CharacterType.Fly || type == CharacterMotor.CharacterType.Wasp || type == CharacterMotor.CharacterType.HeavyBug;

        /// <summary>A body: `wingContainer` with two wings (MeshRenderer, shown when winged); the wasp's adds `base/stingPivot`.</summary>
        static GameObject BodyTemplate(string name, Transform parent, bool sting, bool winged)
        {
            // Every body has both wings; only the enabled flag of their MeshRenderers differs by
            // kind.
            var body = Obj(name, parent);
            var wings = Obj("wingContainer", body).transform;
            Obj("wingLeft", wings).AddComponent<MeshRenderer>().enabled = winged;
            Obj("wingRight", wings).AddComponent<MeshRenderer>().enabled = winged;
            if (sting) Obj("stingPivot", Obj("base", body));
            return body;
        }

        /// <summary>An effect that removes itself after its lifetime.</summary>
        static GameObject Effect(string name, Transform parent)
        {
            // Every effect template removes itself after EffectLifeTime.
            var go = Obj(name, parent);
            go.AddComponent<RemoveSelf>().lifeTime = EffectLifeTime;
            return go;
        }

        /// <summary>
        /// One second, the lifetime of each effect template made by Effect.
        /// </summary>
        public const float EffectLifeTime = 1f;

        /// <summary>A head: HeadScript with `base/face` holding two eyes and a mouth (a child per face state) and two antennae.</summary>
        static GameObject HeadTemplate(string name, Transform parent, bool player)
        {
            var head = Obj(name, parent);
            var face = Obj("face", Obj("base", head)).transform;
            // Each eye, and the mouth, gets one child per state, such as eyeNormal or mouthSad.
            string[] states = { "Normal", "Combat", "Defeated", "Sad" };
            var eyes = Obj("eyes", face).transform;
            foreach (var eye in new[] { "eyeLeft", "eyeRight" })
            {
                var e = Obj(eye, eyes).transform;
                foreach (var state in states) Obj("eye" + state, e);
            }
            var mouth = Obj("mouth", face).transform;
            foreach (var state in states) Obj("mouth" + state, mouth);
            var antennae = Obj("antennaContainer", face).transform;
            // The loop runs for side -1 and then 1: the left antenna sits at x = -0.3 and the
            // right at +0.3, with the x of its directions mirrored the same way.
            for (int side = -1; side <= 1; side += 2)
            {
                var antenna = Obj(side < 0 ? "antennaLeft" : "antennaRight", antennae, new Vector3(side * 0.3f, 0.5f, 0f));
                var a = antenna.AddComponent<AntennaScript>();
                a.baseTransform = antenna.transform;
                a.midTransform = Obj("mid", antenna).transform;
                a.tipTransform = Obj("tip", antenna).transform;
                a.directions = new Vector3(side * 0.1f, 0.3f, 0.1f);
                // The tube is drawn from the antenna's base to its tip.
                var tube = antenna.AddComponent<DrawTubeFromTo>();
                tube.fromTransform = a.baseTransform;
                tube.toTransform = a.tipTransform;
                tube.tubeMaterial = new Material();
                tube.tubeRadius = 0.02f;
                tube.tubeCrossSegments = 6;
            }
            var script = head.AddComponent<HeadScript>();
            script.isPlayer = player;
            script.antennaContainer = antennae;
            return head;
        }

        /// <summary>
        /// The sword: WeaponScript with `content/rotatePart` holding `bases/class/type/item` (items 0..4
        /// show durability 4..0), `trail` (MeleeWeaponTrail) and `trailEnd`.
        /// </summary>
        static GameObject SwordTemplate(Transform parent)
        {
            // The bases hold one child for each weapon class and each type under it, with five
            // items named "0" to "4" under each; the number of items is classes × types × 5.
            var sword = Obj("sword", parent);
            var rotatePart = Obj("rotatePart", Obj("content", sword)).transform;
            var bases = Obj("bases", rotatePart).transform;
            foreach (var weaponClass in Enum.GetNames(typeof(WeaponData.WeaponClass)))
            {
                var classT = Obj(weaponClass, bases).transform;
                foreach (var weaponType in Enum.GetNames(typeof(WeaponData.WeaponType)))
                {
                    var typeT = Obj(weaponType, classT).transform;
                    for (int item = 0; item < 5; item++) Obj(item.ToString(), typeT);
                }
            }
            Obj("trail", rotatePart).AddComponent<MeleeWeaponTrail>();
            Obj("trailEnd", rotatePart);
            var weapon = sword.AddComponent<WeaponScript>();
            // Set so the sword template is not treated as dropped when it starts.
            weapon.droppedOnStart = false;
            weapon.groundLayerMask = 1 << GroundLayer;
            return sword;
        }

        /// <summary>A broken-off piece: WeaponPart with `content/rotatePart/bases`, one MeshRenderer child per weapon type.</summary>
        static GameObject WeaponPartTemplate(Transform parent)
        {
            var part = Obj("weaponPart", parent);
            // The nesting is content/rotatePart/bases, and baseContainer points at bases.
            var bases = Obj("bases", Obj("rotatePart", Obj("content", part))).transform;
            foreach (var weaponType in Enum.GetNames(typeof(WeaponData.WeaponType)))
                Obj(weaponType, bases).AddComponent<MeshRenderer>();
            var wp = part.AddComponent<WeaponPart>();
            wp.baseContainer = bases;
            wp.groundLayerMask = 1 << GroundLayer;
            return part;
        }

        /// <summary>A marker's `text` child: TextMesh and MeshRenderer.</summary>
        static void MarkerText(Transform parent)
        {
            // Uses TextMesh, not TextMeshPro.
            var text = Obj("text", parent);
            text.AddComponent<MeshRenderer>();
            text.AddComponent<TextMesh>();
        }
    }
}
