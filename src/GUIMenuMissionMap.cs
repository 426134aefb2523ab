/*
 * Sub-screen whose Back button switches GUIBase back to the MissionMapBase state.
 */
using UnityEngine;

public class GUIMenuMissionMap : MonoBehaviour
{
    public GameObject guiElementBack;

    public static void BackCallback(GameObject clickedComponent)
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.MissionMapBase);
	}

    void Start()
    {
        guiElementBack.GetComponent<GUIButton>().SetOnClickCallback( BackCallback );
    }

    void Update()
    {
		
    }
}
