/*
 * Runs the game from a Unity MonoBehaviour. Start caps the frame rate, runs the update check,
 * unlocks mission packs and creates the Board, and Update then forwards every frame to that board.
 * The StartGame overloads store the size, mode, mission and start points in fields that
 * StartGameBoard reads afterwards. For single-player modes the board is first built in test mode
 * and simulated ten times. The smallest result, lowered by tweakResult, becomes the threshold for
 * star 0 before the level is restarted for play.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class GameLoop : MonoBehaviour {

    private Board board;

    public Tile prefabTile;
    public GameObject button;

    private Mission selectedMission;

    int cols;
    int rows;
    GameModes gameMode;
    Point[] startPoints;
    bool fillRandom;

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 30;
        // check for Update...
        bool isUpdate = Version.HandleUpdate();
        Debug.Log("isUpdate: " + isUpdate);
        Debug.Log("OS: " + WebRequestManager.getOSForStats());

        // Starting from the second pack, a pack that is still locked (below 0) is unlocked at
        // level 0 when the pack before it has reached at least NORMAL_LEVELS.
        for (int packNr=1; packNr<MissionManager.NUM_MISSION_PACKS; packNr++) {
            if (StorageManager.getUnlockedLevel(packNr) < 0 && StorageManager.getUnlockedLevel(packNr-1) >= MissionManager.NORMAL_LEVELS) {
                StorageManager.setUnlockedLevel(packNr, 0);
            }
        }

        board = new Board();       
    }

    // Update is called once per frame
    void Update()
    {
        board.Update();
    }

    void OnApplicationQuit()
    {
        // Board is only assigned in Start, so this check skips the send when the app quits before
        // Start has run.
        if (board != null)
        {
            MissionManager.sendLevelData(null);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only entering the paused state sends data; resuming passes false and does nothing.
        if (pauseStatus == true)
        {
            if (board != null)
            {
                MissionManager.sendLevelData(null);
            }
        }
    }

    // Game State functions
    public Board GetBoard()
    {
        return this.board;
    }

    public void StartGame(int cols, int rows, GameModes gameMode, Mission mission, Point[] playerStartPositions)
    {
        // Clears the old board before the fields change; random fill is always off on this path.
        board.Clear();
        selectedMission = mission;
        this.cols = cols;
        this.rows = rows;
        this.gameMode = gameMode;
        this.startPoints = playerStartPositions;
        fillRandom = false;
        StartGameBoard();
    }

    public void StartGame(GameModes gameMode, GameField gameField)
    {
        board.Clear();
        // Wraps the game field in a CollectMore mission, so StartGameBoard gets the same input as
        // from the other overload; the mode's numeric value serves as the level pack.
        Mission activeMission = new Mission(MissionType.CollectMore);
        activeMission.TutorialName = gameField.TutorialName;
        activeMission.BoardColors = gameField.BoardColors;
        activeMission.StartField = gameField.StartField;
        activeMission.StartFieldEnemy = gameField.StartFieldEnemy;
        activeMission.LevelPack = (int)gameMode;
        activeMission.LevelId = gameField.GameFieldId;
        selectedMission = activeMission;
        // Width comes from the first row and height from the row count, so BoardColors needs at
        // least one row; 3 rows of 5 entries give cols 5 and rows 3.
        cols = gameField.BoardColors[0].Length;
        rows = gameField.BoardColors.Length;
        this.gameMode = gameMode;
        this.startPoints = gameField.GetplayerStartPositions(gameMode);
        fillRandom = !gameField.RandomFill;
        StartGameBoard();
    }

    public void StartGameBoard()
    {
        if (gameMode == GameModes.SINGLEPLAYER_QUICK || gameMode == GameModes.SINGLEPLAYER)
        {
            board.SetTestMode(true);
            board.CreateBoard(cols, rows, prefabTile, gameMode, selectedMission, this.startPoints, fillRandom);
            // GetBestRun needs the board already built, so it runs between CreateBoard and leaving
            // test mode; RestartLevel then clears and rebuilds the board for real play.
            int optimalRun = GetBestRun(board);
            board.SetTestMode(false);
            optimalRun = tweakResult(optimalRun);
            selectedMission.SetMoveThresholdForStar(0, optimalRun);
            RestartLevel();
        }
        else
        {
            board.SetupBoard(cols, rows, prefabTile, gameMode, selectedMission, this.startPoints, fillRandom);
        }
    }

    public void RestartLevel()
    {
        board.Clear();
        board.RestartLevel(true);
    }

    public void NextLevel()
    {
        // Quick modes load a new random game field through the full StartGame path instead of
        // advancing the current level.
        bool quickSingle = board.GameMode == GameModes.SINGLEPLAYER_QUICK;
        bool quickComp = board.GameMode == GameModes.VSCOMP_QUICK;
        bool quickHuman = board.GameMode == GameModes.VSHUMAN_QUICK;

        if (quickSingle || quickComp || quickHuman)
        {
            GameField gameField = GameFieldManager.GetInstance().GetRandomGameField(quickSingle, quickComp, quickHuman);
            StartGame(board.GameMode, gameField);
        }
        else
        {
            board.Clear();

            if (board.GameMode == GameModes.SINGLEPLAYER_QUICK || board.GameMode == GameModes.SINGLEPLAYER)
            {
                board.SetTestMode(true);
                board.NextLevel(false);
                int optimalRun = GetBestRun(board);
                board.SetTestMode(false);
                optimalRun = tweakResult(optimalRun);
                // The threshold goes to the mission that MissionManager reports as active after
                // the board has advanced.
                Mission mission = MissionManager.GetActiveMission();
                mission.SetMoveThresholdForStar(0, optimalRun);
                RestartLevel();
            }
            else
            {
                board.NextLevel(false);
            }
        } 
    }

    /// <summary>
    /// Subtracts a step that grows with the result: 25 matches the &gt;= 23 case and gives 21, 28
    /// gives 22, and 13 stays 13.
    /// </summary>
    private int tweakResult(int _origResult)
    {
        if (_origResult >= 28)
            return _origResult - 6;
        if (_origResult >= 26)
            return _origResult - 5;
        if (_origResult >= 23)
            return _origResult - 4;
        if (_origResult >= 20)
            return _origResult - 3;
        if (_origResult >= 17)
            return _origResult - 2;
        if (_origResult >= 14)
            return _origResult - 1;
        //only for very small results the first aim is moves == optimal result
        return _origResult;
    }

    static int GetBestRun(Board board)
    {
        // Starting at int.MaxValue lets the first run always replace it; ten runs keep the
        // smallest result, so runs of 19, 17 and 18 give 17.
        int best = int.MaxValue;
        for (int i = 0; i < 10; i++)
        {
            int result = board.RunTest(null);
            if (result < best)
                best = result;
        }
        return best;
    }
    /// <summary>
    /// Liefert die Instanz der GameLoop Klasse, sofern diese im Level hinterlegt ist.
    /// </summary>
    /// <returns>GameLoop Objekt</returns>
    public static GameLoop getGameLoop()
    {
        if (GameObject.Find("ScriptContainer") != null)
        {
            return (GameLoop)GameObject.Find("ScriptContainer").GetComponent(typeof(GameLoop));
        }
        else { return null; }
    }
}
