// Rule tests of components with no place in the example's world, each in a scene of its own, and of the TMP validators.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class ComponentTests : IDisposable
{
    /// <summary>
    /// Probe gives the copy tests three kinds of member: a public field, a private field that only
    /// its Secret property reaches, and a property over the object's name.
    /// </summary>
    public class Probe : MonoBehaviour
    {
        public const int Max = 3;
        public int count;
        /// <summary>
        /// Only Secret reaches this field. GetCopyOf is expected to carry it over, which shows that
        /// it copies properties, while CopyComponent is expected to leave it at 0.
        /// </summary>
        float secret;
        /// <summary>
        /// Label reads and writes the Object name, so copying Label renames the destination's
        /// GameObject, and not copying it leaves the destination's own name.
        /// </summary>
        public string Label { get => name; set => name = value; }
        public float Secret { get => secret; set => secret = value; }
    }

    /// <summary>
    /// Set by SettledDummy. Dispose clears the static GameManager.instance only while it still
    /// points at this manager, so it leaves alone a manager set some other way.
    /// </summary>
    GameManager gm;

    /// <summary>
    /// xUnit builds a fresh instance per test, so every test starts from a reset host with a scene
    /// of its own.
    /// </summary>
    public ComponentTests() => Host.Reset();

    public void Dispose()
    {
        Host.Reset();
        if (ReferenceEquals(GameManager.instance, gm)) GameManager.instance = null;
    }

    /// <summary>
    /// Steps n host frames. Afterwards it fails if the host counted any exception, and it reports
    /// the last one, so an error inside a component's frame fails the test there.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
        Assert.True(Host.ExceptionCount == 0, Host.LastException?.ToString());
    }

    /// <summary>A component on an inactive object: it gets no messages, only its fields are read.</summary>
    static T Idle<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        // The object is deactivated before AddComponent, so Unity does not send the new component
        // Awake or any later frame messages.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Compares by straight-line distance with a default tolerance of 0.001, and names both vectors
    /// in the failure.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 1e-3f) =>
        Assert.True(Vector3.Distance(want, got) <= tol, "want " + want + ", got " + got);

    // TMP validators, fed as TMP_InputField feeds them: the validator writes the field, '\0' rejects.
    static (string text, int caret) Feed(TMP_InputValidator v, string typed)
    {
        string text = "";
        int caret = 0;
        // Starts from empty text with the caret at 0 and feeds the characters in order. The return
        // value is dropped because the validator writes text and caret itself.
        foreach (char ch in typed) v.Validate(ref text, ref caret, ch);
        return (text, caret);
    }

    /// <summary>
    /// The 'a' is rejected, so "12a3" gives "123" with the caret after the third digit.
    /// </summary>
    [Fact]
    public void DigitValidator_InsertsDigitsAndSkipsOthers() =>
        Assert.Equal(("123", 3), Feed(new TMP_DigitValidator(), "12a3"));

    /// <summary>
    /// Ten digits come out as a 14-character number with the caret at its end.
    /// </summary>
    [Fact]
    public void PhoneValidator_FormatsTenDigits() =>
        Assert.Equal(("(555) 123-4567", 14), Feed(new TMP_PhoneNumberValidator(), "5551234567"));

    /// <summary>
    /// Digits past the tenth are dropped once the number is full.
    /// </summary>
    [Fact]
    public void PhoneValidator_FullNumberTakesNoMore() =>
        Assert.Equal("(555) 123-4567", Feed(new TMP_PhoneNumberValidator(), "5551234567890").text);

    /// <summary>
    /// A letter must return '\0' and leave both the text and the caret as they were, even partway
    /// through a phone number.
    /// </summary>
    [Fact]
    public void Validators_RejectLetters()
    {
        foreach (TMP_InputValidator v in new TMP_InputValidator[] { new TMP_DigitValidator(), new TMP_PhoneNumberValidator() })
        {
            string text = "(5";
            int caret = 2;
            Assert.Equal('\0', v.Validate(ref text, ref caret, 'a'));
            Assert.Equal(("(5", 2), (text, caret));
        }
    }

    [Fact]
    public void RotateSelf_SwingsLocalRotationAroundStart()
    {
        var t = new GameObject("swing").transform;
        // The parent is turned 90 degrees so that a swing applied in world space would not match
        // the expected local rotation.
        t.SetParent(new GameObject("parent").transform);
        t.parent.rotation = Quaternion.Euler(0, 90, 0);
        t.localRotation = Quaternion.Euler(20, 30, 0);
        var start = t.localRotation;
        var r = t.gameObject.AddComponent<RotateSelf>();
        r.time = new Vector3(0, 2, 0);
        r.fac = new Vector3(0, 10, 0);
        float widest = 0;
        for (int i = 0; i < 120; i++)
        {
            Frames(1);
            // The expected rotation is the start rotation times a yaw of sin(time × 2) × 10
            // degrees, using the time and fac values set above.
            var want = start * Quaternion.Euler(0, Mathf.Sin(Time.time * 2) * 10, 0);
            Assert.True(Quaternion.Angle(want, t.localRotation) < 0.2f, "frame " + i);
            widest = Mathf.Max(widest, Quaternion.Angle(start, t.localRotation));
        }
        // Over 120 frames the widest swing from the start must reach the amplitude of about 10
        // degrees, so the run has to pass a peak of the sine.
        Assert.InRange(widest, 9.8f, 10.2f);
    }

    [Fact]
    public void SetBetweenPoints_SitsHalfwayEachFixedStep()
    {
        var a = new GameObject("a").transform;
        var b = new GameObject("b").transform;
        a.position = new Vector3(1, 0, 0);
        var mid = new GameObject("mid").AddComponent<SetBetweenPoints>();
        mid.pointA = a;
        mid.pointB = b;
        var seen = new List<(Vector3 want, Vector3 got)>();
        var physics = Host.PhysicsStep;
        // The hook records, at each physics step, the midpoint of a and b beside mid's position. b
        // moves by (0.5, 1, -2) every frame, so a midpoint taken one step late would miss the
        // tolerance.
        Host.PhysicsStep = dt => seen.Add(((a.position + b.position) * 0.5f, mid.transform.position));
        try
        {
            for (int i = 0; i < 30; i++)
            {
                b.position += new Vector3(0.5f, 1, -2);
                Frames(1);
            }
        }
        finally { Host.PhysicsStep = physics; }
        // The hook must have run 24 or 25 times over the 30 frames, and each capture must match
        // its own midpoint.
        Assert.InRange(seen.Count, 24, 25);
        foreach (var s in seen) Near(s.want, s.got);
    }

    [Fact]
    public void RemoveAfterFreeze_GoesOnceSpawnerUnfreezes_StaysWithoutSpawner()
    {
        var character = Idle<CharacterMotor>("character");
        character.freeze = true;
        var spawned = new GameObject("spawned");
        spawned.AddComponent<RemoveAfterFreeze>().spawnedByCharacter = character;
        var orphan = new GameObject("orphan");
        orphan.AddComponent<RemoveAfterFreeze>();
        Frames(5);
        // Destroyed Unity objects compare equal to null, so these checks read as still there or
        // removed.
        Assert.True(spawned != null);
        character.freeze = false;
        Frames(1);
        // The spawned object goes within one frame of its character unfreezing, while the one with
        // no spawner set survives.
        Assert.True(spawned == null);
        Assert.True(orphan != null);
    }

    static Probe MakeProbe()
    {
        var p = new GameObject("source").AddComponent<Probe>();
        p.count = 7;
        p.Secret = 1.5f;
        // Setting Label renames the source object to "x".
        p.Label = "x";
        return p;
    }

    [Fact]
    public void GetCopyOf_CopiesFieldsAndPropertiesOfSameTypeOnly()
    {
        var src = MakeProbe();
        var dst = new GameObject("dest").AddComponent<Probe>();
        // GetCopyOf returns the destination itself. Count, the private field behind Secret, and
        // the name all come across.
        Assert.Same(dst, dst.GetCopyOf(src));
        Assert.Equal((7, 1.5f, "x"), (dst.count, dst.Secret, dst.Label));
        // Asked as Component with a RotateSelf source, the types differ and the result is null.
        Assert.Null(dst.GetCopyOf<Component>(src.gameObject.AddComponent<RotateSelf>()));
    }

    [Fact]
    public void AddComponentWithSource_AddsACopy()
    {
        var src = MakeProbe();
        var go = new GameObject("dest");
        // The AddComponent overload adds a new Probe to the destination and fills it from src.
        var copy = go.AddComponent(src);
        Assert.NotSame(src, copy);
        Assert.Same(copy, go.GetComponent<Probe>());
        Assert.Equal((7, 1.5f, "x"), (copy.count, copy.Secret, copy.Label));
    }

    [Fact]
    public void CopyComponent_CopiesPublicFieldsOnly()
    {
        var go = new GameObject("dest");
        var copy = GameObjectExtension.CopyComponent(MakeProbe(), go);
        Assert.Same(copy, go.GetComponent<Probe>());
        // Only public fields come over. Count is 7, Secret stays 0 because its field is private,
        // and Label stays "dest" because the name is the object's own.
        Assert.Equal((7, 0f, "dest"), (copy.count, copy.Secret, copy.Label));
    }

    // DummyScript: root at (0, 0, 0) rests its body at (0, 0.5, 0) and its head at (0, 1, 0).
    static readonly Vector3 Rest = new Vector3(0, 0.5f, 0);

    /// <summary>
    /// Installs an idle GameManager as the singleton with an empty character list that AddCharacter
    /// fills. Root, body and head all start at the origin, and 300 frames let the body settle at
    /// Rest.
    /// </summary>
    DummyScript SettledDummy()
    {
        gm = Idle<GameManager>("gm");
        gm.characters = new List<CharacterMotor>();
        GameManager.instance = gm;
        var d = new GameObject("dummy").AddComponent<DummyScript>();
        d.rootTransform = d.transform;
        d.bodyTransform = new GameObject("body").transform;
        d.headTransform = new GameObject("head").transform;
        Frames(300);
        Near(Rest, d.bodyTransform.position);
        return d;
    }

    void AddCharacter(Vector3 at)
    {
        // The character and its single joint motor are idle, so the joint stays where it is placed
        // and stands for the character's position.
        var joint = Idle<CustomJointMotor>("pelvis");
        joint.myTransform = joint.transform;
        joint.transform.position = at;
        var c = Idle<CharacterMotor>("character");
        c.inputJointMotors = new List<CustomJointMotor> { joint };
        gm.characters.Add(c);
    }

    [Fact]
    public void Dummy_SpringsBodyAndHeadAboveRoot()
    {
        var d = SettledDummy();
        Near(Rest + Vector3.up * 0.5f, d.headTransform.position);
        d.rootTransform.position = new Vector3(2, 0, 0);
        Frames(1);
        // One frame after the root jumps to x = 2, the body must lie strictly between the old and
        // new x: it moves, but does not snap.
        Assert.InRange(d.bodyTransform.position.x, 0.001f, 1.999f);
        Frames(300);
        Near(new Vector3(2, 0.5f, 0), d.bodyTransform.position);
    }

    [Fact]
    public void Dummy_IsPushedAsideByCharactersWithinReach()
    {
        var d = SettledDummy();
        // A character 0.3 to the body's right must push it left. One 2 away along z must not move
        // it, so its z has to stay at Rest.z.
        AddCharacter(Rest + new Vector3(0.3f, 0, 0));
        AddCharacter(Rest + new Vector3(0, 0, 2));
        Frames(120);
        Assert.True(d.bodyTransform.position.x < Rest.x - 0.005f, "body " + d.bodyTransform.position);
        Assert.Equal(Rest.z, d.bodyTransform.position.z, 3);
    }

    [Fact]
    public void Dummy_FreezeHoldsItUntilItsFramesRunOutOrUnFreeze()
    {
        var d = SettledDummy();
        // Freeze(30) keeps the body at Rest for 25 frames while the root is already at x = 2.
        // After the freeze frames run out, it follows.
        d.Freeze(30);
        d.rootTransform.position = new Vector3(2, 0, 0);
        Frames(25);
        Near(Rest, d.bodyTransform.position);
        Frames(300);
        Near(new Vector3(2, 0.5f, 0), d.bodyTransform.position);

        // A freeze long enough to outlast the test holds the body at x = 2 until UnFreeze, after
        // which it returns to Rest.
        d.Freeze(100000);
        d.rootTransform.position = Vector3.zero;
        Frames(60);
        Near(new Vector3(2, 0.5f, 0), d.bodyTransform.position);
        d.UnFreeze();
        Frames(300);
        Near(Rest, d.bodyTransform.position);
    }

    [Fact]
    public void Dummy_AHitWithDamageFreezesAndShovesIt()
    {
        var d = SettledDummy();
        // A PrefabManager with one damage marker prefab is in place before the hit.
        new GameObject("prefabs").AddComponent<PrefabManager>().damageMarkerPrefabs = new[] { new GameObject("marker") };
        d.myHittableScript.myHitDir = Vector3.right;
        // A hit from the right must freeze the dummy and set a positive x velocity target.
        d.myHittableScript.Hit(new GameObject("hitter").transform, 1, false, null, false, false);
        Assert.True(d.freeze);
        Assert.True(d.externalVelocityTarget.x > 0f);
    }

    [Fact]
    public void Dummy_ExternalVelocityShovesIt()
    {
        var d = SettledDummy();
        // An external velocity to the right must carry the body more than 0.05 past Rest within 15
        // frames without moving it along z.
        d.ApplyExternalVelocity(Vector3.right, 0.05f);
        Frames(15);
        Assert.True(d.bodyTransform.position.x > Rest.x + 0.05f, "body " + d.bodyTransform.position);
        Assert.Equal(Rest.z, d.bodyTransform.position.z, 3);
    }
}
