/*
 * Horizontal pager for the mission-map packs. setPack shows one of four pack containers and sets
 * the page range. Input events drag the slide container, while flicks and arrow clicks step
 * pageIndex, and a touch release snaps to the nearest page. movePage clamps the index and sets the
 * target x; in the MissionMapBase state, Update then lerps the container toward that target each
 * frame, and UpdateControls shows the arrow and paid-missions buttons that fit the page.
 * flickOrClick marks a step in progress so that a touch release cannot override it before the snap
 * ends.
 */
using UnityEngine;

public class GUIMenuMissionMapBase : MonoBehaviour
{
    /// <summary>
    /// Width of one page in world units: page n sits at x = -n * 200, so page 2 has a goal of -400.
    /// </summary>
    const float RANGE_BASE = 200.0f;
    /// <summary>
    /// Lerp rate per second: times Time.deltaTime it gives the fraction of the remaining distance
    /// covered per frame, e.g. 3.5 * 0.016 ≈ 0.056.
    /// </summary>
    const float CLICK_FLICK_SPEED = 3.5f;

    public GameObject guiElementBack;
    public GameObject guiElementLeft;
    public GameObject guiElementRight;
    public GameObject guiElementPaidMissions;
    public GameObject slideContainer;

    public PackTypes currentPack;

    public GameObject missionPack;
    public GameObject singlePlayerPack;
    public GameObject vsCompPack;
    public GameObject vsHumanPack;

    public int pageIndex;
    /// <summary>
    /// Page bounds for clampPageIndex and UpdateControls; setPack takes pageMax from the chosen
    /// pack's page amount.
    /// </summary>
    int pageMin, firstPage, pageMax;
    float goal;
    bool startSnapping;
    /// <summary>
    /// Set by a click or flick and cleared when the snap finishes, so a TOUCHED event in between
    /// does not recompute pageIndex from the position.
    /// </summary>
    bool flickOrClick;
	public int missionPageAmount;
	public int singlePlayerPageAmount;
    public int vsCompPageAmount;
    public int vsHumanPageAmount;
	public PackTypes ActivePack
	{
		get{return currentPack;}
		set{currentPack=value;}
	}

    void Awake()
    {
        pageIndex = 0;
        pageMin = 0;
        pageMax = 0;
        // The pager starts on page 0, so there is nothing to the left.
        GUIBase.hideGUIElementContainer(guiElementLeft);
        goal = 0;
        startSnapping = false;
        flickOrClick = false;
    }

    void Start()
    {
        guiElementBack.GetComponent<GUIButton>().SetOnClickCallback(BackCallback);
        guiElementLeft.GetComponent<GUIButton>().SetOnClickCallback(this.LeftCallback);
        // The paid-missions button shares LeftCallback, so it also steps one page left.
        guiElementPaidMissions.GetComponent<GUIButton>().SetOnClickCallback(this.LeftCallback);
        guiElementRight.GetComponent<GUIButton>().SetOnClickCallback(this.RightCallback);

        // Receives all input; OnInput filters by GUI state itself.
        InputManager.getInputManager().InputDetected += new InputManager.InputHandler(this.OnInput);

        // With NONE selected, hideOtherPacks(null) hides all four packs until setPack picks one.
        currentPack = PackTypes.NONE;
        hideOtherPacks(null);
    }

    public static void BackCallback(GameObject clickedComponent)
    {
		GUIBase.getGUIBase().ChangeGUIState(GUIState.GameMode);
	}

    public void LeftCallback(GameObject clickedComponent)
    {
        // movePage clamps, so a click past either end leaves the index at the bound.
        pageIndex--;
        movePage();
        flickOrClick = true;
    }

    public void RightCallback(GameObject clickedComponent)
    {
        pageIndex++;
        movePage();
        flickOrClick = true;
    }

