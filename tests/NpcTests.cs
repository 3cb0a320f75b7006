// The NPCs of the example's world: conversations, the wounded bug, the border bug and slug, the
// heavy bug's wings, the old bug's and dark frog's shops, the snail's toll and the ferry.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a GameWorld frame by frame from a prepared save and checks NPC conversations through the
/// printed log, the NpcText objects and the game state. Each test places the player in an area from
/// a chosen enter side, then walks into range or waits for a talk to start. It taps E through the
/// lines, answers yes/no prompts and checks what the answer changed: leaves spent, wings or weapons
/// given, hostility, area changes or saved flags. Some tests quit the game and read the save file
/// back before starting it again.
/// </summary>
public class NpcTests
{
    // Saved enter side → spawn: 0 right (1.5, 0), 1 left (-1.5, 0), 2 back (0, -1.5), 3 front (0, 1.5); home: z -5.
    // The fight popups are seen, so an enemy in the area does not freeze the talk behind one.
    static GameWorld At(int area, int enter, Action<SteamCloudPrefs> save = null) => GameWorld.PastIntro(1, p =>
    {
        // Saved prefs hold text, so the area index and the enter side are turned into strings
        // here.
        p.playerAreaIndex = area + "";
        p.playerAreaEnterType = enter + "";
        // The chained assignment marks all four fight popups as seen with one value.
        p.playerSawFocusPopup = p.playerSawAttackPopup = p.playerSawKickPopup = p.playerSawDodgePopup = "1";
        // Runs after the defaults above, so a test can override them or add leaf counts.
        save?.Invoke(p);
    });

    /// <summary>
    /// First throws when no text matches. The stick index picks between the walking stick texts (0
    /// and 1 in the ferry test) and is 0 for NPCs with a single text.
    /// </summary>
    static NpcText Npc(NpcText.TextType type, int stick = 0) =>
        Scenes.NpcTexts.First(n => n.myTextType == type && n.walkingStickCharacterIndex == stick);

    /// <summary>
    /// Counts log entries ending in ": " plus the line, from any speaker. Callers compare it with a
    /// count taken earlier, so an older print of the same line does not count again.
    /// </summary>
    static int Printed(string line) => Game.Log.Count(l => l.EndsWith(": " + line));

    /// <summary>Taps E (skip, talk, yes) until an NPC holds the line, then lets it type out on the screen.</summary>
    static bool SkipTo(GameWorld w, string line, int max = 3000)
    {
        // The baseline matters when a line comes twice, as the snail's "finish our deal?" does on
        // the second talk.
        int before = Printed(line);
        for (int i = 0; i < max; i++)
        {
            // Matches the held line in storedString, not the visible text, so the check passes as
            // soon as the line starts typing.
            if (Scenes.NpcTexts.Any(n => n != null && n.active && n.storedString == line))
                return w.RunUntil(() => Printed(line) > before, 600);
            // E goes down on frames 0, 4, 8 and so on, with three frames between presses, so it is
            // released before each new tap.
            w.Run(1, i % 4 == 0 ? new[] { "E" } : new string[0]);
        }
        // The NPC never held the line within max frames.
        return false;
    }

    /// <summary>Answers the typed Choice line once the prompt shows.</summary>
    static void Answer(GameWorld w, string key)
    {
        Assert.True(w.RunUntil(() => w.Gm.interactionText.text == "Y - YES / N - NO", 100));
        w.Run(12);
        // The key is held for a single frame, then one free frame lets the answer be handled
        // before the caller goes on.
        w.Run(1, key);
        w.Run(1);
    }

    /// <summary>Walks the player (W/A/S/D) until it stands within near of the point, flat.</summary>
    static bool WalkTo(GameWorld w, Vector3 to, float near, int max = 900)
    {
        for (int i = 0; i < max; i++)
        {
            var d = to - w.PlayerPos;
            // Only x and z count, so a target's height (a head or a joint) does not matter. For
            // example, from (0, 0, 0) to (3, 2, 4) the distance is 5.
            if (Mathf.Sqrt(d.x * d.x + d.z * d.z) <= near) return true;
            var keys = new System.Collections.Generic.List<string>();
            // The 0.2 dead zone stops the player turning back and forth on an axis. What remains
            // is at most 0.2 on each axis, about 0.28 diagonally, which is below every near used
            // here.
            if (Mathf.Abs(d.x) > 0.2f) keys.Add(d.x > 0 ? "D" : "A");
            if (Mathf.Abs(d.z) > 0.2f) keys.Add(d.z > 0 ? "W" : "S");
            // Both keys together walk diagonally.
            w.Run(1, keys.ToArray());
        }
        return false;
    }

