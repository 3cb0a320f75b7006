// The example's character rigs: a CharacterMotor root with `rotateTarget` and a `jointContainer` of
// jointed body parts (pelvis, spine, hips, knees, shoulders, elbows, hands, feet) standing on the
// ground, chained so that feet moved by CharacterController.Move carry the pelvis along.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Uniform scale of every body part: joint anchors are in these scaled local spaces.</summary>
        const float RigPartScale = 0.1f;

        /// <summary>
        /// A character whose pelvis stands 1.0 above <paramref name="position"/> (the world ground point
        /// under it), facing +z. Start makes the rest (Hittable, audio, body, head, status marker, sword).
        /// The player has no weapon at start; any other character carries an override weapon (level 1,
        /// damage 2, speed 1, durability 4) so its sword initialises; the caller may change both.
        /// </summary>
        public static CharacterMotor BuildCharacter(string name, Transform parent, Vector3 position, CharacterMotor.CharacterType type, AreaScript area, bool player)
        {
            var root = new GameObject(name);
            if (parent != null) root.transform.SetParent(parent, false);
            root.transform.position = position;

            // Added before the parts, so its FixedUpdate (which tests foot heights) runs before their
            // ground snap.
            var motor = root.AddComponent<CharacterMotor>();
            motor.myCharacterType = type;
            motor.playerControlled = player;
            motor.isPlayer = type == CharacterMotor.CharacterType.Player;
            motor.myAreaScript = area;
            motor.groundLayerMask = 1 << GroundLayer;
            // bodyPrefabs and headPrefabs hold one template per character type.
            motor.bodyIndex = (int)type;
            motor.headIndex = (int)type;
            motor.noWeapon = player;
            if (!player)
            {
                motor.overrideWeaponData = true;
                motor.overrideLevel = 1;
                motor.overrideDamage = 2;
                motor.overrideSpeed = 1;
                motor.overrideDurability = 4;
                motor.overrideNameString = "twig blade";
                motor.overrideWeaponType = WeaponData.WeaponType.Green;
                motor.overrideWeaponClass = WeaponData.WeaponClass.Sword;
            }

            Obj("rotateTarget", root.transform, new Vector3(0f, 1f, 1f));
            var joints = Obj("jointContainer", root.transform).transform;

            // Sibling order fixes the pair order: index 0 is the left side (x < 0).
            var pelvis = RigPart("pelvis", joints, new Vector3(0f, 1f, 0f), 1f);
            pelvis.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            var spine = RigPart("spine", joints, new Vector3(0f, 1.375f, 0f), 0.2f);
            var hips = RigPair("Hip", joints, 0.15f, 0.9f, 0f, 1.5f);
            var knees = RigPair("Knee", joints, 0.15f, 0.5f, 0f, 2f);
            var shoulders = RigPair("Shoulder", joints, 0.2f, 1.3f, 0f, 0.1f);
            var elbows = RigPair("Elbow", joints, 0.25f, 1.15f, 0f, 0.1f);
            var hands = RigPair("Hand", joints, 0.25f, 1f, 0.05f, 0.1f);
            var feet = RigPair("Foot", joints, 0.15f, 0.075f, 0f, 1f);

            // Joints are solved in the order they are added: from the feet up, then the upper body.
            for (int i = 0; i < 2; i++)
            {
                var foot = feet[i].gameObject;
                foot.AddComponent<CharacterController>();
                foot.GetComponent<CustomJointMotor>().checkForGround = true;
                // Gravity keeps a standing foot just under its rest height between ground snaps.
                feet[i].useGravity = true;
                Obj("tip", foot.transform, new Vector3(0f, 0f, 1f));
                RigJoint<HingeJoint>(knees[i], feet[i], new Vector3(0f, -1.25f, 0f), new Vector3(0f, 3f, 0f));
            }
            for (int i = 0; i < 2; i++)
                RigJoint<HingeJoint>(hips[i], knees[i], new Vector3(0f, -1.25f, 0f), new Vector3(0f, 2.75f, 0f));
            for (int i = 0; i < 2; i++)
                RigJoint<ConfigurableJoint>(pelvis, hips[i], new Vector3(i == 0 ? -1.5f : 1.5f, -1f, 0f), Vector3.zero);
            RigJoint<HingeJoint>(spine, pelvis, Vector3.zero, new Vector3(0f, 3.75f, 0f));
            for (int i = 0; i < 2; i++)
            {
                float side = i == 0 ? -1f : 1f;
                RigJoint<HingeJoint>(shoulders[i], pelvis, Vector3.zero, new Vector3(2f * side, 3f, 0f));
                RigJoint<ConfigurableJoint>(elbows[i], pelvis, Vector3.zero, new Vector3(2.5f * side, 1.5f, 0f));
                RigJoint<ConfigurableJoint>(hands[i], pelvis, Vector3.zero, new Vector3(2.5f * side, 0f, 0.5f));
                var elbow = elbows[i].GetComponent<CustomJointMotor>();
                elbow.isElbow = true;
                elbow.elbowIndex = i;
                hands[i].GetComponent<CustomJointMotor>().isHand = true;
            }
            return motor;
        }

        /// <summary>A body part: Rigidbody (no gravity while alive; ragdoll turns it on) and CustomJointMotor.</summary>
        static Rigidbody RigPart(string name, Transform joints, Vector3 localPosition, float mass)
        {
            var go = Obj(name, joints, localPosition);
            go.transform.localScale = Vector3.one * RigPartScale;
            var body = go.AddComponent<Rigidbody>();
            body.mass = mass;
            body.useGravity = false;
            body.drag = 10f;
            body.angularDrag = 10f;
            go.AddComponent<CustomJointMotor>().groundLayerMask = 1 << GroundLayer;
            return body;
        }

        /// <summary>The left and right part of a pair, mirrored in x.</summary>
        static Rigidbody[] RigPair(string name, Transform joints, float x, float y, float z, float mass) => new[]
        {
            RigPart("left" + name, joints, new Vector3(-x, y, z), mass),
            RigPart("right" + name, joints, new Vector3(x, y, z), mass),
        };

        /// <summary>A joint on <paramref name="body"/> pulling its anchor to <paramref name="connectedAnchor"/> on <paramref name="to"/>.</summary>
        static void RigJoint<T>(Rigidbody body, Rigidbody to, Vector3 anchor, Vector3 connectedAnchor) where T : Joint
        {
            var joint = body.gameObject.AddComponent<T>();
            joint.autoConfigureConnectedAnchor = false;
            joint.connectedBody = to;
            joint.anchor = anchor;
            joint.connectedAnchor = connectedAnchor;
        }
    }
}
