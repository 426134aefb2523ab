using UnityEngine;

/// <summary>
/// Runs its steps in order and keeps only the current step instantiated.
/// </summary>
public class Tutorial : MonoBehaviour {
	
	public string tutorialName = null;
	
	public TutorialStep[] steps = null;
	
	int m_stepIndex = 0;
	TutorialStep m_currentStep = null;
		
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
		
		
	public void ActionPerformed(Tile.Type color, int playerIdx) {
		if(steps != null && m_stepIndex < steps.Length) {
			// The current step's instance is tested, whose Start has set its player. After the last
			// step m_currentStep stays null and further actions are ignored.
			if(m_currentStep.ActionPerformed(color, playerIdx)) {
				Destroy(m_currentStep.gameObject);
				m_currentStep = null;
				m_stepIndex++;
				
				if(m_stepIndex < steps.Length) {
					m_currentStep = Instantiate(steps[m_stepIndex]) as TutorialStep;
				}
			}
		}
	}
		
	public void InitializeTutorial() {
		m_stepIndex = 0;
		if(steps != null && m_stepIndex < steps.Length) {
			m_currentStep = Instantiate(steps[m_stepIndex]) as TutorialStep;
		}
	}
	
	
	public void CleanUp() {
		m_stepIndex = 0;
		if(m_currentStep != null) {
			Destroy(m_currentStep.gameObject);
			m_currentStep = null;
		}
	}
}
