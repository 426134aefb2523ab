/*
 * Single-player pack menu: three level buttons start game fields 0 to 2 through StartGameField,
 * and StartTutorial starts a tutorial field in SINGLEPLAYER_QUICK mode.
 */
using UnityEngine;

public class GUIMenuPackSP : MonoBehaviour
{
    public GameObject level1;
    public GameObject level2;
    public GameObject level3;

    void Start()
    {
        level1.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel1Callback);
        level2.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel2Callback);
        level3.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel3Callback);
    }

	public static void SelectLevel1Callback(GameObject clickedComponent)
	{
		StartGameField(0, false);
	}

	public static void SelectLevel2Callback(GameObject clickedComponent)
	{
		StartGameField(1, false);
	}

	public static void SelectLevel3Callback(GameObject clickedComponent)
	{
        StartGameField(2, false);
	}

	#region starting games

	/// <summary>
	/// Switches the GUI to Game, picks SINGLEPLAYER or SINGLEPLAYER_QUICK, gets the field by id,
	/// sets up the in-game GUI for that mode and starts the loop. Last, it hides every pack on the
	/// mission map base so none stays visible behind the game.
	/// </summary>
	public static void StartGameField(int _gameFieldId, bool _quick)
    {
        GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);
        GameModes temp;
        if (_quick == true)
        {
            temp = GameModes.SINGLEPLAYER_QUICK;
        }
        else
        {
            temp = GameModes.SINGLEPLAYER;
        }
        GameField gameField = GameFieldManager.GetInstance().GetGameField(_gameFieldId);

        GUIGame.getInstance().initInGameGUI(temp);

        GameLoop.getGameLoop().StartGame(temp, gameField);
        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
    }

	public static void StartTutorial()
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);

		// Only the first of the three tutorial flags is set here; the versus menus set the second
		// or third.
		GameField gameField = GameFieldManager.GetInstance().GetTutorialField(true, false, false);
		GUIGame.getInstance().initInGameGUI(GameModes.SINGLEPLAYER_QUICK);
		GameLoop.getGameLoop().StartGame(GameModes.SINGLEPLAYER_QUICK, gameField);

        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
	}
	#endregion
}
