/*
 * Holds one board layout read from XML text: game-mode flags, the two start points, a grid of
 * color digits and an optional tutorial name. Both constructors reset every field to its default
 * and then parse, either from a resource found by numeric ID or from a supplied asset. LoadFromXml
 * walks the elements in one pass and fills fields as their tags appear, so anything the XML leaves
 * out keeps its default. The values are then read back through GetplayerStartPositions and the
 * plain properties.
 */
using System.IO;
using System.Xml;
using System;
using UnityEngine;

/// <summary>
/// This class holds all information about the current game field.
/// Board colors, start fields, etc.
/// </summary>
public class GameField
{
    bool forSP;
    bool forVsC;
    bool forVsH;
	bool randomFill;

    int gameFieldId;
    Point startField;
    Point startFieldEnemy;
    int[][] boardColors;
	string tutorial;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameField"/> class.
    /// </summary>
    /// <param name="_id"> The ID of the game field which should be loaded. (-1 for creating a new one)</param>
    public GameField(int _id = -1)
    {
        // Set variables to Default
        gameFieldId = _id;
        forSP = false;
        forVsC = false;
        forVsH = false;
		// Random fill stays on unless the XML carries a Tutorial element, which switches it off;
		// start points stay (-1, -1) without their elements.
		randomFill = true;
        startField = new Point(-1, -1);
        startFieldEnemy = new Point(-1, -1);
        boardColors = null;
		tutorial = null;
		
        // Load the game field
        Load(gameFieldId);
    }
	
	public GameField(TextAsset xml, int _id = -1)
	{
		// Set variables to Default
        gameFieldId = _id;
        forSP = false;
        forVsC = false;
        forVsH = false;
		randomFill = true;
        startField = new Point(-1, -1);
        startFieldEnemy = new Point(-1, -1);
        boardColors = null;
		tutorial = null;
		
        // Load the game field from the given XML asset
        LoadFromXml(xml.text);
	}

    /// <summary>
    /// Loads the specified game field.
    /// </summary>
    /// <param name="_gameFieldId">The ID of the game field, the ending of the XML file filename.</param>
    public bool Load(int _gameFieldId)
    {
        // The ID is padded to two digits, so ID 5 loads the resource GameFields/05; a missing
        // resource returns false and leaves every field at its default.
        TextAsset xml = (TextAsset)Resources.Load("GameFields/" + string.Format("{0:00}",_gameFieldId));
		if(xml == null) { 
			return false; 
		}
		return LoadFromXml(xml.text);
    }

    bool LoadFromXml(string _xml)
    {
        XmlReader reader;
		
		reader = XmlReader.Create(new StringReader(_xml));
		while (reader.Read())
        {
            reader.MoveToContent();
            if (reader.IsStartElement())
            {
                if (reader.Name == "GameField")
                {
                    //Read the primary attribute
                    forSP = (Convert.ToInt32(reader.GetAttribute("SP")) == 0) ? false : true;
                    forVsC = (Convert.ToInt32(reader.GetAttribute("VsC")) == 0) ? false : true;
                    forVsH = (Convert.ToInt32(reader.GetAttribute("VsH")) == 0) ? false : true;
                }
                else if (reader.Name == "StartField")
                {
                    startField.x = Convert.ToInt32(reader.GetAttribute("x"));
                    startField.y = Convert.ToInt32(reader.GetAttribute("y"));
                }
                else if (reader.Name == "StartFieldEnemy")
                {
                    startFieldEnemy.x = Convert.ToInt32(reader.GetAttribute("x"));
                    startFieldEnemy.y = Convert.ToInt32(reader.GetAttribute("y"));
                }
                else if (reader.Name == "Board")
                {
                    int width = Convert.ToInt32(reader.GetAttribute("w"));
                    int height = Convert.ToInt32(reader.GetAttribute("h"));
                    // Carriage returns, newlines and spaces are stripped so the XML layout carries
                    // no meaning; only the sequence of characters counts.
                    string data = reader.ReadElementContentAsString().Trim();
                    data = data.Replace("\r", string.Empty);
                    data = data.Replace("\n", string.Empty);
                    data = data.Replace(" ", string.Empty);

                    // The cleaned text must hold exactly one character per cell: for w=3, h=2 the
                    // text "12 3" + newline + "456" becomes "123456", length 6, and passes; any
                    // mismatch returns false and leaves boardColors unchanged.
                    if (data.Length != width * height)
                        return false;
                    int char_pointer = 0;
                    boardColors = new int[height][];
                    for (int h = 0; h < height; ++h)
                    {
                        boardColors[h] = new int[width];
                        for (int w = 0; w < width; ++w)
                        {
                            // Each character converts on its own, so a cell holds a single digit 0
                            // to 9; row-major order gives boardColors[1] = {4, 5, 6} in the
                            // example above, and a non-digit throws a FormatException.
                            boardColors[h][w] = Convert.ToInt32(data[char_pointer].ToString());
                            ++char_pointer;
                        }
                    }
                }
				else if (reader.Name == "Tutorial")
                {					
					// The element's presence alone turns random fill off; its stripped text
					// becomes the value returned by TutorialName.
					randomFill = false;
                    string data = reader.ReadElementContentAsString().Trim();
                    data = data.Replace("\r", string.Empty);
                    data = data.Replace("\n", string.Empty);
                    data = data.Replace(" ", string.Empty);
                    tutorial = data;
                }
            }
        }
		
		return true;
    }

    //SaveToXml Method
    public bool SaveToXml(string filename)
    {
        return true;
    }

    /// <summary>
    /// Get the player start positions for the specified gameMode
    /// </summary>
    /// <returns>The playerStartPositions.</returns>
    public Point[] GetplayerStartPositions(GameModes _gameMode)
    {
        // Both single-player modes get a one-element array with the player's start; every other
        // mode also gets the enemy start as the second element.
        if (_gameMode == GameModes.SINGLEPLAYER || _gameMode == GameModes.SINGLEPLAYER_QUICK)
            return new Point[1] {startField};
        return new Point[2] {startField, StartFieldEnemy};
    }
    
    //Properties
    public bool ForSP
    {
        get { return forSP; }
        set { forSP = value; }
    }
    public bool ForVsC
    {
        get { return forVsC; }
        set { forVsC = value; }
    }
    public bool ForVsH
    {
        get { return forVsH; }
        set { forVsH = value; }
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
    public int[][] BoardColors
    {
        get { return boardColors; }
        set { boardColors = value; }
    }
    public int GameFieldId
    {
        get { return gameFieldId; }
        set { gameFieldId = value; }
    }
	public bool RandomFill
    {
        get { return randomFill; }
        set { randomFill = value; }
    }	

	public string TutorialName
    {
        get { return tutorial; }
        set { tutorial = value; }
    }	
}
