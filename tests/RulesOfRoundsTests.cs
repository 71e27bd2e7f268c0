/*
 * Pins the round rules down at the level of single calls: the mass-to-scale table, one collision
 * pass between players or between one player's parts, splits, splitters, the XP formula, level
 * overflow, leaderboard rank and in-round mission checks. Most tests start a classic round, set
 * masses, scales and timers on body parts directly, then call one CollisionSystem method or wait
 * briefly and assert the outcome. Theories give each case as a row of inline data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the rounds rest on: sizes, eating, splitting, merging, XP, levels, the leaderboard's
/// rank and the in-round mission checks.
/// </summary>
public class RulesOfRoundsTests : SceneTest
{
    static Player Me { get { return Game.myPlayer; } }

    [Fact]
    public void ScaleGrowsByBandsWithoutJumps()
    {
        float[] mass = { 0, 20, 35, 50, 75, 100, 150, 200, 250, 300, 350, 400, 450, 500, 600 };
        float[] scale = { 1, 1, 1.3f, 1.6f, 1.925f, 2.25f, 2.8f, 3.35f, 3.8f, 4.25f, 4.6f, 4.95f, 5.225f, 5.5f, 5.9f };
        // Each expected scale is checked to 3 decimals. Masses up to 20 stay at scale 1, and
        // neighbouring bands step smoothly, e.g. 50 gives 1.6 and 75 gives 1.925.
        for (int i = 0; i < mass.Length; i++) Assert.Equal(scale[i], Utils.GetScale(mass[i]), 3);
    }

    [Theory]
    [InlineData(true, 2.3f, 2f, "rival")]
    [InlineData(false, 2.3f, 2f, "rival")]
    [InlineData(true, 2f, 2.3f, "player")]
    [InlineData(false, 2f, 2.3f, "player")]
    [InlineData(true, 2.2f, 2f, "none")] // exactly 10% larger: a standoff
    [InlineData(false, 2.2f, 2f, "none")]
    public void PartMoreThanTenPercentLargerEatsAndGainsHalf(bool playerFirst, float myScale, float rivalScale, string eaten)
    {
        Run("call GameManager.StartGame");
        Player rival = Game.allPlayers[0];
        BodyPart mine = Me.bodyParts[0], theirs = rival.bodyParts[0];
        mine.position = theirs.position;
        mine.scale = myScale;
        theirs.scale = rivalScale;
        // Both parts sit at one spot with equal mass 40, so only the scale ratio decides: 2.3 / 2
        // = 1.15 eats, while 2.2 / 2 = 1.1 does not.
        mine.mass = theirs.mass = 40;
        // The pass runs with either list order, so the outcome must not depend on which player is
        // checked first.
        CollisionSystem.instance.PlayerCollision(playerFirst ? new List<Player> { Me, rival } : new List<Player> { rival, Me });
        Assert.Equal(eaten == "rival", theirs.isDead);
        Assert.Equal(eaten == "player", mine.isDead);
        Assert.Equal(eaten == "rival" ? 1 : 0, Game.xpManager.KillCount);
        // The eater gains half the eaten mass: 40 + 20 = 60.
        Assert.Equal(eaten == "rival" ? 60 : 40, mine.mass);
        Assert.Equal(eaten == "player" ? 60 : 40, theirs.mass);
    }

    [Fact]
    public void SplitHalvesEachPartOfFortyOrMoreOnce()
    {
        Run("call GameManager.StartGame");
        Me.AddMass(Me.bodyParts[0], 19);
        Run("touch fire");
        // At 39 (20 + 19), fire does nothing.
        Assert.Single(Me.bodyParts);

        Me.AddMass(Me.bodyParts[0], 1);
        Run("touch fire");
        // At 40, fire splits the part into 20 and a second part of 19 to 19.8, slightly less than
        // half.
        Assert.Equal(20, Me.bodyParts[0].mass);
        Assert.InRange(Me.bodyParts[1].mass, 19f, 19.8f);

        Me.AddMass(Me.bodyParts[0], 140);
        Run("touch fire");
        // At 160, the first part splits into 80 and a part of 76 to 79.2. The part near 20, under
        // 40, does not split, so there are three parts.
        Assert.Equal(3, Me.bodyParts.Count);
        Assert.Equal(80, Me.bodyParts[0].mass);
        Assert.InRange(Me.bodyParts[2].mass, 76f, 79.2f);
    }

    [Theory]
    [InlineData(SplitterType.splitter4, 39f, 1)]
    [InlineData(SplitterType.splitter4, 100f, 4)]
    [InlineData(SplitterType.splitter8, 100f, 5)]
    [InlineData(SplitterType.splitter8, 400f, 8)] // pieces of 50 must not split again in the same pass
    public void SplitterBreaksPartIntoPiecesOfTwenty(SplitterType type, float mass, int pieces)
    {
        // Rows: splitter4 leaves 39 whole and breaks 100 into 4 pieces of 25; splitter8 breaks 100
        // into 5 pieces of 20 and 400 into 8 pieces of 50.
        Run("call GameManager.StartGame");
        Me.AddMass(Me.bodyParts[0], mass - 20);
        // Zeroing the cooldown lets the splitter act at once.
        Me.minTimeToCollideSplitter = 0;
        Game.allSplitters.First(s => s.type == type).position = Me.bodyParts[0].position;
        Run("wait 0.016");
        Assert.Equal(pieces, Me.bodyParts.Count);
        // The first piece keeps exactly mass / pieces, e.g. 100 / 4 = 25. Each other piece gets
        // 95% to 99% of that.
        Assert.Equal(mass / pieces, Me.bodyParts[0].mass, 3);
        Assert.All(Me.bodyParts.Skip(1), p => Assert.InRange(p.mass, mass / pieces * 0.95f, mass / pieces * 0.99f));
    }

    [Theory]
    [InlineData(15f, 15f, 0f, 0f, 0f, 50f, "none")]
    [InlineData(15f, 1f, 0f, 0f, 0f, 50f, "first")]
    [InlineData(1f, 15f, 0f, 0f, 0f, 30f, "second")]
    [InlineData(1f, 1f, 0.5f, 0f, 0f, 50f, "none")]
    [InlineData(1f, 1f, 0f, 0.5f, 0f, 50f, "none")]
    [InlineData(1f, 1f, 0f, 0f, 1.2f, 50f, "none")]
    public void PartsMergeWhenCloseAndDue(float mergeTime0, float mergeTime1, float minMergeTime0, float minMergeTime1, float apart, float mass0, string keeps)
    {
        Run("call GameManager.StartGame");
        Me.AddMass(Me.bodyParts[0], 80);
        // The first part, at 20 + 80 = 100, is split by fire. Each row then overwrites the two
        // parts' masses, scales, timers and gap.
        Run("touch fire");
        BodyPart a = Me.bodyParts[0], b = Me.bodyParts[1];
        a.mass = mass0;
        b.mass = 48;
        a.scale = Utils.GetScale(a.mass);
        b.scale = Utils.GetScale(b.mass);
        a.mergeTime = mergeTime0;
        b.mergeTime = mergeTime1;
        a.minMergeTime = minMergeTime0;
        b.minMergeTime = minMergeTime1;
        // Rows: the larger part absorbs the smaller, so 50 takes 48 as 98 and 48 takes 30 as 78.
        // Both merge times at 15, a nonzero minMergeTime on either part, or a gap of 1.2 each
        // block the merge.
        b.position = a.position + new Vector2(apart, 0);
        CollisionSystem.instance.PlayerBodyPartCollision(Me.bodyParts);
        Assert.Equal(keeps == "second", a.isDead);
        Assert.Equal(keeps == "first", b.isDead);
        Assert.Equal(keeps == "first" ? mass0 + 48 : mass0, a.mass);
        Assert.Equal(keeps == "second" ? mass0 + 48 : 48, b.mass);
    }

    [Theory]
    [InlineData("5.5", false, 3 + 0 + 20)]
    [InlineData("20.5", false, 12 + 10 + 20)]
    [InlineData("45.5", false, 27 + 15 + 20)]
    [InlineData("70.5", false, 42 + 20 + 20)]
    [InlineData("20.5", true, 2 * (12 + 10 + 20))]
    public void XpAddsTimeFoodAndKillsByTimeBand(string seconds, bool twice, int xp)
    {
        XpManager manager = Game.xpManager;
        manager.ResetValuesForStart();
        // 100 food and one kill are recorded before a set life time. The rows give time XP of 3,
        // 12, 27 or 42, food XP of 0, 10, 15 or 20, and 20 for the kill, all doubled when twice is
        // true. For example, 20.5 s gives 12 + 10 + 20 = 42, or 84 doubled.
        for (int i = 0; i < 100; i++) manager.AddEatableMass();
        manager.AddKill();
        // With 0.5 s steps, a wait of x.5 lands exactly on the given life time.
        Engine.step = 0.5f;
        Run("wait " + seconds);
        manager.CalculateXPtoAdd(twice);
        Assert.Equal(xp, manager.earnedXP);
        Assert.Equal(xp, Items.currentInterXp);
    }

    [Theory]
    [InlineData(1, 120, 1, 120, false)]
    [InlineData(1, 300, 3, 40, false)]
    [InlineData(4, 400, 6, 20, true)]
    public void LevelsCarryTheOverflow(int level, int xp, int newLevel, int left, bool newSkin)
    {
        Items.currentXpLevel = level;
        Items.currentInterXp = xp;
        // Rows: 120 at level 1 stays there; 300 at level 1 reaches level 3 with 40 left; 400 at
        // level 4 reaches level 6 with 20 left after 180 and 200, passing level 5, which unlocks
        // veteran skin 1.
        Game.xpManager.CalculateXPlevel();
        Assert.Equal(newLevel, Items.currentXpLevel);
        Assert.Equal(left, Items.currentInterXp);
        Assert.Equal(newLevel > level ? "active" : "inactive", Show("GUImanager.popUpxpLevelReached"));
        Assert.Equal(newSkin, Items.unlockedExperienceSkins.Contains("_1_"));
    }

    [Fact]
    public void LeaderboardRanksByMass()
    {
        Run("call GameManager.StartGame");
        // Resolves the live board so that its update can be ticked directly.
        var board = (LeaderboardManager)Commands.Resolve("LeaderboardManager");
        List<Player> rivals = Game.allPlayers.Where(p => !p.IsPlayer()).Take(12).ToList();
        // Twelve rivals at 2000, 1900, down to 900. The player at 1850 falls between the second
        // and third.
        for (int i = 0; i < rivals.Count; i++) rivals[i].AddMass(rivals[i].bodyParts[0], 2000 - 100 * i - rivals[i].bodyMass);
        Me.AddMass(Me.bodyParts[0], 1850 - Me.bodyMass);
        // 61 ticks of MyUpdate are expected to refresh the board.
        for (int i = 0; i < 61; i++) board.MyUpdate();
        string[] lines = board.leaderList.text.TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        Assert.Equal(new[] { rivals[0].Name + " 2000", rivals[1].Name + " 1900", "<color=#DE4D4EFF>" + Me.Name + "</color>" }, lines.Take(3));
        // The board holds 9 lines: two rivals, the player's tagged line third, then six rivals
        // from 1800 down to 1300.
        Assert.Equal(rivals.Skip(2).Take(6).Select((r, i) => r.Name + " " + (1800 - 100 * i)), lines.Skip(3));
        Assert.Equal(3, board.playerRank);

        // Tenth: off the board, and the rank follows.
        Me.AddMass(Me.bodyParts[0], 1150 - Me.bodyMass);
        // At 1150 the player is behind nine rivals, 2000 to 1200. The board then holds no color
        // tag, and the rank is 10.
        for (int i = 0; i < 61; i++) board.MyUpdate();
        Assert.DoesNotContain("<color", board.leaderList.text);
        Assert.Equal(10, board.playerRank);
    }

    [Theory]
    [InlineData(MissionTypes.KillEnemy, 1)]
    [InlineData(MissionTypes.Lifetime, 3)]
    [InlineData(MissionTypes.Score, 50)]
    [InlineData(MissionTypes.EatableCount, 1)]
    [InlineData(MissionTypes.LeaderboardInGame, 1)]
    public void MissionCompletesInRoundWhenItsTargetIsReached(MissionTypes type, int target)
    {
        var missions = (MissionControl)Commands.Resolve("MissionControl");
        Run("wait 0.1");
        missions.currentMissionType = type;
        // Type and target are set on the live mission control after its first update. Each case
        // below then pushes the round to the target.
        missions.missionTargetValue = target;
        Run("call GameManager.StartGame");
        Run("wait 0.1");
        Assert.False(missions.IsCompleted);
        switch (type)
        {
            case MissionTypes.KillEnemy:
                RoundTests.Put(Game.allPlayers[0], 20, Me.bodyParts[0].position);
                // A rival of 20 on a part of scale 2 is eaten: one kill.
                Me.bodyParts[0].scale = 2;
                break;
            case MissionTypes.Lifetime: Run("wait 3"); break;
            // The Score target of 50 is met at 20 plus 30.
            case MissionTypes.Score: Me.AddMass(Me.bodyParts[0], 30); break;
            case MissionTypes.EatableCount:
                Vector2 at = Me.bodyParts[0].position;
                // Moving the part onto the nearest bullet eats it.
                Me.bodyParts[0].position = CollisionSystem.instance.map.SelectMany(c => c).OrderBy(b => (b.position - at).sqrMagnitude).First().position;
                break;
            // 5000 extra mass puts the player at the top of the board.
            case MissionTypes.LeaderboardInGame: Me.AddMass(Me.bodyParts[0], 5000); break;
        }
        Run("wait 1.1");
        Assert.True(missions.IsCompleted);
        // A completed mission clears its type to Null.
        Assert.Equal(MissionTypes.Null, missions.currentMissionType);
    }
}