    /// <summary>
    /// Reads whatever the save file holds at that moment. Most tests call Game.Quit first so that
    /// it is written.
    /// </summary>
    static SteamCloudPrefs Saved() => JsonUtility.FromJson<SteamCloudPrefs>(File.ReadAllText(Game.SaveFileName));

    [Fact]
    public void Conversation_StartsInRange_TypesOneCharAtATime_TimeAndDistanceLinesMoveOn_ESkips()
    {
        // Area 4, entered from side 0, puts the player at (1.5, 0), outside the dark frog's range.
        using var w = At(4, 0);
        var npc = Npc(NpcText.TextType.DarkFrog);
        var frog = w.Gm.darkFrogCharacter;
        // With the player standing still for 100 frames, the frog stays silent.
        w.Run(100);
        Assert.False(npc.active);
        Assert.True(w.RunUntil(() => npc.active, 400, "W", "D"));
        Assert.True(w.Gm.playerInMonologue);

        // The frog's general audio source records one sound for each character revealed.
        var talk = frog.myGeneralAudioSource.played;
        int shown = 0, sounds = talk.Count;
        Assert.True(w.RunUntil(() =>
        {
            int now = npc.myTextMesh.maxVisibleCharacters;
            // Each frame reveals at most one more character.
            Assert.InRange(now - shown, 0, 1);
            // Every new character adds exactly one sound.
            if (now > shown) Assert.Equal(sounds + 1, talk.Count);
            shown = now;
            sounds = talk.Count;
            // Done once all 9 characters of "heh! you!" are visible.
            return now == "heh! you!".Length;
        }, 300));
        Assert.True(w.Saw("npc DarkFrog darkFrogText: heh! you!"));
        // The camera tilts toward the speaker while one talks.
        Assert.InRange(w.Gm.camMonologueOffXCur, 4.5f, 5f);

        // A Time line moves on by itself after its wait; a Distance line holds while the player stays away.
        Assert.True(w.RunUntil(() => w.Saw(": come closer.."), 300));
        // 200 more frames away from the frog leave the Distance line held.
        w.Run(200);
        Assert.Equal("come closer..", npc.storedString);
        // Range is measured from the frog's first joint motor; 1.8 is within talking range.
        Assert.True(WalkTo(w, frog.inputJointMotors[0].transform.position, 1.8f));
        Assert.True(w.RunUntil(() => w.Saw(": yess!"), 300));
        // E skips a typed line at once.
        w.Run(1, "E");
        // One more frame lets the skip land, and the next line is then held.
        w.Run(1);
        Assert.Equal("you look strong..", npc.storedString);
    }

    [Fact]
    public void WoundedBug_StoryEndsTheErrandAndHoldsThePlayerForTheSword()
    {
        // Home (area 0), entered from side 3, puts the player at the front, (0, 1.5).
        using var w = At(0, 3);
        var npc = Npc(NpcText.TextType.WoundedBug);
        Assert.True(w.RunUntil(() => npc.active, 400, "W"));
        // The sword cannot be grabbed until his story has been told.
        Assert.False(w.Gm.playerCanGrabStartWeapon);
        Assert.True(SkipTo(w, "good luck!"));
        // The wings line is left out because this save never had wings.
        Assert.False(w.Saw("take my wings as well.."));
        // After the last line the talk ends by itself.
        Assert.True(w.RunUntil(() => !npc.active, 200));
        Assert.True(w.Gm.playerCanGrabStartWeapon);
        Assert.False(w.Gm.playerInMonologue);
        // Until the sword is taken the way out stays shut: home's wall holds the player on the ground.
        Assert.True(w.RunUntil(() => w.PlayerPos.z > Scenes.AreaHalfSize, 900, "W"));
        // 120 more frames of pushing W against the wall.
        w.Run(120, "W");
        Assert.True(w.Saw("leaving: I SHOULD GRAB THAT WEAPON!"));
        Assert.Equal(0, w.Gm.curPlayerArea.myIndex);
        // The z bound leaves a margin of 0.1 past the wall gap.
        Assert.True(w.PlayerPos.y > 0.5f && w.PlayerPos.z < Scenes.AreaHalfSize + Scenes.WallGap + 0.1f, "held at " + w.PlayerPos);
    }

