/*
 * One tutorial stage, satisfied when the expected player performs an action whose tile color is in
 * actionToPerform; on success it calls the OnActionPerformed hook that subclasses override.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour {
	
	public Tile.Type[] actionToPerform = null;
	
	public bool playerOne = true;
	int playerId = 0;
	
	// Use this for initialization
	void Start () {
		if(playerOne) {
			playerId = 0;
		} else {
			playerId = 1;
		}
	}	
	
	// Update is called once per frame
	void Update () {
	}
	
	public bool ActionPerformed(Tile.Type color, int playerIdx) {
		bool success = false;
		
		if(playerIdx == playerId) {
			for(int i = 0; i < actionToPerform.Length; i++) {
				if(color == actionToPerform[i]) {
					success = true;
					OnActionPerformed();
					break;
				}
			}
		}
		return success;
	}
	
	public virtual void OnActionPerformed() {
		
	}
}
