using UnityEngine;

/// <summary>
/// Marks the matching quick tutorial as completed in storage when its final step is performed.
/// </summary>
public class FinalQuickTutorialStep : TutorialStep {
	
	public enum QuickTutorialType
	{
		SP = 0,
		PvP,
		PvE
	}
	
	public QuickTutorialType tutType;
			
	public override void OnActionPerformed () {
		
		string fooStorageType = null;
		
		switch(tutType) {
		case QuickTutorialType.SP:
			fooStorageType = "tutorialQuickSP";
			break;
		case QuickTutorialType.PvP:
			fooStorageType = "tutorialQuickPvP";
			break;
		case QuickTutorialType.PvE:
			fooStorageType = "tutorialQuickPvE";
			break;
		}	
		
		// An enum value outside the three cases leaves the key null, and nothing is stored.
		if(fooStorageType != null) {
			StorageManager.setTutorialCompleted(fooStorageType);
		}
	}
}