    [Fact]
    public void WoundedBug_ANewGameMeetsHisStoryBeforeTheExitOrTheSword()
    {
        // A new game: the intro leaves the player out of his range, at the back of home.
        using var w = new GameWorld();
        // The title answers E only after about 90 frames.
        w.Run(100);
        w.Run(2, "E");
        // Waits through the intro for the movement popup.
        Assert.True(w.RunUntil(() => w.Gm.inPopup, 1500));
        w.Run(2, "E");
        w.Run(10);
        var npc = Npc(NpcText.TextType.WoundedBug);
        Assert.False(npc.active);
        // Straight for the front exit past the sword, tapping E to grab it: his story comes first.
        for (int i = 0; i < 900 && !npc.active && w.Gm.curPlayerArea == Scenes.Areas[0] && !SetupManager.instance.playerGrabbedWoundedBugWeapon; i++)
            w.Run(1, i % 2 == 0 ? new[] { "W", "E" } : new[] { "W" });
        Assert.True(npc.active);
        // A negative z means he stopped the player in the back half of home, before the sword and
        // the exit.
        Assert.True(w.PlayerPos.z < 0f, "met at " + w.PlayerPos);
    }

    [Fact]
    public void WoundedBug_OffersTheWingsBackAfterADeathWithWings()
    {
        using var w = new GameWorld(1, true, p =>
        {
            // The save has already had the wings and owns a single twig.
            p.playerSawIntro = p.playerSawMovementPopup = p.playerSawDodgePopup = p.playerGotWings = "1";
            p.playerWeaponsUniqueID.Add("1"); p.playerWeaponsNameString.Add("twig"); p.playerWeaponsLevelString.Add("1");
            p.playerWeaponsDamageString.Add("2"); p.playerWeaponsSpeedString.Add("1"); p.playerWeaponsDurabilityString.Add("4");
            p.playerWeaponsTypeIndex.Add("0"); p.playerWeaponsClassIndex.Add("0");
        });
        w.Run(100);
        w.Run(2, "E");
        w.Run(300);
        // Debug U kills the player; keeping the weapon restarts without the wings.
        w.Run(1, "U");
        Assert.True(w.RunUntil(() => w.Saw("dead: CHOOSE A WEAPON TO KEEP"), 600));
        // E keeps the offered weapon, and the game reloads.
        w.Run(1, "E");
        // A second "scene Main" entry shows the reload.
        Assert.True(w.RunUntil(() => Game.Log.Count(l => l.EndsWith("scene Main")) == 2, 300));
        Assert.False(SetupManager.instance.playerGotWings);

        // Through the intro and the movement popup again, to the wounded bug.
        Assert.True(w.RunUntil(() => !w.Gm.playerInIntro, 3000, "E"));
        var npc = Npc(NpcText.TextType.WoundedBug);
        Assert.True(w.RunUntil(() => w.Gm.inPopup, 300));
        // Dismisses the movement popup with E on every fourth frame.
        for (int i = 0; i < 300 && w.Gm.inPopup; i++) w.Run(1, i % 4 == 0 ? new[] { "E" } : new string[0]);
        Assert.True(w.RunUntil(() => npc.active, 900, "W"));
        // His wings line comes because the player had wings when dying.
        Assert.True(SkipTo(w, "take my wings as well.."));
        Assert.True(SetupManager.instance.playerGotWings);
        w.Run(30);
        // After 30 frames the wings have moved from him to the player.
        Assert.False(w.Gm.woundedBugCharacter.wingMeshRenderers[0].enabled);
        Assert.True(w.Player.wingMeshRenderers[0].enabled);
    }

