// The movement jobs through the example's world: walking, the camera, leaving and entering areas,
// starting where the save says, the area kinds (boss, fly, rain) and the meadow's obstacle.
using System;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a GameWorld in a using block, so its temporary data folder is deleted
/// afterwards.
/// </summary>
public class MovementTests
{
    /// <summary>
    /// Zeroes y so that positions are compared on the ground plane only.
    /// </summary>
    static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

    /// <summary>Holds the controls until the condition holds; fails past max frames.</summary>
    static void WalkUntil(GameWorld w, Func<bool> condition, int max, params string[] controls) =>
        Assert.True(w.RunUntil(condition, max, controls), "not reached; " + Game.Status());

    /// <summary>In play in the area with the intro seen; the save may say more.</summary>
    static GameWorld InArea(int area, Action<SteamCloudPrefs> save = null) =>
        GameWorld.PastIntro(1, p => { p.playerAreaIndex = area.ToString(); save?.Invoke(p); });

    /// <summary>A save in which the wounded bug's sword is taken (so home can be left) and the combat popups were seen.</summary>
    static void Sword(SteamCloudPrefs p)
    {
        p.grabbedWoundedBugSword = "1";
        p.playerSawAttackPopup = "1";
        p.playerSawFocusPopup = "1";
        p.playerSawKickPopup = "1";
        // One entry goes into each of the eight playerWeapons lists, so all of them stay the same
        // length.
        p.playerWeaponsUniqueID.Add("1");
        p.playerWeaponsNameString.Add("twig blade");
        p.playerWeaponsLevelString.Add("1");
        p.playerWeaponsDamageString.Add("2");
        p.playerWeaponsSpeedString.Add("1");
        p.playerWeaponsDurabilityString.Add("4");
        p.playerWeaponsTypeIndex.Add("0");
        p.playerWeaponsClassIndex.Add("0");
    }

    [Fact]
    public void WalkMovesRelativeToTheCameraOnAlternatingLegsAndTheCameraFollows()
    {
        // In the meadow at its back spawn: home is narrower than the camera's follow distance.
        using var w = InArea(1, p => { Sword(p); p.playerAreaEnterType = "2"; });
        var p = w.Player;
        var inputRef = w.Gm.mainCameraScript.inputRefTransform;
        var pelvis = p.inputJointMotors[0].myTransform;
        var cam = w.Gm.mainCameraTransform;
        // These track the lowest pelvis height, the least upright pelvis, and whether each foot
        // was ever the higher one, across all steps.
        float lowest = float.MaxValue, leastUpright = 1f;
        var lifted = new bool[2];
        Vector3 Step(int frames, params string[] controls)
        {
            var from = w.PlayerPos;
            for (int i = 0; i < frames; i++)
            {
                w.Run(1, controls);
                lowest = Mathf.Min(lowest, pelvis.position.y);
                leastUpright = Mathf.Min(leastUpright, pelvis.up.y);
                // dy > 0 means foot 0 is higher. A gap over 0.02 marks that foot as lifted, so
                // both flags set means the legs alternated.
                float dy = p.footJointMotors[0].myTransform.position.y - p.footJointMotors[1].myTransform.position.y;
                if (Mathf.Abs(dy) > 0.02f) lifted[dy > 0f ? 0 : 1] = true;
            }
            // Returns only the horizontal displacement over the held frames.
            return Flat(w.PlayerPos - from);
        }

        var forward = Step(90, "W");
        // 90 frames of W must go at least 1.5 along the camera's input forward and drift under 0.5
        // sideways.
        Assert.True(Vector3.Dot(forward, inputRef.forward) > 1.5f && Mathf.Abs(Vector3.Dot(forward, inputRef.right)) < 0.5f, "W " + forward);
        Assert.True(lifted[0] && lifted[1], "the legs did not alternate");

        var camBefore = cam.rotation;
        var right = Step(60, "D");
        Assert.True(Vector3.Dot(right, inputRef.right) > 1f, "D " + right);
        Assert.True(Vector3.Dot(Flat(pelvis.forward).normalized, inputRef.right) > 0.8f, "the pelvis does not face the walk");
        // While walking right, the pelvis must turn toward the walk and the camera must turn by
        // more than 1 degree.
        Assert.True(Quaternion.Angle(camBefore, cam.rotation) > 1f, "the camera did not turn after the player");

        var back = Step(60, "S");
        Assert.True(Vector3.Dot(back, -inputRef.forward) > 1f, "S " + back);
        var left = Step(60, "Pad.LeftStick=-1,0");
        // The pad's left stick at (-1, 0) must walk left like A does.
        Assert.True(Vector3.Dot(left, -inputRef.right) > 1.5f, "pad " + left);
        Step(60, "A");
        // Across all the steps the pelvis stayed above 0.5 and kept up.y above 0.9, which means a
        // tilt under about 26 degrees.
        Assert.True(lowest > 0.5f && leastUpright > 0.9f, "pelvis low " + lowest + " tilted " + leastUpright);

        // Past camFollowDstMax the camera stops turning.
        WalkUntil(w, () => p.spineJointMotors[0].myTransform.position.x > w.Gm.curPlayerArea.camFollowDstMax + 0.5f, 400, "D");
        // After 40 more frames the camera has settled, so the next 30 frames must turn it by under
        // 0.05 degrees.
        w.Run(40, "D");
        camBefore = cam.rotation;
        w.Run(30, "D");
        Assert.True(Quaternion.Angle(camBefore, cam.rotation) < 0.05f, "the camera still turns");
    }

