/*
 * Runs the info screen. Start wires three buttons to static callbacks, fills the credit text
 * meshes from text resources and sets the version string. Back switches GUIBase to the SartScreen
 * state and Delete clears all stored data. The third button clears the no-ads flag, locks mission
 * packs 5 and 6 again, and then calls the billing manager.
 */
using UnityEngine;

public class GUIMenuInfo : MonoBehaviour
{
    public	GameObject guiElementBack;
    public	GameObject guiElementDelete;
    public		GameObject guiElementRemoveNoAds;

    public TextMesh developerMesh;
    public TextMesh specialThanksMesh;
    public TextMesh musicMesh;
    public TextMesh alretecMesh;
    public TextMesh versionMesh;
    public int versionPadding;
    public GameObject alretecLogoMesh;

    public static void BackCallback(GameObject clickedComponent)
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.SartScreen);
	}

    public static void DeleteCallback(GameObject clickedComponent)
    {
        StorageManager.deleteAll();
    }

	public static void RemoveNoAdsCallback(GameObject clickedComponent)
	{
		// Remove NoAds flag
		StorageManager.setNoAds(false);
		// Packs 5 and 6 are locked again as a pair, the same pair that GUIMenuPackMission unlocks
		// together.
		StorageManager.setMissionPackUnlocked(5, false);
		StorageManager.setMissionPackUnlocked(6, false);

		InAppBillingManager.GetInstance().ClickRemoveMission56Button();
	}

    void Start()
    {
        this.guiElementBack.GetComponent<GUIButton>().SetOnClickCallback( BackCallback );
        this.guiElementDelete.GetComponent<GUIButton>().SetOnClickCallback( DeleteCallback );
		this.guiElementRemoveNoAds.GetComponent<GUIButton>().SetOnClickCallback( RemoveNoAdsCallback );

        developerMesh.text = readText("credits/developer");
        specialThanksMesh.text = readText("credits/special_thanks");
        musicMesh.text = readText("credits/music");
        alretecMesh.text = readText("credits/alretec");
        versionMesh.text = Version.GetDisplayString();

        // Pins the version text to x = halfWidth - versionPadding and keeps y and z; e.g. a
        // halfWidth of 400 and a padding of 30 give x = 370.
        versionMesh.transform.position = new Vector3(GUIBase.getGUIBase().halfWidth - versionPadding, versionMesh.transform.position.y, versionMesh.transform.position.z);

        //Logo vertical Flip
        ((alretecLogoMesh.GetComponent("MeshFilter") as MeshFilter).mesh).uv = new Vector2[] 
        {
            new Vector2(0, 0),
            new Vector2(0, 0.14f),
            new Vector2(1, 0.14f),
            new Vector2(1, 0)
        };
    }

    string readText(string _resourceName)
    {
        // The path is relative to a Resources folder and has no file extension.
        TextAsset binAsset = Resources.Load(_resourceName) as TextAsset;
        return binAsset.text;
    }

    void Update()
    {
		
    }
}
