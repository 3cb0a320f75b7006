/*
 * Tests of the game's math helpers and of engine behaviour the game depends on, each run in a
 * fresh TestWorld. Recorder logs its lifecycle messages into one static list shared by every
 * instance, so a test clears it before acting. Destroyer calls Destroy inside Update and notes the
 * comparison made right after. The spawn test expects Awake during the spawn call and Start and
 * Update only at Host.Frame, so a field set in between reaches Start.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records its messages; tip points at a child of its own object.</summary>
public class Recorder : MonoBehaviour
{
    /// <summary>
    /// Static, so it gathers calls from every Recorder and keeps them between tests until cleared.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();
    public Transform tip;
    public int value;
    void Awake() => Calls.Add("Awake");
    void Start() => Calls.Add("Start " + value);
    void Update() => Calls.Add("Update");
}

/// <summary>Destroys its target in Update and notes whether it still compares non-null right after.</summary>
public class Destroyer : MonoBehaviour
{
    public GameObject target;
    public bool aliveAfterCall;
    void Update()
    {
        Destroy(target);
        // The test expects true here: the target only compares null once the frame ends.
        aliveAfterCall = target != null;
    }
}

/// <summary>Rules of the game's helpers and of the engine as the game relies on them.</summary>
public class EngineRuleTests : TestWorld
{
    [Fact]
    public void ConvertRangeClampsPastOldMaxAndSurvivesEmptyRange()
    {
        // CharacterMotor/DummyScript: a squared distance far past oldMax on a falling range.
        Assert.Equal(0f, BasicFunctions.ConvertRange(400f, 0f, 4f, 4f, 0f));
        // 9 is past oldMax 4, so the result is held at newMax 1.
        Assert.Equal(1f, BasicFunctions.ConvertRange(9f, 0f, 4f, 0f, 1f));
        // UIBar with a max of 0.
        Assert.False(float.IsNaN(BasicFunctions.ConvertRange(0f, 0f, 0f, 0f, 1f)));
    }

    [Fact]
    public void CollapsedSegmentGivesDistanceToThePoint()
    {
        var a = new Vector3(1f, 2f, 3f);
        // With both segment ends at a, the offset (3, 4, 0) gives the 3-4-5 distance 5, compared
        // to 4 decimals.
        Assert.Equal(5f, BasicFunctions.DistanceLineSegmentPoint(a, a, a + new Vector3(3f, 4f, 0f)), 4);
    }

    [Fact]
    public void SpringOvershootsThenSettlesOnTarget()
    {
        Vector3 velocity = Vector3.zero, current = Vector3.zero, target = new Vector3(1f, 0f, 0f);
        float furthest = 0f;
        for (int frame = 0; frame < 600; frame++)
        {
            // The returned velocity is added to current each frame, so the test can check that x
            // passes 1.01 at some frame and ends within 1e-4 of the target.
            velocity = BasicFunctions.SpringVector(velocity, current, target, 0.01f, 0.1f, 0.5f, 0.925f);
            current += velocity;
            furthest = Mathf.Max(furthest, current.x);
        }
        Assert.True(furthest > 1.01f, "no overshoot: " + furthest);
        Assert.True((current - target).magnitude < 1e-4f, "not settled: " + current);
    }

    [Fact]
    public void NoClipFromNullOrEmptyArray()
    {
        Assert.Null(BasicFunctions.PickRandomAudioClipFromArray(null));
        Assert.Null(BasicFunctions.PickRandomAudioClipFromArray(new AudioClip[0]));
    }

    [Fact]
    public void SpawnedCopyWakesAtOnceStartsBeforeUpdateAndPointsInsideItself()
    {
        new GameObject("prefabs").AddComponent<PrefabManager>();
        var shelf = new GameObject("shelf"); // templates wait under an inactive parent, as in the scene
        shelf.SetActive(false);
        var template = new GameObject("template");
        template.transform.SetParent(shelf.transform);
        var tip = new GameObject("tip");
        tip.transform.SetParent(template.transform);
        template.AddComponent<Recorder>().tip = tip.transform;
        Recorder.Calls.Clear();

        var copy = PrefabManager.instance.SpawnPrefabAsGameObject(template, new Vector3(1f, 2f, 3f), Quaternion.identity, 2f);
        Assert.Equal(new[] { "Awake" }, Recorder.Calls);
        var recorder = copy.GetComponent<Recorder>();
        recorder.value = 7; // set after the spawn, seen by Start
        Host.Frame();

        Assert.Equal(new[] { "Awake", "Start 7", "Update" }, Recorder.Calls);
        Assert.Equal(new Vector3(2f, 2f, 2f), copy.transform.localScale);
        Assert.Equal(new Vector3(1f, 2f, 3f), copy.transform.position);
        // Find searches the copy, so tip must point at the copy's own child, not at the
        // template's.
        Assert.Same(copy.transform.Find("tip"), recorder.tip);
    }

    [Fact]
    public void DestroyTakesEffectAtEndOfFrameAndKeepsFieldsReadable()
    {
        var victim = new GameObject("victim");
        var recorder = victim.AddComponent<Recorder>();
        recorder.value = 5;
        var destroyer = new GameObject("destroyer").AddComponent<Destroyer>();
        destroyer.target = victim;

        Host.Frame();

        Assert.True(destroyer.aliveAfterCall);
        Assert.True(victim == null);
        Assert.True(recorder == null);
        // The null comparisons above use the engine's destroyed check; the C# object still exists,
        // so its field still reads 5.
        Assert.Equal(5, recorder.value);
    }
}