    /// <summary>
    /// Shows only the chosen pack, takes pageMax from its page amount, and resets the pager to page
    /// 0 with the container at x = 0. For MISSION, the page then comes from
    /// GUIMenuPackMission.ActivePack and the container is placed straight at its goal, so it opens
    /// on that page without sliding. A type with no case, such as NONE, leaves pageMax and the
    /// visible pack unchanged.
    /// </summary>
    public void setPack(PackTypes _packType)
    {
        switch(_packType)
        {
            case PackTypes.MISSION:
            {
				pageMax = missionPageAmount;
				hideOtherPacks(missionPack);
				// Refreshes the enabled state and score unlocks of the mission buttons before they
				// are seen.
				GUIMenuPackMission.getInstance().updateMissionPackButtons();
				break;
            }
            case PackTypes.SINGLEPLAYER:
            {
                pageMax = singlePlayerPageAmount;
                hideOtherPacks(singlePlayerPack);
                break;
            }
            case PackTypes.VSCOMP:
            {
                pageMax = vsCompPageAmount;
                hideOtherPacks(vsCompPack);
                break;
            }
            case PackTypes.VSHUMAN:
            {
                pageMax = vsHumanPageAmount;
                hideOtherPacks(vsHumanPack);
                break;
            }
        }

        currentPack = _packType;
        pageIndex = 0;
        startSnapping = false;
        flickOrClick = false;
        // resetPage calls UpdateControls while pageIndex is 0, so the arrows fit the first page.
        resetPage();

        if (_packType == PackTypes.MISSION)
        {
            pageIndex = GUIMenuPackMission.getInstance().ActivePack;
            movePage();
            flickOrClick = false;
            // Writing the goal straight to x skips the animation; on the next Update the rounded x
            // equals the goal, which clears startSnapping.
            Vector3 temp = slideContainer.transform.position;
            temp.x = goal;
            slideContainer.transform.position = temp;
        }
    }

