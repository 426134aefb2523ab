/*
 * Runs a modal text-entry overlay. ShowOverlay stores an OK callback, clears the input and places
 * the panel; tapping the name field opens the on-screen keyboard; Update then mirrors the keyboard
 * text into the name mesh while the overlay is active. The instance registers itself in Awake. The
 * active flag and the input string are static, so InputStr still holds the last text after
 * HideOverlay.
 */
using System;
using UnityEngine;

public class OverlayInput : MonoBehaviour
{
	public TextMesh 	overlayTitleMesh;
	public TextMesh 	overlayNameMesh;
	public GameObject 	overlayNameBg;
	
	public TextMesh     overlayErrorMesh;
	
	public GameObject 	overlayOkButton;
	public GameObject 	overlayCancelButton;
	
	public GameObject  	guiNameOverlay;
    public GameObject modalLayer;
	
	private static bool 	userNameInputActive;
	private TouchScreenKeyboard keyboard;
	
	private static OverlayInput instance;

    private static string inputStr = string.Empty;
	
	public delegate void Callback();
	private Callback onOkCallback;

    void Awake()
    {
        instance = this;
    }

    public static OverlayInput GetInstance()
    {
        return instance;
    }


	// Use this for initialization
	void Start ()
	{
		// Start wires the three buttons once, and the overlay stays hidden until ShowOverlay.
		overlayOkButton.GetComponent<GUIButton>().SetOnClickCallback( new GUIButton.OnClickCallback(OverlayOKCallback));
		overlayCancelButton.GetComponent<GUIButton>().SetOnClickCallback( new GUIButton.OnClickCallback(OverlayCancelCallback));
		overlayNameBg.GetComponent<GUIButton>().SetOnClickCallback( new GUIButton.OnClickCallback(OverlayInputCallback));
		
		overlayErrorMesh.renderer.enabled = false;
		guiNameOverlay.SetActive(false);
		
	}
	
	public void OverlayInputCallback( GameObject clickedComponent )
	{
		// Reopens the keyboard with the current text.
		keyboard = TouchScreenKeyboard.Open( inputStr, TouchScreenKeyboardType.Default, false, false, false, false, "Insert Promocode" );
    }
	
	public void OverlayCancelCallback ( GameObject clickedComponent ) 
	{
		HideOverlay();
		
	}
	
	public void OverlayOKCallback ( GameObject clickedComponent )
	{
		// Calls whatever ShowOverlay stored; OK does not hide the overlay by itself.
		onOkCallback();
	}
	
	public void ShowOverlay( OverlayInput.Callback onOk, string title, float guiPos )
	{
        onOkCallback = onOk;
        inputStr = string.Empty;
		keyboard = null;
		overlayNameMesh.text = inputStr;
		userNameInputActive = true;
        guiNameOverlay.SetActive(true);
		overlayTitleMesh.text = title;
		guiNameOverlay.transform.position = new Vector3(0, guiPos, 0);
		// Only the modal layer's y moves, to 0; its x and z stay.
		Vector3 pos = modalLayer.transform.position;
		pos.y = 0;
		modalLayer.transform.position = pos;
		
	}

	public void HideOverlay() 
	{
		userNameInputActive = false;
		guiNameOverlay.SetActive(false);
	}
	
	public void ShowError( string error ) 
	{
		overlayErrorMesh.renderer.enabled = true;
		overlayErrorMesh.text = error;
	}
	
	public void HideError() 
	{
		overlayErrorMesh.renderer.enabled = false;
		overlayErrorMesh.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Polled each frame; the mesh changes only when the keyboard text differs.
		if ( userNameInputActive && keyboard != null && !inputStr.Equals(keyboard.text))
		{
            inputStr = keyboard.text;
			overlayNameMesh.text = inputStr;
		}
	}

    public string InputStr
    {
        get {return inputStr;}
    }
}
