/*
 * Holds one level's data. The pack-and-level constructor loads a text asset and takes the board
 * layout, start fields and tutorial through GameField. LoadFromXml then reads the mission element,
 * star thresholds, collect goals, target points and pop-up tutorial from the same text. The
 * amounts of each colour on the board are not read from the file; they come only through
 * SetAmountOfColorsOnBoard and SetTotalAmountOfColorsOnBoard. GetInitialColorsToCollect relies on
 * those amounts for CollectColorsCompletely missions. Star scoring compares a move count or a
 * percentage against the three thresholds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// One level: its board, start fields, goal and star thresholds. Mission levels are loaded from
/// Resources/Missions/[pack]_[level]; quick games fill a mission made from a type.
/// </summary>
public class Mission
{
	MissionType type;
	int levelPack;
	int levelId;
	bool isWithEnemy;
	bool usePercentageForStars;
	int[][] boardColors;
	/// <summary>
	/// (-1, -1) marks an unset start field; it stays so when no level file is found, and in a
	/// type-made mission until it is set.
	/// </summary>
	Point startField = new Point(-1, -1);
	Point startFieldEnemy = new Point(-1, -1);
	string tutorialName;
	string popUpTutorialName;
	int[] moveThresholds = new int[3];
	List<int> colorsToCollect = new List<int>();
	Dictionary<int, int> colorCounts = new Dictionary<int, int>();
	List<Point> targetPosPoints = new List<Point>();
	/// <summary>
	/// Indexed by colour - 1, since colours are 1-based in GetAmountOfColorOnBoard.
	/// </summary>
	int[] amountOfColorsOnBoard = new int[Board.NUMBER_OF_COLORS];
	int totalAmountOfColorsOnBoard;

	public Mission(MissionType type)
	{
		this.type = type;
	}

	/// <summary>
	/// Loads the level's definition; without one, BoardColors stays null.
	/// </summary>
	public Mission(int levelPack, int levelId)
	{
		this.levelPack = levelPack;
		this.levelId = levelId;
		// The level is zero-padded to two digits: pack 2, level 7 loads Missions/2_07.
		TextAsset xml = (TextAsset)Resources.Load("Missions/" + levelPack + "_" + string.Format("{0:00}", levelId));
		if (xml != null)
		{
			// The board, start fields and tutorial are read as a game field's; the rest here.
			GameField field = new GameField(xml, levelId);
			boardColors = field.BoardColors;
			startField = field.StartField;
			startFieldEnemy = field.StartFieldEnemy;
			tutorialName = field.TutorialName;
			LoadFromXml(xml.text);
		}
	}

	void LoadFromXml(string _xml)
	{
		XmlReader reader = XmlReader.Create(new StringReader(_xml));
		while (reader.Read())
		{
			// MoveToContent skips whitespace and declarations, and only start elements are
			// handled, so end tags fall through to continue.
			reader.MoveToContent();
			if (!reader.IsStartElement())
			{
				continue;
			}
			if (reader.Name == "Mission")
			{
				// Enum.Parse throws if Type is missing or names no MissionType. Convert.ToInt32 of
				// a missing attribute (null) gives 0, so a missing Enemy means no enemy.
				type = (MissionType)Enum.Parse(typeof(MissionType), reader.GetAttribute("Type"));
				isWithEnemy = Convert.ToInt32(reader.GetAttribute("Enemy")) != 0;
				usePercentageForStars = reader.GetAttribute("Stars") == "Percent";
			}
			else if (reader.Name == "Stars")
			{
				for (int i = 0; i < moveThresholds.Length; i++)
				{
					// Attributes s1 to s3 fill thresholds 0 to 2; a missing one becomes 0.
					moveThresholds[i] = Convert.ToInt32(reader.GetAttribute("s" + (i + 1)));
				}
			}
			else if (reader.Name == "Collect")
			{
				int color = Convert.ToInt32(reader.GetAttribute("color"));
				colorsToCollect.Add(color);
				// A second Collect of the same colour adds it to the list again and overwrites its
				// count.
				colorCounts[color] = Convert.ToInt32(reader.GetAttribute("count"));
			}
			else if (reader.Name == "TargetPoint")
			{
				targetPosPoints.Add(new Point(Convert.ToInt32(reader.GetAttribute("x")), Convert.ToInt32(reader.GetAttribute("y"))));
			}
			else if (reader.Name == "PopUpTutorial")
			{
				popUpTutorialName = reader.ReadElementContentAsString().Trim();
			}
		}
	}

	public Point[] GetPlayerStartPositions()
	{
		if (isWithEnemy)
		{
			// With an enemy, index 0 is the player's start and index 1 the enemy's.
			return new Point[] { startField, startFieldEnemy };
		}
		return new Point[] { startField };
	}

	/// <summary>
	/// Threshold i is the mark for i+1 stars: at most that many moves, or at least that percentage.
	/// </summary>
	public int GetMoveThresholdForStar(int star)
	{
		return moveThresholds[star];
	}

	public void SetMoveThresholdForStar(int star, int value)
	{
		moveThresholds[star] = value;
	}

	public int GetStarCountForMovesOrPercentage(int movesOrPercentage)
	{
		int stars = 0;
		for (int i = 0; i < moveThresholds.Length; i++)
		{
			// Each threshold met adds a star, whatever the others do. With moves and thresholds
			// 10, 15, 20, 14 moves give 2 stars (14 <= 15 and 14 <= 20). With percentage and
			// thresholds 50, 70, 90, 75 gives 2 stars.
			if (usePercentageForStars ? movesOrPercentage >= moveThresholds[i] : movesOrPercentage <= moveThresholds[i])
			{
				stars++;
			}
		}
		return stars;
	}

	public void SetAmountOfColorsOnBoard(int[] amounts)
	{
		amountOfColorsOnBoard = amounts;
	}

	public void SetTotalAmountOfColorsOnBoard(int total)
	{
		totalAmountOfColorsOnBoard = total;
	}

	public int GetAmountOfColorOnBoard(int color)
	{
		// color is 1-based: colour 1 reads index 0, and colour 0 throws.
		return amountOfColorsOnBoard[color - 1];
	}

	public int GetTotalAmountOfColorsOnBoard()
	{
		return totalAmountOfColorsOnBoard;
	}

	/// <summary>
	/// Goal count per element (colour - 1); for CollectColorsCompletely every field of the colour.
	/// </summary>
	public Dictionary<Elements, int> GetInitialColorsToCollect()
	{
		Dictionary<Elements, int> goals = new Dictionary<Elements, int>();
		foreach (int color in colorsToCollect)
		{
			// For CollectColorsCompletely the goal is the board amount, so
			// SetAmountOfColorsOnBoard must come before this call; other types take the count from
			// the file.
			goals[(Elements)(color - 1)] = type == MissionType.CollectColorsCompletely ? GetAmountOfColorOnBoard(color) : colorCounts[color];
		}
		return goals;
	}

	public List<Point> GetTargetPosPoints()
	{
		return targetPosPoints;
	}

	public bool UsePercentageForStars
	{
		get { return usePercentageForStars; }
	}

	public MissionType Type
	{
		get { return type; }
	}

	public int LevelPack
	{
		get { return levelPack; }
		set { levelPack = value; }
	}

	public int LevelId
	{
		get { return levelId; }
		set { levelId = value; }
	}

	public bool IsWithEnemy
	{
		get { return isWithEnemy; }
	}

	public int[][] BoardColors
	{
		get { return boardColors; }
		set { boardColors = value; }
	}

	public Point StartField
	{
		get { return startField; }
		set { startField = value; }
	}

	public Point StartFieldEnemy
	{
		get { return startFieldEnemy; }
		set { startFieldEnemy = value; }
	}

	public string TutorialName
	{
		get { return tutorialName; }
		set { tutorialName = value; }
	}

	public string PopUpTutorialName
	{
		get { return popUpTutorialName; }
	}
}
