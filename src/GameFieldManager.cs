/*
 * Loads game field and tutorial field definitions from text assets under Resources and serves them
 * through one lazily created instance. Each lookup triggers a full load when its collection is
 * empty, so callers never need to call LoadGameFields first. A load clears and refills both
 * collections. Queries filter fields by their three mode flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameFieldManager
{
	/// <summary>
	/// Keyed by the integer id parsed from each asset's name.
	/// </summary>
	private Dictionary<int, GameField> m_gameFields;
	/// <summary>
	/// Kept in load order, since GetTutorialField returns the first match.
	/// </summary>
	private List<GameField> m_tutorialFields;
	
	private GameFieldManager () {
		m_gameFields = new Dictionary<int, GameField> ();
		m_tutorialFields = new List<GameField> ();
	}

	private static GameFieldManager instance = null;
	public void LoadGameFields () {
		m_gameFields.Clear ();
		m_tutorialFields.Clear ();

		// Debug Message
		int spCount = 0;
		int vscCount = 0;
		int vshCount = 0;
		int allCount = 0;

		UnityEngine.Object[] gameFieldsObj = Resources.LoadAll ("GameFields", typeof(TextAsset));
		for (var i = 0; i < gameFieldsObj.Length; i++) {
			TextAsset xmlAsset = (TextAsset)gameFieldsObj[i];
			// The asset name must be numeric, or Convert.ToInt32 throws a FormatException.
			int id = Convert.ToInt32 (xmlAsset.name);
			GameField gameField = new GameField (xmlAsset, id);
			// Dictionary.Add throws on a duplicate id, so two assets with the same numeric name
			// abort the load.
			m_gameFields.Add (id, gameField);

			// Debug Message
			if (gameField.ForSP) {
				spCount++;
			}
			if (gameField.ForVsC) {
				vscCount++;
			}
			if (gameField.ForVsH) {
				vshCount++;
			}
			allCount++;
		}
		Debug.Log (string.Format ("Gamfields (SP/VsC/VsH/all): {0}/{1}/{2}/{3}", spCount, vscCount, vshCount, allCount));

		// Debug Message
		spCount = 0;
		vscCount = 0;
		vshCount = 0;
		allCount = 0;
		UnityEngine.Object[] tutorialFieldsObj = Resources.LoadAll ("QuickTutorials", typeof(TextAsset));
		for (var i = 0; i < tutorialFieldsObj.Length; i++) {
			TextAsset xmlAsset = (TextAsset)tutorialFieldsObj[i];
			int id = Convert.ToInt32 (xmlAsset.name);
			GameField gameField = new GameField (xmlAsset, id);
			m_tutorialFields.Add (gameField);

			// Debug Message
			if (gameField.ForSP) {
				spCount++;
			}
			if (gameField.ForVsC) {
				vscCount++;
			}
			if (gameField.ForVsH) {
				vshCount++;
			}
			allCount++;
		}
		Debug.Log (string.Format ("TutorialFields (SP/VsC/VsH/all): {0}/{1}/{2}/{3}", spCount, vscCount, vshCount, allCount));
	}

	public List<GameField> GetGameFields (bool forSP, bool forVsC, bool forVsH) {
		if (m_gameFields.Count == 0) {
			LoadGameFields ();
		}
		List<GameField> gameFields = new List<GameField> ();
		
		foreach (GameField gameField in m_gameFields.Values) {
			// A field qualifies if it supports any requested mode. With forSP and forVsH true, a
			// VsH-only field is included. All three false returns an empty list.
			if ((forSP && gameField.ForSP) || (forVsC && gameField.ForVsC) || (forVsH && gameField.ForVsH)) {
				gameFields.Add (gameField);
			}
		}
		return gameFields;
	}

	public GameField GetGameField(int _id){
		if (m_gameFields.Count == 0) {
			LoadGameFields ();
		}

		if (m_gameFields.ContainsKey (_id)) {
			return m_gameFields [_id];
		} else {
			return null;
		}
	}

	public GameField GetRandomGameField (bool forSP, bool forVsC, bool forVsH) {
		List<GameField> gameFields = GameFieldManager.GetInstance ().GetGameFields (forSP, forVsC, forVsH);
		
		if (gameFields.Count == 0) {
			return null;
		} else {
			// Random.value can be exactly 1.0, giving index Count. With 4 fields that is 4, which
			// Min clamps to 3.
			return gameFields [Mathf.Min ((int)(UnityEngine.Random.value * gameFields.Count), gameFields.Count - 1)];
		}
	}

	public GameField GetTutorialField (bool forSP, bool forVsC, bool forVsH) {
		GameField field = null;
		// This reload also clears and rebuilds the game field dictionary.
		if (m_tutorialFields.Count == 0) {
			LoadGameFields ();
		}
		foreach (GameField tutorialField in m_tutorialFields) {
			// Each field is tested for SP, then VsC, then VsH. The first field matching any
			// requested mode wins.
			if (tutorialField.ForSP == forSP && forSP) {
				field = tutorialField;
				break;
			} else if (tutorialField.ForVsC == forVsC && forVsC) {
				field = tutorialField;
				break;
			} else if (tutorialField.ForVsH == forVsH && forVsH) {
				field = tutorialField;
				break;
			}
		}
		return field;
	}
	
	public static GameFieldManager GetInstance() {
		// if it isn't initialized, initialize it, otherwise return current instance
		if (instance == null) {
			instance = new GameFieldManager();
		}
		return instance;
	}
}
