/*
 * Finishing tutorial step that, once its action matches, records one of three quick-tutorial keys
 * as completed in storage, chosen by the tutType set on the instance.
 */
using UnityEngine;

public class FinalQuickTutorialStep : TutorialStep {
	
	public enum QuickTutorialType
	{
		SP = 0,
		PvP,
		PvE
	}
	
	public QuickTutorialType tutType;
			
	public override void OnActionPerformed () {
		
		string tutorialKey = null;
		
		switch(tutType) {
		case QuickTutorialType.SP:
			tutorialKey = "tutorialQuickSP";
			break;
		case QuickTutorialType.PvP:
			tutorialKey = "tutorialQuickPvP";
			break;
		case QuickTutorialType.PvE:
			tutorialKey = "tutorialQuickPvE";
			break;
		}	
		
		if(tutorialKey != null) {
			StorageManager.setTutorialCompleted(tutorialKey);
		}
	}
}
