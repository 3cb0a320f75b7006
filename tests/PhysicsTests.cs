// The rules the walking rests on: the physics step (joints pulled after CharacterController.Move,
// jointed parts turned with the body torque turns, gravity and the joint motor's upward force,
// Linecast), CharacterController.Move stopping at boxes, and CustomJointMotor's ground snap.
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    const int Ground = 8, Wall = 9;

    public PhysicsTests() { Host.Reset(); }

    static Rigidbody Body(string name, Vector3 position, float mass = 1f, bool gravity = false)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        body.useGravity = gravity;
        return body;
    }

    static void Join(Rigidbody body, Rigidbody to, Vector3 anchor, Vector3 connectedAnchor)
    {
        var joint = body.gameObject.AddComponent<HingeJoint>();
        joint.autoConfigureConnectedAnchor = false;
        joint.connectedBody = to;
        joint.anchor = anchor;
        joint.connectedAnchor = connectedAnchor;
    }

    static BoxCollider Box(Vector3 position, int layer)
    {
        var go = new GameObject("box");
        go.transform.position = position;
        go.layer = layer;
        return go.AddComponent<BoxCollider>();
    }

    /// <summary>Frames until one fixed step (FixedUpdates, then the physics step) has run.</summary>
    static void FixedStep()
    {
        int before = (int)System.Math.Floor(Time.time / Time.fixedDeltaTime + 1e-4f);
        while ((int)System.Math.Floor(Time.time / Time.fixedDeltaTime + 1e-4f) == before) Host.Frame();
    }

    [Fact]
    public void JointsPullBodiesAfterAControllerMoveByTheirMassShare()
    {
        var foot = Body("foot", Vector3.zero);
        var controller = foot.gameObject.AddComponent<CharacterController>();
        var knee = Body("knee", new Vector3(0f, 1f, 0f), 1f);
        Join(knee, foot, Vector3.zero, new Vector3(0f, 1f, 0f));

        controller.Move(new Vector3(1f, 0f, 0f));
        Assert.Equal(new Vector3(1f, 0f, 0f), foot.position);
        Physics.Simulate(0.02f);
        Assert.Equal(1f, knee.position.x, 3);
        Assert.Equal(1f, foot.position.x, 3);
        Assert.True(knee.velocity.x > 0f, "the velocity does not follow the correction");

        // Two free bodies meet at the point weighted by mass: the light one moves 3/4 of the gap.
        var light = Body("light", new Vector3(5f, 0f, 0f), 1f);
        var heavy = Body("heavy", new Vector3(5f, 0f, 1f), 3f);
        Join(heavy, light, Vector3.zero, Vector3.zero);
        Physics.Simulate(0.02f);
        Assert.Equal(0.75f, light.position.z, 3);
        Assert.Equal(0.75f, heavy.position.z, 3);

        // A kinematic body is not pulled.
        light.isKinematic = true;
        heavy.position = new Vector3(5f, 0f, 2f);
        Physics.Simulate(0.02f);
        Assert.Equal(0.75f, light.position.z, 3);
        Assert.Equal(0.75f, heavy.position.z, 3);
    }

    static float Heading(Rigidbody b) => Mathf.Atan2(b.transform.forward.x, b.transform.forward.z) * Mathf.Rad2Deg;

    [Fact]
    public void PartsJointedToABodyThatTorqueTurnsTurnWithIt()
    {
        // As the example's rigs are joined: pelvis -> knee -> foot (each joint on the upper part),
        // and an arm whose joint hangs it from the pelvis.
        var pelvis = Body("pelvis", new Vector3(0f, 1f, 0f));
        var knee = Body("knee", new Vector3(0f, 0.5f, 0f));
        var foot = Body("foot", Vector3.zero);
        foot.gameObject.AddComponent<CharacterController>();
        var arm = Body("arm", new Vector3(0.3f, 1.2f, 0f));
        var frozen = Body("frozen", new Vector3(0f, 0.5f, 1f));
        frozen.isKinematic = true;
        Join(pelvis, knee, Vector3.zero, new Vector3(0f, 0.5f, 0f));
        Join(knee, foot, Vector3.zero, new Vector3(0f, 0.5f, 0f));
        Join(arm, pelvis, Vector3.zero, new Vector3(0.3f, 0.2f, 0f));
        Join(pelvis, frozen, Vector3.zero, Vector3.zero);
        // The foot starts turned a quarter from the knee: it keeps that offset.
        foot.rotation = Quaternion.Euler(0f, 90f, 0f);
        Physics.Simulate(0.02f);

        pelvis.AddTorque(new Vector3(0f, 200f, 0f));
        Physics.Simulate(0.02f);
        float turned = Heading(pelvis);
        Assert.True(turned > 1f, "the pelvis did not turn");
        Assert.Equal(turned, Heading(knee), 2);
        Assert.Equal(turned, Heading(arm), 2);
        Assert.Equal(turned + 90f, Heading(foot), 2);
        Assert.Equal(0f, Heading(frozen), 2);
        Assert.Equal(Vector3.zero, foot.position);

        // A part turned by hand, with no torque, turns nothing.
        knee.rotation = Quaternion.Euler(0f, -30f, 0f);
        Physics.Simulate(0.02f);
        Assert.Equal(turned + 90f, Heading(foot), 2);
    }

    [Fact]
    public void MoveStopsAtTheFaceOfABoxItWouldEnterButNotInOneItIsInside()
    {
        var ground = Box(new Vector3(0f, -0.5f, 0f), Ground);
        ground.size = new Vector3(20f, 1f, 20f);
        var wall = Box(new Vector3(0f, 0.5f, 2f), Wall);
        var foot = new GameObject("foot");
        foot.transform.position = new Vector3(0f, 0.075f, 0f);
        var controller = foot.AddComponent<CharacterController>();

        // Over the ground, then up to the wall's face; the sideways part of the move goes on.
        Assert.Equal(CollisionFlags.None, controller.Move(new Vector3(0f, 0f, 1f)));
        Assert.Equal(CollisionFlags.Sides, controller.Move(new Vector3(0.5f, 0f, 1f)));
        Assert.Equal(0.5f, foot.transform.position.x, 3);
        Assert.Equal(1.5f, foot.transform.position.z, 2);
        Assert.True(foot.transform.position.z < 1.5f);
        // Down onto the ground: it stops at the surface.
        Assert.Equal(CollisionFlags.Below, controller.Move(new Vector3(0f, -0.5f, 0f)));
        Assert.Equal(0f, foot.transform.position.y, 2);
        // A foot sunk into the ground walks on; a switched-off wall stops nothing.
        foot.transform.position = new Vector3(-3f, -0.05f, 0f);
        controller.Move(new Vector3(0f, 0f, 1f));
        Assert.Equal(1f, foot.transform.position.z, 3);
        wall.enabled = false;
        foot.transform.position = new Vector3(0f, 0.075f, 1f);
        controller.Move(new Vector3(0f, 0f, 2f));
        Assert.Equal(3f, foot.transform.position.z, 3);
    }

    [Fact]
    public void GravityPullsDownAndTheJointMotorsUpwardForceLifts()
    {
        var falling = Body("falling", new Vector3(0f, 5f, 0f), 1f, true);
        var lifted = Body("lifted", new Vector3(2f, 5f, 0f), 1f, true);
        lifted.gameObject.AddComponent<CustomJointMotor>().applyUpwardsForce = true;
        FixedStep();
        Assert.Equal(-9.81f * 0.02f, falling.velocity.y, 3);
        Assert.True(falling.position.y < 5f);
        Assert.Equal(1.5f * 9.81f * 0.02f, lifted.velocity.y, 3);
        Assert.True(lifted.position.y > 5f);
    }

    [Fact]
    public void LinecastHitsTheNearestEnabledColliderOnTheMask()
    {
        var near = Box(new Vector3(0f, 0f, 2f), Ground);
        Box(new Vector3(0f, 0f, 4f), Wall);
        Vector3 from = Vector3.zero, to = new Vector3(0f, 0f, 10f);
        int both = (1 << Ground) | (1 << Wall);

        Assert.True(Physics.Linecast(from, to, out var hit, both));
        Assert.Same(near, hit.collider);
        Assert.Equal(1.5f, hit.point.z, 3);
        Assert.Equal(new Vector3(0f, 0f, -1f), hit.normal);
        Assert.True(Physics.Linecast(from, to, out hit, 1 << Wall));
        Assert.Equal(3.5f, hit.point.z, 3);
        near.enabled = false;
        Assert.True(Physics.Linecast(from, to, out hit, both));
        Assert.Equal(3.5f, hit.point.z, 3);
        Assert.False(Physics.Linecast(from, new Vector3(0f, 0f, 1f), out hit, both));
        // A zero-length line hits nothing, even inside a box.
        Assert.False(Physics.Linecast(new Vector3(0f, 0f, 4f), new Vector3(0f, 0f, 4f), out hit, both));
    }

    [Fact]
    public void GroundSnapHoldsPartsAtTheSurfaceOnTheGroundMaskOnly()
    {
        var ground = Box(new Vector3(0f, -0.5f, 0f), Ground);
        ground.size = new Vector3(20f, 1f, 20f);
        Rigidbody Part(float x, float y, int mask)
        {
            var body = Body("part", new Vector3(x, y, 0f));
            body.velocity = new Vector3(1f, -2f, 0f);
            var motor = body.gameObject.AddComponent<CustomJointMotor>();
            motor.checkForGround = true;
            motor.groundLayerMask = mask;
            return body;
        }
        var sunk = Part(0f, -0.3f, 1 << Ground);
        var high = Part(4f, 1f, 1 << Ground);
        var otherMask = Part(6f, -0.3f, 1 << Wall);
        FixedStep();

        Assert.Equal(0.075f, sunk.position.y, 3);
        Assert.Equal(0f, sunk.velocity.y, 3);
        Assert.True(sunk.velocity.x > 0.5f, "the sideways velocity was lost");
        Assert.True(high.position.y < 1f && high.position.y > 0.9f);
        Assert.True(otherMask.position.y < -0.3f);
    }
}