    [Fact]
    public void InputIsHeldBackInTheIntroTheAreaEnterEffectAndAStun()
    {
        // With no save the game stays in the intro after E, so 150 frames of W move the player
        // less than 0.1.
        using (var w = new GameWorld())
        {
            w.Run(100);
            w.Run(2, "E");
            var from = w.PlayerPos;
            w.Run(150, "W");
            Assert.True(w.Gm.playerInIntro);
            Assert.True(Vector3.Distance(from, w.PlayerPos) < 0.1f, "moved in the intro");
        }
        using (var w = InArea(1, Sword))
        {
            // The player walks out of the meadow and waits for the area change to finish, then
            // checks that the enter effect is on and still holds input back.
            WalkUntil(w, () => w.Gm.goingToOtherArea, 600, "S");
            WalkUntil(w, () => !w.Gm.goingToOtherArea, 60, "S");
            Assert.True(w.Gm.mainCameraScript.areaEnterEffect);
            var from = w.PlayerPos;
            w.Run(30, "S");
            Assert.False(w.Gm.mainCameraScript.areaEnterAllowInput);
            Assert.True(Vector3.Distance(from, w.PlayerPos) < 0.1f, "moved in the enter effect");
            // Once the camera allows input again, W must move the player more than 0.5 along z
            // within 60 frames.
            WalkUntil(w, () => w.Gm.mainCameraScript.areaEnterAllowInput, 200);
            from = w.PlayerPos;
            w.Run(60, "W");
            Assert.True(w.PlayerPos.z > from.z + 0.5f, "no walk after the enter effect");

            // A stunning hit with no hitter. After 20 frames the player is still stunned, and 30
            // more frames of W move it less than 0.3.
            w.Player.myHittableScript.Hit(null, 1, true, null, false, false);
            Assert.True(w.Player.stunned);
            w.Run(20, "W");
            from = w.PlayerPos;
            w.Run(30, "W");
            Assert.True(w.Player.stunned);
            Assert.True(Vector3.Distance(Flat(from), Flat(w.PlayerPos)) < 0.3f, "walked while stunned " + (w.PlayerPos - from));
        }
    }

