/*
 * Checks the game's rules mostly by calling MissionManager and StorageManager directly, with no
 * scene: a test picks a mission with Level or Begin, makes moves through static calls and asserts
 * who has won, and the two tests that read on-screen text start a Session instead. Fresh must come
 * before anything that reads prefs or rules state, because it resets the engine and points
 * PlayerPrefs at an empty path, so every stored value starts at its default. Begin keeps a fixed
 * order: reset, pick the level, count the colours, store the totals, then Init and fill the start
 * tiles.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game rules: mission goals, the stuck rule, stars, level statistics, storage.
public class RulesTests
{
    /// <summary>
    /// Walks every pack and levels 0 to 16 in that order and returns the first mission whose type
    /// and enemy flag match, so a second call with the same arguments picks the same level; if none
    /// match it returns null and the caller fails on its first member access.
    /// </summary>
    static Mission Level(MissionType type, bool enemy)
    {
        for (int pack = 0; pack < MissionManager.NUM_MISSION_PACKS; pack++)
            for (int level = 0; level < 17; level++)
            {
                Mission m = new Mission(pack, level);
                if (m.Type == type && m.IsWithEnemy == enemy) return m;
            }
        return null;
    }

    static void Fresh()
    {
        Engine.Reset();
        // GetTempFileName creates a file, but the appended suffix makes a different path that was
        // never created, so the Storage tests below start from default prefs.
        PlayerPrefs.Load(Path.GetTempFileName() + ".none");
    }

    // Starts a mission's rules with the board's colour totals counted as Board counts them: the
    // start tiles left out.
    static Mission Begin(MissionType type, bool enemy)
    {
        Fresh();
        Mission m = Level(type, enemy);
        Point[] starts = m.GetPlayerStartPositions();
        // Indexed by colour minus one for colours 1 to 6: a tile of colour 3 that is not a start
        // tile adds to amounts[2], and a 0 is not counted.
        int[] amounts = new int[6];
        for (int y = 0; y < m.BoardColors.Length; y++)
            for (int x = 0; x < m.BoardColors[y].Length; x++)
                if (m.BoardColors[y][x] > 0 && !starts.Any(p => p.x == x && p.y == y)) amounts[m.BoardColors[y][x] - 1]++;
        // The per-colour counts and their sum are stored on the mission before MissionManager.Init
        // receives it.
        m.SetAmountOfColorsOnBoard(amounts);
        m.SetTotalAmountOfColorsOnBoard(amounts.Sum());
        MissionManager.Init(m);
        // The player's start tile is filled for the player (true) and, on enemy levels, the
        // enemy's for the enemy (false), so each side owns its start before the test's moves.
        MissionManager.FillBoardPos(m.StartField.x, m.StartField.y, true);
        if (enemy) MissionManager.FillBoardPos(m.StartFieldEnemy.x, m.StartFieldEnemy.y, false);
        return m;
    }

    [Fact]
    public void Missions_AllPacksAndLevelsLoad_WithStartsInsideTheBoard()
    {
        // Level 17 has no board, as the last assert checks, which is why both this loop and Level
        // stop at 16; indexing BoardColors by a point outside the board throws and fails the test.
        for (int pack = 0; pack < 6; pack++)
            for (int level = 0; level < 17; level++)
            {
                Mission m = new Mission(pack, level);
                Assert.NotNull(m.BoardColors);
                foreach (Point p in m.GetPlayerStartPositions().Concat(m.GetTargetPosPoints()))
                    Assert.InRange(m.BoardColors[p.y][p.x], 1, 6);
            }
        Assert.Null(new Mission(0, 17).BoardColors);
    }

    [Fact]
    public void ReachPoint_TargetTakenByPlayerWins_ByEnemyLoses()
    {
        Mission m = Begin(MissionType.ReachPoint, true);
        Point target = m.GetTargetPosPoints()[0];
        // The tile left of the target is not the goal, so the game must still be running.
        MissionManager.FillBoardPos(target.x - 1, target.y, true);
        Assert.False(MissionManager.HasGameFinished());
        MissionManager.FillBoardPos(target.x, target.y, true);
        Assert.True(MissionManager.HasGameFinished() && MissionManager.HasPlayerWon());
        // Begin resets all rules state and, through Level, picks the same mission, so the target
        // point read above is still valid.
        Begin(MissionType.ReachPoint, true);
        MissionManager.FillBoardPos(target.x, target.y, false);
        Assert.True(MissionManager.HasGameFinished() && !MissionManager.HasPlayerWon());
    }

    [Fact]
    public void CollectColors_PlayerReachingEveryGoalWins_EnemyFirstLoses()
    {
        Mission m = Begin(MissionType.CollectColors, true);
        var goals = m.GetInitialColorsToCollect().ToArray();
        // Goal keys count colours from zero while CollectColor takes colours from one, hence the
        // +1; the test needs at least two goals, and the first one alone must not end the game.
        MissionManager.CollectColor((int)goals[0].Key + 1, goals[0].Value, true);
        Assert.False(MissionManager.HasGameFinished());
        MissionManager.CollectColor((int)goals[1].Key + 1, goals[1].Value, true);
        Assert.True(MissionManager.HasGameFinished() && MissionManager.HasPlayerWon());
        Begin(MissionType.CollectColors, true);
        // Here the enemy reaches every goal first, which must count as a loss for the player.
        foreach (var g in goals) MissionManager.CollectColor((int)g.Key + 1, g.Value, false);
        Assert.True(MissionManager.HasGameFinished() && !MissionManager.HasPlayerWon());
    }

    [Fact]
    public void CollectCompletelyAndCollectAll_PlayerHoldingAllWins_EnemyTakingOneLoses()
    {
        Mission m = Begin(MissionType.CollectColorsCompletely, false);
        var goals = m.GetInitialColorsToCollect();
        // For this type each goal equals the colour's full count on the board, start tiles
        // excluded, as Begin counted them.
        foreach (var g in goals) Assert.Equal(m.GetAmountOfColorOnBoard((int)g.Key + 1), g.Value);
        foreach (var g in goals) MissionManager.CollectColor((int)g.Key + 1, g.Value, true);
        Assert.True(MissionManager.HasGameFinished() && MissionManager.HasPlayerWon());
        Begin(MissionType.CollectColorsCompletely, false);
        // A single field of a goal colour taken by the enemy is enough to make the goal
        // unreachable and lose.
        MissionManager.CollectColor((int)goals.First().Key + 1, 1, false);
        Assert.True(MissionManager.HasGameFinished() && !MissionManager.HasPlayerWon());

        m = Begin(MissionType.CollectAll, false);
        // For CollectAll only the total matters: one field short of it in colour 1 keeps the game
        // going, and one more in colour 2 completes it.
        MissionManager.CollectColor(1, m.GetTotalAmountOfColorsOnBoard() - 1, true);
        Assert.False(MissionManager.HasGameFinished());
        MissionManager.CollectColor(2, 1, true);
        Assert.True(MissionManager.HasPlayerWon());
        Begin(MissionType.CollectAll, false);
        MissionManager.CollectColor(3, 1, false);
        Assert.True(MissionManager.HasGameFinished() && !MissionManager.HasPlayerWon());
    }

    [Fact]
    public void Stuck_AloneEndsTheGame_WithoutItsGoalLost()
    {
        Begin(MissionType.CollectColors, false);
        // Without an enemy a stuck player ends the game and loses, even though no goal has been
        // failed.
        MissionManager.NoMoreStepPossible(true);
        Assert.True(MissionManager.HasGameFinished() && !MissionManager.HasPlayerWon());
    }

    [Fact]
    public void Stuck_VersusEnemy_OtherPlayerTakesEveryColourLeft()
    {
        using (Session s = new Session())
        {
            // A quick game against a human sets up the whole board through the GUI, which these
            // rules need.
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman");
            int total = MissionManager.GetTotalAmountOfColors();
            MissionManager.NoMoreStepPossible(true);
            Assert.True(MissionManager.HasGameFinished());
            Assert.False(MissionManager.HasPlayerWon());
            // The totals leave the start tiles out, so the enemy's count is every colour field
            // plus its own start tile, e.g. 40 colour fields give 41.
            Assert.Equal(total + 1, MissionManager.GetNumEnemyFields());
            Assert.Equal(0, GameLoop.getGameLoop().GetBoard().GetColorsLeftCount().Sum());
            Assert.Contains("text: 100%", s.Look());
        }
    }

    [Fact]
    public void Stars_CountMovesAtMostOrPercentAtLeast()
    {
        Mission moves = Level(MissionType.ReachPoint, false);
        // Threshold 0 is the move limit for one star and threshold 2 the one for three stars: a
        // move count equal to a threshold still earns it, and one move more drops a star.
        int t0 = moves.GetMoveThresholdForStar(0), t2 = moves.GetMoveThresholdForStar(2);
        Assert.Equal(3, moves.GetStarCountForMovesOrPercentage(t2));
        Assert.Equal(2, moves.GetStarCountForMovesOrPercentage(t2 + 1));
        Assert.Equal(1, moves.GetStarCountForMovesOrPercentage(t0));
        Assert.Equal(0, moves.GetStarCountForMovesOrPercentage(t0 + 1));
        Mission percent = Level(MissionType.CollectMore, true);
        // For percentage missions 50 is the lowest value that earns one star, and 100 earns three.
        Assert.Equal(0, percent.GetStarCountForMovesOrPercentage(49));
        Assert.Equal(1, percent.GetStarCountForMovesOrPercentage(50));
        Assert.Equal(3, percent.GetStarCountForMovesOrPercentage(100));
    }

    [Fact]
    public void Score_PercentagesLeaveOutTheStartTile()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman");
            int total = MissionManager.GetTotalAmountOfColors();
            // Each call adds one field for the player even on the same position, so the score
            // reaches total / 2 fields.
            for (int i = 0; i < total / 2; i++) MissionManager.FillBoardPos(0, 0, true);
            MissionManager.PrintScore();
            // Integer halving comes first, then the percentage of the total without the start
            // tile: for total 41, 20 * 100.0 / 41 = 48.78, shown as 49%.
            int expected = (int)System.Math.Round(total / 2 * 100.0 / total);
            Assert.Contains("text: " + expected + "%", s.Look());
        }
    }

    [Fact]
    public void LevelStats_CountedPerLevelAndSentOnce()
    {
        using (StatsServer server = new StatsServer())
        using (Session s = new Session(server: server.Url))
        {
            // Two results and one cancel for the same level are gathered into one row; the
            // expected row shows both results as failed, the cancel once, and the larger first
            // argument, 2, as maxStars.
            MissionManager.Init(new Mission(2, 5));
            MissionManager.saveLevelStats(2, GameModes.MISSION);
            MissionManager.saveLevelStats(0, GameModes.MISSION);
            MissionManager.saveCancelCurrentLevel(GameModes.MISSION);
            MissionManager.sendLevelData(null);
            // The second send finds nothing left to send, so the server still holds one row.
            MissionManager.sendLevelData(null);
            string row = Assert.Single(server.Rows);
            Assert.Contains("levelPack=2;level=5;solved=0;failed=2;canceled=1;maxStars=2", row);

            // The caller's callback runs once the answer to a mission row and to a field row is in.
            int answers = 0;
            MissionManager.saveLevelStats(1, GameModes.MISSION);
            // One result in mission mode and one in quick mode give a mission row and a field row,
            // so the callback is expected twice after the wait lets both answers arrive.
            MissionManager.saveLevelStats(1, GameModes.VSCOMP_QUICK);
            MissionManager.sendLevelData(() => answers++);
            s.Do("wait 0.5");
            Assert.Equal(2, answers);
        }
    }

    [Fact]
    public void Storage_ProgressDefaultsAndPackUnlocks()
    {
        Fresh();
        Assert.Equal(0, StorageManager.getUnlockedLevel(0));
        // By default pack 0 starts at level 0, pack 1 is locked (-1), and packs 4 and 5 start at
        // level 0.
        Assert.Equal(-1, StorageManager.getUnlockedLevel(1));
        Assert.Equal(0, StorageManager.getUnlockedLevel(4));
        Assert.Equal(0, StorageManager.getUnlockedLevel(5));
        StorageManager.setUnlockedLevel(4, 7);
        StorageManager.setScore(4, 3, 2);
        StorageManager.setMissionPackUnlocked(5, true);
        Assert.Equal(7, StorageManager.getUnlockedLevel(4));
        // Locking pack 5 again is expected to clear pack 4's progress as well: both its score and
        // its unlocked level go back to 0.
        StorageManager.setMissionPackUnlocked(5, false);
        Assert.False(StorageManager.isMissionPackUnlocked(5));
        Assert.Equal(0, StorageManager.getScore(4, 3));
        Assert.Equal(0, StorageManager.getUnlockedLevel(4));
        // With no stars stored, every level of pack 1 has at least 0 stars but not 1.
        Assert.True(StorageManager.hasEveryNormalLevelXStars(1, 0));
        Assert.False(StorageManager.hasEveryNormalLevelXStars(1, 1));
    }

    [Fact]
    public void Storage_SecureFlagsAreBoundToTheHash()
    {
        Fresh();
        StorageManager.setNoAds(true);
        Assert.True(StorageManager.isNoAds());
        // The flag is not kept under its plain key, and turning it off is read back as false.
        Assert.False(PlayerPrefs.HasKey("boughtNoAds"));
        StorageManager.setNoAds(false);
        Assert.False(StorageManager.isNoAds());
    }

    [Fact]
    public void Storage_CheatsAndScores()
    {
        Fresh();
        StorageManager.cheatUnlockAllLevels(5);
        Assert.Equal(306, StorageManager.getOverallScore());
        // After this cheat, pack 6 is unlocked and pack 3 is open up to level 17.
        Assert.True(StorageManager.isMissionPackUnlocked(6));
        Assert.Equal(17, StorageManager.getUnlockedLevel(3));
        StorageManager.cheatUnlockAllLevelsWithMaxStarCountExeptFirstAndLockPaid();
        // The second cheat locks the paid packs again and is expected to leave one star on the
        // first level of pack 0 and no score on level 1 of pack 4.
        Assert.False(StorageManager.isMissionPackUnlocked(5));
        Assert.Equal(1, StorageManager.getScore(0, 0));
        Assert.Equal(0, StorageManager.getScore(4, 1));
        Fresh();
        StorageManager.cheatUnlockMissionPack(2);
        // Unlocking pack 2 is expected to open pack 1 up to level 15, start pack 2 at level 0 and
        // leave pack 3 locked.
        Assert.Equal(15, StorageManager.getUnlockedLevel(1));
        Assert.Equal(0, StorageManager.getUnlockedLevel(2));
        Assert.Equal(-1, StorageManager.getUnlockedLevel(3));
    }
}