    /// <summary>
    /// Maps a pack type to its container; NONE or any other value gives null, which the input
    /// handlers check for.
    /// </summary>
    public GameObject getPack(PackTypes _packType)
    {
        switch(_packType)
        {
            case PackTypes.MISSION:
            { 
                return missionPack;
            }
            case PackTypes.SINGLEPLAYER:
            {
                return singlePlayerPack;
            }
            case PackTypes.VSCOMP:
            {
                return vsCompPack;
            }
            case PackTypes.VSHUMAN:
            {
                return vsHumanPack;
            }
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Hides all four containers and then shows the given one; null leaves all of them hidden, as
    /// the game-start code in the pack menus uses.
    /// </summary>
    public void hideOtherPacks(GameObject _currentPack)
    {
        GUIBase.hideGUIElementContainer(missionPack);
        GUIBase.hideGUIElementContainer(singlePlayerPack);
        GUIBase.hideGUIElementContainer(vsCompPack);
        GUIBase.hideGUIElementContainer(vsHumanPack);

        if(_currentPack != null)
        {
            GUIBase.showGUIElementContainer(_currentPack);
        }
    }

    /// <summary>
    /// Division by a zero touch deltaTime can give infinity, or NaN for a zero delta; such a move
    /// is treated as zero.
    /// </summary>
    float clampTouch(float _position)
    {
        if (float.IsInfinity(_position) || float.IsNaN(_position))
            return 0;
        else
            return _position;
    }

    /// <summary>
    /// Acts only in the MissionMapBase state. A slide moves the container and, past 5 units, flags
    /// the pack's buttons as sliding. A touch release snaps to the nearest page unless a click or
    /// flick is in progress, and clears the sliding flags. A flick steps one page and also clears
    /// the flags.
    /// </summary>
    public void OnInput(object sender, InputEvent data)
    {
        if (GUIBase.getGUIBase().GuiState == GUIState.MissionMapBase)
        {
            if (data.InputType == InputTypes.SLIDED)
            {

                // The touch delta is scaled by frame time over touch time and then divided by 8;
                // e.g. a delta.x of 40 with equal times moves the container 5 units.
                Vector2 tempDelta = (((Touch)data.CurrentValue).deltaPosition * (Time.deltaTime / ((Touch)data.CurrentValue).deltaTime))/8.0f;
                slideContainer.transform.Translate(clampTouch(tempDelta.x), 0.0f, 0.0f);  

                GameObject pack = getPack(currentPack);
                // The same scaled delta without the divide by 8 decides sliding, e.g. 40 exceeds
                // the 5-unit threshold.
                float slideDeltaX = clampTouch(((Touch)data.CurrentValue).deltaPosition.x * (Time.deltaTime / ((Touch)data.CurrentValue).deltaTime));
                if (pack != null)
                {
                    if (slideDeltaX > 5.0f || slideDeltaX < -5.0f)
                    {
                        // Every GUIButton under the pack is flagged as sliding; the TOUCHED and
                        // FLICKED branches clear the flag again.
                        Component[] fields = pack.GetComponentsInChildren(typeof(GUIButton));
                        if (fields != null && fields.Length > 0)
                        {
                            foreach (Component tempField in fields)
                            {
                                if (tempField is GUIButton)
                                {
                                    ((GUIButton)tempField).setIsSliding(true);
                                }
                            }
                        }
                    }
                }
            }
            if (data.InputType == InputTypes.TOUCHED)
            {
                if (flickOrClick == false)
                {
                    // Nearest page from the position: x = -330 gives -1.65, which rounds to -2 and
                    // negates to page 2; movePage then clamps it.
                    pageIndex = Mathf.RoundToInt(slideContainer.transform.position.x / RANGE_BASE) * -1;
                    movePage();
                }

                GameObject pack = getPack(currentPack);
                if (pack != null)
                {
                    Component[] buttons = pack.GetComponentsInChildren(typeof(GUIButton));
                    if (buttons != null && buttons.Length > 0)
                    {
                        foreach (Component tempButton in buttons)
                        {
                            if (tempButton is GUIButton)
                            {
                                ((GUIButton)tempButton).setIsSliding(false);
                            }
                        }
                    }
                }
            }
            if (data.InputType == InputTypes.FLICKED)
            {
                // A positive lastDeltaX steps back one page and a negative one steps forward; zero
                // keeps the page but still sets flickOrClick.
                if (InputManager.lastDeltaX > 0)
                {
                    pageIndex--;
                    movePage();
                }
                else if (InputManager.lastDeltaX < 0)
                {
                    pageIndex++;
                    movePage();
                }
                // Set after the step, so the following TOUCHED does not recompute the page from
                // the mid-snap position.
                flickOrClick = true;
                GameObject pack = getPack(currentPack);
                if (pack != null)
                {
                    Component[] buttons = pack.GetComponentsInChildren(typeof(GUIButton));
                    if (buttons != null && buttons.Length > 0)
                    {
                        foreach (Component tempButton in buttons)
                        {
                            if (tempButton is GUIButton)
                            {
                                ((GUIButton)tempButton).setIsSliding(false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clamps first so the goal stays inside the page range; e.g. pageIndex 4 with a pageMax of 3
    /// gives a goal of -600.
    /// </summary>
    void movePage()
    {
        clampPageIndex();
        goal = -pageIndex * RANGE_BASE;
        startSnapping = true;
        UpdateControls();
    }

    void resetPage()
    {
        slideContainer.transform.position = new Vector3(0.0f, slideContainer.transform.position.y, slideContainer.transform.position.z);
        UpdateControls();
    }

    void Update()
    {
        if (GUIBase.getGUIBase().GuiState == GUIState.MissionMapBase)
        {
            if (startSnapping == true)
            {
                // Mathf.Lerp clamps t to [0, 1], so a long frame lands on the goal instead of
                // overshooting it.
                float posX = Mathf.Lerp(slideContainer.transform.position.x, goal, CLICK_FLICK_SPEED * Time.deltaTime);
                Vector3 vec = new Vector3(posX, slideContainer.transform.position.y, slideContainer.transform.position.z);
                slideContainer.transform.position = vec;
                // Snapping ends once x rounds to the goal, e.g. x = -400.3 for a goal of -400, and
                // that also re-enables snap-on-release.
                if (Mathf.RoundToInt(slideContainer.transform.position.x) == (int)goal)
                {
                    startSnapping = false;
                    flickOrClick = false;
                }
            }
        }
    }

    /// <summary>
    /// The left arrow is hidden on pageMin and shown elsewhere, and the paid-missions button takes
    /// its place on firstPage only when pageMin is below zero. The right arrow is hidden only on
    /// pageMax.
    /// </summary>
    void UpdateControls()
    {
        if (pageIndex == firstPage && pageMin < 0)
        {
            GUIBase.hideGUIElementContainer(guiElementLeft);
            GUIBase.showGUIElementContainer(guiElementPaidMissions);
        }
        else
        {
            GUIBase.hideGUIElementContainer(guiElementPaidMissions);
            if (pageIndex != pageMin)
            {
                GUIBase.showGUIElementContainer(guiElementLeft);
            }
            else
            {
                GUIBase.hideGUIElementContainer(guiElementLeft);
            }
        }
        if (pageIndex == pageMax)
        {
            GUIBase.hideGUIElementContainer(guiElementRight);
        }
        else
        {
            GUIBase.showGUIElementContainer(guiElementRight);
        }
    }

    void clampPageIndex()
    {
        // Clamps to [pageMin, pageMax]; e.g. -1 becomes 0 when pageMin is 0.
        pageIndex = pageIndex < pageMin ? pageMin : (pageIndex > pageMax ? pageMax : pageIndex);
    }

    /// <summary>
    /// Looks up the scene object by name on every call; GameObject.Find only returns active
    /// objects.
    /// </summary>
    public static GUIMenuMissionMapBase getInstance()
    {
        return (GUIMenuMissionMapBase)GameObject.Find("Menu_Mission_Map_Base").GetComponent(typeof(GUIMenuMissionMapBase));
    }
}
