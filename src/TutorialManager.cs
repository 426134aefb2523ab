/*
 * Scene-wide access point holding one active Tutorial and one popup instance. Board actions arrive
 * as integer colors through ActionPerformed and reach the active tutorial after conversion;
 * switching, resetting or removing a tutorial cleans up the old one first. Popups are looked up by
 * name among the prefabs, placed under the UI camera, faded out by animation and destroyed by
 * RemovePopup.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
	
	private static TutorialManager instance = null;
    
	public Tutorial[] tutorials = null;
	
	public PopUpTutorial[] popUps = null;
	
	Tutorial m_tutorial = null;
		
	PopUpTutorial m_popup = null;
	
	GameObject uiCam = null;
	
    public static TutorialManager Instance
    {
        get
        {
			return instance;
        }
        
    }
	
	void Awake()
	{
		// Each Awake overwrites the static field, so Instance is null until one has run.
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		uiCam = GameObject.Find("UICamera");
	}
	
	public void ActionPerformed(int _color, int _playerIdx) {
		if(m_tutorial != null) {
			m_tutorial.ActionPerformed(Board.intToTileType(_color), _playerIdx);
		}
	}
		
	public bool SetActiveTutorialByName(string _tutorialName)
	{
		bool success = false;
		if(_tutorialName != null) {
			string inputName = _tutorialName.Trim();
			for(int i = 0; i < tutorials.Length; i++) {			
				if(tutorials[i] != null && tutorials[i].tutorialName == inputName) {
					SetActiveTutorial(tutorials[i]);
					success = true;
					break;
				}
			}
		}
		
		// A null or unmatched name also drops the current tutorial, leaving none active.
		if(!success)
		{
			RemoveActiveTutorial();
		}
		
		return success;
		
	}
	
	public void SetActiveTutorial(Tutorial _tutorial)
	{
		if(m_tutorial != null) {
			m_tutorial.CleanUp();
		}
		m_tutorial = _tutorial;
			
		if(m_tutorial != null) {
			m_tutorial.InitializeTutorial();
		}
	}
	
	public void ResetActiveTutorial()
	{
		if(m_tutorial != null) {
			m_tutorial.CleanUp();
			m_tutorial.InitializeTutorial();			
		}
	}
	
	public void RemoveActiveTutorial()
	{
		if(m_tutorial != null) {
			m_tutorial.CleanUp();
			m_tutorial = null;
		}
	}
	
	public bool LoadPopupTutorial(string popUpName)
	{
		bool success = false;
		
		if(popUpName != null && popUpName != string.Empty) {
			
			for(int i = 0; i < popUps.Length; i++) {
				if(popUps[i] != null && popUps[i].name == popUpName) {
					m_popup = Instantiate(popUps[i]) as PopUpTutorial;
					
					// uiCam is found in Start; the popup is placed at the UI camera's local
					// origin.
					m_popup.gameObject.transform.parent = uiCam.transform;
					m_popup.gameObject.transform.localPosition = Vector3.zero;
					
					success = true;
					break;
				}
			}
		}
		
		return success;
	}
	
	public void RemovePopup()
	{
		if(m_popup != null) {
			Destroy(m_popup.gameObject);
			m_popup = null;
		}
	}
	
	public bool FadeOutPopup()
	{
		bool success = false;
		if(m_popup != null) {
			// Returns false without a popup, otherwise the result of Animation.Play, which stops
			// every other clip first.
			success = m_popup.animation.Play("PopupFadeOutAnimation", PlayMode.StopAll);
		}
		
		return success;
	}
}
