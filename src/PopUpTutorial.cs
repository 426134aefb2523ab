/*
 * Popup behaviour that on Start wires its single child GUIButton to a static continue handler,
 * which rebuilds the board through CreateBoardPostPopup and asks TutorialManager to fade the popup
 * out.
 */
using UnityEngine;

public class PopUpTutorial : MonoBehaviour {
	public string name;
	
	// Use this for initialization
	void Start () {
		
		GUIButton[] guiButtons = GetComponentsInChildren<GUIButton>();
		
		if(guiButtons != null && guiButtons.Length == 1) {
			guiButtons[0].SetOnClickCallback(ContinueCallback);
		} else {
			Debug.LogError("Popup Prefab needs exactly one continue button!");
		}
	
	}
	
	public static void ContinueCallback(GameObject clickedComponent)
	{
		GameLoop.getGameLoop().GetBoard().CreateBoardPostPopup();
        
		TutorialManager.Instance.FadeOutPopup();
	}
	
	
	void RemovePopup()
	{
		TutorialManager.Instance.RemovePopup();
	}
}
