/*
 * Labels a sign with a fixed number for mission packs 5 and 6 and tilts the label 315 degrees
 * about Z; other pack numbers leave the sign blank.
 */
using UnityEngine;

public class GUISign : MonoBehaviour
{

    public int missionPack;
    public GameObject signTextContainer;

    // Use this for initialization
    void Start()
    {

        string id = null;

        if (missionPack == 5)
        {

            id = "" + 204;

        }
        else if (missionPack == 6)
        {

            id = "" + 255;

        }

        // The rotation happens only when a label was created.
        if (id != null && signTextContainer != null)
        {

            TextField textField = TextCreator.GetInstance().CreateTexField(signTextContainer.transform, id);
            textField.HAlign = HAlignment.Center;
            textField.Size = 5f;

            signTextContainer.transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), 315f);

        }
    }

    // Update is still the more frequently looping function.
    void Update()
    {

    }
}