    [Fact]
    public void BorderBugAndSlug_TalksAreRecordedAndNotRepeatedAfterAReload()
    {
        // Each case gives the area, the enter side (1 left, 2 back), the NPC type and its last
        // line.
        foreach (var (area, enter, type, last) in new[] { (1, 1, NpcText.TextType.BorderBug, "i'm staying here!"), (2, 2, NpcText.TextType.Slug, "pfff!") })
        {
            using var w = At(area, enter);
            var npc = Npc(type);
            // The border bug is reached by its first joint motor and the slug by its head.
            var at = area == 1 ? w.Gm.borderBugCharacter.inputJointMotors[0].transform.position : w.Gm.slugCharacter.myHead.position;
            Assert.True(WalkTo(w, at, 2.8f));
            Assert.True(w.RunUntil(() => npc.active, 30));
            Assert.True(SkipTo(w, last));
            Assert.True(w.RunUntil(() => !npc.active, 300));
            // Quitting writes the save, which must then record the talk.
            Game.Quit();
            var saved = Saved();
            Assert.Equal("1", area == 1 ? saved.playerTalkedToBorderBug : saved.playerTalkedToSlug);

            // Restarts from the same folder, so the save just written is loaded.
            Game.Start(w.Dir, 1, false);
            w.Run(100);
            // E continues the saved game.
            w.Run(2, "E");
            w.Run(300);
            npc = Npc(type);
            at = area == 1 ? w.Gm.borderBugCharacter.inputJointMotors[0].transform.position : w.Gm.slugCharacter.myHead.position;
            // Closer than the 2.8 that started the talk before, yet he stays silent.
            Assert.True(WalkTo(w, at, 1.5f));
            w.Run(60);
            Assert.False(npc.active);
            Assert.False(w.Saw("npc"));
        }
    }

    [Fact]
    public void HeavyBug_NoThenReconsider_YesGivesTheWings_SpaceDodges()
    {
        // Area 2, entered from the right side.
        using var w = At(2, 0);
        var npc = Npc(NpcText.TextType.HeavyBug);
        Assert.True(w.RunUntil(() => npc.active, 400, "D", "S"));
        Assert.True(SkipTo(w, "they are of no use to me.."));
        // Space is neither Y nor N: it counts as a no ("ah!") and does not dodge.
        Answer(w, "Space");
        Assert.False(w.Player.inDodge);
        Assert.Equal("ah!", npc.storedString);
        Assert.True(w.RunUntil(() => !npc.active, 800));
        w.Run(10);
        // Once his talk ends, the player can start it again.
        Assert.True(w.Saw("interaction: E - TALK"));
        // The second talk asks again instead of starting over.
        Assert.True(SkipTo(w, "did you.. reconsider?"));
        Answer(w, "Y");
        Assert.True(SkipTo(w, "there you go!"));
        Assert.True(SetupManager.instance.playerGotWings);
        Assert.True(w.RunUntil(() => !npc.active, 800));
        w.Run(10);
        Assert.True(w.Player.wingMeshRenderers.All(r => r.enabled));
        Assert.False(w.Gm.heavyBugCharacter.wingMeshRenderers[0].enabled);
        // With the wings, Space now dodges.
        w.Run(1, "Space");
        Assert.True(w.Player.inDodge);
        Game.Quit();
        Assert.Equal("1", Saved().playerGotWings);
    }

    [Fact]
    public void OldBug_TwentyGreenLeavesBuyHisSword()
    {
        // Exactly the 20 green leaves his price needs.
        using var w = At(2, 0, p => p.playerGreenLeafCount = "20");
        var npc = Npc(NpcText.TextType.OldBug);
        Assert.True(w.RunUntil(() => npc.active, 400, "D", "W"));
        Assert.True(SkipTo(w, "it's a deal?"));
        Answer(w, "Y");
        Assert.True(SkipTo(w, "you can take it!"));
        // Agreeing alone spends nothing.
        Assert.Equal(20, SetupManager.instance.playerGreenLeafCount);
        // The leaves are paid only once E is tapped after his last line; then all 20 are gone.
        Assert.True(w.RunUntil(() => SetupManager.instance.playerPayedOldBug, 200, "E"));
        Assert.Equal(0, SetupManager.instance.playerGreenLeafCount);
        Assert.True(w.Saw("achievement ACHIEVEMENT_REDBAMBOOBLADE"));
        w.Run(5);
        Assert.True(w.Saw("leaves: 0/0/0"));
    }

