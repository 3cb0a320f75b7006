// The scene components the example's templates carry: faces, antennae and self-removing effects.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from GameWorld.PastIntro and checks the player's head parts on the live
/// objects.
/// </summary>
public class WorldComponentTests
{
    /// <summary>
    /// Returns true only when the mouth child and every eye child named for the state are active:
    /// "Normal" needs mouthNormal and each eyeNormal.
    /// </summary>
    static bool Shows(HeadScript head, string state) =>
        head.mouthTransform.Find("mouth" + state).gameObject.activeSelf
        && head.eyeTransforms.All(e => e.Find("eye" + state).gameObject.activeSelf);

    [Fact]
    public void PlayerFaceFollowsItsStateAndBindsToThePlayer()
    {
        using var w = GameWorld.PastIntro();
        var head = w.Player.myHeadScript;
        Assert.NotNull(head);
        Assert.Same(w.Player, head.myCharacter);
        Assert.True(Shows(head, "Normal"));
        Assert.False(Shows(head, "Defeated"));

        // 1000 damage kills the player within 30 frames, and the expected face then depends on
        // isFriendly: Sad or Defeated.
        w.Player.myHittableScript.Hit(w.Player.transform, 1000, false, w.Gm.brotherOutroCharacter, false, false);
        Assert.True(w.RunUntil(() => w.Player.dead, 30));
        w.Run(2);
        Assert.True(Shows(head, w.Player.isFriendly ? "Sad" : "Defeated"));
        Assert.False(Shows(head, "Normal"));
    }

    [Fact]
    public void AntennaTipSpringsToItsRestAndItsTubeIsDrawn()
    {
        using var w = GameWorld.PastIntro();
        var antenna = w.Player.myHeadScript.antennaScripts[0];
        // The rest point is the base position plus directions laid along the base's right, up and
        // forward axes.
        Vector3 Rest() => antenna.baseTransform.position + antenna.baseTransform.up * antenna.directions.y
            + antenna.baseTransform.forward * antenna.directions.z + antenna.baseTransform.right * antenna.directions.x;
        Assert.True(Vector3.Distance(antenna.tipTransform.position, Rest()) < 0.05f);

        // Twenty frames of D swing the tip. 120 frames later it must be nearer rest than just
        // after the move, and within 0.05 of it.
        w.Run(20, "D");
        w.Run(1);
        float moving = Vector3.Distance(antenna.tipTransform.position, Rest());
        w.Run(120);
        Assert.True(moving > Vector3.Distance(antenna.tipTransform.position, Rest()));
        Assert.True(Vector3.Distance(antenna.tipTransform.position, Rest()) < 0.05f);

        var tube = Host.AllGameObjects.Select(g => g.GetComponent<TubeRenderer>())
            .First(t => t != null && t.myCharacterMotor == w.Player);
        Assert.True(tube.GetComponent<MeshRenderer>().enabled);
        Assert.True(tube.GetComponent<MeshFilter>().mesh.vertices.Length > 0);
    }

    [Fact]
    public void SpawnedEffectsRemoveThemselvesAfterTheirLifetime()
    {
        using var w = GameWorld.PastIntro();
        int Steps() => Host.AllGameObjects.Count(g => g.name == "stepParticles" && g.activeInHierarchy);
        w.Run(60, "W");
        Assert.True(Steps() > 0);
        // EffectLifeTime times 60, rounded, plus 2 frames: a lifetime of 0.5 gives 32.
        w.Run(Mathf.RoundToInt(Example.Scenes.EffectLifeTime * 60) + 2);
        Assert.Equal(0, Steps());
    }
}
