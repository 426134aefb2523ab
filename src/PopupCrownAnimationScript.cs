/*
 * Emits crown-popup particle bursts. Each PlayTurn method makes one or two assigned particle
 * objects emit eight particles each. Slots left unassigned are skipped.
 */
using UnityEngine;

public class PopupCrownAnimationScript : MonoBehaviour {

	public GameObject turn1particle1;
	public GameObject turn2particle1;
	public GameObject turn2particle2;
	public GameObject turn3particle1;
	public GameObject turn3particle2;

	void Start () {
	
	}

	public void PlayTurn1() {
		emit(turn1particle1);
	}

	public void PlayTurn2() {
		emit(turn2particle1);
		emit(turn2particle2);
	}

	public void PlayTurn3() {
		emit(turn3particle1);
		emit(turn3particle2);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void emit(GameObject particle) {
		if (particle != null) {
			particle.particleSystem.Emit(8);
		}
	}

}
