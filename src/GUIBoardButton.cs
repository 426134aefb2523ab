/// <summary>
/// A colour button on the board. A click starts a user-triggered flood fill with its colour for
/// player 0, or for player 1 when isPlayerTwo is set. It then reports the same colour and player to
/// the tutorial manager, if Start found one under ScriptContainer.
/// </summary>
public class GUIBoardButton : GUIButton
{
	public int boardButtonColor;
	public bool isPlayerTwo;
    private TutorialManager m_tutorialMgr;
    
    private int m_playerId;

	void Start () 
	{         
        Init();
        
        UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("ScriptContainer");
        if (gameObject != null)
        {
            m_tutorialMgr = gameObject.GetComponentInChildren<TutorialManager>();
        }
        
        if (isPlayerTwo)
        {
            m_playerId = 1;
        }
        else
        {
            m_playerId = 0;
        }
	}
	
	void Update () 
	{	
	}
	
	public override void OnClick (UnityEngine.GameObject clickedComponent)
	{
		base.OnClick(clickedComponent);
		GameLoop.getGameLoop().GetBoard().TriggerFloodfill(boardButtonColor, m_playerId, true);

        if (m_tutorialMgr != null)
        {
            m_tutorialMgr.ActionPerformed(boardButtonColor, m_playerId);
        }
	}
}
