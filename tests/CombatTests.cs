// Combat in the example's world: the player's actions against the meadow's enemy, every enemy kind,
// enemy and player death, the bosses, the ginseng and the ending.
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>A save with the popups seen, in an area (entered from its back edge), with one weapon of that damage.</summary>
    static Action<SteamCloudPrefs> In(int area, int damage, Action<SteamCloudPrefs> more = null) => p =>
    {
        p.grabbedWoundedBugSword = p.playerSawIntro = p.playerSawMovementPopup = p.playerSawAttackPopup = p.playerSawFocusPopup = "1";
        p.playerSawKickPopup = p.playerSawDodgePopup = p.playerSawFrogKilledPopup = p.playerSawWaspKilledPopup = p.playerSawTigerBeetleKilledPopup = "1";
        p.playerAreaIndex = area.ToString();
        p.playerAreaEnterType = "2";
        Weapon(p, "7", "test blade", damage, "0");
        more?.Invoke(p);
    };

    static void Weapon(SteamCloudPrefs p, string id, string name, int damage, string type)
    {
        p.playerWeaponsUniqueID.Add(id);
        p.playerWeaponsNameString.Add(name);
        p.playerWeaponsLevelString.Add("2");
        p.playerWeaponsDamageString.Add(damage.ToString());
        p.playerWeaponsSpeedString.Add("2");
        p.playerWeaponsDurabilityString.Add("4");
        p.playerWeaponsTypeIndex.Add(type);
        p.playerWeaponsClassIndex.Add("0");
    }

    /// <summary>All three bosses down, the beetle's corpse saved (its index read from a first start).</summary>
    static Action<SteamCloudPrefs> BossesDown(string grabbedGinseng)
    {
        int beetle;
        using (var probe = Play(In(8, 50)))
            beetle = Enemy(probe, "hourglassBeetle").myIndex;
        return In(8, 50, p =>
        {
            p.bossesDefeatedCount = "3";
            p.defeatedFrog = p.defeatedWasp = p.defeatedTigerBeetle = "1";
            p.playerGrabbedGinseng = grabbedGinseng;
            p.enemyIndexDefeated.Add(beetle.ToString());
        });
    }

    static GameWorld Play(Action<SteamCloudPrefs> save, bool debug = false)
    {
        var w = new GameWorld(1, debug, save);
        w.Run(100);
        w.Run(2, "E");
        return w;
    }

    static CharacterMotor Enemy(GameWorld w, string name) => w.Gm.enemyCharacterMotors.First(c => c.name == name);
    static Vector3 Pos(CharacterMotor c) => c.inputJointMotors[0].transform.position;
    static float Dist(GameWorld w, Vector3 to) { to.y = w.PlayerPos.y; return Vector3.Distance(to, w.PlayerPos); }
    static void Until(GameWorld w, Func<bool> condition, int max, params string[] controls) => Assert.True(w.RunUntil(condition, max, controls));
    static int Hp(GameWorld w) => w.Player.myHittableScript.hpCur;
    static void Tap(GameWorld w, string key) { w.Run(1); w.Run(1, key); }
    static void SawAll(GameWorld w, params string[] texts) { foreach (var t in texts) Assert.True(w.Saw(t), t); }
    static void BossDown(GameWorld w, bool flag, int count, string achievement)
    {
        Assert.True(flag);
        Assert.Equal(count, SetupManager.instance.bossesDefeatedCount);
        Assert.True(w.Saw("achievement ACHIEVEMENT_" + achievement));
    }
    static string Log => string.Join("\n", Game.Log);
    static float HealthBar() => Host.AllGameObjects.Select(g => g.GetComponent<UIBar>()).First(b => b != null && b.myBarType == UIBar.BarType.Health).barMeshRenderer.material.GetFloat("_CurValue");
    static bool DamageMarker(string text) => Host.AllGameObjects.Any(g => g.activeInHierarchy && g.GetComponent<DamageMarker>() != null && g.transform.Find("text").GetComponent<TextMesh>().text == text);

    /// <summary>Until the condition holds, walks (W/A/S/D: +z/-x/-z/+x) towards the target whenever farther than within.</summary>
    static bool Approach(GameWorld w, Func<Vector3> target, float within, Func<bool> until, int max, params string[] also)
    {
        for (int i = 0; i < max; i++)
        {
            if (until()) return true;
            var d = target() - w.PlayerPos;
            var keys = also.ToList();
            if (Dist(w, target()) > within)
            {
                if (d.z > 0.1f) keys.Add("W"); else if (d.z < -0.1f) keys.Add("S");
                if (d.x > 0.1f) keys.Add("D"); else if (d.x < -0.1f) keys.Add("A");
            }
            w.Run(1, keys.ToArray());
        }
        return until();
    }

    static bool WalkTo(GameWorld w, Func<Vector3> target, float within, int max) =>
        Approach(w, target, within, () => Dist(w, target()) <= within, max);

    /// <summary>Targets the foe; rounds of: close in while it is not swinging nor in the air, hold the attack, release.</summary>
    static bool Fight(GameWorld w, CharacterMotor foe, int rounds)
    {
        for (int i = 0; i < rounds && !foe.dead; i++)
        {
            if (w.Player.focusCharacter == null) Tap(w, "Q");
            Approach(w, () => Pos(foe), 0.5f, () => !foe.inAttack && !foe.inDodge && Dist(w, Pos(foe)) < 0.9f, 120);
            int n = 0;
            Approach(w, () => Pos(foe), 0.4f, () => ++n > 8, 9, "Mouse0");
            n = 0;
            Approach(w, () => Pos(foe), 0.4f, () => ++n > 25 || foe.dead, 26);
        }
        // What its death spawns starts on the next frame.
        w.Run(2);
        return foe.dead;
    }

    /// <summary>Holds then releases the attack button; the swing's hit window follows the release.</summary>
    static void Swing(GameWorld w) { w.Run(8, "Mouse0"); w.Run(25); }

    [Fact]
    public void PlayerActionsAgainstTheMeadowEnemy()
    {
        using var w = Play(In(1, 6));
        var foe = Enemy(w, "genericEnemy");
        // It roams near its spawn until the player comes close enough to be spotted.
        var spawn = Pos(foe);
        Until(w, () => Vector3.Distance(Pos(foe), spawn) > 0.3f, 400);
        Assert.False(foe.alerted);
        Assert.True(Vector3.Distance(Pos(foe), spawn) < 3f);
        Assert.True(Approach(w, () => Pos(foe), 1f, () => foe.alerted, 600));
        Tap(w, "Q");
        Assert.Same(foe, w.Player.focusCharacter);
        Tap(w, "Q");
        Assert.Null(w.Player.focusCharacter);
        Tap(w, "Q");
        w.Run(2);
        Assert.Same(foe, w.Gm.targetMarkerScript.characterFollow);
        Assert.True(w.Gm.targetMarkerScript.active);
        Assert.True(Vector3.Distance(w.Gm.targetMarkerObject.transform.position, Pos(foe) + Vector3.up * 1.375f) < 0.2f);

        // A hit taken: a damage marker, the health bar follows.
        Until(w, () => Hp(w) < 10, 400);
        w.Run(2);
        Assert.True(DamageMarker("2"));
        Assert.Equal(0.8f, HealthBar(), 3);

        // Block, then parry as the next swing comes: no damage, the attacker is stunned and the
        // player's sword takes pressure.
        Until(w, () => !foe.inAttack, 60, "Mouse1");
        Until(w, () => foe.inAttack && foe.attackCounter >= 4, 400, "Mouse1");
        Assert.True(w.Player.blocking);
        w.Run(1, "Mouse1", "Mouse0");
        Until(w, () => foe.stunned, 30, "Mouse1");
        Assert.Equal(8, Hp(w));
        Assert.True(w.Player.swordWeaponScript.pressureCur > 0f);

        // A swing while it is stunned takes the weapon's damage.
        Swing(w);
        Assert.Equal(6, foe.myHittableScript.hpCur);
        Assert.True(DamageMarker("6"));

        // A kick as its next swing winds up stuns it and costs it a point.
        Assert.True(Approach(w, () => Pos(foe), 0.8f, () => foe.inAttack && foe.attackCounter > -12, 300));
        w.Run(1, "F");
        Until(w, () => foe.stunned, 20);
        Assert.Equal(5, foe.myHittableScript.hpCur);
        for (int i = 0; i < 3 && !foe.dead; i++) Swing(w);
        Assert.True(foe.dead);

        // No one targets the player any more: health comes back, and the bar with it.
        Until(w, () => Hp(w) == 10, 200);
        w.Run(1);
        Assert.Equal(1f, HealthBar(), 3);

        // Dodge: nothing without wings, a dodge with them.
        Tap(w, "Space");
        Assert.False(w.Player.inDodge);
        SetupManager.instance.playerGotWings = true;
        Tap(w, "Space");
        Assert.True(w.Player.inDodge);
    }

    [Fact]
    public void EnemyDeathDropsAndIsRemembered()
    {
        using var w = Play(In(1, 50));
        var foe = Enemy(w, "genericEnemy");
        Assert.True(Fight(w, foe, 10));
        Assert.True(foe.jointMotors.All(j => j.ragdollMode));
        Assert.Contains(w.Gm.leafCurrencies, l => l.droppedByNpc && l.isActive);
        Assert.Contains(foe.myIndex, SetupManager.instance.enemyDefeatedIndex);
        // Its sword lands where the player can grab it.
        var sword = foe.swordWeaponScript;
        Until(w, () => sword.landed, 200);
        Assert.True(WalkTo(w, () => sword.transform.position, 0.4f, 300));
        w.Run(5);
        Assert.True(w.Saw("interaction: E - GRAB"));
        Tap(w, "E");
        w.Run(2);
        Assert.Equal(2, w.Player.myWeapons.Count);

        // After a reload it lies there as a corpse without a sword; when the player comes back
        // from home a weak enemy has taken its place.
        Game.Quit();
        Game.Start(w.Dir, 1);
        w.Run(100);
        w.Run(2, "E");
        w.Run(10);
        foe = Enemy(w, "genericEnemy");
        Assert.True(foe.dead && foe.ragdollOnStart);
        Assert.Null(foe.swordWeaponScript);
        Until(w, () => w.Gm.curPlayerArea == Scenes.Areas[0], 600, "S");
        Until(w, () => w.Gm.curPlayerArea == Scenes.Areas[1], 600, "W");
        w.Run(10);
        Assert.Contains(w.Gm.enemyCharacterMotors, c => c != null && c.myCharacterType == CharacterMotor.CharacterType.GenericWeak && c.isActive && !c.dead);
    }

    [Fact]
    public void PlayerDeathKeepsAWeapon()
    {
        using var w = Play(In(1, 1, p =>
        {
            Weapon(p, "8", "spare blade", 4, "1");
            p.healthUpgradesIndexGrabbed.Add("0");
            p.playerGotWings = "1";
            p.playerGraphicsIndex = "1";
        }));
        Assert.Equal(12, w.Player.myHittableScript.hpMax);
        // The save keeps no improve index: give the spare one as an upgrade would.
        var spare = w.Player.myWeapons[1];
        spare.improveIndex = 2;
        w.Player.myWeapons[1] = spare;
        var foe = Enemy(w, "genericEnemy");
        Assert.True(Approach(w, () => Pos(foe), 1f, () => w.Gm.playerDead, 1500));
        Until(w, () => w.Saw("dead: CHOOSE A WEAPON TO KEEP"), 400);
        Assert.True(w.Saw("dead: YOU GOT DEFEATED"));
        Assert.Matches(@"timer: 0m \d+s", Log);
        Assert.Equal("test blade (green)", w.Gm.pickWeaponTextMeshes[0].text);
        Assert.Equal("spare blade (blue) +2", w.Gm.pickWeaponTextMeshes[1].text);
        Tap(w, "DownArrow");
        Tap(w, "UpArrow");
        Assert.Equal(0, w.Gm.weaponPickIndex);
        Tap(w, "DownArrow");
        Tap(w, "E");
        Until(w, () => Game.Log.Count(l => l.EndsWith("scene Main")) == 2, 300);
        w.Run(5);

        var setup = SetupManager.instance;
        Assert.True(setup.playerKeptWeapon);
        Assert.Equal("spare blade", setup.playerWeaponReceiveNameString);
        Assert.Equal(4, setup.playerWeaponReceiveDamage);
        Assert.Equal(2, setup.playerWeaponReceiveData.improveIndex);
        Assert.Equal(12, w.Gm.playerHealthMaxCur);
        Assert.True(setup.playerGetsWingsFromWoundedBug);
        Assert.NotEqual(1, setup.playerGraphicsIndex);
        Assert.Equal(0, w.Gm.curPlayerArea.myIndex);
        Assert.Empty(w.Player.myWeapons);
    }

    [Fact]
    public void FrogLeapsStrikesWithItsTongueAndFalls()
    {
        using var w = Play(In(6, 50));
        var frog = Enemy(w, "frog");
        Until(w, () => frog.inDodge && Pos(frog).y > 1.5f, 300);
        Until(w, () => frog.frogAttackWithTongue, 300);
        Until(w, () => Hp(w) == 7, 100);
        Assert.True(Fight(w, frog, 30));
        BossDown(w, SetupManager.instance.playerDefeatedFrog, 1, "FROGKILLED");
        Assert.Contains(w.Gm.leafCurrencies, l => l.droppedByNpc && l.myCurrencyType == LeafCurrency.CurrencyType.Blue);
    }

    [Fact]
    public void WaspFliesStingsAndFalls()
    {
        using var w = Play(In(7, 50, p => { p.bossesDefeatedCount = "1"; p.defeatedFrog = "1"; for (int i = 0; i < 5; i++) p.healthUpgradesIndexGrabbed.Add((90 + i).ToString()); }));
        var wasp = Enemy(w, "wasp");
        Assert.True(wasp.inDodge && Pos(wasp).y > 1.2f);
        Assert.True(Approach(w, () => Pos(wasp), 1.5f, () => wasp.hostile, 600));
        Until(w, () => wasp.waspInSting, 600);
        Until(w, () => Hp(w) < 20, 200);
        // It flies and blocks: the attack is held and let go as a sting dives, when it can't block.
        for (int i = 0; i < 3 && !wasp.dead; i++)
        {
            Assert.True(Approach(w, () => Pos(wasp), 1f, () => wasp.waspInSting && wasp.waspInStingCounter >= 40, 600, "Mouse0"));
            w.Run(25);
        }
        w.Run(2);
        Assert.True(wasp.dead && !w.Player.dead);
        BossDown(w, SetupManager.instance.playerDefeatedWasp, 2, "WASPKILLED");
    }

    [Fact]
    public void AWaspMidStingStopsWhenItsTargetFalls()
    {
        using var w = Play(In(7, 50, p => { p.bossesDefeatedCount = "1"; p.defeatedFrog = "1"; }), debug: true);
        var wasp = Enemy(w, "wasp");
        Assert.True(Approach(w, () => Pos(wasp), 1.5f, () => wasp.hostile, 600));
        Until(w, () => wasp.waspInSting, 600);
        Tap(w, "U");
        w.Run(10);
        Assert.True(w.Player.dead);
        Assert.False(wasp.waspInSting);
        Assert.True(Host.ExceptionCount == 0, Host.LastException?.ToString());
    }

    [Fact]
    public void BeetleHopsDigsHitsItsWallAndTheThirdBossDropsTheGinseng()
    {
        using var w = Play(In(8, 50, p => { p.bossesDefeatedCount = "2"; p.defeatedFrog = p.defeatedWasp = "1"; }));
        var beetle = Enemy(w, "hourglassBeetle");
        Until(w, () => beetle.inDodge, 600);
        Until(w, () => beetle.inDigAttack, 200);
        // Its dig runs into the wall between it and the player.
        Until(w, () => beetle.stunned, 200);
        Assert.Equal(43, beetle.myHittableScript.hpCur);
        Assert.True(Fight(w, beetle, 40));
        BossDown(w, SetupManager.instance.playerDefeatedTigerBeetle, 3, "TIGERBEETLEKILLED");
        Assert.Single(w.Gm.ginsengScripts);
        Until(w, () => w.Saw("leaving: I SHOULD GRAB THE GINSENG!"), 300, "S");
        Assert.Equal(8, w.Gm.curPlayerArea.myIndex);
    }

    [Fact]
    public void BeetleDigsToAPlayerRoundItsWallAndHitsForThree()
    {
        using var w = Play(In(8, 1, p => { p.bossesDefeatedCount = "2"; p.defeatedFrog = p.defeatedWasp = "1"; }));
        var beetle = Enemy(w, "hourglassBeetle");
        Assert.True(WalkTo(w, () => new Vector3(2.5f, 0f, -1.5f), 0.3f, 300));
        Assert.True(WalkTo(w, () => new Vector3(2.5f, 0f, 1f), 0.3f, 300));
        Until(w, () => beetle.inDigAttack, 900);
        Until(w, () => w.Saw("damage Player 3"), 600);
        Assert.False(beetle.stunned);
    }

    [Fact]
    public void GinsengSendsThePlayerHomeThroughTheAmbush()
    {
        // The ginseng not yet taken drops again from the beetle's corpse.
        using var w = Play(BossesDown("0"));
        Until(w, () => w.Gm.ginsengScripts.Count == 1, 30);
        var ginseng = w.Gm.ginsengScripts[0];
        // Round the end of the beetle's low wall.
        Assert.True(WalkTo(w, () => new Vector3(2.5f, 0f, -1.5f), 0.3f, 300));
        Assert.True(WalkTo(w, () => new Vector3(2.5f, 0f, 0.5f), 0.3f, 300));
        Assert.True(Approach(w, () => ginseng.transform.position, 0.3f, () => w.Gm.playerGrabbedGinseng, 400));
        w.Run(2);
        Assert.True(w.Player.freeze);
        Until(w, () => w.Gm.screenOverlayMeshRenderer.material.color.a >= 0.975f, 300);
        Until(w, () => w.Gm.curPlayerArea == Scenes.Areas[4], 1500);
        SawAll(w, "narration: a ginseng root!", "narration: it can be used to brew a nice tea!", "narration: let's go home!");

        // The ambush: the leader's lines turn both ants on the player, the follower trails it.
        var leader = w.Gm.ambushLeaderCharacter;
        var follower = Enemy(w, "antFollower");
        Until(w, () => w.Saw("npc Ambush AmbushText: GET THEM!!!"), 900);
        Assert.True(w.Saw("npc Ambush AmbushText: THERE THEY ARE!!!"));
        Assert.True(leader.hostile && follower.hostile);
        // With the ginseng the player cannot die.
        Assert.True(Approach(w, () => Pos(leader), 0.9f, () => Hp(w) <= 0, 1500));
        Assert.False(w.Gm.playerDead);
        var gap = Pos(follower) - Pos(leader);
        Assert.True(gap.x * gap.x + gap.z * gap.z < 9f);
        Assert.True(Fight(w, leader, 20));
        Assert.True(Fight(w, follower, 20));

        // Home through stream east's front edge; a talk the chase may have started (the dark
        // frog's) is answered no.
        for (int i = 0; i < 100 && w.Gm.playerInMonologue; i++)
            Tap(w, w.Gm.interactionText.text.Contains("N - NO") ? "N" : "E");
        Assert.Equal(4, w.Gm.curPlayerArea.myIndex);
        Assert.True(WalkTo(w, () => new Vector3(-2.5f, 0f, 1f), 0.3f, 600));
        Until(w, () => w.Gm.curPlayerArea == Scenes.Areas[0], 900, "W");
        Until(w, () => w.Gm.playerInOutro, 300);
    }

    /// <summary>The debug outro door (O, GameManager 1863) marks the ginseng taken and sends the player home.</summary>
    static GameWorld Ending(string globalTimer)
    {
        var w = new GameWorld(1, true, In(1, 3, p => p.globalTimer = globalTimer));
        w.Run(100);
        w.Run(2, "E");
        w.Run(10);
        w.Run(1, "O");
        Until(w, () => w.Saw("end: thanks for playing!"), 3000);
        return w;
    }

    [Fact]
    public void OutroEndsTheGameAndTheNextStartClearsIt()
    {
        using var w = Ending("100");
        Assert.True(w.Gm.playerInOutro);
        Assert.True(w.Gm.mainCameraTransform.GetComponent<Camera>().fieldOfView < 55f);
        SawAll(w, "npc Outro OutroText: thank you!", "npc Outro OutroText: a bit better!", "achievement ACHIEVEMENT_FINISH", "achievement ACHIEVEMENT_FAST");
        Assert.Matches(@"end: thanks for playing! \| 1m \d+s", Log);
        Assert.Contains("\"playerSawOutro\":\"1\"", System.IO.File.ReadAllText(Game.SaveFileName));
        Tap(w, "Escape");
        w.Run(2);
        Assert.Equal("restart", w.Gm.pausedMenuOptionTexts[1].text);

        Game.Quit();
        Game.Start(w.Dir, 1);
        w.Run(100);
        var save = System.IO.File.ReadAllText(Game.SaveFileName);
        Assert.Contains("\"playerSawOutro\":\"0\"", save);
        Assert.Contains("\"playerWeaponsUniqueID\":[]", save);
    }

    [Fact]
    public void AnEndingPastAnHourIsNotFast()
    {
        using var w = Ending("3900");
        Assert.Matches(@"end: thanks for playing! \| 1h 5m \d+s", Log);
        Assert.False(w.Saw("ACHIEVEMENT_FAST"));
    }

    [Fact]
    public void FlyFliesAndLunges()
    {
        using var w = Play(In(3, 50));
        var fly = Enemy(w, "fly");
        Assert.True(fly.inDodge && Pos(fly).y > 1.2f);
        Assert.True(Approach(w, () => Pos(fly), 1.5f, () => fly.hostile, 600));
        Until(w, () => fly.inAttack && fly.inDodge, 400);
        Until(w, () => Hp(w) < 10, 600);
    }

    [Fact]
    public void TheGinsengTakenStaysTakenAfterAReload()
    {
        using var w = Play(BossesDown("1"));
        w.Run(30);
        Assert.True(Enemy(w, "hourglassBeetle").dead);
        Assert.Empty(w.Gm.ginsengScripts);
        Until(w, () => w.Gm.curPlayerArea == Scenes.Areas[7], 600, "S");
        Assert.False(w.Saw("I SHOULD GRAB THE GINSENG!"));
    }
}
