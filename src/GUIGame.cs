/*
 * Runs the in-game HUD: the pause menu, the end-of-game screen, splash screens and the live
 * counters for each game mode. Other code reaches it through getInstance and drives it in order:
 * initInGameGUI picks the widgets for a mode, the update and set methods push scores into them,
 * showEndGame swaps in the result screen, and the static button callbacks tear everything down
 * before restarting, advancing or going back. Update runs two timed animations on the end screen:
 * counting steps and adding stars. Their flags, counters and timestamps are set by showEndGame and
 * cleared by HideEndGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIGame : MonoBehaviour {

	/// <summary>
	/// Delays in seconds between animation ticks, measured against Time.fixedTime in Update.
	/// </summary>
	private const float DELAY_BETWEEN_STEP = 0.2f;
	private const float DELAY_BETWEEN_STAR = 0.4f;
	/// <summary>
	/// Local transforms for each end-screen star under guiElementEndBG, indexed by star number (0,
	/// 1, 2); the three arrays are read in parallel.
	/// </summary>
	private Vector3[] STAR_POSITION = new Vector3[]{new Vector3(-28, 23.6f, -2), new Vector3(-0.6f, 30.5f, -2), new Vector3(28, 25, -2)};
	private Vector3[] STAR_ROTATION = new Vector3[]{new Vector3(0, 0, 8.3f), new Vector3(0, 0, 0), new Vector3(0, 0, 347)};
	private Vector3[] STAR_SCALE = new Vector3[]{new Vector3(25.5f, 25.5f, 1), new Vector3(30, 30, 1), new Vector3(26, 26, 1)};
	/// <summary>
	/// Vertical spacing between mission progress rows; row n sits at n * -12 (0, -12, -24 ...).
	/// </summary>
	private const float OFFSET_Y = -12;

	/// <summary>
	/// Latest counts pushed in by the setters, kept so showEndGame can print them after the live
	/// text fields are gone.
	/// </summary>
	private int yCount = 0;
	private int xOfYCount = 0;
	private int xCount = 0;
	private int percentageCount = 0;	
	private String currentMissionText;

	//General UI
	private List<GameObject> uiElements;

	//Sharing
	public GameObject guiElementShare;

	//Pause Menu
	public GameObject guiElementPause;
	public GameObject guiElementPauseMenu;
	public GameObject guiElementPauseBack;
	public GameObject guiElementPauseRestart;
	public GameObject guiElementPauseNext;
	public bool isPaused = false;
	public bool isEndgame = false;

	//In Game Elements
	public GameObject guiElementPlayer1;
	public GameObject guiElementPlayer2;

	public GameObject guiElementPercentPlayer1;
	public GameObject guiElementPercentPlayer2;

	public GameObject guiElementXY;
    public GameObject guiElementX;
	public GameObject guiElementY;
    public GameObject guiElementSingleX;

	public GameObject guiElementMission;
	public GameObject prefabMissionProgress;

	private TextField percentageP1;
	private TextField percentageP1Min;
	private TextField percentageP2;
	
	private TextField singleX;
	private TextField xOfY;
	private TextField slash;
	private TextField y;
	
	private TextField currentMission;
	private TextField currentMissionPause;

	//Splashscreens
	public GameObject guiSplashContainer;
	public GameObject prefabSplashCollectAll;
	public GameObject prefabSplashCollectMore;
	public GameObject prefabSplashCollectColor;
	public GameObject prefabSplashCollectColorVsC;
	public GameObject prefabSplashReachPoint;
	public GameObject prefabSplashReachPointVsC;

    //EndGame
    public GameObject guiElementEndGame;
	public GameObject guiElementEndGameBack;
    public GameObject guiElementEndGameRestart;
    public GameObject guiElementEndGameNext;

    //specific endGame elements
    public GameObject guiElementEndBG;
    /// <summary>
    /// Objects and text fields created for the end screen; HideEndGame destroys every entry and
    /// empties both lists.
    /// </summary>
    private List<GameObject> endGameElements;
	private List<TextField> endGameTextFields;
    public GameObject prefabPlayer1Won;
    public GameObject prefabPlayer2Won;
    public GameObject prefabDraw;
    public GameObject prefabSPWon;
    public GameObject prefabSPLost;	
	public GameObject prefabMissionBG;
	public GameObject prefabMissionStar;
	/// <summary>
	/// State for the Update animations; showEndGame sets it and HideEndGame stops it.
	/// </summary>
	private bool animateSteps = false;
	private int currentSteps;
	private float lastTime;
	private int starAmount;
	private TextField eGsingleX;
	private bool showStars = false;
	private float lastTimeStar;
	private int currentStars;
	
	/// <summary>
	/// Mission progress rows keyed by element, built by showMission and looked up by updateMission.
	/// </summary>
	private Dictionary<Elements, GameObject> elements;

	private GameModes currentGameMode;

	/// <summary>
	/// End-game dismissals counted in storage before an interstitial is shown; see HideEndGame.
	/// </summary>
	private static int MAX_WAIT_FOR_INTERSTITIAL = 3;
	private static GUIGame instance;

	/// <summary>
	/// Lists are created before clearInGameGUI and HideEndGame run, because both iterate them.
	/// HideEndGame runs while isEndgame is still false, so startup never counts toward the ad
	/// counter.
	/// </summary>
	void Start () {

		//General UI
		guiElementShare.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(ShareCallback));
		
		//Pausemenu
		guiElementPause.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(PauseCallback));
		guiElementPauseBack.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(BackCallback));
		guiElementPauseRestart.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(RestartCallback));
		guiElementPauseNext.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(NextCallback));

		//Endgame
		guiElementEndGameBack.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(BackCallback));
        guiElementEndGameRestart.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(RestartCallback));
        guiElementEndGameNext.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(NextCallback));

		uiElements = new List<GameObject>();

		isPaused = true;
		// HidePauseMenu resets isPaused to false and leaves the banner ad untouched because it is
		// passed false.
		HidePauseMenu(false);
		
		clearInGameGUI();

		currentGameMode = GameModes.NONE;

        endGameElements = new List<GameObject>();
		endGameTextFields = new List<TextField>();
		HideEndGame();
		
		animateSteps = false;
		showStars = false;
		
		currentMissionText = String.Empty;

		// The share button is removed entirely on one exact operating-system string.
		if(SystemInfo.operatingSystem.Equals("iPhone OS 5.1.1")){
			Destroy(guiElementShare);
		}

	}
	
	/// <summary>
	/// Both animations advance at most one tick per frame. Each tick waits until its delay has
	/// passed since the previous tick, so steps appear every 0.2 s and stars every 0.4 s.
	/// </summary>
	private void Update () {
	
		if(animateSteps){
			if(Time.fixedTime - lastTime > DELAY_BETWEEN_STEP){
				//animate
				eGsingleX.Text = (++currentSteps).ToString();
				lastTime = Time.fixedTime;
				
				// Counting stops once the displayed number reaches the final step count stored by
				// updateX.
				if(currentSteps == xCount){
					animateSteps = false;
				}
			}
		}
	
		if(showStars){
			if(Time.fixedTime - lastTimeStar > DELAY_BETWEEN_STAR){
				//show star process
				if(currentStars < starAmount){
					GameObject star = Instantiate(prefabMissionStar) as GameObject;
					star.transform.parent = guiElementEndBG.transform;
					star.transform.localPosition = STAR_POSITION[currentStars];
					star.transform.localEulerAngles = STAR_ROTATION[currentStars];
					star.transform.localScale = STAR_SCALE[currentStars];
					
					endGameElements.Add(star);
					
					currentStars++;
					
					lastTimeStar = Time.fixedTime;
					
					AudioManager.playSFX(AudioManager.SoundEffects.STAR);
				} else {
					showStars = false;
				}
			}
		}

	}

    /// <summary>
    /// Callbacks are static delegates, so every one except this one reaches the live component
    /// through getInstance.
    /// </summary>
    public static void ShareCallback(GameObject clickedComponent){
    	SocialShare.ShareScreenshot("I am currently playing this level in Castle Rush:", "http://www.gamestudio.example/game/");
    }

	public static void PauseCallback(GameObject clickedComponent){
		getInstance().togglePauseMenu();
	}

	public static void BackCallback(GameObject clickedComponent){
		
		// isEndgame is read before HideEndGame resets it, so the cancellation is saved only when
		// the player leaves a level still in progress.
		bool wasEndGame = getInstance().isEndgame;
		
		GUIBase.getGUIBase().ChangeToPreviousGUIState();
		// When backing out of a mission from a mission pack, the level-select screen is rebuilt
		// for that pack.
		if (getInstance().CurrentGameMode == GameModes.MISSION && GUIMenuMissionMapBase.getInstance().ActivePack.Equals(PackTypes.MISSION)) {
			GUIDynamicLevelSelect.getInstance().Init(GUIMenuPackMission.getInstance().ActivePack);
		}
		
		getInstance().HidePauseMenu(false);
		getInstance().HideEndGame();
		
		if (!wasEndGame) {
			MissionManager.saveCancelCurrentLevel(GameLoop.getGameLoop().GetBoard().GameMode);
		}
		
		// The board is cleared before the HUD; clearInGameGUI also destroys splashes and mission
		// rows.
		GameLoop.getGameLoop().GetBoard().Clear();
		getInstance().clearInGameGUI();
	}
	
	/// <summary>
	/// Restart and Next hide the pause menu along with its banner ad, rebuild the HUD for the same
	/// mode, then hand off to GameLoop.
	/// </summary>
	public static void RestartCallback(GameObject clickedComponent){
		
        bool wasEndGame = getInstance().isEndgame;
        
        getInstance().HidePauseMenu(true);
		getInstance().HideEndGame();
		
		getInstance().initInGameGUI(getInstance().CurrentGameMode);
		
		if (!wasEndGame) {
			MissionManager.saveCancelCurrentLevel(GameLoop.getGameLoop().GetBoard().GameMode);
		}

		GameLoop.getGameLoop().RestartLevel();
	}
	
	public static void NextCallback(GameObject clickedComponent){

        bool wasEndGame = getInstance().isEndgame;

        getInstance().HidePauseMenu(true);
		getInstance().HideEndGame();
		
		getInstance().initInGameGUI(getInstance().CurrentGameMode);
		
		if (!wasEndGame) {
			MissionManager.saveCancelCurrentLevel(GameLoop.getGameLoop().GetBoard().GameMode);
		}
		
		GameLoop.getGameLoop().NextLevel();
	}
	
	public void togglePauseMenu(){
		
		if(isPaused){
			HidePauseMenu(true);
		} else {
			ShowPauseMenu();
		}
	
	}

	/// <summary>
	/// Ignored while the end screen is up. The Next button is a persistent object, so it is
	/// explicitly disabled with its callback removed, or re-enabled with the callback restored,
	/// each time the menu opens.
	/// </summary>
	public void ShowPauseMenu(){
        if (!isEndgame)
        {
            bool hasNextLevel = GameLoop.getGameLoop().GetBoard().HasCurrentGameNextLevel();

            GUIBase.showGUIElementContainer(guiElementPauseMenu);
            if (!hasNextLevel)
            {
                guiElementPauseNext.GetComponent<GUIButton>().Disable();
                guiElementPauseNext.GetComponent<GUIButton>().SetOnClickCallback(null);
            }
            else
            {
                guiElementPauseNext.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(NextCallback));
                guiElementPauseNext.GetComponent<GUIButton>().Enable();
            }
			
			//mission text
			if(currentGameMode == GameModes.MISSION){
				// The mission label is created on the first pause and only retitled afterwards;
				// clearInGameGUI destroys it.
				if(currentMissionPause == null){
					currentMissionPause = TextCreator.GetInstance().CreateTexField(guiElementPauseMenu.transform, currentMissionText);
					currentMissionPause.HAlign = HAlignment.Right;
					currentMissionPause.Size = 4f;
					
					currentMissionPause.Position = new Vector3(36, 32, -2);
				}else{
					currentMissionPause.Text = currentMissionText;
				}
			}

            isPaused = true;
			
			// The banner shown here is hidden only by callers that pass true to HidePauseMenu.
			AdvertisingManager.GetInstance().ShowBannerAd();

        }
	}
	
	public void HidePauseMenu(bool hideAd){
		GUIBase.hideGUIElementContainer(guiElementPauseMenu);
		isPaused = false;
		
		if(hideAd){
			AdvertisingManager.GetInstance().HideBannerAd();
		}
	}
	
	/// <summary>
	/// The mode is stored before anything is built because showPercentages checks it to add the
	/// mission minimum field. Versus-computer shows percentages only, and versus-human also shows
	/// player 2's controls. Mission mode builds nothing here; its rows come from showMission.
	/// </summary>
	public void initInGameGUI(GameModes _gameMode){
		
		currentGameMode = _gameMode;

		//clear gui
		clearInGameGUI();

		if(_gameMode == GameModes.VSCOMP || _gameMode == GameModes.VSCOMP_QUICK ){
			showPercentages();
		}else if(_gameMode == GameModes.VSHUMAN || _gameMode == GameModes.VSHUMAN_QUICK){
			showLeftControls();
			showPercentages();
		}else if(_gameMode == GameModes.SINGLEPLAYER || _gameMode == GameModes.SINGLEPLAYER_QUICK){
			showXY();
		}else if(_gameMode == GameModes.MISSION){
		}
		
	}

	private void showLeftControls(){
		GUIBase.showGUIElementContainer(guiElementPlayer2);
	}

	private void hideLeftControls(){
		GUIBase.hideGUIElementContainer(guiElementPlayer2);
	}

	/// <summary>
	/// Old fields are destroyed first, so calling this twice does not stack text. In mission mode
	/// the player 1 value moves left by 16 to make room for the minimum field.
	/// </summary>
	public void showPercentages(){
		//1st: clear old texts
		hidePercentages();

		//2nd: show bg
		GUIBase.showGUIElementContainer(guiElementPercentPlayer1);
		GUIBase.showGUIElementContainer(guiElementPercentPlayer2);
		
		//3rd: add texts
		percentageP1 = TextCreator.GetInstance().CreateTexField(guiElementPercentPlayer1.transform, "0%");
		percentageP1.HAlign = HAlignment.Right;
		percentageP1.Size = 8f;
		
		//4th: add additional texts when in mission for min percentage
		if(currentGameMode == GameModes.MISSION){
			percentageP1.Position = new Vector3(-16, 0, 0);
			percentageP1Min = TextCreator.GetInstance().CreateTexField(guiElementPercentPlayer1.transform, "0%");
			percentageP1Min.HAlign = HAlignment.Right;
			percentageP1Min.Size = 5f;
			percentageP1Min.Position = new Vector3(0, 0, 0);
			
		}

		percentageP2 = TextCreator.GetInstance().CreateTexField(guiElementPercentPlayer2.transform, "0%");
		percentageP2.HAlign = HAlignment.Left;
		percentageP2.Size = 8f;
		
	}
	
	private void hidePercentages(){
		if(percentageP1 != null){
			percentageP1.Destroy();
			percentageP1 = null;
		}
		
		if(percentageP1Min != null){
			percentageP1Min.Destroy();
			percentageP1Min = null;
		}
		
		if(percentageP2 != null){
			percentageP2.Destroy();
			percentageP2 = null;
		}
	
		GUIBase.hideGUIElementContainer(guiElementPercentPlayer1);
		GUIBase.hideGUIElementContainer(guiElementPercentPlayer2);
	}

	/// <summary>
	/// The three fields sit at x 0, 1 and 2, aligned right, centre and left, so they read as
	/// "count/target" around the slash.
	/// </summary>
	public void showXY(){
		GUIBase.showGUIElementContainer(guiElementXY);
		xOfY = TextCreator.GetInstance().CreateTexField(guiElementXY.transform, "0");
		xOfY.HAlign = HAlignment.Right;
		xOfY.Size = 8f;
		
		slash = TextCreator.GetInstance().CreateTexField(guiElementXY.transform, "/");
		slash.HAlign = HAlignment.Center;
		slash.Size = 8f;
		slash.Position = new Vector3(1, 0, 0);
		
		y = TextCreator.GetInstance().CreateTexField(guiElementXY.transform, "0");
		y.HAlign = HAlignment.Left;
		y.Size = 8f;
		y.Position = new Vector3(2, 0, 0);
	}
	
	private void hideXY(){
		GUIBase.hideGUIElementContainer(guiElementXY);

		if(xOfY != null){
			xOfY.Destroy();
			xOfY = null;	
		}
		
		if(slash != null){
			slash.Destroy();
			slash = null;
		}
		
		if(y != null){
			y.Destroy();
			y = null;
		}
	}
	
	public void showX(){
		GUIBase.showGUIElementContainer(guiElementSingleX);
		singleX = TextCreator.GetInstance().CreateTexField(guiElementSingleX.transform, "0");
		singleX.HAlign = HAlignment.Left;
		singleX.Size = 8f;

	}
	
	private void hideX(){
		GUIBase.hideGUIElementContainer(guiElementSingleX);
		
		if(singleX != null){
			singleX.Destroy();
			singleX = null;	
		}
	}

	private void hideMission(){
		GUIBase.hideGUIElementContainer(guiElementMission);
	}

	/// <summary>
	/// Safe to call repeatedly: each hide checks for null. Splashes are destroyed at end of frame,
	/// and mission rows are destroyed immediately.
	/// </summary>
	public void clearInGameGUI(){
		hideXY();
		hideX();
		hidePercentages();
		hideLeftControls();
		hideMission();
		
		if(currentMissionPause != null){
			currentMissionPause.Destroy();
			currentMissionPause = null;
		}
		
		foreach (GameObject uiElement in uiElements) {
			Destroy(uiElement);
		}
		uiElements.Clear();
		
		if(elements != null){
			foreach (KeyValuePair<Elements, GameObject> e in elements) {
				DestroyImmediate(e.Value);
			}
			elements.Clear();
		}
		
	}

	/// <summary>
	/// Converts zero-based ids to a one-based label: pack 0, level 4 gives "1-5".
	/// </summary>
	public void setCurrentMission(int _levelId, int _levelPack){
		currentMissionText = (_levelPack + 1) + "-" + (_levelId + 1);
	}

    /// <summary>
    /// The counter is updated only when an end screen was actually showing. Starting from 0,
    /// dismissals give 1, 2 (the interstitial is preloaded), 3, then 4, which exceeds 3, so the ad
    /// is shown and the counter resets to 0.
    /// </summary>
    public void HideEndGame()
    {
		
		int adCount = StorageManager.getInt("numGamesAfterAd_");
		
		showStars = false;
		animateSteps = false;
		
        GUIBase.hideGUIElementContainer(guiElementEndGame);
		
		//destroy all elements
		foreach (GameObject element in endGameElements) {
			Destroy(element);
		}
		endGameElements.Clear();
        
		//destroy text fields
		foreach (TextField tex in endGameTextFields) {
			tex.Destroy();
		}
		endGameTextFields.Clear();
			
		if(isEndgame){

			//show add
			adCount++;
			if(adCount > MAX_WAIT_FOR_INTERSTITIAL){
				AdvertisingManager.GetInstance().ShowInterstitial();
				adCount = 0;
			}else if(adCount == MAX_WAIT_FOR_INTERSTITIAL - 1){
				AdvertisingManager.GetInstance().LoadInterstitial();	
			}

			StorageManager.setInt("numGamesAfterAd_", adCount);
		}
		
		isEndgame = false;
		
    }

    /// <summary>
    /// Picks a background prefab and extra text by mode, then instantiates the background under
    /// guiElementEndBG. StarAmount must be set beforehand, because it controls the won music and
    /// how many stars Update adds.
    /// </summary>
    public void showEndGame()
    {
        HidePauseMenu(true);
        bool hasNextLevel = GameLoop.getGameLoop().GetBoard().HasCurrentGameNextLevel();

        GUIBase.showGUIElementContainer(guiElementEndGame);
        if (!hasNextLevel)
        {
            guiElementEndGameNext.GetComponent<GUIButton>().Disable();
            guiElementEndGameNext.GetComponent<GUIButton>().SetOnClickCallback(null);
        }
        else
        {
            guiElementEndGameNext.GetComponent<GUIButton>().Enable();
            guiElementEndGameNext.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(NextCallback));
        }

        GameObject bg = null;

        if (currentGameMode.Equals(GameModes.VSCOMP) || currentGameMode.Equals(GameModes.VSCOMP_QUICK) || currentGameMode.Equals(GameModes.VSHUMAN) || currentGameMode.Equals(GameModes.VSHUMAN_QUICK))
        {

			// More fields than the enemy means player 1 wins, fewer means player 2 wins, and equal
			// means a draw. The won music plays for player 2 only against a human.
			if (MissionManager.GetNumPlayerFields() > MissionManager.GetNumEnemyFields())
			{
				bg = prefabPlayer1Won;
				AudioManager.playWonMusic();
			}
			else if (MissionManager.GetNumPlayerFields() < MissionManager.GetNumEnemyFields())
			{
				bg = prefabPlayer2Won;
				if (currentGameMode.Equals(GameModes.VSHUMAN) || currentGameMode.Equals(GameModes.VSHUMAN_QUICK)){
					AudioManager.playWonMusic();
				}
			}
			else
			{
				bg = prefabDraw;
			}

        }
        else if (currentGameMode.Equals(GameModes.SINGLEPLAYER) || currentGameMode.Equals(GameModes.SINGLEPLAYER_QUICK))
        {
            if (hasSinglePlayerWon())
            {
                bg = prefabSPWon;
				AudioManager.playWonMusic();
            }
            else
            {
                bg = prefabSPLost;
            }
            // Shows the final "count/target" from xOfYCount and yCount.
            TextField xPercent = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, xOfYCount.ToString());
            xPercent.HAlign = HAlignment.Right;
            xPercent.Size = 8f;
            xPercent.Position = new Vector3(-1, 8, 0);

            TextField slashPercent = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, "/");
            slashPercent.HAlign = HAlignment.Center;
            slashPercent.Size = 8f;
            slashPercent.Position = new Vector3(0, 8, 0);

            TextField yPercent = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, yCount.ToString());
            yPercent.HAlign = HAlignment.Left;
            yPercent.Size = 8f;
            yPercent.Position = new Vector3(1, 8, 0);
			
			endGameTextFields.Add(xPercent);
			endGameTextFields.Add(slashPercent);
			endGameTextFields.Add(yPercent);
			
        }else if(currentGameMode.Equals(GameModes.MISSION)){
			
			bg = prefabMissionBG;
			
			currentSteps = 0;
			
			if(starAmount > 0){
				AudioManager.playWonMusic();
			}
			
			// Missions show either the final percentage or a step counter that Update animates
			// from 0 up to xCount.
			if(MissionManager.UsePercentageForStars()){
				//show percentage
				TextField percentageMission = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, percentageCount + "%");
				percentageMission.HAlign = HAlignment.Center;
				percentageMission.Size = 10f;
				percentageMission.Position = new Vector3(0, 9, 0);
				
				endGameTextFields.Add(percentageMission);
			}else{
				//show steps
				eGsingleX = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, currentSteps.ToString());
				eGsingleX.HAlign = HAlignment.Center;
				eGsingleX.Size = 10f;
				eGsingleX.Position = new Vector3(0, 9, 0);
				
				endGameTextFields.Add(eGsingleX);
				
				animateSteps = true;
				
			}
			
			//show level
			currentMission = TextCreator.GetInstance().CreateTexField(guiElementEndBG.transform, currentMissionText);
			currentMission.HAlign = HAlignment.Right;
			currentMission.Size = 4f;
			currentMission.Position = new Vector3(36, 48, -2);
			
			endGameTextFields.Add(currentMission);
			
			showStars = true;
			currentStars = 0;
			
			//stars will be handled in update
			
		}

        GameObject endGameBg = Instantiate(bg) as GameObject;
        endGameBg.transform.parent = guiElementEndBG.transform ;
        endGameBg.transform.localPosition = Vector3.zero;
		
		endGameElements.Add(endGameBg);

        isEndgame = true;
    }

	/// <summary>
	/// Won while the count stays within the target: 12 of 15 wins, 16 of 15 loses.
	/// </summary>
	public bool hasSinglePlayerWon(){
		return xOfYCount <= yCount;
	}

	/// <summary>
	/// Also refreshes the "/target%" minimum label. In percentage missions it resets both
	/// percentages to 0 through updatePercentages.
	/// </summary>
	public void setY(int _y){
		yCount = _y;
		
		if(y != null){
			y.Text = _y.ToString();
		}

		if(percentageP1Min != null){
			percentageP1Min.Text = "/" + _y.ToString() + "%";
		}

		if(percentageP1 != null && currentGameMode == GameModes.MISSION && MissionManager.UsePercentageForStars()){
			updatePercentages(0, 0);
		}
	}

	/// <summary>
	/// Note the argument order: player 2 first. When the minimum field exists, player 1 omits "%"
	/// so that "40" sits beside "/60%". The higher value turns green; on a tie both are white.
	/// </summary>
	public void updatePercentages(int _p2, int _p1){
		percentageCount = _p1;
		if(percentageP1 != null && percentageP2 != null){
			percentageP1.Text = _p1 + (percentageP1Min == null?"%":String.Empty);
			percentageP2.Text = _p2 + "%";

			if(_p1 > _p2){
				percentageP1.Type = FontType.Green;
				percentageP2.Type = FontType.White;
			}else if(_p1 < _p2){
				percentageP1.Type = FontType.White;
				percentageP2.Type = FontType.Green;
			}else{
				percentageP1.Type = FontType.White;
				percentageP2.Type = FontType.White;
			}
		}
	}

	/// <summary>
	/// Updates both the single counter and the count in "count/target"; xCount is also the target
	/// for the end-screen step animation.
	/// </summary>
	public void updateX(int _x){
        xCount = _x;
		if(singleX != null){
			singleX.Text = _x.ToString();
		}

		if(xOfY != null){
			xOfY.Text = _x.ToString();
		}
	}

	public void updateXofY(int _x){
        xOfYCount = _x;
		if(xOfY != null){
			xOfY.Text = _x.ToString();
		}
	}


	/// <summary>
	/// Only elements with a positive target get a row, stacked downward by OFFSET_Y, so
	/// updateMission silently ignores the rest. The map is replaced on each call.
	/// </summary>
	public void showMission(Dictionary<Elements, int> _elements){
		
		//show container
		GUIBase.showGUIElementContainer(guiElementMission);

		elements = new Dictionary<Elements, GameObject>();
		
		float up = 0;

		foreach (KeyValuePair<Elements, int> e in _elements) {
			if(e.Value > 0){
				
				GameObject element = Instantiate(prefabMissionProgress) as GameObject;
				element.transform.parent = guiElementMission.transform;
				Vector3 newPos = new Vector3(0,up*OFFSET_Y,0);
				element.transform.localPosition = newPos;
				
				GUIMissionProgress progress = element.GetComponent<GUIMissionProgress>();
				progress.InitProgress(e.Key, e.Value);
				
				elements.Add(e.Key, element);
				
				up++;
			
			}
		}
		
	}
	
	public void updateMission(Elements _element, int _curentValue){
		
		if(elements != null && elements.ContainsKey(_element)){
			GUIMissionProgress e = elements[_element].GetComponent<GUIMissionProgress>();
			e.UpdateX(_curentValue);
		}
	}

	/// <summary>
	/// Enables or disables every board button under the chosen player's container.
	/// </summary>
	public void updateBoardButton(bool _firstPlayer, bool _enable){
		if(_firstPlayer){
			toggleBoardButton(guiElementPlayer1, _enable);
		}else{
			toggleBoardButton(guiElementPlayer2, _enable);
		}
	}

	private void toggleBoardButton(GameObject _boardButtonContainer, bool _enable){
		GUIBoardButton[] boardButtons = _boardButtonContainer.GetComponentsInChildren<GUIBoardButton>();
		foreach(GUIBoardButton button in boardButtons){
			if(_enable){
				button.Enable();
			}else{
				button.Disable();
			}
		}
	}
	
	/// <summary>
	/// Splashes are tracked in uiElements so clearInGameGUI removes them.
	/// </summary>
	private void ShowSplash(GameObject _prefabSplash){
		GameObject splashScreen = Instantiate(_prefabSplash) as GameObject;
		splashScreen.transform.parent = guiSplashContainer.transform;
		splashScreen.transform.localPosition = Vector3.zero;
		uiElements.Add(splashScreen);
	}
	
	public void ShowSplashCollectAll(){
		ShowSplash(prefabSplashCollectAll);
	}
	
	public void ShowSplashCollectMore(){
		ShowSplash(prefabSplashCollectMore);
	}
	
	public void ShowSplashCollectColor(){
		ShowSplash(prefabSplashCollectColor);
	}
	
	public void ShowSplashCollectColorVsC(){
		ShowSplash(prefabSplashCollectColorVsC);	
	}

	public void ShowSplashReachPoint(){
		ShowSplash(prefabSplashReachPoint);	
	}

	public void ShowSplashReachPointVsC(){
		ShowSplash(prefabSplashReachPointVsC);	
	}

	public GameModes CurrentGameMode {
		get {
			return currentGameMode;
		}
		set {
			currentGameMode = value;
		}
	}
	
	public int StarAmount {
		get {
			return starAmount;
		}
		set {
			starAmount = value;
		}
	}

	/// <summary>
	/// Finds the object named "Menu_Game" once and caches its component; returns null while no such
	/// object exists.
	/// </summary>
	public static GUIGame getInstance()
	{
		if (instance == null)
		{
			GameObject go = GameObject.Find("Menu_Game");
			if (go != null)
				instance = go.GetComponent(typeof(GUIGame)) as GUIGame;
		}
		return instance;
	}

}