    [Fact]
    public void LeavingAnAreaHintsFadesPlacesThePlayerOppositeAndSaves()
    {
        using (var w = GameWorld.PastIntro(1, Sword))
        {
            Assert.True(w.Saw("leaving: HOME"));
            WalkUntil(w, () => w.Gm.leavingAreaText.text == "LEAVING AREA ^", 400, "W");
            WalkUntil(w, () => w.Gm.goingToOtherArea, 200, "W");
            // Records the frame on which the area change began, to time how long it lasts.
            int left = Game.Frame;
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[1], 30, "W");
            // By the time area 1 is current, the overlay has faded to at least 0.975 alpha, the
            // enter effect runs, and home is deactivated.
            Assert.True(w.Gm.screenOverlayMeshRenderer.material.color.a >= 0.975f, "no fade");
            Assert.True(w.Gm.mainCameraScript.areaEnterEffect);
            Assert.False(Scenes.Areas[0].gameObject.activeSelf);
            WalkUntil(w, () => !w.Gm.goingToOtherArea, 30);
            // The area change ends exactly 31 frames after it began, and the log shows the save
            // written on that frame with area index 1.
            Assert.Equal(left + 31, Game.Frame);
            Assert.True(w.Saw(Game.Frame + " save written"));
            Assert.Equal("1", SaveLoadFile.Load().playerAreaIndex);
            w.Run(15);
            var spawn = Scenes.Areas[1].spawnTransformBack.position;
            // Coming north out of home, the player is placed at area 1's back spawn.
            Assert.True(Vector3.Distance(Flat(w.PlayerPos), Flat(spawn)) < 0.3f, "placed at " + w.PlayerPos);

            // Under attack no edge lets go.
            w.Run(100);
            // Set directly, so the player counts as under attack without any enemy.
            w.Gm.charactersTargetingPlayer = 1;
            WalkUntil(w, () => w.PlayerPos.z > Scenes.AreaHalfSize, 600, "W");
            w.Run(30, "W");
            Assert.True(w.Saw("leaving: CAN'T LEAVE WHILE UNDER ATTACK!"));
            Assert.Same(Scenes.Areas[1], w.Gm.curPlayerArea);

            // Back home: the hint shows the way back, then HOME once there.
            WalkUntil(w, () => w.PlayerPos.z < 3f, 300, "S");
            // Clears the attack so that the south edge lets the player leave.
            w.Gm.charactersTargetingPlayer = 0;
            WalkUntil(w, () => w.Gm.leavingAreaText.text == "LEAVING AREA v", 600, "S");
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[0], 200, "S");
            w.Run(150);
            // After settling at home the hint reads HOME, and the player stands at home's front
            // spawn.
            Assert.Equal("HOME", w.Gm.leavingAreaText.text);
            Assert.True(Vector3.Distance(Flat(w.PlayerPos), Flat(Scenes.Areas[0].spawnTransformFront.position)) < 0.3f, "home at " + w.PlayerPos);
        }
        using (var w = InArea(8, p => p.playerAreaEnterType = "2"))
        {
            // Round the beetle's low wall to the fixed north wall: held there, on the ground.
            WalkUntil(w, () => w.PlayerPos.x > 2f, 200, "D");
            WalkUntil(w, () => w.PlayerPos.z >= Scenes.LimitNorthZ, 900, "W");
            w.Run(60, "W");
            Assert.True(w.Saw("leaving: CAN'T GO THAT WAY!"));
            Assert.Same(Scenes.Areas[8], w.Gm.curPlayerArea);
            // The player must stay in area 8, above ground and no further north than the wall gap
            // allows.
            Assert.True(w.PlayerPos.y > 0.5f && w.PlayerPos.z < Scenes.LimitNorthZ + Scenes.WallGap + 0.1f, "past the wall at " + w.PlayerPos);
        }
    }

    [Fact]
    public void StartsInTheSavedAreaAtTheSavedSideAfterEveryContinueAndQuit()
    {
        // Entered area 3 by walking right: it starts at area 3's left spawn, and quitting there keeps the side.
        string right = ((int)GameManager.AreaEnterType.Right).ToString();
        using var w = InArea(3, p => p.playerAreaEnterType = right);
        // Run 0 is the first start. Runs 1 and 2 restart on the same data folder and continue, and
        // each run's quit must keep the saved entry side.
        for (int run = 0; run < 3; run++)
        {
            if (run > 0) w.Continue();
            Assert.Same(Scenes.Areas[3], w.Gm.curPlayerArea);
            Assert.True(Scenes.Areas[3].gameObject.activeInHierarchy && !Scenes.Areas[0].gameObject.activeInHierarchy);
            Assert.True(Vector3.Distance(Flat(w.PlayerPos), Flat(Scenes.Areas[3].spawnTransformLeft.position)) < 0.3f, "run " + run + " at " + w.PlayerPos);
            Game.Quit();
            Assert.Equal(right, SaveLoadFile.Load().playerAreaEnterType);
        }
    }

    [Fact]
    public void AreaKindsSetTheFlagsMusicRainAndAmbience()
    {
        using (var w = InArea(2, Sword))
        {
            w.Gm.charactersTargetingPlayer = 1;
            w.Run(120);
            var music = MusicManager.instance;
            // Under attack outside a boss area, only combat source 0 plays.
            Assert.True(music.combatSource0.volume > 0.01f && music.combatSource1.volume == 0f, "combat music outside a boss area");
            w.Gm.charactersTargetingPlayer = 0;
            // Walking north from area 2 reaches area 6, where only the boss flag is set and combat
            // source 1 takes over.
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[6], 600, "W");
            Assert.True(w.Gm.playerInBossArea && !w.Gm.playerInFlyArea && !w.Gm.playerInRainArea);
            w.Gm.charactersTargetingPlayer = 1;
            w.Run(120);
            Assert.True(music.combatSource1.volume > 0.01f && music.combatSource0.volume < 0.01f, "boss music in a boss area");
        }
        using (var w = InArea(1, Sword))
        {
            // Walking right from the meadow reaches area 3, which is a fly area. Walking back
            // clears the flag.
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[3], 600, "D");
            Assert.True(w.Gm.playerInFlyArea && !w.Gm.playerInBossArea);
            w.Run(100);
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[1], 600, "A");
            Assert.False(w.Gm.playerInFlyArea);

            var ambience = Scenes.Areas[5].transform.Find("ambience");
            var sources = new[] { ambience.Find("rainLoop").GetComponent<AudioSource>(), ambience.Find("windLoop").GetComponent<AudioSource>() };
            // audioVolume 0.5 sets the scale for the expected ambience volumes below.
            SetupManager.instance.audioVolume = 0.5f;
            w.Run(100);
            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[5], 600, "A");
            Assert.True(w.Gm.playerInRainArea);
            // Rain lands on the player (2 damage, stunned); the effect and the ambience fade in.
            var hp = w.Player.myHittableScript;
            WalkUntil(w, () => hp.hpCur < hp.hpMax, 1800);
            // The first rain damage takes exactly 2 hit points and stuns the player.
            Assert.Equal(hp.hpMax - 2, hp.hpCur);
            Assert.True(w.Player.stunned);
            w.Run(300);
            Assert.True(w.Gm.rainImageEffect.Strength > 0.15f);
            // After 300 frames the rain loop is at 0.5 × 0.5 = 0.25 and the wind loop at 0.25 ×
            // 0.5 = 0.125, and both are still enabled.
            Assert.Equal(0.5f * 0.5f, sources[0].volume, 2);
            Assert.Equal(0.25f * 0.5f, sources[1].volume, 2);
            Assert.True(sources[0].enabled && sources[1].enabled, "ambience switched off below full volume");

            WalkUntil(w, () => w.Gm.curPlayerArea == Scenes.Areas[1], 600, "D");
            Assert.False(w.Gm.playerInRainArea);
            w.Run(300);
            Assert.True(w.Gm.rainImageEffect.Strength < 0.01f);
            // Back in the meadow, the effect fades below 0.01, the rain loop drops under 0.0125,
            // and both sources switch off.
            Assert.True(sources[0].volume < 0.0125f && !sources[0].enabled && !sources[1].enabled, "ambience still on");
        }
    }

    [Fact]
    public void TheObstacleHoldsThePlayerButNotInADodgeNorOnItsLine()
    {
        // Wings and the dodge popup seen let Space start a dodge.
        using var w = InArea(1, p => { Sword(p); p.playerGotWings = "1"; p.playerSawDodgePopup = "1"; p.playerAreaEnterType = "2"; });
        var obstacle = Scenes.Areas[1].transform.Find("obstacle");
        var box = obstacle.GetComponent<BoxCollider>();
        float FromLine() => Vector3.Distance(Flat(w.PlayerPos), Flat(obstacle.position));
        // A dodge switches it off, even far from it.
        w.Run(2, "Space");
        Assert.True(w.Player.inDodge);
        Assert.False(box.enabled);
        // One frame after the dodge ends, the collider is back on.
        WalkUntil(w, () => !w.Player.inDodge, 200);
        w.Run(1);
        Assert.True(box.enabled);
        // Walking at it, the player is held at its face until the walk drifts it round the corner,
        // where coming onto its line switches it off.
        WalkUntil(w, () => w.PlayerPos.x > obstacle.position.x, 100, "D");
        bool held = false;
        for (int i = 0; i < 240; i++)
        {
            w.Run(1, "W");
            // The player counts as held when it sits between z 1.9 and 2.05 with the collider on.
            held |= w.PlayerPos.z > 1.9f && w.PlayerPos.z < 2.05f && box.enabled;
            // Every frame the collider must be on exactly when the player is more than 0.425 from
            // the obstacle on the ground plane.
            Assert.True(box.enabled == FromLine() > 0.425f, "the collider does not follow the line at " + w.PlayerPos);
        }
        Assert.True(held);
        // By the end the player must have passed the obstacle to its north.
        Assert.True(w.PlayerPos.z > obstacle.position.z, "never round it");
    }
}
