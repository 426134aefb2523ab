/*
 * Sets up the mission-pack buttons. Start registers six mission buttons and a coming-soon button,
 * maps each mission object to a zero-based pack id, and removes the buy markers of packs 5 and 6
 * when they are already unlocked. A click on a locked paid pack goes through WebRequestManager,
 * then either confirms the unlock or offers the purchase. Any other click sets ActivePack and
 * opens the level map. updateMissionPackButtons enables packs from stored progress and unlocks
 * packs 5 and 6 from the overall score.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMenuPackMission : MonoBehaviour
{
    /// <summary>
    /// This list contains the mission pack gameObjects. 
    /// </summary>
    List<GameObject> missions = new List<GameObject>();
	/// <summary>
	/// Maps each mission button object to its zero-based pack id; SelectPackCallback looks up the
	/// clicked object here.
	/// </summary>
	public static Dictionary<GameObject,int> activePackForMission;
	/// <summary>
	/// Zero-based id of the last selected pack; GUIMenuMissionMapBase opens on this page.
	/// </summary>
	int activePack = 0;
    public GameObject mission1;
    public GameObject mission2;
    public GameObject mission3;
    public GameObject mission4;
    public GameObject mission5;
    public GameObject mission6;
    public GameObject commingSoon;

    public int ActivePack
    {
        get { return activePack; }
        set { activePack = value; }
    }

    void createMission(GameObject gameObj, int activePack)
    {
        // Dictionary.Add throws for a key already present, so each mission object can be
        // registered only once per map.
        activePackForMission.Add(gameObj,activePack);
		gameObj.GetComponent<GUIButton>().SetOnClickCallback(this.SelectPackCallback);
		missions.Add (gameObj);
    }

	void Start()
    {
		activePackForMission = new Dictionary<GameObject, int> ();
        
		createMission(mission1, 0);
		createMission(mission2, 1);
		createMission(mission3, 2);
		createMission(mission4, 3);
		createMission(mission5, 4);
		createMission(mission6, 5);

		// The billing manager's unlock event also removes the buy markers of packs 5 and 6.
		InAppBillingManager.GetInstance().UnlockMissionPack56Result += OnBoughtMissionPack56;

		if(StorageManager.isMissionPackUnlocked(5))	RemoveBuyButton(mission5);
		if(StorageManager.isMissionPackUnlocked(6))	RemoveBuyButton(mission6);

        commingSoon.GetComponent<GUIButton>().SetOnClickCallback(SelectCommingSoonCallback);
        // The coming-soon entry goes last, at index 6, and is not in the id map.
        missions.Add(commingSoon);
    }

	#region callbacks
	public static void SelectCommingSoonCallback(GameObject clickedComponent)
	{
		InAppBillingManager.GetInstance ().ClickCommingSoonButton ();
	}

	public void SelectPackCallback(GameObject clickedComponent)
	{
		// Pack ids are zero-based while MissionManager and StorageManager take one-based numbers,
		// hence packId + 1; e.g. mission5 has id 4 and checks pack 5.
		int packId = activePackForMission [clickedComponent];

		if (MissionManager.isPaidMissionPack (packId + 1) &&
		    !StorageManager.isMissionPackUnlocked (packId + 1))
		{
			// Any locked paid pack leads to the same 5+6 request.
			WebRequestManager.GetInstance().ClickMissionButton (OnWebRequestMissionPack56Callback, "5+6");
		}
		else
		{
			// Goes through getInstance, the object found by name, rather than this.
			getInstance ().ActivePack = packId;
			GUIDynamicLevelSelect.getInstance ().Init (getInstance ().ActivePack);
			GUIBase.getGUIBase ().ChangeGUIState (GUIState.MissionMap);
		}
	}
	#endregion
    void Update()
    {
		
    }

	#region InAppBilling
	void OnWebRequestMissionPack56Callback()
	{
		// The confirmation path needs both packs unlocked; otherwise the purchase is offered.
		if(StorageManager.isMissionPackUnlocked(5) && StorageManager.isMissionPackUnlocked(6))
		{	// Mission Pack already unlocked through promo code
			InAppBillingManager.GetInstance().ShowMessageBox("Mission packs 5 and 6 now unlocked on this device");
			OnBoughtMissionPack56();
		}
		else
		{	// Ask to buy the mission pack
			InAppBillingManager.GetInstance().ClickBuyMissionButton();
		}
	}

	/// <summary>
	/// Missing children are skipped, so a second call finds nothing and does nothing.
	/// </summary>
	void RemoveBuyButton(GameObject mission)
	{
		Transform buyButton = mission.transform.Find("GUI_Buy");
		if(buyButton != null)	Destroy(buyButton.gameObject);
		
		Transform sign = mission.transform.Find("Sign_Container");
		if(sign != null)	Destroy(sign.gameObject);
	}

    public void RemoveBuyButtonForPack(int packId)
    {
        // Indices outside 0 to Count - 1 are ignored; index 6 is the coming-soon entry.
        if (packId >= 0 && packId < missions.Count)
        {
            RemoveBuyButton(missions[packId]);
        }
    }

	void OnBoughtMissionPack56()
	{
		RemoveBuyButton(mission5);
		RemoveBuyButton(mission6);
    }
	#endregion

    public static GUIMenuPackMission getInstance()
    {
		// Returns null when no active object has this name.
		GameObject temp = GameObject.Find ("Mission_Pack_Container");
		if (temp == null)
			return null;

		return temp.GetComponent (typeof(GUIMenuPackMission)) as GUIMenuPackMission;
    }

    public void updateMissionPackButtons()
    {
        int tempOverallScore = StorageManager.getOverallScore();

        for (int i = 0; i < MissionManager.NUM_MISSION_PACKS; i++)
        {
            int tempUnlockedLevel = StorageManager.getUnlockedLevel(i);
            // A stored unlocked level of 0 or more enables pack i, and a negative value disables
            // it.
            if (tempUnlockedLevel >= 0)
            {
                missions[i].GetComponent<GUIButton>().Enable();
            }
            else
            {
                missions[i].GetComponent<GUIButton>().Disable();
            }
        }
        // Score thresholds unlock the paid packs and store it: 204 or more unlocks pack 5 and 255
        // or more unlocks pack 6, so a score of 230 unlocks only pack 5.
        if(StorageManager.isMissionPackUnlocked(5) == false && tempOverallScore >= 204)
        {
            StorageManager.setMissionPackUnlocked(5, true);
            RemoveBuyButton( mission5 );
        }
        if(StorageManager.isMissionPackUnlocked(6) == false && tempOverallScore >= 255)
        {
            StorageManager.setMissionPackUnlocked(6, true);
            RemoveBuyButton( mission6 );
        }
    }
}
