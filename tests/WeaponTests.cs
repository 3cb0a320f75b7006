// Weapons and pickups in the example's world: grab, weapons menu, wear and break, leaves, health
// upgrades and saved weapons.
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own GameWorld through Play and disposes it with using. It steers the player
/// by holding key names for a number of frames with Run, then checks what the game logged, through
/// Saw or Game.Log, and the state of live components. Tests that reload call Game.Quit and then
/// Play again on the first world's Dir.
/// </summary>
public class WeaponTests
{
    /// <summary>In play (intro and movement popup seen) with the save edited further; dir resumes a data folder's save.</summary>
    static GameWorld Play(bool debug = false, Action<SteamCloudPrefs> save = null, string dir = null)
    {
        // With a dir the edit callback is null, so the world resumes the save left in that folder.
        // Otherwise the intro and movement popup are marked seen first and the test's edits run
        // after them, so a test can still override those two flags.
        var w = new GameWorld(1, debug, dir != null ? null : p => { p.playerSawIntro = "1"; p.playerSawMovementPopup = "1"; save?.Invoke(p); }, dir);
        // A wait, a short E press and a longer wait bring the world into play before the test
        // takes over.
        w.Run(100);
        w.Run(2, "E");
        w.Run(300);
        return w;
    }

    /// <summary>In the meadow, at its back spawn (0, 0, -1.5).</summary>
    static void InMeadow(SteamCloudPrefs p)
    {
        p.playerAreaIndex = "1";
        p.playerAreaEnterType = ((int)GameManager.AreaEnterType.Front).ToString();
    }

    /// <summary>Walks with W/A/S/D until the pelvis is within near of the point on the ground plane.</summary>
    static bool WalkTo(GameWorld w, Vector3 to, float near = 0.3f, int max = 600)
    {
        // Height is ignored. Each frame holds only the keys for axes still off by more than
        // near/2, so a diagonal holds two keys: with near 0.3 and an offset of (0.1, 0, 0.5), x is
        // within 0.15 and only W is held. With both axes within near/2 the distance is at most
        // about 0.71·near, so the loop can finish; false means max frames passed first.
        for (int i = 0; i < max; i++)
        {
            var d = to - w.PlayerPos;
            d.y = 0f;
            if (d.magnitude <= near) return true;
            var keys = new List<string>();
            if (Mathf.Abs(d.x) > near / 2) keys.Add(d.x > 0 ? "D" : "A");
            if (Mathf.Abs(d.z) > near / 2) keys.Add(d.z > 0 ? "W" : "S");
            w.Run(1, keys.ToArray());
        }
        return false;
    }

    /// <summary>Walks into the wounded bug's story, which stands between the player and the start sword, and skips its lines with E.</summary>
    static void PastTheWoundedBug(GameWorld w)
    {
        // W is held until the story turns active. E is then held on every third frame with empty
        // frames between, so each E is a separate press, for up to 900 frames or until the story
        // ends.
        var story = Scenes.NpcTexts.First(n => n.myTextType == NpcText.TextType.WoundedBug);
        Assert.True(w.RunUntil(() => story.active, 300, "W"));
        for (int i = 0; i < 900 && story.active; i++) w.Run(1, i % 3 == 0 ? new[] { "E" } : new string[0]);
        Assert.False(story.active);
    }

