/*
 * Holds the grid of a colour flood-fill game in which each player grows a territory from a start
 * cell by choosing a colour and taking every reachable frontier cell of that colour. SetupBoard or
 * CreateBoard fills the integer grid, seeds each player with InitPlayer and fits the camera.
 * TriggerFloodfill checks turn order, and Floodfill then works out in rounds which cells the move
 * takes. Update calls RenderFloodfill every frame; it writes one round into the grid at most once
 * per DELAY_BETWEEN_FILL, reports each taken cell to MissionManager and repaints through
 * PaintBoard. When all rounds are done it decides the game end, stars and unlocks, or lets the CPU
 * answer; RunTest replays the same logic without timing or rendering.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Board {

	/// <summary>
	/// The scene object that parents every created tile. It is looked up once, when the Board is
	/// constructed, so that object must exist by then.
	/// </summary>
	UnityEngine.GameObject gameBoard = UnityEngine.GameObject.Find("GameBoard");
    
	public Board() {
		// floodList and floodCount are reused by every Floodfill call; 15 is only their starting
		// capacity.
		floodList = new List<Point>(15);
		floodCount = new List<int>(15);
        
		// One frontier list per player index, P1Idx and P2Idx. expandedTiles gets its per-player
		// grids later, from InitPlayer.
		activeNeighbours = new List<Point>[2];
		activeNeighbours[0] = new List<Point>();
		activeNeighbours[1] = new List<Point>();
        
		expandedTiles = new bool[2][][];
		currentFloodfill = new FloodFillParams();
	}

	
    /// <summary>
    /// Seconds between the game-finished decision and showEndGame, measured in Update.
    /// </summary>
    private const float WAIT_FOR_SHOWING_ENDSCREEN_TIME = 1.25f;
    
	/// <summary>
	/// Holds the index of the player who moved last, not the one about to move. A value of 1 at the
	/// start lets player 0 act first, and each player's buttons are enabled when this value is the
	/// other index.
	/// </summary>
	private int lastTurnPlayerIdx; //determines who's turn it is
    
	public static int DEFAULT_ZOOM_LEVEL = 50; //default zoom level

	/// <summary>
	/// Seconds between two rendered flood rounds in RenderFloodfill.
	/// </summary>
	private const float DELAY_BETWEEN_FILL = .25f; 
    private bool cpu; //PLAYER VS COMPUTER
	private bool twoplayer; //2 PLAYER or PLAYER VS COMPUTER
    public const int NUMBER_OF_COLORS = 6;

	/// <summary>
	/// Cell values: 0 is empty, 1 to 6 are collectable colours, 8 and 9 are cells owned by a
	/// player, and BORDER and POINT_TO_REACH follow. Every test against LAST_COLOR treats all
	/// values above 6 as no longer collectable.
	/// </summary>
	public const int EMPTY = 0;
	public const int RED = 1;
	public const int GREEN = 2;
	public const int BLUE = 3;
	public const int YELLOW = 4;
	public const int PINK = 5;
	public const int BROWN = 6;
    
    public const int FIRST_COLOR = RED;
    public const int LAST_COLOR = BROWN;
    public const int BORDER = 10;
    public const int POINT_TO_REACH = 11;

	private const int P1 = 8;
	private const int P2 = 9;
    
    public const int P1Idx = 0;
	public const int P2Idx = 1;

	/// <summary>
	/// Indexed board[y][x], rows by cols, including an outer ring. Neighbour lookups in Expand and
	/// PaintBoard read one cell to each side without bounds checks, so cells that can be collected
	/// or owned must lie inside that ring.
	/// </summary>
	private int[][] board; // the actual board which contains the information for each tile which color it should have
	/// <summary>
	/// One cell smaller than board on each side: board cell (x, y) is drawn by
	/// boardToPaint[y-1][x-1], and GetOrCreateTile reuses that tile across repaints.
	/// </summary>
	private Tile[][] boardToPaint; // the board which is rendered currently
	
	// Use cols and rows of a board instance
	private int cols;
	private int rows;
    private bool useBoardColors = false;

	private Mission mission;

	/// <summary>
	/// The frontier is made of coloured cells that touch a player's territory, and expandedTiles
	/// lets each cell join it only once. Floodfill consumes the matching entries and drops entries
	/// that are already owned.
	/// </summary>
	private List<Point>[] activeNeighbours;
	/// <summary>
	/// Scratch list for CalculateCpu, kept as a field so that every CPU move reuses it.
	/// </summary>
	private List<int> maxColIndices = new List<int>();

	/// <summary>
	/// expandedTiles[player][y][x] becomes true once that cell has been queued in the player's
	/// frontier or is the player's start cell. This stops ExpandSingle from adding the cell twice.
	/// </summary>
	private bool[][][] expandedTiles;

	private Tile prefabTile;

	/// <summary>
	/// floodCount[r] is the number of floodList entries that belong to round r. Round r therefore
	/// starts in floodList at the sum of the earlier counts.
	/// </summary>
	private List<int> floodCount;
	private List<Point> floodList;
	
	/// <summary>
	/// Describes the fill in progress: colour, player, whether a user started it, and the render
	/// position as a round number and an offset into floodList. While it is set, TriggerFloodfill
	/// starts nothing new.
	/// </summary>
	FloodFillParams currentFloodfill;
	/// <summary>
	/// Makes Update call RenderFloodfill. Floodfill sets it, and it is cleared once all rounds are
	/// written.
	/// </summary>
	private bool activeFloodfill = false;
	/// <summary>
	/// Time of the last rendered round, compared with DELAY_BETWEEN_FILL.
	/// </summary>
	private float lastTime;
    
	private Point[] playerStartPositions;
	private Tile[] borderTiles;

	/// <summary>
	/// A 10x10 layout with an EMPTY outer ring, in the format that InitLevel copies from.
	/// </summary>
	public int[][] level1 = {
		new int[] {EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY},
        new int[] {EMPTY, GREEN, GREEN, PINK, PINK, PINK, PINK, PINK, PINK, EMPTY},
        new int[] {EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, PINK, PINK, PINK, EMPTY},
        new int[] {EMPTY, RED, RED, RED, RED, RED, PINK, RED, RED, EMPTY},
        new int[] {EMPTY, YELLOW, YELLOW, YELLOW, EMPTY, PINK, PINK, YELLOW, YELLOW, EMPTY},
        new int[] {EMPTY, BLUE, BLUE, BLUE, BLUE, PINK, PINK, BLUE, BLUE, EMPTY},
        new int[] {EMPTY, PINK, PINK, PINK, PINK, PINK, PINK, PINK, PINK, EMPTY},
        new int[] {EMPTY, PINK, PINK, GREEN, GREEN, GREEN, GREEN, GREEN, GREEN, EMPTY},
        new int[] {EMPTY, BROWN, PINK, PINK, PINK, PINK, PINK, PINK, PINK, EMPTY},
		new int[] {EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY}
	};
    
	private GameModes gameMode;
    
	/// <summary>
	/// Counts only the moves of player index 0; stars are judged by this count when they are not
	/// based on percentages.
	/// </summary>
	private int amountMoves = 0; // Number of moves for a level for current board instance
    
	/// <summary>
	/// True until the first PaintBoard finishes. Only that first paint creates the empty-area
	/// border tiles, castle-front tiles and target tiles.
	/// </summary>
	private bool firstDraw = true; // Flag for the first rendering of the board
	private Tile inFrontOfWhiteCastleTile;
	private Tile inFrontOfBlackCastleTile;

	private bool testMode = false;

    private TutorialManager m_tutorialMgr;

    /// <summary>
    /// Time at which the end-screen wait started, or -1 while no wait is pending.
    /// </summary>
    private float waitForShowingEndscreenStart = -1;

	/// <summary>
	/// Set once the game has ended; after that TriggerFloodfill ignores all input.
	/// </summary>
	private bool gameFinished;    

	// Set up the board with its {cols}x{rows} size and initializes everything
	public void SetupBoard(int cols, int rows, Tile prefabTile, GameModes gameMode, Mission mission,
                           Point[] playerStartPositions, bool useBoardColors) {
        // Every argument is stored before the tutorial check. When a popup tutorial loads, the
        // board is built later by CreateBoardPostPopup, which has only these fields to work from.
        this.cols = cols;
        this.rows = rows;
        this.prefabTile = prefabTile;
        this.gameMode = gameMode;
        this.playerStartPositions = playerStartPositions;
        this.mission = mission;
        this.useBoardColors = useBoardColors;

        // A true result means a popup is now showing, so board creation waits until
        // CreateBoardPostPopup is called.
        if (!TutorialManager.Instance.LoadPopupTutorial(mission.PopUpTutorialName)) {
            CreateBoard(cols, rows, prefabTile, gameMode, mission, 
                        playerStartPositions, useBoardColors);
        }
    }
    
    /*
     * Create the board which the user sees
     */
    public void CreateBoardPostPopup() {
        // Builds the board from the values SetupBoard stored. It has no parameters of its own, so
        // it only works after SetupBoard.
        CreateBoard(cols, rows, prefabTile, gameMode, mission, 
                    playerStartPositions, useBoardColors);
    }

	/// <summary>
	/// Starts a new game in a set order. Init must fill board before SetAmountOfColors counts it,
	/// and the frontiers and currentFloodfill must be cleared before InitPlayer seeds them.
	/// boardToPaint is replaced here without destroying its tiles, so callers run Clear first, as
	/// NextLevel and RestartLevel do.
	/// </summary>
	public void CreateBoard(int cols, int rows, Tile prefabTile, GameModes gameMode, Mission mission, Point[] playerStartPositions, bool useBoardColors) {
        this.cols = cols;
        this.rows = rows;
        this.gameMode = gameMode;
        this.playerStartPositions = playerStartPositions;
        this.mission = mission;
        this.useBoardColors = useBoardColors;
    
		this.board = new int[rows][];
		this.boardToPaint = new Tile[rows-2][];
		this.prefabTile = prefabTile;
		this.floodList.Clear ();
		this.floodCount.Clear ();

		this.gameMode = gameMode;
		
		// The mode decides the flags. VSCOMP modes give a CPU opponent, VSHUMAN modes give two
		// humans, and MISSION takes both flags from mission.IsWithEnemy. Every other mode is one
		// player, and the move target shown is the threshold of the first star.
		if (gameMode == GameModes.VSCOMP || gameMode == GameModes.VSCOMP_QUICK)
		{
			this.cpu = true;		
			this.twoplayer = true;
		}
		else if (gameMode == GameModes.VSHUMAN || gameMode == GameModes.VSHUMAN_QUICK)
		{
			this.cpu = false;		
			this.twoplayer = true;
		}
		else if (gameMode == GameModes.MISSION)
		{
			this.cpu = mission.IsWithEnemy;		
			this.twoplayer = cpu;
		}
		else
		{
			GUIGame.getInstance().setY(mission.GetMoveThresholdForStar(0));
			this.cpu = false;		
			this.twoplayer = false;
		}
		if (gameMode == GameModes.VSHUMAN || gameMode == GameModes.VSHUMAN_QUICK)
		{
			// Random.value lies in [0, 1), so doubling it and truncating gives 0 or 1 with equal
			// chance.
			lastTurnPlayerIdx = (int)(Random.value * 2) == 0 ? 0 : 1; // if vs human player start randomly
		}
		else
		{
			// A value of 1 records player 1 as having moved last, so player 0 acts first.
			lastTurnPlayerIdx = 1; //in MISSION MODE and SINGLE PLAYER MODE player is ALWAYS starting the game
		}
		amountMoves = 0;
        this.firstDraw = true;
        waitForShowingEndscreenStart = -1;
        this.gameFinished = false;
        
		this.playerStartPositions = playerStartPositions;
		Init (mission, useBoardColors);
		
        
        
		// Cleared after Init and before InitPlayer, which refills each frontier from the new start
		// cells.
		activeNeighbours[0].Clear ();
		activeNeighbours[1].Clear ();
	
		
		if (!testMode) {
			// Enables player 0's buttons when player 1 moved last, and the reverse, so only the
			// player whose turn it is can press.
			GUIGame.getInstance().updateBoardButton(true, (lastTurnPlayerIdx == 1));
			GUIGame.getInstance().updateBoardButton(false, (lastTurnPlayerIdx == 0));
		}
		
		// Runs before InitPlayer, so the start cells still hold colours; SetAmountOfColors skips
		// them by position.
		SetAmountOfColors(mission);
		
		MissionManager.Init(mission);
		
		GUIGame guiGame = GUIGame.getInstance();
		if(guiGame!=null && gameMode == GameModes.MISSION)
		{
			// Collect-more missions and missions scored by percentage show percentages. All other
			// missions show a move count and a splash chosen by mission type and by whether there
			// is an enemy.
			if(mission.Type==MissionType.CollectMore||MissionManager.UsePercentageForStars())
			{
				guiGame.showPercentages();
				guiGame.ShowSplashCollectMore();
			}
			else
			{
				guiGame.showXY();
			    if (mission.Type == MissionType.ReachPoint)
			    {
			        if (mission.IsWithEnemy)
			        {
                        guiGame.ShowSplashReachPointVsC();    
			        }
			        else
			        {
                        guiGame.ShowSplashReachPoint();
			        }
			    }
			    if (mission.Type == MissionType.CollectAll)
			    {
                    guiGame.ShowSplashCollectAll();
			    }
			    if (mission.Type == MissionType.CollectColorsCompletely
			        || mission.Type == MissionType.CollectColors)
			    {
			        guiGame.showMission(mission.GetInitialColorsToCollect());                    
				    if (mission.IsWithEnemy)
				    {
                        guiGame.ShowSplashCollectColorVsC();
				    }
				    else
				    {
                        guiGame.ShowSplashCollectColor();
				    }
			    }
			}
			guiGame.setCurrentMission(mission.LevelId, mission.LevelPack);
			GUIGame.getInstance().setY(mission.GetMoveThresholdForStar(0));
		}
		
		// Must be clear before the first TriggerFloodfill, because TriggerFloodfill starts nothing
		// while a fill is set.
		currentFloodfill.clear();
		InitPlayer (0, playerStartPositions[0].x, playerStartPositions[0].y);
		// Only two-player games seed player 1. In single-player games its frontier stays empty and
		// expandedTiles[1] is never allocated here.
		if (twoplayer) 
		{
			InitPlayer (1, playerStartPositions[1].x, playerStartPositions[1].y);	
		}
		
		// Fits the camera to the board. The orthographic size is the larger of half the height
		// (minus one cell) and a width term, and never less than DEFAULT_ZOOM_LEVEL.
		UnityEngine.GameObject camObject = UnityEngine.GameObject.Find("GameCamera");
		if(camObject!=null)
		{
			UnityEngine.Camera cameraComponent = camObject.GetComponent("Camera") as UnityEngine.Camera;
			UnityEngine.Vector3 pos = gameBoard.transform.position;
			
			int width = this.GetWidth();
			int height = this.GetHeight();
			
			float verOffset = UnityEngine.GameObject.Find("GUI_Button_01_Red").transform.localScale.y;
			float camSizeHeight = (height-this.GetCellHeight())/2;
			// The width term is the board width minus two cells, divided by the aspect ratio and
			// by two, then scaled by (100 + 3 × button height) / 100; the button height is read
			// from GUI_Button_01_Red. Example: width 1000, cell 50, aspect 1.5 and button height
			// 10 give 900 / 1.5 / 2 = 300, and 300 × 1.3 = 390.
			float camSizeWidth = (width-this.GetCellWidth()*2)/cameraComponent.aspect/2*((DEFAULT_ZOOM_LEVEL*2+verOffset*3)/(DEFAULT_ZOOM_LEVEL*2));
			
			float camSize = System.Math.Max(camSizeHeight, camSizeWidth);
			if(camSize < DEFAULT_ZOOM_LEVEL)
			{
				camSize = DEFAULT_ZOOM_LEVEL;
			}
			
			cameraComponent.orthographicSize = camSize;
			// Centres the board around x 0 and around CAM_POS_GAME_UI vertically, offset by one
			// cell width and one cell height.
			pos.x = 0-this.GetWidth ()/2f+1*this.GetCellWidth();
			pos.y = GUIBase.CAM_POS_GAME_UI + this.GetHeight ()/2f-1*this.GetCellHeight();
			gameBoard.transform.position = pos;
			
			cameraComponent.transform.position = new UnityEngine.Vector3(0, GUIBase.CAM_POS_GAME_UI, cameraComponent.transform.position.z);
		}
        
	}
	
	public void NextLevel(bool keepBoardColors)
	{
        // Clear destroys the old tiles before SetupBoard builds the new board.
        Clear();
		if (gameMode == GameModes.MISSION)
		{
            Mission activeMission = MissionManager.GetActiveMission();
			int actLevelPack = activeMission.LevelPack;
			int missionID = activeMission.LevelId;

			// Stays in the pack when the next id is still a normal level (17 is passed as the
			// unlock bound) or when an extra mission is earned. Otherwise it moves to the next
			// pack and opens the mission map.
			if (IsNotLastLevelInPack(missionID, 17) ||
				IsExtraMissionPossible(missionID))
			{	
				missionID++;
				Mission nextMission = new Mission (actLevelPack, missionID);
				if (nextMission != null && nextMission.BoardColors != null)
				{
					SetupBoard (nextMission.BoardColors[0].Length,
								nextMission.BoardColors.Length, prefabTile,
								gameMode, nextMission, nextMission.GetPlayerStartPositions(), keepBoardColors);
				}
			}
			else
			{
				actLevelPack++;
				
				// actLevelPack is 1 right after leaving pack 0.
				if (actLevelPack == 1)
					RatePopup.AfterFirstMP();

				GUIMenuPackMission.getInstance().ActivePack = actLevelPack;
				GUIBase.getGUIBase().ChangeGUIState(GUIState.MissionMapBase);
			}
        }
        else
        {
            // Outside mission mode the same mission and board size are played again. Unless
            // keepBoardColors is set, Init draws new random colours.
            Mission activeMission = MissionManager.GetActiveMission();
            SetupBoard(cols, rows, prefabTile, gameMode, activeMission,
                       playerStartPositions, keepBoardColors);
        }
	}

    public void RestartLevel(bool keepBoardColors)
    {
        // The active mission is read before Clear, and the board is rebuilt with the same size and
        // start positions.
        Mission activeMission = MissionManager.GetActiveMission();
        Clear();
        SetupBoard(cols, rows, prefabTile, gameMode, activeMission,
                   playerStartPositions, keepBoardColors);
    }

	// Creates the array board which is used for the game itself
	// Inside the array board there are only Integers which represent a state
	// The variables RED, BLUE, GREEN, YELLOW, PINK, BROWN are the only colors which are used inside the game
	// The color used by a Player are only P1, P2
	// EMPTY is the color for empty cells
	// This array is not used for rendering only to represent the current state
	private void Init(Mission mission, bool useBoardColors) {
        // True when the mission brings no BoardColors. In that case a fresh array is created and
        // stored on the mission, and every interior cell is randomised, so a later call with
        // useBoardColors copies this same layout.
        bool colorsProvided = false;
		if (mission.BoardColors == null)
        {
            colorsProvided = true;
            mission.BoardColors = new int[rows][];
        }
        int[][] missionBoardColors = mission.BoardColors;
		for (int i = 0; i < rows; i++) {
			this.board[i] = new int[cols];
            if (colorsProvided)
            {
                missionBoardColors[i] = new int[cols];
            }
			for (int j = 0; j < cols; j++) {
				// Mission mode and useBoardColors copy the stored layout unchanged, outer ring
				// included. If no layout was stored, the grid in these modes stays all zeros.
				if (this.gameMode == GameModes.MISSION || useBoardColors)
                {
                    board[i][j] = missionBoardColors[i][j];
                }
                else
				{
					// Random layouts force the outer ring to EMPTY, which keeps the unchecked
					// neighbour reads in Expand and PaintBoard inside the array.
					if (j == 0 || j == cols - 1 || i == 0 || i == rows - 1)
					{
						board[i][j] = EMPTY;
						missionBoardColors[i][j] = EMPTY;
					}
					else if ((missionBoardColors != null && missionBoardColors[i][j] != 0) || colorsProvided)
					{
						// A colour from 1 to 6.
						int color = Random.Range(1, NUMBER_OF_COLORS + 1);
						board[i][j] = color;
						missionBoardColors[i][j] = color;
					}
				}
			}
		}

		// The slots start empty; PaintBoard creates tiles on demand through GetOrCreateTile.
		for (int i = 0; i < rows-2; i++) {
			boardToPaint[i] = new Tile[cols-2];
			for (int j = 0; j < cols-2; j++) {
                boardToPaint[i][j] = null;
                
			}
		}
		UnityEngine.GameObject scriptContainer = UnityEngine.GameObject.Find("ScriptContainer");
		if(scriptContainer!=null)
		{
			// The tutorial manager is cached so that RemoveActiveTutorial can be called at game
			// end and in Clear.
			m_tutorialMgr = scriptContainer.GetComponentInChildren<TutorialManager>();
			if(m_tutorialMgr!=null)
			{
				m_tutorialMgr.SetActiveTutorialByName(mission.TutorialName);	
			}
		}
    }

    /// <summary>
    /// Copies a fixed layout such as level1 into board and resets the tile slots. The layout must
    /// be at least rows by cols, and board and boardToPaint must already be allocated.
    /// </summary>
    private void InitLevel(int[][] level)
    {
        for (int i = 0; i < rows; i++)
        {
            this.board[i] = new int[cols];
            for (int j = 0; j < cols; j++)
            {
                board[i][j] = level[i][j];
            }
        }

        for (int i = 0; i < rows - 2; i++)
        {
            boardToPaint[i] = new Tile[cols - 2];
            for (int j = 0; j < cols - 2; j++)
            {
                boardToPaint[i][j] = null;
            }
        }
    }
    
    /*
        * Init a player
        * we need the playerIdx to refer to PlayerManager: setfield
        */
    public void InitPlayer(int playerIdx, int x, int y)
    {
        // The start cell is reported as filled for the player before it becomes a piece; it is not
        // passed to CollectColor.
        MissionManager.FillBoardPos(x, y, playerIdx == P1Idx);

        // Each call makes a fresh flag grid, so a player who is seeded again starts with an empty
        // expansion history. The start cell is flagged so that no frontier ever adds it back.
        this.expandedTiles[playerIdx] = CreateExpansionFlagField();
        this.expandedTiles[playerIdx][y][x] = true;
        
        int piece;
        if (playerIdx == P1Idx)
        {
            piece = P1;
        }
        else
        {
            piece = P2;
        }
        
        this.board[y][x] = piece;
        
        // Queues the coloured four-neighbours of the start cell as the first frontier.
        Expand(new Point(x,y), playerIdx);

        // Every call repaints. In two-player games the first-draw work therefore runs only in
        // player 0's paint.
        if (!testMode) PaintBoard();

    }

    /// <summary>
    /// Returns a new rows-by-cols grid of false flags.
    /// </summary>
    public bool[][] CreateExpansionFlagField()
    {
        bool[][] f = new bool[rows][];
        for (int i = 0; i < rows; i++)
        {
            f[i] = new bool[cols];
            for (int j = 0; j < cols; j++)
            {
                f[i][j] = false;
            }
        }
        return f;
    }
	
	
	// If a player clicks an color button this method is called
	// with a given color and the index of the player
	public void TriggerFloodfill(int color, int playerIdx, bool triggeredByUser) {

        // After the game has ended, all colour presses are ignored.
        if (gameFinished) return;
		
		// In single-player and CPU games every call passes this check; with two humans a player
		// cannot move twice in a row. lastTurnPlayerIdx is updated and both button rows are
		// disabled before the running-fill check.
		if (!twoplayer || cpu || lastTurnPlayerIdx != playerIdx)
		{
			lastTurnPlayerIdx = playerIdx;
			if (!testMode) 
			{
				GUIGame.getInstance().updateBoardButton(true, false);
				GUIGame.getInstance().updateBoardButton(false, false);
			}
            
            // If there is currently a running floodfill disable all actions
            // A running floodfill is active until the moment the color are animated to spread around the board
			if (!currentFloodfill.isSet())
			{
				Floodfill(color, playerIdx, triggeredByUser);
			}
		}
		

		
	}
    
    // The floodfill uses two lists one list is a list which contains ints with the information about number of spreaded fields at the floodCount list index
    // The point list contains the all the current spreaded edges
    

    public void Floodfill(int color, int playerIdx, bool triggeredByUser) {
        // Works out which cells the move takes, and in which round, without touching board; board
        // is written later by RenderFloodfill or RunFloodfillForTest. Round r holds the matching
        // cells that are reached through the cells of round r-1.
        int startOffset = 0;
        floodList.Clear();
        floodCount.Clear();
        int currentCount = 0;
        // Stores the colour, the player and whether a user started the move, for RenderFloodfill
        // and the CPU reply.
        currentFloodfill.setParams(color, playerIdx, triggeredByUser);

        // Only player 0's moves are counted and shown. Single-player modes show the count against
        // the target; other modes show it only when stars are based on moves.
        if (playerIdx == P1Idx) {
            amountMoves++;
            if (!testMode) {
                if (gameMode == GameModes.SINGLEPLAYER || gameMode == GameModes.SINGLEPLAYER_QUICK) {
                    GUIGame.getInstance().updateXofY(amountMoves);
                }
                else if (!MissionManager.UsePercentageForStars()) {
                    GUIGame.getInstance().updateX(amountMoves);
                }
            }
        }
        
        // Each pass scans only the entries added by the previous pass. Example: frontier [A red, B
        // blue] with colour red. Pass 1 takes A, and Expand appends C (red) and D (green), so
        // floodCount is [1] and startOffset is 1. Pass 2 scans D and C, takes C and adds nothing
        // new, so floodCount becomes [1, 1]. The loop then ends because the count equals
        // startOffset.
        do
        {
            int listCount = activeNeighbours[playerIdx].Count;
            // Walking backwards means RemoveAt never shifts entries that have not been visited
            // yet. Entries that Expand appends during this pass lie past the start index and wait
            // for the next pass.
            for (int i = listCount - 1; i >= startOffset; i--)
            {
                Point currentPoint = activeNeighbours[playerIdx][i];

                if (color == board[currentPoint.y][currentPoint.x])
                {
                    floodList.Add(currentPoint);
                    currentCount++;

                    activeNeighbours[playerIdx].RemoveAt(i);
                    listCount--;
                    // A matched cell is removed from the frontier and expanded at once, although
                    // it keeps its colour until rendering. expandedTiles stops the same cell from
                    // being queued twice.
                    Expand(currentPoint, playerIdx);
                } 
                else if (board[currentPoint.y][currentPoint.x] > LAST_COLOR)
                {
                    activeNeighbours[playerIdx].RemoveAt(i);
                    listCount--;
                }                
            }
            floodCount.Add(currentCount);
            currentCount = 0;

            // listCount now equals the number of old entries kept, so every entry from here on was
            // appended in this pass.
            startOffset = listCount;
        } while (activeNeighbours[playerIdx].Count != startOffset);
 
        // From now on Update calls RenderFloodfill, which plays the rounds.
        activeFloodfill = true;
    }
    
    // To make sure the game logic works it's most safest just to run pure 
    // flood fill code for X times with a certain strategy.
    public int RunTest(List<int> _turns = null)
    {
        // The loop also stops as soon as MissionManager reports the game finished. The limit
        // allows 101 moves, since i runs from 0 to 100 inclusive.
        int amountMaxIterations = 100;		// Increased it from 20 to 100 cause was too strict for really hard levels
        for (int i = 0; !MissionManager.HasGameFinished() && i <= amountMaxIterations; i++)
        {
            // Counts the colours in player 0's frontier. Index 0 is unused, and owned values above
            // NUMBER_OF_COLORS are skipped.
            int[] colorsCallCount = new int[NUMBER_OF_COLORS + 1];
            int buttonPressed = 1;
            bool hasNeighbourColor = false;
            for (int j = 0; j < activeNeighbours[P1Idx].Count; j++)
            {
                Point p = activeNeighbours[P1Idx][j];
                int col = board[p.y][p.x];
                if (col <= NUMBER_OF_COLORS)
                {
                    colorsCallCount[col]++;
                    hasNeighbourColor = true;
                }
            }

            // Take a random color button which occurs among the neighbours
            if (hasNeighbourColor)
            {
                // Draws random colours until it gets one that is in the frontier. This ends
                // because at least one count is non-zero.
                do
                {
                    buttonPressed = Random.Range(1, NUMBER_OF_COLORS + 1);
                }
                while (colorsCallCount[buttonPressed] == 0);
            }
            else
            {
                // With no coloured frontier, colour 1 is pressed so that the move still counts.
                buttonPressed = 1;
            }

            // Records each pressed colour when a list is given.
            if (_turns != null)
            {
                _turns.Add(buttonPressed);
            }
            
            // Triggered as a user move, so in CPU games RunFloodfillForTest also plays the CPU's
            // reply.
            TriggerFloodfill(buttonPressed, P1Idx, true);
            RunFloodfillForTest();
        }

        // For statistical reasons write out the result
        MissionManager.PrintScore();

        if (MissionManager.HasPlayerWon())
        {
            if (MissionManager.UsePercentageForStars())
            {
                // Percentage of collected cells: max(0, fields - 1) × 100 / total, rounded.
                // Example: 31 fields and 60 colour cells give 30 × 100 / 60 = 50.
                return (int)System.Math.Round((
                                                  (double)(System.Math.Max(0, MissionManager.GetNumPlayerFields() - 1) * 100) /
                                                  (double)MissionManager.GetTotalAmountOfColors()));
            }
            return amountMoves;
        }
        // -1 marks a run that was lost or did not finish.
        return -1;
    }

    /// <summary>
    /// Applies every round of the pending fill at once, with the same collection and board writes
    /// as RenderFloodfill. Returns true when the game has finished.
    /// </summary>
    private bool RunFloodfillForTest()
    {
        int playerIdx = currentFloodfill.getPlayerIdx();
        int startOffset = currentFloodfill.getStepOffset();
        int piece;
        if (playerIdx == P1Idx)
        {
            piece = P1;
        }
        else
        {
            piece = P2;
        }
        for (int i = 0; i < floodCount.Count; i++)
        {
            for (int j = 0; j < floodCount[i]; j++)
            {
                Point p = floodList[startOffset + j];
                MissionManager.CollectColor(board[p.y][p.x], 1, playerIdx == P1Idx);

                this.board[p.y][p.x] = piece;

                MissionManager.FillBoardPos(p.x, p.y, playerIdx == P1Idx);
            }
            startOffset += floodCount[i];
        }

        // The frontier is not pruned here first, so only a completely empty frontier is reported,
        // and only for the player who just moved.
        if (activeNeighbours[playerIdx].Count == 0)
        {
            MissionManager.NoMoreStepPossible(playerIdx == P1Idx);
        }

        if (MissionManager.HasGameFinished())
        {
            currentFloodfill.clear();
            this.activeFloodfill = false;
            return true;
        }
        
        // Read before clear, which forgets the origin. The CPU reply is triggered with
        // triggeredByUser false, so the recursive call applies that reply and then stops.
        bool cpuFlag = (currentFloodfill.getTriggeredByUser() && this.cpu);
        currentFloodfill.clear();
        // Clearing must come before CalculateCpu, because TriggerFloodfill starts nothing while a
        // fill is set.
        this.activeFloodfill = false;

        if (cpuFlag)
        {
            this.CalculateCpu();
            this.RunFloodfillForTest();
        }
        
        return false;
    }

    /// <summary>
    /// Called every frame while a fill is active, but acts at most once per DELAY_BETWEEN_FILL.
    /// Each tick writes one round, and the tick after the last round finishes the move.
    /// </summary>
    private void RenderFloodfill()
    {
        // Every .x seconds render the next spread floodfill step
        if (UnityEngine.Time.time - lastTime > DELAY_BETWEEN_FILL && !testMode)
        {
            int playerIdx = currentFloodfill.getPlayerIdx();
            int startOffset = currentFloodfill.getStepOffset();

            int piece;
            if (playerIdx == P1Idx)
            {
                piece = P1;
            }
            else
            {
                piece = P2;
            }
            // floodRound and the step offset advance together, so round r starts in floodList at
            // the sum of floodCount[0] to floodCount[r-1].
            int floodRound = currentFloodfill.getFloodRound();
            if (floodRound < floodCount.Count)
            {
                for (int i = 0; i < floodCount[floodRound]; i++)
                {
                    Point p = floodList[startOffset + i];
                    // The cell's colour is counted before it is overwritten with the piece,
                    // because CollectColor needs the old value.
                    MissionManager.CollectColor(board[p.y][p.x], 1, playerIdx == P1Idx);

                    this.board[p.y][p.x] = piece;

                    MissionManager.FillBoardPos(p.x, p.y, playerIdx == P1Idx);
                }

                MissionManager.PrintScore();

                startOffset += floodCount[floodRound];
                currentFloodfill.setFloodRound(floodRound + 1);
                currentFloodfill.setStepOffset(startOffset);

                // Rounds with no cells play no sound.
                if (floodCount[floodRound] != 0)
                {
                    AudioManager.playSFX(AudioManager.SoundEffects.CLEAR_FIELD);
                }

                this.PaintBoard();
            }
            else
            {
                // All steps are done
                UpdateActiveNeighbours();
                // Both frontiers were just pruned of owned cells, so an empty list means that
                // player has no move left.
                if (activeNeighbours[P1Idx].Count == 0)
                {
                    MissionManager.NoMoreStepPossible(true);
                }
                if (twoplayer && activeNeighbours[P2Idx].Count == 0)
                {
                    MissionManager.NoMoreStepPossible(false);
                }

                PaintBoard();

                // When the game ends, the buttons are disabled and stars are stored for won
                // missions. The end screen appears after WAIT_FOR_SHOWING_ENDSCREEN_TIME, through
                // Update.
                if (MissionManager.HasGameFinished())
                {
                    gameFinished = true;
                    currentFloodfill.clear();
                    this.activeFloodfill = false;
                    
                    if (!testMode)
                    {
                        GUIGame.getInstance().updateBoardButton(true, false);
                        GUIGame.getInstance().updateBoardButton(false, false);
                    }

                    if (MissionManager.HasPlayerWon())
                    {
                        if (gameMode == GameModes.MISSION)
                        {
                            storeNewStarCount();
                        }
                    }     
                    else
                    {
                        // A loss sets zero stars, which saveLevelStats then stores.
                        GUIGame.getInstance().StarAmount = 0;
                    }

                    if (m_tutorialMgr != null) m_tutorialMgr.RemoveActiveTutorial();

                    initWaitingForShowingEndscreen();
                    MissionManager.saveLevelStats(GUIGame.getInstance().StarAmount, gameMode);
                }
                else
                {
                    // Only user moves get a CPU reply. clear must come before CalculateCpu, so
                    // that the CPU's TriggerFloodfill is not blocked.
                    bool cpuFlag = (currentFloodfill.getTriggeredByUser() && this.cpu);
                    currentFloodfill.clear();
                    this.activeFloodfill = false;

                    if (cpuFlag)
                    {
                        this.CalculateCpu();
                    }
                    else
                    {
                        // Tell the GUI that they are able to press button(s) again
                        if (!testMode)
                        {
                            // Player 0's buttons are on in single-player games or when player 1
                            // moved last. Player 1's buttons are on only with two humans and when
                            // player 0 moved last.
                            bool p1Enabled = !twoplayer || lastTurnPlayerIdx == 1;
                            bool p2Enabled = twoplayer && !cpu && lastTurnPlayerIdx == 0;
                            GUIGame.getInstance().updateBoardButton(true, p1Enabled);
                            GUIGame.getInstance().updateBoardButton(false, p2Enabled);
                        }
                    }
                }
            }

            // Updated after each tick that acted, so the delay counts from the last round.
            lastTime = UnityEngine.Time.time;
        }
        
    }
    
    /// <summary>
    /// Scores a won mission by moves or by percentage. Earning at least one star unlocks the
    /// following level, and only the best star count is kept.
    /// </summary>
    private void storeNewStarCount()
    {
        int lastStarAmount = StorageManager.getScore(GUIMenuPackMission.getInstance().ActivePack,
                                                     MissionManager.GetActiveMission().LevelId);
        int moveOrPerc;
        if (MissionManager.UsePercentageForStars())
        {
            moveOrPerc = (int)System.Math.Round((
                                                    (double)(System.Math.Max(0, MissionManager.GetNumPlayerFields() - 1) * 100) /
                                                    (double)MissionManager.GetTotalAmountOfColors()));
        }
        else
        {
            moveOrPerc = amountMoves;
        }

        int newStarAmount = MissionManager.GetActiveMission().GetStarCountForMovesOrPercentage(moveOrPerc);
        GUIGame.getInstance().StarAmount = newStarAmount;
        if (newStarAmount > 0)
        {
            // The next level's id. It is stored only when it is above the unlocked level, so
            // progress never goes back.
            int levelId = MissionManager.GetActiveMission().LevelId + 1;
            if (levelId > StorageManager.getUnlockedLevel(GUIMenuPackMission.getInstance().ActivePack))
            {
                StorageManager.setUnlockedLevel(GUIMenuPackMission.getInstance().ActivePack, levelId);

                int nextPackNo = GUIMenuPackMission.getInstance().ActivePack + 1;
                // The last level in a pack unlocks the first level in the next pack
                if (levelId >= MissionManager.NORMAL_LEVELS && nextPackNo < MissionManager.NUM_MISSION_PACKS)
                {
                    // Opens level 0 of the next pack only when that pack's stored value is not
                    // above 0, so a pack that is already opened further stays as it is.
                    levelId = 0;
                    if (levelId >= StorageManager.getUnlockedLevel(nextPackNo))
                    {
                        StorageManager.setUnlockedLevel(nextPackNo, levelId);
                    }
                }

                StorageManager.save();
            }
        }
        // The score is saved only when it beats the stored one; replaying a level worse keeps the
        // old stars.
        if (lastStarAmount < newStarAmount)
        {
            StorageManager.setScore(GUIMenuPackMission.getInstance().ActivePack,
                                    MissionManager.GetActiveMission().LevelId,
                                    newStarAmount);
            StorageManager.save();
        }
    }

    /// <summary>
    /// Only the first call starts the timer; repeated calls leave it unchanged.
    /// </summary>
    private void initWaitingForShowingEndscreen()
    {
        if (waitForShowingEndscreenStart < 0)
        {
            waitForShowingEndscreenStart = UnityEngine.Time.time;
        }
    }

    /// <summary>
    /// Removes from both frontiers every cell whose value is above LAST_COLOR, that is, cells taken
    /// by either player.
    /// </summary>
    private void UpdateActiveNeighbours()
    {
        for (int i = 0; i < activeNeighbours.Length; i++)
        {
            // Iterates backwards so that RemoveAt does not skip entries.
            for (int j = activeNeighbours[i].Count - 1; j >= 0; j--)
            {
                Point neighbour = activeNeighbours[i][j];
                // Delete the neighbour if it's a collected neighbour
                if (this.board[neighbour.y][neighbour.x] > LAST_COLOR)
                {
                    activeNeighbours[i].RemoveAt(j);
                }
            }
        }
    }

    // Implements a really simple AI which chooses the best option for the
    // next step by calling the color button
    private void CalculateCpu()
    {
        // Counts the colours in player 1's frontier and presses one of the most frequent, choosing
        // at random among ties. Example: counts of red 3, blue 3 and yellow 1 pick red or blue
        // with equal chance.
        int[] colorCallCount = new int[NUMBER_OF_COLORS + 1];
        for(int i = 0; i < activeNeighbours[P2Idx].Count; i++)
        {
            Point p = activeNeighbours[P2Idx][i];
            int col = board[p.y][p.x];
            if (col <= NUMBER_OF_COLORS)
            {
                colorCallCount[col]++;
            }
        }
        maxColIndices.Clear();
        // max starts at 0, so when the frontier holds no colour, all six counts tie at 0 and a
        // random colour from all six is pressed.
        int max = 0;
        for (int i = 1; i < colorCallCount.Length; i++)
        {
            if (colorCallCount[i] > max)
            {
                maxColIndices.Clear();
                maxColIndices.Add(i);
                max = colorCallCount[i];
            }
            else if (colorCallCount[i] == max)
            {
                maxColIndices.Add(i);
            }
        }

        int buttonPressed = 1;
        if (maxColIndices.Count > 0)
        {
            buttonPressed = maxColIndices[Random.Range(0, maxColIndices.Count)];
        }
        
        // This is not a user move, so no further CPU reply follows.
        TriggerFloodfill(buttonPressed, P2Idx, false);
    }

    /// <summary>
    /// Repaints and plays the clear sound outside the flood rounds.
    /// </summary>
    public void ForcePaintBoard()
    {
        PaintBoard();
        AudioManager.playSFX(AudioManager.SoundEffects.CLEAR_FIELD);
    }

    // Renders the current state of the board
	private void PaintBoard() {
        
        // The first draw creates the tiles in front of each castle at the start positions; each
        // later draw calls Destroy on them.
        if (this.firstDraw) 
        {
            
            this.inFrontOfWhiteCastleTile = (Tile)UnityEngine.GameObject.Instantiate(prefabTile);
            this.inFrontOfWhiteCastleTile.transform.parent = gameBoard.transform;
            // Tile positions are shifted by one cell, matching the missing slot for the outer
            // ring. The third value, x - 1 + y, is the z coordinate.
            this.inFrontOfWhiteCastleTile.SetXYZPosition(playerStartPositions[0].x - 1,
                                                         playerStartPositions[0].y - 1,
                                                         playerStartPositions[0].x - 1 + playerStartPositions[0].y);
            this.inFrontOfWhiteCastleTile.SetMultipatchMode(Tile.PatchMode.InFrontOfWhiteCastle);
            
            if (twoplayer)
            {
                this.inFrontOfBlackCastleTile = (Tile)UnityEngine.GameObject.Instantiate(prefabTile);
                this.inFrontOfBlackCastleTile.transform.parent = gameBoard.transform;
                this.inFrontOfBlackCastleTile.SetXYZPosition(playerStartPositions[1].x - 1,
                                                             playerStartPositions[1].y - 1,
                                                             playerStartPositions[1].x - 1 + playerStartPositions[1].y);
                this.inFrontOfBlackCastleTile.SetMultipatchMode(Tile.PatchMode.InFrontOfBlackCastle);
            }            
            
        }
        else if (this.inFrontOfWhiteCastleTile != null)
        {
            UnityEngine.GameObject.Destroy(this.inFrontOfWhiteCastleTile);
            if (this.inFrontOfBlackCastleTile != null)
            {
                UnityEngine.GameObject.Destroy(this.inFrontOfBlackCastleTile);
            }
        }
        
        // Walks every cell, outer ring included. EMPTY cells get a tile only on the first draw,
        // and only where they border non-empty cells.
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
				int imgColorId = board[i][j];
				Tile.PatchMode patchMode;
				
				if (board[i][j] == EMPTY)
				{
					if (firstDraw)
					{
                        // Each corner index depends on whether the vertical neighbour, the
                        // horizontal neighbour and the diagonal between them are also EMPTY. Cells
                        // off the grid count as EMPTY, so the outer ring adds no outward edge.
                        int indexTopLeftNeighbour;
                        if (i <= 0 || board[i-1][j] == imgColorId)
                        {
                            if (j <= 0 || board[i][j-1] == imgColorId)
                            {
                                if (i <= 0 || j <= 0 || board[i-1][j-1] == imgColorId)
                                {
                                    indexTopLeftNeighbour = 18;
                                }
                                else
                                {
                                    indexTopLeftNeighbour = 14;
                                }
                            }
                            else
                            {
                                indexTopLeftNeighbour = 12;
                            }
                        }
                        else
                        {
                            if (j <= 0 || board[i][j-1] == imgColorId)
                            {
                                indexTopLeftNeighbour = 6;
                            }
                            else
                            {
                                indexTopLeftNeighbour = 4;
                            }
                        }

                        int indexTopRightNeighbour;
                        if (i <= 0 || board[i-1][j] == imgColorId)
                        {
                            if (j >= cols - 1 || board[i][j+1] == imgColorId)
                            {
                                if (i <= 0 || j >= cols - 1 || board[i-1][j+1] == imgColorId)
                                {
                                    indexTopRightNeighbour = 19;
                                }
                                else
                                {
                                    indexTopRightNeighbour = 15;
                                }
                            }
                            else
                            {
                                indexTopRightNeighbour = 13;
                            }
                        }
                        else
                        {
                            if (j >= cols - 1 || board[i][j+1] == imgColorId)
                            {
                                indexTopRightNeighbour = 7;
                            }
                            else
                            {
                                indexTopRightNeighbour = 5;
                            }
                        }

                        
						int indexBotLeftNeighbour;
                        if (i >= rows - 1 || board[i+1][j] == imgColorId)
                        {
                            if (j <= 0 || board[i][j-1] == imgColorId)
                            {
                                if (j <= 0 || i >= rows - 1 || board[i+1][j-1] == imgColorId)
                                {
                                    indexBotLeftNeighbour = 16;
                                }
                                else
                                {
                                    indexBotLeftNeighbour = 10;
                                }
                            }
                            else
                            {
                                indexBotLeftNeighbour = 8;
                            }
                        }
                        else
                        {
                            if (j <= 0 || board[i][j-1] == imgColorId)
                            {
                                indexBotLeftNeighbour = 2;
                            }
                            else
                            {
                                indexBotLeftNeighbour = 0;
                            }
                        }

                        int indexBotRightNeighbour;
                        if (i >= rows - 1 || board[i+1][j] == imgColorId)
                        {
                            if (j >= cols - 1 || board[i][j+1] == imgColorId)
                            {
                                if (j >= cols - 1 || i >= rows - 1 || board[i+1][j+1] == imgColorId)
                                {
                                    indexBotRightNeighbour = 17;
                                }
                                else
                                {
                                    indexBotRightNeighbour = 11;
                                }
                            }
                            else
                            {
                                indexBotRightNeighbour = 9;
                            }
                        }
                        else
                        {
                            if (j >= cols - 1 || board[i][j+1] == imgColorId)
                            {
                                indexBotRightNeighbour = 2;
                            }
                            else
                            {
                                indexBotRightNeighbour = 1;
                            }
                        }
                        
                        // 18, 19, 16 and 17 are the values each corner takes when all its
                        // neighbours are EMPTY, so a cell inside an empty area gets no border
                        // tile.
                        if (indexTopLeftNeighbour != 18 || indexTopRightNeighbour != 19 ||
                            indexBotLeftNeighbour != 16 || indexBotRightNeighbour != 17)
                        {
                            Tile t = CreateBorderTile(j, i);
                            t.SetMultiPatchTileID(indexTopLeftNeighbour, indexTopRightNeighbour, indexBotLeftNeighbour, indexBotRightNeighbour);
                        }
                    }
					// Empty cells never get a regular tile, so their boardToPaint slots stay null.
					continue;
				}
				
				// BORDER maps to MultiPatch, the two player pieces map to Castle, and every colour
				// maps to SinglePatch.
				patchMode = this.getPatchModeById(imgColorId);
				// The cell must lie inside the outer ring, because its slot index is one less than
				// its board index.
				Tile tile = this.GetOrCreateTile(j, i, imgColorId);
				
				// Player cells pick each corner from the same neighbour tests as other cells, but
				// with their own set of indices. Their bottom corners also check cells two steps
				// away.
				if (imgColorId == P1 || imgColorId == P2)
				{

                    // Check how many and which neighbours the tile has
                    int indexTopLeftNeighbour;
                    if (board[i-1][j] == imgColorId)
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            if (board[i-1][j-1] == imgColorId)
                            {
                                indexTopLeftNeighbour = 12;
                            }
                            else
                            {
                                indexTopLeftNeighbour = 10;
                            }
                        }
                        else
                        {
                            indexTopLeftNeighbour = 0;
                        }
                    }
                    else 
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            indexTopLeftNeighbour = 14;
                        }
                        else
                        {
                            indexTopLeftNeighbour = 8;
                        }
                    }                    
                    
                    int indexTopRightNeighbour;
                    if (board[i-1][j] == imgColorId)
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            if (board[i-1][j+1] == imgColorId)
                            {
                                indexTopRightNeighbour = 13;
                            }
                            else
                            {
                                indexTopRightNeighbour = 11;
                            }
                        }
                        else
                        {
                            indexTopRightNeighbour = 1;
                        }
                    }
                    else 
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            indexTopRightNeighbour = 15;
                        }
                        else
                        {
                            indexTopRightNeighbour = 9;
                        }
                    }

                    
                    int indexBotLeftNeighbour;
                    if (board[i+1][j] == imgColorId)
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            if (board[i+1][j-1] == imgColorId)
                            {
                                indexBotLeftNeighbour = 28;
                            }
                            else
                            {
                                indexBotLeftNeighbour = 30;
                            }
                        }
                        else
                        {
                            indexBotLeftNeighbour = 16;
                        }
                    }
                    else
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            // Bottom-left corner with only the left neighbour matching: it also
                            // checks the cell one up and two left, and the cell two up and one
                            // left.
                            if ((j-2) < cols && (i-2) >= 0 && board[i-1][j-2] == imgColorId && board[i-2][j-1] == imgColorId)
                            {
                                indexBotLeftNeighbour = 22;
                            }
                            else
                            {
                                indexBotLeftNeighbour = 18;
                            }
                        }
                        else if (board[i][j+1] != imgColorId)
                        {
                            indexBotLeftNeighbour = 26;
                        }
                        else
                        {
                            indexBotLeftNeighbour = 24;
                        }

                    }

                    int indexBotRightNeighbour;
                    if (board[i+1][j] == imgColorId)
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            if (board[i+1][j+1] == imgColorId)
                            {
                                indexBotRightNeighbour = 29;
                            }
                            else
                            {
                                indexBotRightNeighbour = 31;
                            }
                        }
                        else
                        {
                            indexBotRightNeighbour = 17;
                        }
                    }
                    else
                    {
                        // Bottom-right corner with only the right neighbour matching: it also
                        // checks the cell one down and two right, and the cell two up.
                        if (board[i][j+1] == imgColorId)
                        {
                            //Special Case start
                            if(((j+2) < cols && (i-2) >= 0 && board[i+1][j+2] == imgColorId && board[i-2][j] == imgColorId)) 
                            {
                                indexBotRightNeighbour = 23;
                            }
                            else
                            {
                                indexBotRightNeighbour = 19;
                            }
                        }
                        else if (board[i][j-1] != imgColorId)
                        {
                            indexBotRightNeighbour = 27;
                        }
                        else
                        {
                            indexBotRightNeighbour = 25;
                        }

                        // This case covers a cell whose row has same-owner cells one to the left
                        // and two to the right, and whose cells above and above-left also match.
                        // When exactly one of the two cells two columns away in the row above
                        // matches, both bottom corners are overridden with 20 and 21.
                        if ((j+2) < cols && (j-2) >=0 &&
                            board[i][j+1] == imgColorId && board[i][j+2] == imgColorId && 
                            board[i][j-1] == imgColorId && 
                            (i-1) >= 0 && board[i-1][j] == imgColorId && board[i-1][j-1] == imgColorId &&
                            ((board[i-1][j-2] != imgColorId && board[i-1][j+2] == imgColorId) || (board[i-1][j-2] == imgColorId && board[i-1][j+2] != imgColorId)))
                        {
                            indexBotLeftNeighbour = 20;
                            indexBotRightNeighbour = 21;
                        }
                    }
                    // Castle pieces take their material from the owner rather than from
                    // setIdOfTile.
                    tile.SetMultipatchMode(Tile.PatchMode.Castle);
					
					tile.SetMaterial(imgColorId == P1 ? Tile.Type.Player1 : Tile.Type.Player2);
                    tile.SetMultiPatchTileID(indexTopLeftNeighbour,indexTopRightNeighbour,indexBotLeftNeighbour,indexBotRightNeighbour);

				}
				else if (patchMode == Tile.PatchMode.MultiPatch)
				{
                    
					
                    // Check how many and which neighbours the tile has
                    int indexTopLeftNeighbour;
                    // Uses the same corner rules as for empty cells, applied to BORDER cells,
                    // which are the only values that map to MultiPatch.
                    if (board[i-1][j] == imgColorId)
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            if (board[i-1][j-1] == imgColorId)
                            {
                                indexTopLeftNeighbour = 18;
                            }
                            else
                            {
                                indexTopLeftNeighbour = 14;
                            }
                        }
                        else
                        {
                            indexTopLeftNeighbour = 12;
                        }
                    }
                    else
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            indexTopLeftNeighbour = 6;
                        }
                        else
                        {
                            indexTopLeftNeighbour = 4;
                        }
                    }

                    int indexTopRightNeighbour;
                    if (board[i-1][j] == imgColorId)
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            if (board[i-1][j+1] == imgColorId)
                            {
                                indexTopRightNeighbour = 19;
                            }
                            else
                            {
                                indexTopRightNeighbour = 15;
                            }
                        }
                        else
                        {
                            indexTopRightNeighbour = 13;
                        }
                    }
                    else
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            indexTopRightNeighbour = 7;
                        }
                        else
                        {
                            indexTopRightNeighbour = 5;
                        }
                    }

                        
                    int indexBotLeftNeighbour;
                    if (board[i+1][j] == imgColorId)
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            if (board[i+1][j-1] == imgColorId)
                            {
                                indexBotLeftNeighbour = 16;
                            }
                            else
                            {
                                indexBotLeftNeighbour = 10;
                            }
                        }
                        else
                        {
                            indexBotLeftNeighbour = 8;
                        }
                    }
                    else
                    {
                        if (board[i][j-1] == imgColorId)
                        {
                            indexBotLeftNeighbour = 2;
                        }
                        else
                        {
                            indexBotLeftNeighbour = 0;
                        }
                    }

                    int indexBotRightNeighbour;
                    if (board[i+1][j] == imgColorId)
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            if (board[i+1][j+1] == imgColorId)
                            {
                                indexBotRightNeighbour = 17;
                            }
                            else
                            {
                                indexBotRightNeighbour = 11;
                            }
                        }
                        else
                        {
                            indexBotRightNeighbour = 9;
                        }
                    }
                    else
                    {
                        if (board[i][j+1] == imgColorId)
                        {
                            indexBotRightNeighbour = 2;
                        }
                        else
                        {
                            indexBotRightNeighbour = 1;
                        }
                    }
                    
                    
                    // Set the its multipatch mode with its insertion count and special identifier
                    setIdOfTile(imgColorId, tile);                
                    tile.SetMultipatchMode(patchMode);
                    tile.SetMultiPatchTileID(indexTopLeftNeighbour, indexTopRightNeighbour,
                                             indexBotLeftNeighbour, indexBotRightNeighbour);
                }
                else if (patchMode == Tile.PatchMode.SinglePatch)
                {
                    // A two-bit code for the horizontal neighbours: 1 when the left one differs
                    // and 2 when the right one differs. Example: left the same and right different
                    // gives 2.
                    int neighbour = 0;
                    
                    if (board[i][j-1] != imgColorId)
                    {
                        neighbour++;
                    }
                    
                    if (board[i][j + 1] != imgColorId)
                    {
                        neighbour += 2;
                    }

                    setIdOfTile(imgColorId, tile);
                    tile.SetMultipatchMode(patchMode);
                    tile.SetSinglePatchTileID(neighbour);
                }
            }
        }
        
        
        if (firstDraw)
        {
            // Target tiles are added only on the first draw and are parented to gameBoard, so
            // Clear removes them.
            List<Point> posPoints = MissionManager.GetActiveMission().GetTargetPosPoints();
            foreach (Point point in posPoints)
            {
                Tile t = (Tile)UnityEngine.GameObject.Instantiate(prefabTile);
                t.transform.parent = gameBoard.transform;
                t.SetXYZPosition(point.x - 1, point.y - 1, point.x - 1 + point.y);
                t.SetMultipatchMode(Tile.PatchMode.ReachPoint);
            }
        }

        // Set after the loop so that every check above sees whether this was the first draw.
        this.firstDraw = false;
	}
	
	/// <summary>
	/// True for the first start position, or for the second one when it exists.
	/// </summary>
	private bool isStartPosition(int x, int y)
	{
		return (playerStartPositions[0].x == x && playerStartPositions[0].y == y) ||
				 playerStartPositions.Length > 1 && (playerStartPositions[1].x == x && playerStartPositions[1].y == y);
	}
	
	/// <summary>
	/// Board and cell sizes come from the prefab's GetBoardDimension; a cell has the size of a 1x1
	/// board.
	/// </summary>
	public int GetWidth()
	{
		return (int)prefabTile.GetBoardDimension (rows, cols).x;
	}
	public int GetHeight()
	{
		return (int)prefabTile.GetBoardDimension (rows, cols).y;
	}
	public float GetCellWidth()
	{
		return prefabTile.GetBoardDimension (1, 1).x;
	}
	public float GetCellHeight()
	{
		return prefabTile.GetBoardDimension (1, 1).y;
	}
	public int GetRows()
	{
		return rows;
	}
	public int GetCols()
	{
		return cols;
	}
	
	// An easy factory method for a board tile
	private Tile GetOrCreateTile(int x, int y, int imgColorId)
    {
        // Board coordinates include the outer ring but tile slots do not; this shift maps board
        // (1, 1) to slot (0, 0).
        x--;
        y--;
        Tile tile;
        // Non-border cells reuse the tile in their slot and create one only when the slot is
        // empty. BORDER values get a new, untracked tile on every call.
        if (imgColorId != BORDER && (boardToPaint[y][x] == null))
        {
            tile = (Tile)(UnityEngine.GameObject.Instantiate(prefabTile));
            tile.transform.parent = gameBoard.transform;
            tile.SetPosition(x, y);
            boardToPaint[y][x] = tile;
        }
        if (imgColorId != BORDER)
        {
        tile = boardToPaint[y][x];
        }
        else
        {
            tile = (Tile)(UnityEngine.GameObject.Instantiate(prefabTile));
            tile.transform.parent = gameBoard.transform;
            tile.SetPosition(x, y);
        }

        return tile;
    }
    
    /// <summary>
    /// Creates an untracked tile for an empty cell at board position (x, y). Only Clear's sweep
    /// over gameBoard's children removes it.
    /// </summary>
    private Tile CreateBorderTile(int x, int y)
    {
        Tile tile = (Tile)(UnityEngine.GameObject.Instantiate(prefabTile));
        tile.transform.parent = gameBoard.transform;
        tile.SetPosition(x-1, y-1);
        tile.SetMultipatchMode(this.getPatchModeById(BORDER));
        this.setIdOfTile(BORDER, tile);
        return tile;
    }
	
	/// <summary>
	/// Maps a cell value to a tile material. Values without a case, such as EMPTY, give
	/// Tile.Type.Empty.
	/// </summary>
	public static Tile.Type intToTileType(int _input)
	{
		Tile.Type type = Tile.Type.Empty;
			switch (_input)
			{
			case RED:  
				type = Tile.Type.Roses; break;
			case GREEN:  
				type = Tile.Type.Grass; break;
			case BLUE:  
				type = Tile.Type.Water; break;
			case YELLOW:  
				type = Tile.Type.Wheat; break;
			case PINK:
				type = Tile.Type.Candy; break;
			case BROWN:
				type = Tile.Type.Stone; break;			
			case P1:  
				type = Tile.Type.Player1; break;
			case P2:  
				type = Tile.Type.Player2; break;				
			case BORDER:  
				type = Tile.Type.Border; break;
			case POINT_TO_REACH:  
				type = Tile.Type.PointToReach; break;
			}
			
			return type;
	}
	
	private void setIdOfTile(int tileId, Tile tile) {
		tile.SetMaterial(intToTileType(tileId));
	}
	
	/// <summary>
	/// Chooses how PaintBoard picks tile pieces for a value.
	/// </summary>
	private Tile.PatchMode getPatchModeById(int tileId) {
        if (tileId == BORDER) {
            return Tile.PatchMode.MultiPatch;
		}
		
		if (tileId == P1 || tileId == P2)
		{
			return Tile.PatchMode.Castle;
		}
		
		return Tile.PatchMode.SinglePatch;
	}
	
	/// <summary>
	/// Queues the four orthogonal neighbours; diagonal cells never join the frontier.
	/// </summary>
	private void Expand(Point toExpand, int playerIdx) {
		ExpandSingle(toExpand.x - 1, toExpand.y, playerIdx);
		ExpandSingle(toExpand.x + 1, toExpand.y, playerIdx);
		ExpandSingle(toExpand.x, toExpand.y - 1, playerIdx);
		ExpandSingle(toExpand.x, toExpand.y + 1, playerIdx);
	}
	
	private void ExpandSingle(int x, int y, int playerIdx) {
		// Only unowned colours 1 to 6 that are not yet flagged join the frontier. EMPTY cells
		// therefore block expansion, and no cell is queued twice for the same player.
		if (board[y][x] >= RED
            && board[y][x] <= LAST_COLOR && expandedTiles[playerIdx][y][x] == false) {
			expandedTiles[playerIdx][y][x] = true;
			activeNeighbours[playerIdx].Add(new Point(x, y));
		}
	}
	
	/// <summary>
	/// Must be called every frame. It plays the running fill and shows the end screen once its
	/// delay has passed.
	/// </summary>
	public void Update() {
		if (activeFloodfill) {
			RenderFloodfill();	
		}

        // A negative start means no end screen is pending. After the screen is shown the start is
        // reset to -1, so it shows only once.
        if (this.waitForShowingEndscreenStart > 0 && UnityEngine.Time.time - this.waitForShowingEndscreenStart >= WAIT_FOR_SHOWING_ENDSCREEN_TIME)
        {
            this.waitForShowingEndscreenStart = -1;
            GUIGame.getInstance().showEndGame();
        }
	}
	
	/// <summary>
	/// Stops rendering and destroys every tile: first the tracked slots, then all children of
	/// gameBoard, which also covers border, castle-front and target tiles. boardToPaint stays null
	/// until CreateBoard allocates it again.
	/// </summary>
	public void Clear() {
		this.activeFloodfill = false;
		if (this.boardToPaint != null)
        {
		for (int i = 0; i < rows-2; i++) {
            for (int j = 0; j < cols-2; j++) {
					if (boardToPaint[i][j] != null)
					{
						UnityEngine.GameObject.Destroy(this.boardToPaint[i][j]);
					}
                }
            }
            this.boardToPaint = null;
		}

        foreach (UnityEngine.Transform objTrans in gameBoard.transform)
        {
            UnityEngine.GameObject.Destroy(objTrans.gameObject);
        }
        
        if (m_tutorialMgr != null) m_tutorialMgr.RemoveActiveTutorial();

        this.waitForShowingEndscreenStart = -1;
	}
	
	/// <summary>
	/// Counts each colour on interior cells, skipping start positions, and stores the per-colour
	/// counts and the total on the mission. colors[c - 1] holds colour c.
	/// </summary>
	private void SetAmountOfColors (Mission mission)
	{
		int[] colors = new int[NUMBER_OF_COLORS];
		int sum = 0 ;
		for(int i = 1; i < rows-1; i++)
		{
			for(int j = 1; j < cols-1; j++)
			{
				int type = board[i][j]; 
				if(type > 0 && type <= NUMBER_OF_COLORS)
				{
					if (playerStartPositions[0].x != j || playerStartPositions[0].y != i)
					{
						if (playerStartPositions.Length <= 1 || playerStartPositions[1].x != j || playerStartPositions[1].y != i)
						{
							colors[type-1]++;
							sum++;
						}
					}
				}
			}
		}		
		mission.SetAmountOfColorsOnBoard(colors);	
		mission.SetTotalAmountOfColorsOnBoard(sum);	
	}
	
	/// <summary>
	/// Outside missions there is a next level once the game has ended, or when the active mission
	/// has no tutorial. In missions it follows the unlock, pack and extra-mission rules below.
	/// </summary>
	public bool HasCurrentGameNextLevel() {
        if (this.gameMode != GameModes.MISSION) {
            if (this.gameFinished) return true; 
			
			if (MissionManager.GetActiveMission() != null && MissionManager.GetActiveMission().TutorialName != null)
				return false;
			
			return true;
        }
        else {
            if (MissionManager.GetActiveMission() != null)
            {
                int currLevel = MissionManager.GetActiveMission().LevelId;
                int maxLevel = StorageManager.getUnlockedLevel(GUIMenuPackMission.getInstance().ActivePack);
                int nextLevelPack = MissionManager.GetActiveMission().LevelPack + 1;
                return IsNotLastLevelInPack(currLevel, maxLevel) || IsLastLevelAndNextPossible(currLevel, maxLevel, nextLevelPack) ||
					IsExtraMissionPossible(currLevel);
            }
            return false;
        }
	}
	
	/// <summary>
	/// True when the next id equals NORMAL_LEVELS and hasEveryNormalLevelXStars holds for 2 stars.
	/// Also true when the next id is 16 and it holds for 3 stars.
	/// </summary>
	private static bool IsExtraMissionPossible(int currLevel)
	{
		return (currLevel+1 == MissionManager.NORMAL_LEVELS && StorageManager.hasEveryNormalLevelXStars (MissionManager.GetActiveMission().LevelPack, 2)) ||
				(currLevel+1 == 16 && StorageManager.hasEveryNormalLevelXStars (MissionManager.GetActiveMission().LevelPack, 3));
	}
    
    /// <summary>
    /// The next pack counts as available when it exists and its unlocked level is not negative.
    /// Past the last pack, it counts as available when the current level has a score above 0.
    /// </summary>
    private static bool IsNextLevelPackAvailable(int currLevel, int maxLevel, int nextLevelPack)
    {
        return (nextLevelPack < MissionManager.NUM_MISSION_PACKS && StorageManager.getUnlockedLevel(nextLevelPack) >= 0) ||
                (nextLevelPack == MissionManager.NUM_MISSION_PACKS && StorageManager.getScore(MissionManager.GetActiveMission().LevelPack, currLevel) > 0);     
    }
    
    private static bool IsLastLevelAndNextPossible(int currLevel, int maxLevel, int nextLevelPack)
    {
        // True when the next id is between NORMAL_LEVELS and 17 and the next pack is available.
        return currLevel+1 >= MissionManager.NORMAL_LEVELS && currLevel+1 <= 17 && IsNextLevelPackAvailable(currLevel, maxLevel, nextLevelPack);
    }
    
    private static bool IsNotLastLevelInPack(int currLevel, int maxLevel)
    {
        // True when the next id is still a normal level and the current id is below maxLevel.
        return currLevel+1 < MissionManager.NORMAL_LEVELS && currLevel < maxLevel;
    }

	/// <summary>
	/// Returns six counts over the whole grid, with index c - 1 for colour c.
	/// </summary>
	public List<int> GetColorsLeftCount() {
		List<int> colorCount = new List<int>(NUMBER_OF_COLORS);
		for (int i = 0; i < NUMBER_OF_COLORS; i++) {
			colorCount.Add(0);
		}
		for (int i = 0; i < board.Length; i++) {
			for (int j = 0; j < board[i].Length; j++) {
                if (board[i][j] >= RED && board[i][j] <= LAST_COLOR)
				{
					colorCount[board[i][j] - 1]++;
				}
			}
		}
		return colorCount;
	}
	
	/// <summary>
	/// Gives every remaining colour cell to the player and reports it as filled. It does not call
	/// CollectColor and does not repaint.
	/// </summary>
	public void CollectAllLeftColors(bool firstPlayer)
	{
		int player = (firstPlayer ? P1 : P2);
		for (int i = 0; i < board.Length; i++) {
			for (int j = 0; j < board[i].Length; j++) {
                if (board[i][j] >= RED && board[i][j] <= LAST_COLOR)
				{
					board[i][j] = player;
					MissionManager.FillBoardPos(j, i, firstPlayer);
				}
			}
		}
	}
    
    // Only for test no rendering
    public void SetTestMode(bool testModeEnabled)
    {
        // In test mode there are no GUI calls and no painting, and RenderFloodfill does nothing;
        // RunTest uses RunFloodfillForTest instead.
        this.testMode = testModeEnabled;
    }

	public GameModes GameMode
	{
		get { return gameMode; }
		set { gameMode = value; }
	}
	public bool VSHuman
	{
		// True only for a two-player game without a CPU.
		get { return !cpu && twoplayer; }
	}	
	public Tile[][] BoardToPaint
	{
		// Exposes the live tile array, which is null after Clear.
		get { return boardToPaint; }
	}
}
