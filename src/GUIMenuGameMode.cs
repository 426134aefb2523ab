/*
 * Handles the game-mode selection menu: its buttons are wired to static callbacks, and it shows
 * the stored overall score. Mission sets GUIGame's mode and moves to the mission map. The quick
 * modes each pick a random game field with a different flag pattern and start it through their
 * pack menu; versus-computer and single-player first send the player to a tutorial until storage
 * records it as completed. The score appears in two text fields, both created in Start and
 * refreshed by updateScore.
 */
using UnityEngine;

public class GUIMenuGameMode : MonoBehaviour {
	
	public GameObject guiElementBack;
	
	//Text for buttons
	public GameObject guiElementMission;
	public GameObject guiElementSinglePlayerQuick;
	public GameObject guiElementVSCompQuick;
	public GameObject guiElementVSHumanQuick;
	public GameObject guiContainerScore;
	public GameObject guiContainerScore2;
	private TextField overallScore;
	private TextField overallScore2;

	public static void BackCallback(GameObject clickedComponent){
		GUIBase.getGUIBase().ChangeGUIState(GUIState.SartScreen);
	}
	
	/// <summary>
	/// The mode is set on GUIGame before the state change so that later screens see MISSION.
	/// </summary>
	public static void MissionPvCCallback(GameObject clickedComponent){
		GUIGame.getInstance().CurrentGameMode = GameModes.MISSION;
		GUIBase.getGUIBase().ChangeGUIState(GUIState.MissionMapBase);
	}

	public static void StartPvCCallbackQuick(GameObject clickedComponent){
		
		if(StorageManager.hasTutorialCompleted("tutorialQuickPvE")){
			// Each quick mode passes a different set of flags: versus-computer (false, true,
			// false), versus-human (false, false, true), single-player (true, false, false).
			GameField gameField = GameFieldManager.GetInstance().GetRandomGameField(false, true, false);
			GUIMenuPackVsC.StartGameField(gameField.GameFieldId, true);
		}else{
			GUIMenuPackVsC.StartTutorial();
		}
	}
	
	public static void StartPvHCallbackQuick(GameObject clickedComponent){
		
		GameField gameField = GameFieldManager.GetInstance().GetRandomGameField(false, false, true);
		GUIMenuPackVsP.StartGameField(gameField.GameFieldId, true);
	}
	
	public static void StartSingleCallbackQuick(GameObject clickedComponent){
		
		if(StorageManager.hasTutorialCompleted("tutorialQuickSP")){
			GameField gameField = GameFieldManager.GetInstance().GetRandomGameField(true, false, false);
			GUIMenuPackSP.StartGameField(gameField.GameFieldId, true);
		}else{
			GUIMenuPackSP.StartTutorial();
		}

	}

	
	void Start () {
		
		//Buttons
		guiElementBack.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(BackCallback));
		guiElementMission.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(MissionPvCCallback));
		guiElementSinglePlayerQuick.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(StartSingleCallbackQuick));
		guiElementVSCompQuick.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(StartPvCCallbackQuick));
		guiElementVSHumanQuick.GetComponent<GUIButton>().SetOnClickCallback(new GUIButton.OnClickCallback(StartPvHCallbackQuick));
		
		overallScore = TextCreator.GetInstance().CreateTexField(guiContainerScore.transform, string.Empty);
		overallScore.HAlign = HAlignment.Right;		
		overallScore.VAlign = VAlignment.Center;		
		overallScore.Size = 6f;
		
		overallScore2 = TextCreator.GetInstance().CreateTexField(guiContainerScore2.transform, string.Empty);
		overallScore2.HAlign = HAlignment.Right;		
		overallScore2.VAlign = VAlignment.Center;		
		overallScore2.Size = 6f;

		updateScore();		
	}
	
	/// <summary>
	/// Both fields get the same "score/max" text, for example "42/90". It relies on the fields
	/// created in Start.
	/// </summary>
	public void updateScore(){
		overallScore.Text = string.Empty + StorageManager.getOverallScore() + "/" + StorageManager.getMaxScore();
		overallScore2.Text = string.Empty + StorageManager.getOverallScore() + "/" + StorageManager.getMaxScore();
	}
	
	/// <summary>
	/// Looks up "Menu_GameMode" on every call without caching; returns null if the object is
	/// absent.
	/// </summary>
	public static GUIMenuGameMode getInstance()
	{
		GameObject go = GameObject.Find("Menu_GameMode");
		if(go == null)
		{
			return null;
		}
		return go.GetComponent(typeof(GUIMenuGameMode)) as GUIMenuGameMode;
	}
}
