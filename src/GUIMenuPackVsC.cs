/*
 * Versus-computer pack menu: five level buttons start game fields through StartGameField in VSCOMP
 * mode, and StartTutorial runs a tutorial field in VSCOMP_QUICK.
 */
using UnityEngine;

public class GUIMenuPackVsC : MonoBehaviour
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

	public static void SelectLevel4Callback(GameObject clickedComponent)
	{
        StartGameField(3, false);
	}

	public static void SelectLevel5Callback(GameObject clickedComponent)
	{
        // The fifth button starts field id 5, so this menu uses ids 0, 1, 2, 3 and 5.
        StartGameField(5, false);
	}

	#region starting games

    /// <summary>
    /// Same order of steps as the single-player menu; _quick chooses VSCOMP_QUICK over VSCOMP, and
    /// the field comes from GameFieldManager by id. It ends by hiding every pack on the mission map
    /// base.
    /// </summary>
    public static void StartGameField(int _gameFieldId, bool _quick)
    {
        GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);
        GameModes temp;
        if (_quick == true)
        {
            temp = GameModes.VSCOMP_QUICK;
        }
        else
        {
            temp = GameModes.VSCOMP;
        }
        GameField gameField = GameFieldManager.GetInstance().GetGameField(_gameFieldId);

        GUIGame.getInstance().initInGameGUI(temp);

        GameLoop.getGameLoop().StartGame(temp, gameField);
        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
    }

	public static void StartTutorial()
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);

		// Only the second of the three tutorial flags is set here.
		GameField gameField = GameFieldManager.GetInstance().GetTutorialField(false, true, false);
		GUIGame.getInstance().initInGameGUI(GameModes.VSCOMP_QUICK);
		GameLoop.getGameLoop().StartGame(GameModes.VSCOMP_QUICK, gameField);

        GUIMenuMissionMapBase.getInstance().hideOtherPacks(null);
	}
	#endregion
}
