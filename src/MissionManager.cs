/*
 * Keeps the state of one running game in static fields. Init resets them for a mission. Callers
 * then report each filled field through FillBoardPos and each collected colour through
 * CollectColor, which check the active mission's goal. A finished game is marked by setting
 * gameFinished and playerWon through EndGame. NoMoreStepPossible ends a stalled game, and
 * PrintScore turns field counts into percentages for the GUI. Results and cancels build up per
 * level in levelStats until sendLevelData posts them and empties the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Rules of the running game: fields and colours taken by each player, the goal of the active
/// mission, and the level statistics that are sent to the stats server.
/// </summary>
public static class MissionManager
{
	public const int NORMAL_LEVELS = 15;
	public const int NUM_ENDLESS_MODES = 2;
	public const int NUM_MISSION_PACKS = 6;
	/// <summary>
	/// Purchase numbers (1-based) of the packs that are bought.
	/// </summary>
	public static int[] paidMissionPacks = new int[] { 5, 6 };

	class LevelStats
	{
		public int solved;
		public int failed;
		public int canceled;
		public int maxStars;
	}

	private static Mission activeMission;
	private static bool gameFinished;
	private static bool playerWon;
	private static int numPlayerFields;
	private static int numEnemyFields;
	/// <summary>
	/// Indexed first by Board.P1Idx or P2Idx, then by colour; the NUMBER_OF_COLORS + 1 length lets
	/// 1-based colours index directly.
	/// </summary>
	private static int[][] collectedColors;
	/// <summary>
	/// The key joins the mission flag, pack and level with ':' (for example "True:2:7"). It
	/// outlives single games until sendLevelData clears it.
	/// </summary>
	private static Dictionary<string, LevelStats> levelStats = new Dictionary<string, LevelStats>();

	public static bool isPaidMissionPack(int pack)
	{
		return Array.IndexOf(paidMissionPacks, pack) >= 0;
	}

	public static void Init(Mission mission)
	{
		activeMission = mission;
		gameFinished = false;
		playerWon = false;
		numPlayerFields = 0;
		numEnemyFields = 0;
		// Init must come before FillBoardPos or CollectColor, which read activeMission and
		// collectedColors.
		collectedColors = new int[][] { new int[Board.NUMBER_OF_COLORS + 1], new int[Board.NUMBER_OF_COLORS + 1] };
	}

	public static void FillBoardPos(int x, int y, bool isP1)
	{
		if (isP1)
		{
			numPlayerFields++;
		}
		else
		{
			numEnemyFields++;
		}

		// Field counts keep rising after the game has finished; only the target check stops.
		// Duplicate target points just set the same result again.
		if (!gameFinished && activeMission.Type == MissionType.ReachPoint)
		{
			foreach (Point p in activeMission.GetTargetPosPoints())
			{
				if (p.x == x && p.y == y)
				{
					EndGame(isP1);
				}
			}
		}
	}

	public static void CollectColor(int color, int count, bool isP1)
	{
		int[] collected = collectedColors[isP1 ? Board.P1Idx : Board.P2Idx];
		// Counts are added even after the game has finished, so the GUI keeps showing them.
		collected[color] += count;

		if (isP1)
		{
			GUIGame guiGame = GUIGame.getInstance();
			if (guiGame != null)
			{
				guiGame.updateMission((Elements)(color - 1), collected[color]);
			}
		}

		if (gameFinished)
		{
			return;
		}

		switch (activeMission.Type)
		{
		case MissionType.CollectColors:
			// The player is checked first, so the player wins if both goals are met at once. The
			// enemy can win only once it has filled a field, since HasEnemy counts enemy fields.
			if (HasAllGoalColors(Board.P1Idx))
			{
				EndGame(true);
			}
			else if (HasEnemy() && HasAllGoalColors(Board.P2Idx))
			{
				EndGame(false);
			}
			break;
		case MissionType.CollectColorsCompletely:
			// Any enemy collection of a goal colour loses, because the goal is every field of that
			// colour on the board.
			if (!isP1 && activeMission.GetInitialColorsToCollect().ContainsKey((Elements)(color - 1)))
			{
				EndGame(false);
			}
			else if (HasAllGoalColors(Board.P1Idx))
			{
				EndGame(true);
			}
			break;
		case MissionType.CollectAll:
			// Any enemy collection loses at once. The player wins on reaching the board total
			// summed over all colours: with a total of 40, a sum of 38 plus 3 gives 41, a win.
			if (!isP1)
			{
				EndGame(false);
			}
			else if (collected.Sum() >= activeMission.GetTotalAmountOfColorsOnBoard())
			{
				EndGame(true);
			}
			break;
		}
	}

	static bool HasAllGoalColors(int playerIdx)
	{
		foreach (KeyValuePair<Elements, int> goal in activeMission.GetInitialColorsToCollect())
		{
			// goal.Key is colour - 1, so the +1 maps back to the collectedColors slot; an empty
			// goal set counts as met.
			if (collectedColors[playerIdx][(int)goal.Key + 1] < goal.Value)
			{
				return false;
			}
		}
		return true;
	}

	static bool HasEnemy()
	{
		return numEnemyFields > 0;
	}

	static void EndGame(bool won)
	{
		gameFinished = true;
		playerWon = won;
	}

	/// <summary>
	/// A stuck player ends the game; versus an enemy, the other player first takes every colour
	/// left on the board.
	/// </summary>
	public static void NoMoreStepPossible(bool isP1)
	{
		if (gameFinished)
		{
			return;
		}

		if (HasEnemy())
		{
			Board board = GameLoop.getGameLoop().GetBoard();
			// The counts left are read before the board collects them, and left[i] is for colour i
			// + 1.
			List<int> left = board.GetColorsLeftCount();
			board.CollectAllLeftColors(!isP1);
			for (int i = 0; i < left.Count; i++)
			{
				if (left[i] > 0)
				{
					// These go through CollectColor, so the opponent's haul can itself end the
					// game before the fallback below.
					CollectColor(i + 1, left[i], !isP1);
				}
			}
			board.ForcePaintBoard();
			PrintScore();
		}

		if (!gameFinished)
		{
			// Only CollectMore can be won here: always when alone, and against an enemy only with
			// strictly more fields. With 30 against 30 the player loses; with 31 against 30 the
			// player wins.
			EndGame(activeMission.Type == MissionType.CollectMore && (!HasEnemy() || numPlayerFields > numEnemyFields));
		}
	}

	public static bool HasGameFinished()
	{
		return gameFinished;
	}

	public static bool HasPlayerWon()
	{
		return playerWon;
	}

	public static Mission GetActiveMission()
	{
		return activeMission;
	}

	public static int GetNumPlayerFields()
	{
		return numPlayerFields;
	}

	public static int GetNumEnemyFields()
	{
		return numEnemyFields;
	}

	public static int GetTotalAmountOfColors()
	{
		return activeMission.GetTotalAmountOfColorsOnBoard();
	}

	public static bool UsePercentageForStars()
	{
		return activeMission != null && activeMission.UsePercentageForStars;
	}

	static int GetPercentage(int fields)
	{
		int total = GetTotalAmountOfColors();
		// Uses fields - 1, floored at 0, over the board total, rounded, so 21 fields of 40 gives
		// 2000 / 40 = 50%. Math.Round rounds halves to even. A zero total gives 0 instead of
		// dividing by zero.
		return total == 0 ? 0 : (int)Math.Round((double)(Math.Max(0, fields - 1) * 100) / (double)total);
	}

	public static void PrintScore()
	{
		int player = GetPercentage(numPlayerFields);
		int enemy = GetPercentage(numEnemyFields);
		Debug.Log("Score player: " + numPlayerFields + " fields (" + player + "%), enemy: " + numEnemyFields + " fields (" + enemy + "%)");

		GUIGame guiGame = GUIGame.getInstance();
		if (guiGame != null)
		{
			// updatePercentages takes the enemy's value first.
			guiGame.updatePercentages(enemy, player);
		}
	}

	static LevelStats GetLevelStats(GameModes mode)
	{
		// The first part is True only for GameModes.MISSION, so every other mode shares one entry
		// per pack and level.
		string key = (mode == GameModes.MISSION) + ":" + activeMission.LevelPack + ":" + activeMission.LevelId;
		LevelStats stats;
		if (!levelStats.TryGetValue(key, out stats))
		{
			stats = new LevelStats();
			levelStats[key] = stats;
		}
		return stats;
	}

	public static void saveLevelStats(int stars, GameModes mode)
	{
		LevelStats stats = GetLevelStats(mode);
		// A single-player game is solved within its move target, as its end screen shows.
		bool singlePlayer = mode == GameModes.SINGLEPLAYER || mode == GameModes.SINGLEPLAYER_QUICK;
		if (singlePlayer ? GUIGame.getInstance().hasSinglePlayerWon() : playerWon)
		{
			stats.solved++;
		}
		else
		{
			stats.failed++;
		}
		// maxStars keeps the best star count of all reports for the level.
		stats.maxStars = Math.Max(stats.maxStars, stars);
	}

	public static void saveCancelCurrentLevel(GameModes mode)
	{
		if (activeMission != null)
		{
			GetLevelStats(mode).canceled++;
		}
	}

	/// <summary>
	/// Sends every count not sent yet; mission levels by pack and level, other games by field and mode.
	/// </summary>
	public static void sendLevelData(WebRequestManager.Callback callback)
	{
		foreach (KeyValuePair<string, LevelStats> entry in levelStats)
		{
			string[] key = entry.Key.Split(':');
			bool isMission = bool.Parse(key[0]);
			int pack = Convert.ToInt32(key[1]);
			int level = Convert.ToInt32(key[2]);
			LevelStats s = entry.Value;
			// A mission entry sends pack then level; other entries send the two parts in swapped
			// order.
			WebRequestManager.GetInstance().SendLevelOrGameFieldData(isMission ? pack : level, isMission ? level : pack,
				s.solved, s.failed, s.canceled, s.maxStars, isMission, callback);
		}
		// The counts are dropped here as soon as the requests are started, whatever their
		// callbacks later report.
		levelStats.Clear();
	}
}
