/*
 * Drives the menu flow by sliding a UI camera and a background camera to fixed heights for each
 * screen state, and tracks the current and previous state. ChangeGUIState first does cleanup for
 * the state being left. It then animates both cameras and runs setup for the new state, stores
 * both states, and shows the banner when leaving Game or Info. Awake caches the camera extents
 * from the UI camera. Static helpers toggle renderers and colliders across an object hierarchy to
 * hide or show menu elements.
 */
using UnityEngine;

public class GUIBase : MonoBehaviour 
{	
	public Camera uicamera;
	public Camera backgroundcamera;
	public static float CAM_POS_START_UI = 0f;
	public static float CAM_POS_START_BG = 0f;
	/// <summary>
	/// The two cameras have separate targets, so the layers travel different distances: from the
	/// start screen to the game the UI camera moves 400 units and the background camera 302.
	/// </summary>
	public static float CAM_POS_INFO_UI = -100f;		public static float CAM_POS_INFO_BG = -105f;
	public static float CAM_POS_GAME_MODE_UI = 100f;		public static float CAM_POS_GAME_MODE_BG = 50f;
	public static float CAM_POS_MISSION_MAP_BASE_UI = 200f;		public static float CAM_POS_MISSION_MAP_BASE_BG = 125f;
	public static float CAM_POS_MISSION_MAP_UI = 300f;		public static float CAM_POS_MISSION_MAP_BG = 200f;
	public static float CAM_POS_GAME_UI = 400f;		public static float CAM_POS_GAME_BG = 302f;	
	
	float m_halfHeight;
	float m_halfWidth;
	float m_aspectRatio;
	
	public GUIStyle guiStyle;
	
	private GUIState guiState, guiStatePrev;
	private bool displayCredits = false;
			
	void Awake()
	{
		// Half width is aspect times orthographic half-height; for example, aspect 1.5 with size 5
		// gives a half width of 7.5.
		m_aspectRatio = uicamera.aspect;
		m_halfHeight = uicamera.orthographicSize;
		m_halfWidth = m_aspectRatio * m_halfHeight;
		guiState = GUIState.SartScreen;
		displayCredits = false;
	}
	
	void Start () 
	{
        AdvertisingManager.GetInstance().CreateAdsAndInterstitialsIfNotNoAds();
	}
	
	void Update()
	{
		
	}
	
	public float halfHeight
	{ 
		get{ return m_halfHeight; }
	}
	
	public float halfWidth
	{
		get{ return m_halfWidth; }
	}
	
	public float aspectRatio
	{
		get{ return m_aspectRatio; }
	}

    /// <summary>
    /// Ads are allowed on every screen except Info, and during the game only while it is paused.
    /// </summary>
    public bool ShowAdsInCurrentState()
    {
        return (guiState != GUIState.Game || GUIGame.getInstance().isPaused)
            && guiState != GUIState.Info;
    }
	
