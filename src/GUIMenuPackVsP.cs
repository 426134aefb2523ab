/*
 * Versus-human pack menu: five level buttons start game fields 0 to 4 through StartGameField in
 * VSHUMAN mode, and StartTutorial runs a tutorial field in VSHUMAN_QUICK.
 */
using UnityEngine;

public class GUIMenuPackVsP : MonoBehaviour
{
    public GameObject level1;
    public GameObject level2;
    public GameObject level3;
    public GameObject level4;
    public GameObject level5;

    void Start()
    {
        level1.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel1Callback);
        level2.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel2Callback);
        level3.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel3Callback);
        level4.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel4Callback);
        level5.GetComponent<GUIButton>().SetOnClickCallback(SelectLevel5Callback);
    }

	public static void SelectLevel1Callback(GameObject clickedComponent)
	{
		StartGameField (0, false);
	}

	public static void SelectLevel2Callback(GameObject clickedComponent)
	{
		StartGameField (1, false);
	}

	public static void SelectLevel3Callback(GameObject clickedComponent)
	{
		StartGameField (2, false);
	}

	public static void SelectLevel4Callback(GameObject clickedComponent)
	{
		StartGameField (3, false);
	}

	public static void SelectLevel5Callback(GameObject clickedComponent)
	{
		StartGameField (4, false);
	}

	#region start games

    /// <summary>
    /// Switches the GUI to Game, picks VSHUMAN or VSHUMAN_QUICK from _quick, gets the field by id,
    /// sets up the in-game GUI and starts the loop. It then hides every pack on the mission map
    /// base.
    /// </summary>
    public static void StartGameField(int _gameFieldId, bool _quick)
    {
        GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);
        GameModes temp;
        if (_quick == true)
        {
            temp = GameModes.VSHUMAN_QUICK;
        }
        else
        {
            temp = GameModes.VSHUMAN;
        }
        GameField gameField = GameFieldManager.GetInstance().GetGameField(_gameFieldId);

        GUIGame.getInstance().initInGameGUI(temp);

        GameLoop.getGameLoop().StartGame(temp, gameField);
        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
    }

	public static void StartTutorial()
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);

		// Only the third of the three tutorial flags is set here.
		GameField gameField = GameFieldManager.GetInstance().GetTutorialField(false, false, true);
		GUIGame.getInstance().initInGameGUI(GameModes.VSHUMAN_QUICK);
		GameLoop.getGameLoop().StartGame(GameModes.VSHUMAN_QUICK, gameField);

        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
	}
	#endregion
}
