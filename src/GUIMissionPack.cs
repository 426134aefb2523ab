/*
 * Drives the look of one mission-pack tile on the mission map from its horizontal world position:
 * its backgrounds grow toward the centre, and its particles run only when the tile sits at the
 * centre. Start must run before Update, since it fetches the GUIButton and GUIBase that Update
 * reads every frame. When the button is disabled, both backgrounds collapse instead.
 */
using UnityEngine;

public class GUIMissionPack : MonoBehaviour
{
    private const float MAX_SCALE = 70.0f;
    private const float HORIZONTAL_LIMIT = 200.0f;

    private TextField missionPackTextField;

    public int missionPackNumber = 0;

    public GameObject animatedBackground1;
    public GameObject animatedBackground2;
    public GameObject particles;
    public GameObject particles2;
    public GameObject buyButton;

    private GUIButton guibutton;

    private GUIBase guibase;

    // Use this for initialization
    void Start()
    {
        // A pack number of zero gets no number label.
        if (missionPackNumber != 0)
        {
            missionPackTextField = TextCreator.GetInstance().CreateTexField(this.transform, missionPackNumber.ToString());
            missionPackTextField.HAlign = HAlignment.Center;
            missionPackTextField.Size = 20f;
            missionPackTextField.Position = new Vector3(1.0f, 1.5f, 0.0f);
        }

		
		guibutton = GetComponent(typeof(GUIButton)) as GUIButton;
		guibase = GUIBase.getGUIBase ();
    }
   
    // Update is still the more frequently looping function.
    void Update()
    {
		if (!guibutton.IsDisabled()) {
			if (guibase.GuiState == GUIState.MissionMapBase) {
				float posValue = Mathf.Abs (transform.position.x);
				// The scale factor comes from position: x = 0 gives 1 (full scale 70), x = ±100
				// gives 0.5 (35), and x = ±200 gives 0, where the checks below skip and the last
				// scale stays.
				float test = Mathf.Abs (posValue / HORIZONTAL_LIMIT - 1.0f);
				
				if (test <= 1.0f && test > 0.0f && animatedBackground1 != null) {
					animatedBackground1.transform.localScale = new Vector3 (test * MAX_SCALE, test * MAX_SCALE, 1.0f);
				}
				
				if (test <= 1.0f && test > 0.0f && animatedBackground2 != null) {
					animatedBackground2.transform.localScale = new Vector3 (test * MAX_SCALE, test * MAX_SCALE, 1.0f);
				}
				
				if (particles != null && particles.particleSystem != null) {
					// Emission runs only within one unit of the centre; elsewhere live particles
					// are also cleared so none linger.
					if (posValue <= 1.0f) {
						particles.particleSystem.enableEmission = true;
					} else {
						particles.particleSystem.enableEmission = false;
						particles.particleSystem.Clear ();
					}
				}
				
				if (particles2 != null && particles2.particleSystem != null) {
					if (posValue <= 1.0f) {
						particles2.particleSystem.enableEmission = true;
					} else {
						particles2.particleSystem.enableEmission = false;
						particles2.particleSystem.Clear ();
					}
				}
			}
		} else {
			// A disabled pack hides both backgrounds by scaling them to zero, whatever the GUI
			// state.
			if (animatedBackground1 != null) {
				animatedBackground1.transform.localScale = Vector3.zero;
			}
			if (animatedBackground2 != null) {
				animatedBackground2.transform.localScale = Vector3.zero;
			}
		}
    }
}
