/*
 * Drives whole rounds through the scene's command interpreter. Each test sends text commands to
 * Run (touch, key, wait, call), then reads state back from game objects or as strings through Show
 * and asserts on it. The static helpers pick the local player or a non-player rival by index,
 * count pellets across the collision map, and format floats for command strings. Put and Squash
 * are also used by RulesOfRoundsTests. Squash gets the player eaten by growing a rival to 20000 on
 * the player's first part, waiting one engine step, then shrinking the rival back to 20.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job for the rounds: classic, rivals, leaderboard, rush, XP, boosters, name.
/// </summary>
public class RoundTests : SceneTest
{
    static Player Me { get { return Game.myPlayer; } }
    /// <summary>
    /// Skips every entry for which IsPlayer is true and takes the i-th of the rest in allPlayers
    /// order, so the index counts rivals only. ElementAt throws if there are fewer than i+1 rivals.
    /// </summary>
    static Player Rival(int i = 0) { return Game.allPlayers.Where(p => !p.IsPlayer()).ElementAt(i); }
    /// <summary>
    /// A pellet is a static bullet. The count is summed cell by cell over the whole collision map,
    /// and ClassicRound uses it to watch the arena refill.
    /// </summary>
    static int Pellets() { return CollisionSystem.instance.map.Sum(cell => cell.Count(b => b.isStatic)); }
    /// <summary>
    /// Command lines are parsed from text, so floats are written with the invariant culture. For
    /// example, 0.3f becomes "0.3" even where the local culture uses a comma.
    /// </summary>
    static string Num(float x) { return x.ToString(CultureInfo.InvariantCulture); }

    /// <summary>Gives a player's first part that mass (and its size) and puts it there.</summary>
    internal static void Put(Player p, float mass, Vector2 at)
    {
        BodyPart bp = p.bodyParts[0];
        // AddMass is given the difference, so the part ends at exactly mass. A part of 20 asked
        // for 400 gets 380, and Squash relies on a negative difference to shrink a rival back.
        p.AddMass(bp, mass - bp.mass);
        // Scale is set from the same mass through Utils.GetScale, the curve that
        // ScaleGrowsByBandsWithoutJumps checks band by band.
        bp.scale = Utils.GetScale(mass);
        bp.position = at;
    }

    /// <summary>A huge rival lands on the player and eats all its parts, then shrinks back.</summary>
    internal static void Squash(int rival = 0)
    {
        Player r = Rival(rival);
        // At 20000, the rival outsizes any part the player has by far more than the 10% margin an
        // eater needs.
        Put(r, 20000, Me.bodyParts[0].position);
        // Engine.step is read at call time. A test that changed the step, as RushRound does with
        // 0.1, waits one of its own longer steps.
        Run("wait " + Num(Engine.step));
        // The rival shrinks back to 20 where it stands, so later steps in the same test do not
        // face a giant.
        Put(r, 20, r.bodyParts[0].position);
    }

    [Fact]
    public void ClassicRound()
    {
        // Selecting the third XP skin lets the test check below that the sprite is named veteran3
        // and tinted with xpSkinColors[2].
        Run("call SkinManager.xpSkinItems[2].Select");
        Run("call GameManager.StartGame");
        Assert.Equal("active", Show("GUImanager.uiInClassicMode"));
        Assert.Equal("veteran3", Game.playerTransform.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Game.skinManager.xpSkinColors[2], Me.bodyParts[0].sprite.color);
        // This starting camera size is compared after the merge, to show that the camera zoomed
        // out as the player grew.
        float zoom = Game.myCamera.orthographicSize;

        // Steer to the nearest pellet: it is eaten, and the refill brings the arena back to 1000.
        Vector2 from = Me.bodyParts[0].position;
        // Finds the nearest bullet of any kind in the map by squared distance from the player's
        // first part.
        Bullet food = CollisionSystem.instance.map.SelectMany(c => c).OrderBy(b => (b.position - from).sqrMagnitude).First();
        Vector2 way = food.position - from;
        Run("touch move " + Num(way.x) + " " + Num(way.y));
        // The wait assumes about 3.5 units per second plus 0.3 s of slack. A pellet 7 units away
        // gives a wait of 2.3 s.
        Run("wait " + Num(way.magnitude / 3.5f + 0.3f));
        Run("release move");
        // Exactly one pellet has been eaten, and the classic score reads 21: the starting 20 plus
        // one.
        Assert.Equal(1, Game.xpManager.EatableCount);
        Assert.Equal("21", Show("GUImanager.scoreTextInClassicMode"));
        // Samples the pellet count over 150 frames of 0.016 s (2.4 s). The test passes if any
        // sample is exactly 1000, so the refill need not be immediate.
        Assert.Contains(1000, Enumerable.Range(0, 150).Select(_ => { Run("wait 0.016"); return Pellets(); }).ToList());

        // Split with the fire button and the E key; the parts merge back after the merge time.
        Me.AddMass(Me.bodyParts[0], 3000 - Me.bodyMass);
        // With total mass 3000 in one part, fire splits it into 2. The E key then splits both
        // halves, giving 4.
        Run("touch fire");
        Assert.Equal(2, Me.bodyParts.Count);
        Run("key E");
        Assert.Equal(4, Me.bodyParts.Count);
        // After 16 s only one part remains.
        Run("wait 16");
        Assert.Single(Me.bodyParts);
        // The camera must end more than 2 units larger than at the start and centred within 1 unit
        // of the merged part.
        Assert.True(Game.myCamera.orthographicSize > zoom + 2);
        Assert.True(((Vector2)Game.myCamera.transform.position - Me.bodyParts[0].position).magnitude < 1);

        // A rival more than 10% smaller is eaten, a kill; a splitter breaks a part of 100 into 4.
        Put(Rival(3), 20, Me.bodyParts[0].position);
        // Rival(3) at 20 is far smaller than the 3000 part, so one short wait is enough for it to
        // be eaten as the round's first kill.
        Run("wait 0.05");
        Assert.Equal(1, Game.xpManager.KillCount);
        // Resetting the total mass to 100 makes the splitter4 contact give four pieces, the same
        // case as a SplitterBreaksPartIntoPiecesOfTwenty row.
        Me.AddMass(Me.bodyParts[0], 100 - Me.bodyMass);
        // The first splitter4 in allSplitters is moved onto the player instead of the player
        // steering to it.
        Game.allSplitters.First(s => s.type == SplitterType.splitter4).position = Me.bodyParts[0].position;
        Run("wait 0.05");
        Assert.Equal(4, Me.bodyParts.Count);

        // A bigger rival eats us: the statistics, score and XP, and back to the menu.
        int eaten = Game.xpManager.EatableCount, best = Me.highestMass;
        // Eaten count, highest mass and life time are captured before Squash, because the
        // statistics popup is checked against these values.
        float lived = Me.lifeTime;
        Squash();
        Assert.Equal(GameState.MainMenu, Game.gameState);
        Assert.Equal("active", Show("GUImanager.statisticsPopUp"));
        Assert.Equal(eaten.ToString(), Show("GUImanager.eatenMass"));
        Assert.Equal("1", Show("GUImanager.eatenEnemy"));
        // Survival time is shown truncated to whole seconds. A lifeTime of 19.8 shows as "19
        // sec.".
        Assert.Equal((int)lived + " sec.", Show("GUImanager.survivalTime"));
        Assert.Equal(best.ToString(), Show("GUImanager.yourScore"));
        Assert.True(Game.xpManager.earnedXP > 20);
        // The whole earned XP is expected to land in currentInterXp for this round.
        Assert.Equal(Game.xpManager.earnedXP, Items.currentInterXp);
        Assert.Equal("active", Show("GUImanager.MainMenuUI"));
        Assert.Equal("inactive", Show("GUImanager.uiInClassicMode"));
    }

    [Fact]
    public void RivalsLiveMoveAndAreReplaced()
    {
        // The scene must hold exactly 30 EnemyController players.
        Assert.Equal(30, Game.allPlayers.Count(p => p is EnemyController));
        // Positions are stored by index into allPlayers. The comparison below assumes nobody is
        // added or removed during the one-second wait.
        Vector2[] before = Game.allPlayers.Select(p => p.bodyParts[0].position).ToArray();
        Run("wait 1");
        // More than 25 entries of allPlayers must have moved over one unit in that second.
        Assert.True(Game.allPlayers.Select((p, i) => (p.bodyParts[0].position - before[i]).magnitude > 1).Count(moved => moved) > 25);

        Player prey = Rival(1);
        // Rival 0, grown to 400 on top of rival 1, eats it within one 0.016 s wait. The eaten
        // rival leaves allPlayers and a new EnemyController takes its place, so the count stays
        // 30.
        Put(Rival(0), 400, prey.bodyParts[0].position);
        Run("wait 0.016");
        Assert.DoesNotContain(prey, Game.allPlayers);
        Assert.Equal(30, Game.allPlayers.Count(p => p is EnemyController));
    }

    [Fact]
    public void LeaderboardShowsTopNineAndRank()
    {
        Run("call GameManager.StartGame");
        // 5000 extra mass puts the player well above any rival. The 1.1 s wait passes a board
        // refresh, which LeaderboardRanksByMass drives with 61 MyUpdate calls.
        Me.AddMass(Me.bodyParts[0], 5000);
        Run("wait 1.1");
        // Trailing \r is removed from each line, so either line ending parses.
        string[] lines = Show("LeaderboardManager.leaderList").TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        Assert.Equal(9, lines.Length);
        // The player's own line is the name wrapped in a color tag, with no mass.
        Assert.Equal("<color=#DE4D4EFF>" + Me.Name + "</color>", lines[0]);
        Assert.Equal("1", Show("LeaderboardManager.playerRank"));
        // The number after the last space is parsed, so a name that contains spaces still parses.
        int[] masses = lines.Skip(1).Select(l => int.Parse(l.Substring(l.LastIndexOf(' ') + 1))).ToArray();
        Assert.Equal(masses.OrderByDescending(m => m), masses);
        int biggest = Game.allPlayers.Where(p => !p.IsPlayer()).Max(p => (int)p.bodyMass);
        // The shown top mass must be within 3 of the largest rival's current truncated mass, which
        // allows for growth since the board refreshed.
        Assert.InRange(masses[0], biggest - 3, biggest + 3);
    }

    [Fact]
    public void RushRound()
    {
        // Each wait now advances in 0.1 s frames, and Squash waits 0.1 s.
        Engine.step = 0.1f;
        Run("call GameManager.StartTimeGame");
        // Time mode starts after a delay of between 2.9 and 5 s: the game is still in the menu at
        // 2.9 s and in the round at 5 s.
        Run("wait 2.9");
        Assert.Equal(GameState.MainMenu, Game.gameState);
        Run("wait 2.1");
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.Equal("active", Show("GUImanager.uiInTimeMode"));
        // The round timer shows minutes:seconds just under five minutes.
        Assert.Matches("^4:5[0-9]$", Show("GUImanager.timeText"));

        // Eaten mid-round: waiting for respawn with the more-mass popup; respawn adds 20 and 50.
        Squash();
        Assert.Equal(GameState.WaitingForRespawn, Game.gameState);
        Assert.Equal("active", Show("BoostControl.moreMassPopUp"));
        // Marking both more-mass rewards usable makes the respawn add 20 and 50. On top of the
        // base 20, the score reads 90.
        BoostControl.instance.canUseMoreMass1 = BoostControl.instance.canUseMoreMass2 = true;
        Run("call GameManager.RespawnOnTimeMode");
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.Equal("90", Show("GUImanager.scoreTextInTimeMode"));

        // Respawning whenever eaten; at 0 the end panel: the top 10 and the player's rank.
        for (int s = 0; s < 300 && Game.gameState != GameState.MainMenu; s++)
        {
            // The loop respawns the player whenever it was eaten, for at most 300 one-second waits
            // or until the menu returns.
            if (Game.gameState == GameState.WaitingForRespawn) Run("call GameManager.RespawnOnTimeMode");
            Run("wait 1");
            // A remainingTime printed as "1.x" means between 1 and 2 s are left, so the E split
            // lands in the round's last seconds.
            if (Show("GameManager.remainingTime").StartsWith("1.") && Game.gameState == GameState.InGame)
            {
                // Split just before the end: every part is gone with the round.
                Me.SetMoreMass(50);
                Run("key E");
            }
        }
        Assert.Equal(GameState.MainMenu, Game.gameState);
        Assert.True(Me.bodyParts.Count > 1);
        // The split left several parts. Each part's transform must be null once the round has
        // ended.
        Assert.All(Me.bodyParts, part => Assert.True(part.transform == null));
        Assert.Equal("0:00", Show("GUImanager.timeText"));
        Assert.Equal("active", Show("GUImanager.rushModeEndPanel"));
        // The names are newline-separated with the trailing newline trimmed, and each must belong
        // to some current player.
        string[] top = Show("GUImanager.top10UserNames").TrimEnd('\n').Split('\n');
        Assert.Equal(10, top.Length);
        Assert.All(top, name => Assert.Contains(name, Game.allPlayers.Select(p => p.Name)));
        // The rank line must read exactly "You ranked: N". N is then compared with the separate
        // rank text on the end panel.
        Match rank = Regex.Match(Show("GUImanager.playerOrderText"), "^You ranked: ([0-9]+)$");
        Assert.True(rank.Success);
        Assert.Equal(rank.Groups[1].Value, Show("GUImanager.rankTxtOnEndOfRushMode"));
    }

    [Fact]
    public void XpAndLevels()
    {
        // Level 4 with 170 of its 180: a kill's 20 XP reaches level 5, which unlocks veteran skin 1.
        Items.currentXpLevel = 4;
        // Level 4 needs 180 to advance and level 5 needs 200, as the asserts below use.
        Items.currentInterXp = 170;
        Run("call GameManager.StartGame");
        // 5.5 s of life falls in the lowest time band, worth 3 XP, as in
        // XpAddsTimeFoodAndKillsByTimeBand.
        Run("wait 5.5");
        Put(Rival(), 20, Me.bodyParts[0].position);
        Me.AddMass(Me.bodyParts[0], 40);
        // The part is now mass 60 at scale 2, against a rival of 20 at scale 1. That ratio is well
        // over the 10% margin, so one kill follows.
        Me.bodyParts[0].scale = 2;
        Run("wait 0.05");
        Squash();
        int earned = Game.xpManager.earnedXP;
        // 3 XP for the time band plus 20 for the one kill.
        Assert.Equal(3 + 20, earned);
        Assert.Equal(5, Items.currentXpLevel);
        // The overflow carries over: 170 + 23 - 180 = 13 XP into level 5.
        Assert.Equal(170 + earned - 180, Items.currentInterXp);
        Assert.Equal("active", Show("GUImanager.popUpxpLevelReached"));
        Assert.Equal("5", Show("GUImanager.reachedXpLevelText"));
        // The coin count must be exactly 100 after the level-up.
        Assert.Equal(100, Items.coinCountPlayerHas);
        Assert.Equal("100", Show("GUImanager.cointCountPlayerHasText"));
        Assert.Contains("_1_", Items.unlockedExperienceSkins);
        // Unlocking veteran skin 1 also selects its prefab, xpSkinPrefabs[0].
        Assert.Same(Game.skinManager.xpSkinPrefabs[0], Game.skinManager.selectedSkinPrefab);
        Assert.Equal(Items.currentInterXp.ToString(), Show("GUImanager.currentInterXpText"));
        Assert.Equal("200", Show("GUImanager.nextXpLevelText"));
        Assert.Equal("5", Show("GUImanager.currentXpLevelText"));
        // The bar fill is in-level XP over the 200 needed at level 5, e.g. 13 / 200 = 0.065,
        // checked to 4 decimals.
        Assert.Equal(Items.currentInterXp / 200f, Game.guiManager.currentInterXpProgresImage.fillAmount, 4);

        // A round without a level-up: the earned XP flies to the bar, which then shows the new total.
        Run("call GameManager.StartGame");
        Run("wait 5.5");
        Squash();
        Assert.Equal("active", Show("GUImanager.earnedXpGo"));
        // The second round earns only the 3 XP of the time band.
        Assert.Equal("+ 3 XP", Show("GUImanager.earnedXpText"));
        Run("wait 4");
        Assert.Equal("inactive", Show("GUImanager.earnedXpGo"));
        // After the 4 s fly-in, the bar shows 13 + 3 = 16.
        Assert.Equal((170 + earned - 180 + 3).ToString(), Show("GUImanager.currentInterXpText"));
    }

    [Fact]
    public void Boosters()
    {
        // With a video at hand, the boost offer counts down 4 s, then the round starts anyway.
        UnityEngine.Random.InitState(0);
        Run("call GameManager.StartClassicGameWithBoostCheck");
        Assert.Equal("active", Show("GUImanager.startClassicWithBoostPanel"));
        // The timer image starts full at 1 and must be near half, 0.45 to 0.55, after 2 of its 4
        // s.
        Assert.Equal("1", Show("GUImanager.startClassicModeTimerImage"));
        Run("wait 2");
        Assert.InRange(Game.guiManager.startClassicModeTimerImage.fillAmount, 0.45f, 0.55f);
        Assert.Equal(GameState.MainMenu, Game.gameState);
        Run("wait 2");
        Assert.Equal("inactive", Show("GUImanager.startClassicWithBoostPanel"));
        // After the full 4 s, the panel closes and the round starts at the plain mass of 20.
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.Equal(20, Me.bodyMass);
        Run("wait 5.5");
        Squash();
        int plainXp = Game.xpManager.earnedXP;
        // A plain 5.5 s round with no food or kills earns 3 XP, the baseline for the doubled check
        // at the end.
        Assert.Equal(3, plainXp);

        // A video for double mass: one round at mass 60.
        Run("call adController.ShowIncentivizedAdForDoubleMass");
        Run("call GameManager.StartGame");
        Assert.Equal(60, Me.bodyMass);
        Squash();
        Run("call GameManager.StartGame");
        Assert.Equal(20, Me.bodyMass);
        Squash();

        // Owned hourly boosters, once started: mass 60 and twice the XP.
        Items.hasMass1Boost = Items.hasXp1Boost = true;
        // Both owned hourly boosters are used before StartGame, so the round begins at mass 60
        // with doubled XP.
        Run("call BoostControl.UseMass1Boost");
        Run("call BoostControl.UseXp1Boost");
        Run("call GameManager.StartGame");
        Assert.Equal(60, Me.bodyMass);
        Run("wait 5.5");
        Squash();
        // The same 5.5 s life as the baseline, so twice the XP is 6.
        Assert.Equal(2 * plainXp, Game.xpManager.earnedXP);
    }

    [Fact]
    public void PlayerName()
    {
        // Rival names are the lines of the Names text resource, split on \n only.
        string[] names = ((TextAsset)Resources.Load("Names")).text.Split('\n');
        Assert.All(Game.allPlayers, p => Assert.Contains(p.Name, names));
        // Once the player leads, the typed name Bob heads the board inside the player's color tag.
        Run("type nameScript.nameField Bob");
        Run("call GameManager.StartGame");
        Me.AddMass(Me.bodyParts[0], 5000);
        Run("wait 1.1");
        Assert.StartsWith("<color=#DE4D4EFF>Bob</color>", Show("LeaderboardManager.leaderList"));
        Squash();

        // With an empty typed name, the player falls back to a name from the same list.
        Run("type nameScript.nameField");
        Run("call GameManager.StartGame");
        Assert.Contains(Me.Name, names);
    }
}
