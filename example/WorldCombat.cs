// The world's fighters and the player's health bar: a respawning generic enemy in the meadow, a fly
// in stream west, the ant ambush in stream east, and the frog, wasp and hourglass beetle bosses with
// the beetle's wall.
// Their save index is the order their Start runs, so they are built in this fixed order.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildCombatContent(GameManager gm)
        {
            var A = Areas;
            // The player's health bar (UIBar finds the player in Start; the weapons part builds the
            // pressure bar).
            var bar = Obj("healthBar", gm.playerUIObject).AddComponent<UIBar>();
            bar.myBarType = UIBar.BarType.Health;
            bar.isPlayer = true;
            bar.barMeshRenderer = Back("bar", bar.transform);
            bar.matUse = new Material();

            // BuildCharacter arms every enemy with an override weapon (damage 2, durability 4). The
            // meadow's and stream west's foes roam (up to 2 on each axis) in a far corner, so
            // they spot (2.5) no one on the ways between the spawns and the NPCs.
            var generic = Fighter("genericEnemy", A[1], new Vector3(5f, 0f, 5f), CharacterMotor.CharacterType.Generic, 0.25f);
            generic.doRespawn = true;

            Fighter("fly", A[3], new Vector3(4.5f, 0f, 5f), CharacterMotor.CharacterType.Fly, 0.2f).isFlying = true;

            // After the ginseng only the front exit opens (GameManager 2904), so the way home runs
            // through the ambush: stream east, whose front edge leads home. Its only other way is
            // the ferry to stream west.
            gm.ginsengGoHomeArea = A[4];
            A[4].areaFront = A[0];
            // Friendly with the sword put away until "GET THEM!!!" (NpcText 704) turns them.
            // Back and west, within 3 of the back spawn (the ambush's reach, NpcText 886), so the
            // fight stays off the way home and away from the dark frog's corner.
            var leader = Fighter("antLeader", A[4], new Vector3(-1.5f, 0f, -3.5f), CharacterMotor.CharacterType.Ant, 0.2f);
            var follower = Fighter("antFollower", A[4], new Vector3(-0.75f, 0f, -4.5f), CharacterMotor.CharacterType.Ant, 0.2f);
            foreach (var ant in new[] { leader, follower })
            {
                ant.isGinsengAmbush = true;
                ant.isFriendly = true;
                ant.hideSword = true;
                // A spear reaches twice as far (CharacterMotor 1910): ants keep 2 away (2554).
                ant.overrideWeaponClass = WeaponData.WeaponClass.Spear;
            }
            follower.notActiveAttack = true;
            follower.notActiveAttackLeaderFollow = leader;
            gm.ambushLeaderCharacter = leader;
            BuildNpcText("AmbushText", A[4].transform, NpcText.TextType.Ambush, A[4], leader, false);

            var frog = Fighter("frog", A[6], new Vector3(0f, 0f, 2.5f), CharacterMotor.CharacterType.Frog, 0.2f);
            frog.hasTongue = true;
            frog.tongueMat = new Material();
            frog.tongueBaseTransform = Obj("tongueBase", frog.transform, new Vector3(0f, 1.2f, 0.2f)).transform;
            frog.tongueBaseTransform.localScale = Vector3.one * 0.05f;
            frog.tongueTipTransform = Obj("tongueTip", frog.transform, new Vector3(0f, 1.2f, 0.3f)).transform;
            frog.tongueTipTransform.localScale = Vector3.one * 0.08f;

            // The wasp's body template carries base/stingPivot (Prefabs.cs).
            Fighter("wasp", A[7], new Vector3(0f, 0f, 2.5f), CharacterMotor.CharacterType.Wasp, 0.2f).isFlying = true;

            var beetle = Fighter("hourglassBeetle", A[8], new Vector3(0f, 0f, 3.5f), CharacterMotor.CharacterType.HourglassBeetle, 0.2f);
            beetle.isDigging = true;
            beetle.hourglassBeetleCollideLayerMask = 1 << WallLayer;
            // A low wall across the middle, between the player's way in and the beetle.
            var wall = Obj("beetleWall", A[8].transform, new Vector3(0f, 0.75f, -0.5f));
            wall.layer = WallLayer;
            wall.AddComponent<BoxCollider>().size = new Vector3(3f, 1.5f, 0.5f);
        }

        /// <summary>
        /// An enemy at the scene root: CharacterMotor hides its own parts outside its area (Update
        /// 1277), and it must keep running there to respawn (1212) once the player has left.
        /// </summary>
        static CharacterMotor Fighter(string name, AreaScript area, Vector3 position, CharacterMotor.CharacterType type, float blockChance)
        {
            var motor = BuildCharacter(name, null, position, type, area, false);
            motor.blockChance = blockChance;
            return motor;
        }
    }
}
