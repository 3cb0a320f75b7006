// The world's NPCs: the wounded bug at home, the border bug in the meadow, the snail, slug, heavy
// bug and old bug at the toll, the two walking sticks of the ferry and the dark frog by the stream,
// each with its text bubble and the GameManager reference NpcText reads.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>How far the camera tilts while an NPC talks (GameManager.camMonologueOffXTarget).</summary>
        const float NpcCamLean = 5f;

        static partial void BuildNpcContent(GameManager gm)
        {
            var A = Areas;
            // Between the player's start at the back of home (out of his 6.5-unit range) and the
            // front exit, so every way out or to the start sword behind him passes within it.
            gm.woundedBugCharacter = Npc(gm, "woundedBug", A[0], new Vector3(0f, 0f, 2f), CharacterMotor.CharacterType.Generic, NpcText.TextType.WoundedBug, false);
            gm.borderBugCharacter = Npc(gm, "borderBug", A[1], new Vector3(-5f, 0f, 5f), CharacterMotor.CharacterType.Generic, NpcText.TextType.BorderBug, false);

            // Toll: the snail sits by the way north and crawls aside once paid. The NPCs stand off the
            // straight ways between the spawns and the edges, out of talking range of every spawn (a
            // talk started under the title would be cut off by GameManager 1965).
            var snail = Creature<SnailScript>("snail", A[2], new Vector3(-3.5f, 0f, 3.5f));
            snail.myAreaScript = A[2];
            snail.bodyMat = new Material();
            snail.payedTransform = Obj("snailPayed", A[2].transform, new Vector3(-5f, 0f, 5f)).transform;
            gm.snailCharacter = snail;
            Bubble("SnailText", A[2], NpcText.TextType.Snail, null, true);

            var slug = Creature<SlugScript>("slug", A[2], new Vector3(-4f, 0f, -3.5f));
            slug.myAreaScript = A[2];
            slug.bodyMat = new Material();
            slug.bodyTipTransform = Obj("tip", slug.transform.Find("content")).transform;
            gm.slugCharacter = slug;
            Bubble("SlugText", A[2], NpcText.TextType.Slug, null, false);

            gm.heavyBugCharacter = Npc(gm, "heavyBug", A[2], new Vector3(4.5f, 0f, -2.5f), CharacterMotor.CharacterType.HeavyBug, NpcText.TextType.HeavyBug, true);
            gm.oldBugCharacter = Npc(gm, "oldBug", A[2], new Vector3(4.5f, 0f, 2.5f), CharacterMotor.CharacterType.OldBug, NpcText.TextType.OldBug, true);

            // The ferry: stick 0 on the south-east bank of stream west, stick 1 on the west bank of
            // stream east; each lands the player at the spawn by the other (the left one of stream
            // east, the back one of stream west).
            gm.walkingStickCharacters = new[]
            {
                Stick(0, A[3], new Vector3(3f, 0f, -4.5f), A[4], GameManager.AreaEnterType.Right),
                Stick(1, A[4], new Vector3(-4f, 0f, 0f), A[3], GameManager.AreaEnterType.Front),
            };

            // The dark frog keeps his sword put away until his last line turns him hostile.
            var frog = Npc(gm, "darkFrog", A[4], new Vector3(5f, 0f, 5.5f), CharacterMotor.CharacterType.Frog, NpcText.TextType.DarkFrog, true);
            frog.isDarkFrog = true;
            frog.noWeapon = false;
            frog.hideSword = true;
            frog.overrideNameString = "dark blade";
            gm.darkFrogCharacter = frog;
        }

        /// <summary>
        /// A friendly, unarmed character looking at the player, with its bubble. Like the enemies it
        /// stands at the scene root (CharacterMotor hides its own parts outside its area), so its
        /// save index, the order its Start runs, does not depend on the order areas are visited.
        /// </summary>
        static CharacterMotor Npc(GameManager gm, string name, AreaScript area, Vector3 position, CharacterMotor.CharacterType type, NpcText.TextType textType, bool canBeTalkedTo)
        {
            var motor = BuildCharacter(name, null, position, type, area, false);
            motor.isFriendly = true;
            motor.noWeapon = true;
            motor.lookAtPlayer = true;
            Bubble(name + "Text", area, textType, motor, canBeTalkedTo);
            return motor;
        }

        static NpcText Bubble(string name, AreaScript area, NpcText.TextType type, CharacterMotor follow, bool canBeTalkedTo)
        {
            var npc = BuildNpcText(name, area.transform, type, area, follow, canBeTalkedTo);
            npc.camMonologueOffX = NpcCamLean;
            return npc;
        }

        /// <summary>A snail, slug or walking stick: the script on a root with `content` and `content/head`.</summary>
        static T Creature<T>(string name, AreaScript area, Vector3 position) where T : MonoBehaviour
        {
            var root = Obj(name, area.transform, position);
            var content = Obj("content", root.transform);
            Obj("head", content.transform, new Vector3(0f, 1f, 0.5f));
            return root.AddComponent<T>();
        }

        static WalkingStickScript Stick(int index, AreaScript area, Vector3 position, AreaScript bringTo, GameManager.AreaEnterType enterType)
        {
            var stick = Creature<WalkingStickScript>("walkingStick" + index, area, position);
            var content = stick.transform.Find("content");
            stick.myAreaScript = area;
            stick.bodyMat = new Material();
            stick.midMeshUse = new Mesh();
            stick.bodyTipTransform = Obj("bodyTip", content).transform;
            stick.oarTransform = Obj("oar", content, new Vector3(0.4f, 0.8f, 0.3f)).transform;
            var text = Bubble("WalkingStickText" + index, area, NpcText.TextType.WalkingStick, null, true);
            text.walkingStickCharacterIndex = index;
            text.walkingStickAreaBringTo = bringTo;
            text.walkingStickAreaEnterType = enterType;
            return stick;
        }
    }
}
