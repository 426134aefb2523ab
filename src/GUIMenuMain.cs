/*
 * Controls the main menu. Start registers each button's click handler, deactivates the shop
 * button, makes the music and SFX toggles match storage, sets the logo's UV range and reports the
 * launch to RatePopup. Navigation buttons switch GUIBase states and link buttons open external
 * pages. The promo-code button opens a text overlay whose confirm handler sends the entered text
 * to WebRequestManager. The shop button first goes through WebRequestManager, then either confirms
 * an existing no-ads state or starts the purchase.
 */
using UnityEngine;

public class GUIMenuMain : MonoBehaviour
{
	public	GameObject guiElementInfo;
	public	GameObject guiElementPromoCode;
    public	GameObject guiElementMusic;
    public	GameObject guiElementSFX;
    public	GameObject guiElementStart;
    public	GameObject guiElementWebsite;
    public	GameObject guiElementFacebook;
    public	GameObject guiElementTwitter;
    public 	GameObject guiElementGooglePlus;
    public 	GameObject guiElementShare;
    public	GameObject guiElementShop;

    public	GameObject guiCCLogo;

    public void StartCallback(GameObject clickedComponent)
	{
        GUIBase.getGUIBase().ChangeGUIState(GUIState.GameMode);
	}

	public static void InfoCallback(GameObject clickedComponent)
	{
		GUIBase.getGUIBase().ChangeGUIState(GUIState.Info);
	}
		
	public static void PromoCodeCallback(GameObject clickedComponent)
	{
		// OnEnteredPromoCode is handed to the overlay as its confirm callback.
		OverlayInput.GetInstance ().ShowOverlay (OnEnteredPromoCode, "Enter Promo Code", -30f);
	}

	public static void OnEnteredPromoCode()
	{
		// The text is read from the overlay before the overlay is hidden; null is passed as
		// SendPromoCode's second argument.
		WebRequestManager.GetInstance ().SendPromoCode (OverlayInput.GetInstance ().InputStr, null);
		OverlayInput.GetInstance ().HideOverlay ();
	}

    public void MusicCallback(GameObject clickedComponent)
    {
		// Toggle first, then read the state, so the stored setting follows the button's new look;
		// reading first would store the old value.
		guiElementMusic.GetComponent<GUIButton>().toggleInactive();
        AudioManager.setMusic(guiElementMusic.GetComponent<GUIButton>().IsActive());
    }

    public void SFXCallback(GameObject clickedComponent)
    {
		// Same toggle-then-read order as MusicCallback.
		guiElementSFX.GetComponent<GUIButton>().toggleInactive();
        AudioManager.setSFX(guiElementSFX.GetComponent<GUIButton>().IsActive());
    }

    public static void WebsiteCallback(GameObject clickedComponent)
    {
        Application.OpenURL("http://www.examplestudio.example");
    }

    public static void TwitterCallback(GameObject clickedComponent)
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }

    public static void GooglePlusCallback(GameObject clickedComponent)
    {
        Application.OpenURL("https://plus.google.com/u/0/000000000000000000000/posts");
    }

    public static void FacebookCallback(GameObject clickedComponent)
    {
        Application.OpenURL("http://www.facebook.com/examplestudio");
    }

	public static void ShopCallback(GameObject clickedComponent)
	{
		Debug.Log ("ClickBuyNoAdsButton");
		// The purchase decision happens in OnRequestStoreButton, which WebRequestManager invokes,
		// not here.
		WebRequestManager.GetInstance().ClickStoreButton(OnRequestStoreButton);
	}

    public static void ShareCallback(GameObject clickedComponent)
    {
		SocialShare.ShareScreenshot("I am currently playing Castle Rush", "http://www.examplestudio.example/castlerush/");
    }

	#region request callbacks

	static void OnRequestStoreButton()
	{
		// If the no-ads flag is already stored, the user gets a confirmation message instead of
		// another purchase offer.
		bool isNoAds = StorageManager.isNoAds();

		if(isNoAds)
		{
			AdvertisingManager.GetInstance().OnDisplayNoAdsResult();
			InAppBillingManager.GetInstance ().ShowMessageBox ("Removed ads from Castle Rush on this device");
		}
		else
		{
			InAppBillingManager.GetInstance().ClickBuyNoAdsButton ();
		}
	}

	#endregion

	void Start()
    {
		guiElementStart.GetComponent<GUIButton>().SetOnClickCallback( this.StartCallback );
        this.guiElementInfo.GetComponent<GUIButton>().SetOnClickCallback( InfoCallback );
		this.guiElementPromoCode.GetComponent<GUIButton>().SetOnClickCallback( PromoCodeCallback );
        this.guiElementMusic.GetComponent<GUIButton>().SetOnClickCallback( this.MusicCallback );
        this.guiElementSFX.GetComponent<GUIButton>().SetOnClickCallback( this.SFXCallback );
        this.guiElementTwitter.GetComponent<GUIButton>().SetOnClickCallback( TwitterCallback );
        this.guiElementGooglePlus.GetComponent<GUIButton>().SetOnClickCallback( GooglePlusCallback );
        this.guiElementFacebook.GetComponent<GUIButton>().SetOnClickCallback( FacebookCallback );
        this.guiElementWebsite.GetComponent<GUIButton>().SetOnClickCallback( WebsiteCallback );
        // The button is deactivated but still gets its callback, so it only reacts if something
        // activates it again.
        guiElementShop.SetActive(false);
		guiElementShop.GetComponent<GUIButton>().SetOnClickCallback( ShopCallback );
		guiElementShare.GetComponent<GUIButton>().SetOnClickCallback( ShareCallback );

		// This is an exact string comparison, so only that one reported OS string removes the
		// share button.
		if (SystemInfo.operatingSystem.Equals("iPhone OS 5.1.1"))
			Destroy(guiElementShare);

        // One toggle brings the button to the inactive look for a stored disabled setting;
        // toggleInactive is called directly rather than through MusicCallback, so
        // AudioManager.setMusic is not called from here.
        if (StorageManager.isMusicEnabled() == false)
        {
			guiElementMusic.GetComponent<GUIButton>().toggleInactive();
        }

        if (StorageManager.isSFXEnabled() == false)
        {
			guiElementSFX.GetComponent<GUIButton>().toggleInactive();
        }

        //CC Logo
        ((guiCCLogo.GetComponent("MeshFilter") as MeshFilter).mesh).uv = new Vector2[]
        {
            new Vector2(0, 0.5664f),
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(1, 0.5664f)
        };
		
		// Runs each time this component's Start runs.
		RatePopup.AppLaunched();
    }

	void Update()
	{
		
	}
}