    [Fact]
    public void OldBug_FewerLeavesGetTheRefusal()
    {
        // One leaf short of his price.
        using var w = At(2, 0, p => p.playerGreenLeafCount = "19");
        var npc = Npc(NpcText.TextType.OldBug);
        Assert.True(w.RunUntil(() => npc.active, 400, "D", "W"));
        Assert.True(SkipTo(w, "20 green leaves?"));
        // Conversation 1 is the refusal.
        Assert.Equal(1, npc.curConversationIndex);
        Assert.False(SetupManager.instance.playerPayedOldBug);
        Assert.Equal(19, SetupManager.instance.playerGreenLeafCount);
    }

    [Fact]
    public void DarkFrog_TwoRedLeavesBuyTheBlade()
    {
        // The two red leaves his price needs.
        using var w = At(4, 0, p => p.playerRedLeafCount = "2");
        var npc = Npc(NpcText.TextType.DarkFrog);
        Assert.True(w.RunUntil(() => npc.active, 400, "W", "D"));
        // "come closer..": his offers are made within talking range.
        Assert.True(WalkTo(w, w.Gm.darkFrogCharacter.inputJointMotors[0].transform.position, 2f));
        Assert.True(SkipTo(w, "it's a deal?"));
        // E answers yes here as well as Y.
        Answer(w, "E");
        Assert.True(SkipTo(w, "hehe!"));
        Assert.True(SetupManager.instance.playerPayedDarkFrog);
        Assert.Equal(0, SetupManager.instance.playerRedLeafCount);
        // Paying makes the frog friendly.
        Assert.True(w.Gm.darkFrogCharacter.isFriendly);
    }

    [Fact]
    public void DarkFrog_OnceTheBladeIsTakenHisLastLineTurnsHimHostile()
    {
        // Starts with the blade paid for but not yet taken.
        using var w = At(4, 0, p => p.payedDarkFrog = "1");
        var npc = Npc(NpcText.TextType.DarkFrog);
        var frog = w.Gm.darkFrogCharacter;
        // Paid, with the blade still lying there, he has nothing to say.
        Assert.True(WalkTo(w, frog.inputJointMotors[0].transform.position, 3f));
        // 60 frames within 3 of him start no talk.
        w.Run(60);
        Assert.False(npc.active);
        // What grabbing his blade records (the weapons' part).
        SetupManager.instance.playerGrabbedDarkFrogWeapon = true;
        // Setting the flag is enough to start his talk within 10 frames.
        Assert.True(w.RunUntil(() => npc.active, 10));
        // Conversation 5 is the one that ends in hostility.
        Assert.Equal(5, npc.curConversationIndex);
        Assert.True(SkipTo(w, "is......"));
        Assert.True(frog.hostile);
        Assert.False(frog.isFriendly);
        Assert.True(frog.weaponDrawn);
        Assert.Same(w.Player, frog.focusCharacter);
        // Compares against the current HP, so any hit he lands within 900 frames passes.
        int hp = w.Player.myHittableScript.hpCur;
        Assert.True(w.RunUntil(() => w.Player.myHittableScript.hpCur < hp, 900));
    }

    [Fact]
    public void Snail_NoGivesNoPassage_ALaterTalkAsksAgain_YesPaysTheToll()
    {
        // Area 2 from the back side, with exactly 2 blue leaves.
        using var w = At(2, 2, p => p.playerBlueLeafCount = "2");
        var npc = Npc(NpcText.TextType.Snail);
        var snail = w.Gm.snailCharacter;
        Assert.True(WalkTo(w, snail.myHead.position, 2.8f));
        Assert.True(w.RunUntil(() => npc.active, 30));
        Assert.True(SkipTo(w, "finish our deal?"));
        // N refuses the toll.
        Answer(w, "N");
        Assert.True(w.RunUntil(() => w.Saw(": no passage!"), 900));
        Assert.True(w.RunUntil(() => !npc.active, 400));
        // The next talk asks the same question again.
        Assert.True(SkipTo(w, "finish our deal?"));
        Assert.False(SetupManager.instance.playerPayedSnail);
        Answer(w, "Y");
        Assert.True(SkipTo(w, "hah!"));
        Assert.True(w.Saw("achievement ACHIEVEMENT_PAYEDSNAIL"));
        // Paying spends both blue leaves.
        Assert.Equal(0, SetupManager.instance.playerBlueLeafCount);
        // Paid, the snail crawls toward its payed spot.
        float before = Vector3.Distance(snail.posCur, snail.payedTransform.position);
        w.Run(120);
        // In 120 frames he comes at least 0.2 closer to the payed spot.
        Assert.True(Vector3.Distance(snail.posCur, snail.payedTransform.position) < before - 0.2f);
        Game.Quit();
        Assert.Equal("1", Saved().payedSnail);
    }

