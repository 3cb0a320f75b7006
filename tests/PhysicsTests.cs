// The rules the walking rests on: the physics step (joints pulled after CharacterController.Move,
// gravity and the joint motor's upward force, Linecast) and CustomJointMotor's ground snap.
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