    static IEnumerable<T> All<T>() where T : Component =>
        Host.AllGameObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null);

    /// <summary>The weapon of that name lying in the world (not held).</summary>
    static WeaponScript Lying(string name) => All<WeaponScript>().FirstOrDefault(s => s.nameString == name && s.dropped);

    static void Weapon(SteamCloudPrefs p, string name, int level, int damage, int speed, int durability, WeaponData.WeaponType type)
    {
        // The unique id is the list's length plus one before this append, so weapons added in
        // order get "1", "2"; the class is always "0".
        p.playerWeaponsUniqueID.Add((p.playerWeaponsUniqueID.Count + 1).ToString());
        p.playerWeaponsNameString.Add(name);
        p.playerWeaponsLevelString.Add(level.ToString());
        p.playerWeaponsDamageString.Add(damage.ToString());
        p.playerWeaponsSpeedString.Add(speed.ToString());
        p.playerWeaponsDurabilityString.Add(durability.ToString());
        p.playerWeaponsTypeIndex.Add(((int)type).ToString());
        p.playerWeaponsClassIndex.Add("0");
    }

    [Fact]
    public void GrabWeapon_ShowsStatsEquipsAndDropsTheLowestOfFour()
    {
        using var w = Play(debug: true, save: p => p.playerSawAttackPopup = "1");
        var start = Lying("bamboo blade");
        Assert.True(w.RunUntil(() => start.landed, 200));
        // Its bases are kept by class, then type, then item.
        Assert.Equal(Enum.GetNames(typeof(WeaponData.WeaponClass)).Length, start.baseGameObjects.Count);
        Assert.All(start.baseGameObjects, c => Assert.Equal(Enum.GetNames(typeof(WeaponData.WeaponType)).Length, c.Count));
        Assert.All(start.baseGameObjects, c => Assert.All(c, t => Assert.Equal(5, t.Count)));
        PastTheWoundedBug(w);
        Assert.True(WalkTo(w, start.transform.position, 0.6f));
        w.Run(5);
        // With no weapon in hand the marker shows the plain stats of the lying blade.
        Assert.True(w.Saw("weapon marker: LVL 1 | DMG 3 | SPD 1 | DUR 4"));
        Assert.True(w.Saw("interaction: E - GRAB"));
        w.Run(2, "E");
        w.Run(2);
        // Unity's overloaded == makes a destroyed object equal null, so this checks that the
        // grabbed blade left the world.
        Assert.True(start == null);
        Assert.Equal("bamboo blade", w.Player.myWeapons.Single().nameString);
        Assert.Equal("bamboo blade", w.Player.swordWeaponScript.nameString);
        Assert.Same(w.Player, w.Player.swordWeaponScript.myOwner);

        // Debug blades (Z: level 2, damage 6, speed 5, durability 4) dropped at the player's feet.
        string[] marks = { "LVL +1 | DMG +3 | SPD +4 | DUR ~", "LVL ~ | DMG ~ | SPD ~ | DUR ~", "LVL ~ | DMG ~ | SPD ~ | DUR ~" };
        // Once a weapon is held, the marker shows differences from the equipped one. The first
        // debug blade against the bamboo blade gives level 2 − 1 = +1, damage 6 − 3 = +3, speed 5
        // − 1 = +4, and ~ for the equal durability; later debug blades match the equipped debug
        // blade, all ~.
        foreach (var mark in marks)
        {
            w.Run(2, "Z");
            Assert.True(w.RunUntil(() => Lying("debug blade")?.landed == true, 200));
            w.Run(5);
            Assert.Contains("weapon marker: " + mark, Game.Log.Last(l => l.Contains("weapon marker: L")));
            w.Run(2, "E");
            w.Run(2);
        }
        // The third debug blade would make four weapons; the bamboo blade is the one dropped back
        // into the world, and the newest grab is equipped at index 2.
        Assert.Equal(3, w.Player.myWeapons.Count);
        Assert.All(w.Player.myWeapons, d => Assert.Equal("debug blade", d.nameString));
        Assert.Equal(2, w.Player.weaponEquippedIndex);
        var back = Lying("bamboo blade");
        Assert.True(w.RunUntil(() => back.landed, 200));
        w.Run(5);
        // The dropped blade is now measured against the equipped debug blade, so its marker shows
        // the earlier differences negated.
        Assert.True(w.Saw("weapon marker: LVL -1 | DMG -3 | SPD -4 | DUR ~"));
    }

    [Fact]
    public void AWeaponWithoutItsContentInitsAndAMarkerWithoutAWeaponWaits()
    {
        using var w = Play();
        var bare = new GameObject("bare").AddComponent<WeaponScript>();
        // A WeaponScript built without its usual content must still finish Init, and the marker
        // prefab spawned next has no weapon to show; neither may raise an exception over five
        // frames.
        bare.Init(true, false);
        Assert.True(bare.initialized);
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weaponMarkerPrefabs[0], w.PlayerPos, Quaternion.identity, 1f);
        w.Run(5);
        Assert.True(Host.ExceptionCount == 0, Host.LastException?.ToString());
    }

    [Fact]
    public void WeaponsMenu_ShowsTheHighlightedWeaponAndEquipsAnother()
    {
        using var w = Play(save: p =>
        {
            Weapon(p, "bamboo blade", 1, 3, 1, 4, WeaponData.WeaponType.Green);
            Weapon(p, "old needle", 3, 5, 3, 2, WeaponData.WeaponType.Blue);
        });
        // Escape opens the pause menu, DownArrow moves the highlight to weapons and E opens it;
        // the empty third slot is listed as ---.
        w.Run(2, "Escape");
        w.Run(2);
        w.Run(2, "DownArrow");
        w.Run(2);
        Assert.True(w.Saw("menu: Paused [resume | > weapons | settings | quit]"));
        w.Run(2, "E");
        w.Run(2);
        Assert.True(w.Saw("menu: Weapons [> bamboo blade (green) | old needle (blue) | --- | back]"));
        Assert.True(w.Saw("weapon stats: LVL 1 DMG 3  SPD 1  DUR 4"));
        w.Run(2, "DownArrow");
        w.Run(2);
        Assert.True(w.Saw("menu: Weapons [bamboo blade (green) | > old needle (blue) | --- | back]"));
        // The stats line follows the highlight, showing the second saved weapon's level 3, damage
        // 5, speed 3 and durability 2.
        Assert.True(w.Saw("weapon stats: LVL 3 DMG 5  SPD 3  DUR 2"));
        Assert.True(w.Saw("interaction: E - EQUIP"));
        w.Run(2, "E");
        w.Run(2);
        Assert.Equal(1, w.Player.weaponEquippedIndex);
        Assert.Equal("old needle", w.Player.swordWeaponScript.nameString);
        Assert.Equal(2, w.Player.swordWeaponScript.durabilityCur);
    }

    /// <summary>A save with a quick sword of that durability in hand and the combat popups seen.</summary>
    static Action<SteamCloudPrefs> InFight(int durability) => p =>
    {
        p.playerSawAttackPopup = "1";
        p.playerSawFocusPopup = "1";
        Weapon(p, "bamboo blade", 1, 3, 9, durability, WeaponData.WeaponType.Green);
    };

    /// <summary>A weak enemy just in front of the player, in the player's area.</summary>
    static CharacterMotor Enemy(GameWorld w)
    {
        // The enemy spawns a little ahead on z and one unit below the player's position, and is
        // given the player's current area.
        var enemy = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weakGenericEnemyPrefabs[0], w.PlayerPos + new Vector3(0f, -1f, 0.45f), Quaternion.identity, 1f).GetComponent<CharacterMotor>();
        enemy.myAreaScript = w.Gm.curPlayerArea;
        return enemy;
    }

    /// <summary>Swings at the enemy (an attack goes off when the button is let go), keeping close, until the condition holds.</summary>
    static bool Fight(GameWorld w, CharacterMotor enemy, Func<bool> until, int max)
    {
        // The condition is checked before each frame and once more after the last. Mouse0 is held
        // on frames 0 and 1 of every 14 and then released for 12, so one attack goes off per
        // cycle. The player also steps toward the enemy's first joint on any axis that is off by
        // more than 0.4.
        for (int i = 0; i < max; i++)
        {
            if (until()) return true;
            var d = enemy.inputJointMotors[0].transform.position - w.PlayerPos;
            var keys = new List<string>();
            if (i % 14 < 2) keys.Add("Mouse0");
            if (Mathf.Abs(d.x) > 0.4f) keys.Add(d.x > 0 ? "D" : "A");
            if (Mathf.Abs(d.z) > 0.4f) keys.Add(d.z > 0 ? "W" : "S");
            w.Run(1, keys.ToArray());
        }
        return until();
    }

    [Fact]
    public void WearAndBreak_BlockedBlowsPressBothSwordsUntilAPieceBreaks()
    {
        using var w = Play(save: InFight(4));
        var enemy = Enemy(w);
        // A block chance of 1 blocks every blow, and blocked blows are what press both swords.
        enemy.blockChance = 1f;
        w.Run(10);
        var sword = w.Player.swordWeaponScript;
        var bar = All<UIBar>().Single(b => b.myBarType == UIBar.BarType.Weapon).barMeshRenderer.material;
        Assert.True(Fight(w, enemy, () => sword.pressureCur > 0f, 200));
        Assert.True(enemy.swordWeaponScript.pressureCur > 0f);
        // Pressure stays the same for 18 frames, with the weapon bar's _CurValue equal to it, and
        // has fallen 30 frames later, with the bar following within 0.01.
        float pressure = sword.pressureCur;
        w.Run(18);
        Assert.Equal(pressure, sword.pressureCur);
        Assert.Equal(pressure, bar.GetFloat("_CurValue"));
        w.Run(30);
        Assert.True(sword.pressureCur < pressure);
        Assert.InRange(bar.GetFloat("_CurValue") - sword.pressureCur, -0.01f, 0.01f);

        // The drop from durability 4 to 3 breaks off one piece: pressure resets to 0, exactly one
        // WeaponPart and one SwordBreakMarker appear, and the marker rises by more than 0.1 within
        // ten frames.
        Assert.True(Fight(w, enemy, () => sword.durabilityCur == 3, 1500));
        Assert.Equal(0f, sword.pressureCur);
        var part = All<WeaponPart>().Single();
        var marker = All<SwordBreakMarker>().Single().transform;
        float markerY = marker.position.y;
        w.Run(10);
        Assert.True(marker.position.y > markerY + 0.1f);
        Assert.True(w.RunUntil(() => part.landed, 300));
        Assert.Equal(0.8f, bar.GetFloat("_DepletedValue"), 3);
        Assert.True(w.RunUntil(() => w.Saw("popup: a piece of your weapon fell off!"), 300));
        w.Run(2, "E");
        Assert.Equal(3, w.Player.myWeapons[0].durability);
        // A worn sword passes less, but still some, pressure to the blocker (a share of its lost durability).
        float enemyBefore = 0f;
        // enemyBefore keeps the enemy's pressure from the last frame before the player's sword is
        // pressed again. The difference is what that one blocked blow added: at least 0.01 and at
        // most 0.8 of the player's new pressure.
        Assert.True(Fight(w, enemy, () => { bool hit = sword.pressureCur > 0f; if (!hit) enemyBefore = enemy.swordWeaponScript.pressureCur; return hit; }, 300));
        Assert.InRange(enemy.swordWeaponScript.pressureCur - enemyBefore, 0.01f, sword.pressureCur * 0.8f);

        Assert.True(Fight(w, enemy, () => sword.durabilityCur == 2, 1500));
        w.Run(200);
        // A second break, down to 2, must not show the piece popup again.
        Assert.Single(Game.Log, l => l.Contains("popup: a piece"));
    }

    [Fact]
    public void BrokenSword_HitsForOne()
    {
        // Durability 0 makes the sword broken, and a blow from it then takes exactly one hit
        // point.
        using var w = Play(save: InFight(0));
        var enemy = Enemy(w);
        w.Run(10);
        var hp = enemy.myHittableScript;
        int before = hp.hpCur;
        Assert.True(Fight(w, enemy, () => hp.hpCur != before, 300));
        Assert.Equal(before - 1, hp.hpCur);
    }

    [Fact]
    public void Leaves_CountByColourAndStayGrabbedAfterAReload()
    {
        using var w = Play(save: InMeadow);
        Assert.True(w.Saw("leaves: 0/0/0"));
        // These two points take the player across the meadow's three leaves, and the counter goes
        // from 0/0/0 to 1/0/0 to 1/1/1.
        Assert.True(WalkTo(w, new Vector3(-3f, 0f, -3f)));
        Assert.True(WalkTo(w, new Vector3(-4.5f, 0f, -3f)));
        w.Run(5);
        Assert.True(w.Saw("leaves: 1/0/0"));
        Assert.True(w.Saw("leaves: 1/1/1"));
        Game.Quit();

        // In a new world on the same folder, the counts, the area and the three taken leaves come
        // back, and walking the same path adds nothing, so the total stays 3.
        using var again = Play(dir: w.Dir);
        Assert.True(again.Saw("leaves: 1/1/1"));
        Assert.Equal(1, again.Gm.curPlayerArea.myIndex);
        Assert.Equal(3, All<LeafCurrency>().Count(l => !l.isActive));
        Assert.True(WalkTo(again, new Vector3(-3f, 0f, -3f)));
        Assert.True(WalkTo(again, new Vector3(-4.5f, 0f, -3f)));
        Assert.Equal(3, SetupManager.instance.playerGreenLeafCount + SetupManager.instance.playerBlueLeafCount + SetupManager.instance.playerRedLeafCount);
    }

    [Fact]
    public void Leaves_TakenStayTakenWhenAnotherRegistersBeforeTheirAreaShows()
    {
        // In stream west with the meadow's blue leaf taken; a leaf registers here (debug B) first.
        using var w = Play(true, p =>
        {
            // The save marks leaf index 1 as taken and the blue count as 1.
            p.playerAreaIndex = "3";
            p.playerAreaEnterType = ((int)GameManager.AreaEnterType.Right).ToString();
            p.leafCurrencyIndexGrabbed.Add("1");
            p.playerBlueLeafCount = "1";
        });
        // B registers an extra leaf in this area before the meadow has shown. Holding A then leads
        // into Areas[1], whose blue leaf must still read grabbed and whose green and red leaves
        // must not.
        w.Run(2, "B");
        w.Run(60);
        Assert.True(w.RunUntil(() => w.Gm.curPlayerArea == Scenes.Areas[1], 600, "A"));
        w.Run(60);
        LeafCurrency Leaf(string name) => All<LeafCurrency>().First(l => l.name == name);
        Assert.True(Leaf("leafBlue").grabbed);
        Assert.False(Leaf("leafGreen").grabbed || Leaf("leafRed").grabbed);
    }

    [Fact]
    public void HealthUpgrade_AddsTwoRefillsAndIsKeptThroughDeathAndReload()
    {
        using var w = Play(debug: true, save: p =>
        {
            InMeadow(p);
            Weapon(p, "bamboo blade", 1, 3, 1, 4, WeaponData.WeaponType.Green);
        });
        // Health starts at 4 so the refill can be seen: one upgrade sets hpMax to 12 and hpCur to
        // the full 12.
        w.Player.myHittableScript.hpCur = 4;
        Assert.True(WalkTo(w, new Vector3(3f, 0f, -3f)));
        Assert.Equal(12, w.Player.myHittableScript.hpMax);
        Assert.Equal(12, w.Player.myHittableScript.hpCur);
        Assert.True(w.RunUntil(() => w.Saw("popup: you found a nice flower! | MAX HEALTH increased by 2!"), 200));
        w.Run(2, "E");
        w.Run(2);

        Game.Quit();

        using var again = Play(debug: true, dir: w.Dir);
        Assert.Equal(12, again.Player.myHittableScript.hpMax);
        Assert.True(All<HealthUpgrade>().Single().grabbed);

        // Death wipes the run but keeps one weapon (picked on the death screen) and the upgrades.
        again.Run(2, "U");
        // U leads to the death screen, and E there keeps the highlighted weapon. A second log line
        // ending in " scene Main" marks the run loaded again after death.
        Assert.True(again.RunUntil(() => again.Saw("dead: CHOOSE A WEAPON TO KEEP"), 600));
        again.Run(2, "E");
        Assert.True(again.RunUntil(() => Game.Log.Count(l => l.EndsWith(" scene Main")) == 2, 600));
        again.Run(60);
        Assert.Equal(12, again.Player.myHittableScript.hpMax);
        // Index 0 belongs to the meadow flower grabbed above, so the grabbed list survives death
        // along with hpMax.
        Assert.Contains(0, SetupManager.instance.healthUpgradeGrabbedIndex);
    }

    [Fact]
    public void HealthUpgrade_TheNinthUnlocksFlowers()
    {
        using var w = Play(save: p =>
        {
            InMeadow(p);
            // With eight upgrades (indices 1 to 8) already taken, hpMax is 26, and the meadow's
            // ninth brings it to 28. That is 2 per upgrade, the same step as 12 for one in the
            // test above.
            for (int i = 1; i <= 8; i++) p.healthUpgradesIndexGrabbed.Add(i.ToString());
        });
        Assert.Equal(26, w.Player.myHittableScript.hpMax);
        Assert.False(w.Saw("achievement"));
        Assert.True(WalkTo(w, new Vector3(3f, 0f, -3f)));
        Assert.Equal(28, w.Player.myHittableScript.hpMax);
        Assert.True(w.Saw("achievement ACHIEVEMENT_FLOWERS"));
    }

    [Fact]
    public void SavedWeapons_AreRebuiltInThePlayersHandsWithTheirName()
    {
        using var w = Play(save: p =>
        {
            p.playerSawAttackPopup = "1";
            Weapon(p, "old needle", 3, 5, 3, 2, WeaponData.WeaponType.Blue);
        });
        var start = Lying("bamboo blade");
        Assert.True(w.RunUntil(() => start.landed, 200));
        PastTheWoundedBug(w);
        Assert.True(WalkTo(w, start.transform.position, 0.6f));
        w.Run(2, "E");
        w.Run(2);
        Game.Quit();

        using var again = Play(dir: w.Dir);
        // Saved weapons come first and the grab after. The grabbed blade stays equipped at index 1
        // with its own damage of 3, the figure its marker showed.
        Assert.Equal(new[] { "old needle", "bamboo blade" }, again.Player.myWeapons.Select(d => d.nameString));
        Assert.Equal(1, again.Player.weaponEquippedIndex);
        Assert.Equal("bamboo blade", again.Player.swordWeaponScript.nameString);
        Assert.Equal(3, again.Player.swordWeaponScript.damage);
    }

    [Fact]
    public void UnpaidSword_ShowsNoStatsAndCannotBeGrabbed()
    {
        // Area 2 holds an old needle that has not been paid for. Near it no marker or grab prompt
        // appears, E takes nothing, and the sword stays in the world.
        using var w = Play(save: p => p.playerAreaIndex = "2");
        var sword = Lying("old needle");
        Assert.True(w.RunUntil(() => sword.landed, 200));
        Assert.True(WalkTo(w, sword.transform.position, 0.5f));
        w.Run(2, "E");
        w.Run(5);
        Assert.False(w.Saw("weapon marker:"));
        Assert.False(w.Saw("E - GRAB"));
        Assert.Empty(w.Player.myWeapons);
        Assert.True(sword != null);
    }

    [Fact]
    public void PaidBlade_KeepsItsImproveIndexInHandAndInTheMenu()
    {
        using var w = Play(save: p =>
        {
            p.playerSawAttackPopup = "1";
            // With the payment flag set, the dark fang in area 4 shows its stats and can be
            // grabbed.
            p.payedDarkFrog = "1";
            p.playerAreaIndex = "4";
        });
        var blade = Lying("dark fang");
        Assert.True(w.RunUntil(() => blade.landed, 200));
        Assert.True(WalkTo(w, blade.transform.position, 0.6f));
        w.Run(5);
        Assert.True(w.Saw("weapon marker: LVL 4 | DMG 7 | SPD 2 | DUR 4"));
        w.Run(2, "E");
        w.Run(5);
        // The grab keeps improveIndex 1 and sets the flag that the dark weapon was taken; the menu
        // shows the index as +1 after the colour.
        Assert.Equal(1, w.Player.swordWeaponScript.improveIndex);
        Assert.True(SetupManager.instance.playerGrabbedDarkFrogWeapon);
        w.Run(2, "Escape");
        w.Run(2);
        w.Run(2, "DownArrow");
        w.Run(2);
        w.Run(2, "E");
        w.Run(2);
        Assert.True(w.Saw("menu: Weapons [> dark fang (purple) +1 | --- | --- | back]"));
    }
}