	public void ChangeGUIState( GUIState _newGUIState )
	{
		bool isShowBannerRequested = false;
		// Cleanup is keyed on the state being left. Leaving Game clears the board, the end-game
		// and pause overlays, and level select. Leaving Game or Info requests the banner again,
		// since entering either of them hides it.
		switch (guiState)
		{
		case GUIState.Game:
		{
			GameLoop.getGameLoop().GetBoard().Clear();
			GUIGame.getInstance().HideEndGame();
			GUIGame.getInstance().HidePauseMenu (false);
			GUIDynamicLevelSelect.getInstance().Clear();
			isShowBannerRequested = true;
			break;
		}
		case GUIState.Info:
		    isShowBannerRequested = true;
		    break;
		default:
			break;
		}
		
		switch (_newGUIState)
		{
		case GUIState.SartScreen:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_START_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_START_BG, backgroundcamera);
			GUIDynamicLevelSelect.getInstance().Clear();
			displayCredits = false;
			break;
		}
		case GUIState.Info:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_INFO_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_INFO_BG, backgroundcamera);
			GUIDynamicLevelSelect.getInstance().Clear();
			displayCredits = true;
			AdvertisingManager.GetInstance().HideBannerAd();
			break;
		}
		case GUIState.GameMode:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_GAME_MODE_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_GAME_MODE_BG, backgroundcamera);
			GUIMenuGameMode.getInstance().updateScore();
			GUIDynamicLevelSelect.getInstance().Clear();
			break;
		}
		case GUIState.MissionMapBase:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_MISSION_MAP_BASE_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_MISSION_MAP_BASE_BG, backgroundcamera);
			GUIMenuMissionMapBase.getInstance().setPack(GetPackType(GUIGame.getInstance().CurrentGameMode));
			break;
		}
		case GUIState.MissionMap:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_MISSION_MAP_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_MISSION_MAP_BG, backgroundcamera);
			GUIMenuGameMode.getInstance().updateScore();
			break;
		}
		case GUIState.Game:
		{
			MoveCamera(0, uicamera.transform.position.y, 0.5f, CAM_POS_GAME_UI, uicamera);
			MoveCamera(0, backgroundcamera.transform.position.y, 0.5f, CAM_POS_GAME_BG, backgroundcamera);
			AdvertisingManager.GetInstance().HideBannerAd();
			break;
		}
		default:
			break;
		}
		
		// guiStatePrev is set only here, so repeated calls to ChangeToPreviousGUIState switch back
		// and forth between the last two states.
		guiStatePrev = guiState;
		guiState = _newGUIState;
		
		if (isShowBannerRequested)
		{
			AdvertisingManager.GetInstance().ShowBannerAd();
		}
	}
	
	/// <summary>
	/// Quick and regular variants of a mode map to the same pack; MISSION has its own pack, and any
	/// other mode gives PackTypes.NONE.
	/// </summary>
	PackTypes GetPackType(GameModes gameMode)
	{
		if (gameMode == GameModes.VSCOMP || gameMode == GameModes.VSCOMP_QUICK )
		{
			return PackTypes.VSCOMP;
		}
		
		if (gameMode == GameModes.VSHUMAN || gameMode == GameModes.VSHUMAN_QUICK )
		{
			return PackTypes.VSHUMAN;
		}
		
		if (gameMode == GameModes.SINGLEPLAYER || gameMode == GameModes.SINGLEPLAYER_QUICK )
		{
			return PackTypes.SINGLEPLAYER;
		}
		
		if (gameMode == GameModes.MISSION )
		{
			return PackTypes.MISSION;
		}
		
		return PackTypes.NONE;
	}
	
	public void ChangeToPreviousGUIState()
	{
		ChangeGUIState( guiStatePrev );
	}

	/// <summary>
	/// Each call builds a new clip that eases the camera's local y from the given start value to
	/// the target over half a second; x and z are not animated. Both cameras get their own clip, so
	/// they move together.
	/// </summary>
	public void MoveCamera( float _timeStart, float _valueStart, float _timeEnd, float _valueEnd, Camera _cam )
	{
		AnimationCurve curve = AnimationCurve.EaseInOut(_timeStart, _valueStart, _timeEnd, _valueEnd);
		AnimationClip clip = new AnimationClip();
		clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", curve);		
		_cam.animation.AddClip(clip, "cameraMove");
		_cam.animation.Play("cameraMove");		
	}

	/// <summary>
	/// Searches for the object by name on every call, so the scene must contain an object named
	/// GUI_Container that carries this component.
	/// </summary>
	public static GUIBase getGUIBase()
	{
	  return (GUIBase)GameObject.Find("GUI_Container").GetComponent( typeof( GUIBase ));
	}
	
	public GUIState GuiState
	{
		get{ return guiState; }
	}
	
	public bool GetDisplayCredits()
	{
		return displayCredits;
	}
	
	/// <summary>
	/// Disables the renderer and collider on the object and recurses into every child. The whole
	/// subtree stops drawing and taking clicks while its objects stay active.
	/// </summary>
	public static void hideGUIElementContainer (GameObject _guiElementContainer) {	
		if (_guiElementContainer.renderer != null) {
			_guiElementContainer.renderer.enabled = false;
		}
		if (_guiElementContainer.collider != null) {
			_guiElementContainer.collider.enabled = false;
		}
		
		foreach (Transform child in _guiElementContainer.transform) {
			if (child.renderer != null) {
				child.renderer.enabled = false;
			}
			if (child.collider != null) {
				child.collider.enabled = false;
			}
			
			hideGUIElementContainer( child.gameObject );
		}
	}
	
	/// <summary>
	/// Mirrors the hide helper and re-enables every renderer and collider in the subtree, including
	/// any that were turned off for other reasons.
	/// </summary>
	public static void showGUIElementContainer (GameObject _guiElementContainer) { 		
		if (_guiElementContainer.renderer != null) {
			_guiElementContainer.renderer.enabled = true;
		}
		if (_guiElementContainer.collider != null) {
			_guiElementContainer.collider.enabled = true;
		}
		
		foreach (Transform child in _guiElementContainer.transform) {
			if (child.renderer != null) {
				child.renderer.enabled = true;
			}
			if (child.collider != null) {
				child.collider.enabled = true;
			}
			
			showGUIElementContainer( child.gameObject );
		}
	}
}