    [Fact]
    public void Snail_WithoutTheLeavesTheCurrencyLineTurnsYouAway_AndTheTalkHoldsThePlayerInTheArea()
    {
        // One blue leaf, short of the toll.
        using var w = At(2, 2, p => p.playerBlueLeafCount = "1");
        var npc = Npc(NpcText.TextType.Snail);
        Assert.True(WalkTo(w, w.Gm.snailCharacter.myHead.position, 2.8f));
        Assert.True(w.RunUntil(() => npc.active, 30));
        Assert.True(SkipTo(w, "them tasty blue leaves?"));
        // The currency line moves on by itself to "you don't?".
        Assert.True(w.RunUntil(() => npc.storedString != "them tasty blue leaves?", 200));
        Assert.Equal("you don't?", npc.storedString);
        // Past the front edge while he talks the player does not leave the area; once he is done, it does.
        var past = Scenes.Obj("pastFrontEdge", (Transform)null, new Vector3(w.PlayerPos.x, 0f, Scenes.AreaHalfSize + 0.2f)).transform;
        // Pinned there, the player stays past the edge with no walking needed.
        w.Player.PinToTransform(past);
        w.Run(30);
        Assert.True(npc.active);
        // While he talks, the player is still counted in area 2.
        Assert.Equal(2, w.Gm.curPlayerArea.myIndex);
        Assert.True(w.RunUntil(() => !npc.active, 900));
        // Once he is done, the player crosses to area 6.
        Assert.True(w.RunUntil(() => w.Gm.curPlayerArea.myIndex == 6, 300));
    }

    [Fact]
    public void Ferry_PaidStickCarriesThePlayerAcrossAndTheOtherCarriesBack()
    {
        // Area 3 from the left side, with 4 blue leaves.
        using var w = At(3, 1, p => p.playerBlueLeafCount = "4");
        var stick0 = Npc(NpcText.TextType.WalkingStick, 0);
        // The walking stick talks from up to 4.3 away from its head.
        Assert.True(WalkTo(w, w.Gm.walkingStickCharacters[0].myHeadTransform.position, 4.3f));
        Assert.True(w.RunUntil(() => stick0.active, 30));
        Assert.True(SkipTo(w, "of my services?"));
        // Yes pays his fee.
        Answer(w, "Y");
        Assert.True(SkipTo(w, "to cross the stream?"));
        Assert.True(w.Saw("achievement ACHIEVEMENT_PAYEDWALKINGSTICK"));
        // The fee takes all four blue leaves.
        Assert.Equal(0, SetupManager.instance.playerBlueLeafCount);
        // Yes to the crossing.
        Answer(w, "Y");

        // The crossing ends in area 4.
        Assert.True(w.RunUntil(() => w.Gm.curPlayerArea.myIndex == 4, 600));
        var stick1 = Npc(NpcText.TextType.WalkingStick, 1);
        // The other stick greets the player on arrival.
        Assert.True(w.RunUntil(() => w.Saw("npc WalkingStick WalkingStickText1: there you go!"), 600));
        // The arrival is already in the save file without a quit.
        Assert.Equal("1", Saved().playerFerryArriveIndex);
        Assert.Equal("1", Saved().payedWalkingStick);

        // The second stick asks the same crossing question.
        Assert.True(SkipTo(w, "to cross the stream?"));
        // With no leaves left, yes still carries the player back, so the single fee covers both
        // ways.
        Answer(w, "Y");
        Assert.True(w.RunUntil(() => w.Gm.curPlayerArea.myIndex == 3, 600));
        Assert.True(w.RunUntil(() => w.Saw("npc WalkingStick WalkingStickText0: there you go!"), 600));
        // Back at stick 0's side, the arrival index is 0.
        Assert.Equal("0", Saved().playerFerryArriveIndex);
    }
}
