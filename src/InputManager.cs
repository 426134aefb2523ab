/*
 * Turns mouse and touch input into GUI button clicks, swipe events and Back-key navigation, and
 * clamps the game camera over the board. A press ray-casts through the UI camera and remembers
 * every GUIButton on the hit object. A release clicks the hit button only if it was among those,
 * then tells all remembered buttons the press ended. Single-touch moves and releases are also
 * raised through InputDetected as slides, flicks or taps.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour {

    public Camera uiCamera;
    public Camera gameCamera;

    /// <summary>
    /// Horizontal touch movement of the last Moved frame, scaled to frame time; it is reset to zero
    /// after each single-touch release.
    /// </summary>
    public static float lastDeltaX;

    /// <summary>
    /// GUIButtons on the object hit by the last press; null while nothing is held.
    /// </summary>
    Component[] downButtons = null;

	//Delgate and event
	public delegate void InputHandler(object sender, InputEvent data);
	public event InputHandler InputDetected;

	protected void OnInput(object sender, InputEvent data)
	{
		// Copying the delegate first means a handler unsubscribing between the check and the call
		// cannot cause a null call. The event reports this manager as sender, whatever sender was
		// passed.
		InputHandler handler = InputDetected;
		if (handler != null)
		{
			handler(this, data);
		}
	}

	void Awake () {
		downButtons = null;
	}
	
	// Update is called once per frame
	public void Update () {
		if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)) {
			Ray ray;
			if (Input.GetMouseButtonUp(0)) {
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			} else {
				ray = uiCamera.ScreenPointToRay(Input.GetTouch(0).position);
			}
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100.0f)) {
				GameObject go = hit.collider.gameObject;
				if(go.GetComponents(typeof(GUIButton)).Length > 0) {
					GUIButton guiB =(GUIButton) go.GetComponents(typeof(GUIButton))[0];
					// A click needs the press and the release on the same button, so dragging off
					// or onto a button does not click.
					if(isDownComponent(guiB)) {
						guiB.OnClick(go);
					}
				}
			}
			
			// Every held button gets its release, even when the pointer ended elsewhere or hit
			// nothing.
			if (downButtons != null) {
				foreach (GUIButton guiB in downButtons) {
					guiB.OnMouseUpCustom();
				}
				downButtons = null;
			}
		}
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
			Ray ray;
			if (Input.GetMouseButtonDown(0)) {
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			} else {
                ray = uiCamera.ScreenPointToRay(Input.GetTouch(0).position);
			}
			
			RaycastHit hit;
			Component[] temp = null;
			if (Physics.Raycast(ray, out hit, 100.0f)) {
				GameObject go = hit.collider.gameObject;
				temp = go.GetComponents(typeof(GUIButton));

				downButtons = temp;
				for(int j = 0; j < temp.Length; j++) {
					((GUIButton)temp[j]).OnMouseDown();
				}
			}
		}
		
		if(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved) {
            // Scales the touch delta to this frame's duration: 12 pixels over a 0.032 s touch
            // interval with a 0.016 s frame gives 6.
            lastDeltaX = Input.GetTouch(0).deltaPosition.x * (Time.deltaTime / Input.GetTouch(0).deltaTime);

			OnInput(this, new InputEvent(InputTypes.SLIDED, Input.GetTouch(0)));
		}else if(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended) {
            // A final speed beyond 5 either way counts as a flick, and anything slower as a tap,
            // so a slow drag also ends as TOUCHED.
            if (lastDeltaX > 5)
            {
                OnInput(this, new InputEvent(InputTypes.FLICKED, Input.GetTouch(0)));
            }
            else if (lastDeltaX < -5)
            {
                OnInput(this, new InputEvent(InputTypes.FLICKED, Input.GetTouch(0)));
            }
            else
            {
                OnInput(this, new InputEvent(InputTypes.TOUCHED, Input.GetTouch(0)));
            }
            lastDeltaX = 0.0f;
		}
		
        // Back key: in game it closes the pause menu or abandons the level. From Info it goes to
        // the start screen, from the start screen it quits, and elsewhere it steps to the
        // preceding GUIState value.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GUIBase.getGUIBase().GuiState == GUIState.Game)
            {
                
                if (GUIGame.getInstance().isPaused)
                {
                    GUIGame.getInstance().HidePauseMenu(true);

                }
                else
                {
                    // This is read before clearInGameGUI runs; a level not yet at its end is saved
                    // as cancelled.
                    bool wasEndgame = GUIGame.getInstance().isEndgame;

                    GUIGame.getInstance().clearInGameGUI();
            
                    if (!wasEndgame)
                    {
                        MissionManager.saveCancelCurrentLevel(GameLoop.getGameLoop().GetBoard().GameMode);
                    }

                    // If the tutorial popup does not fade out, it is removed outright.
                    if (!TutorialManager.Instance.FadeOutPopup())
                    {
                        TutorialManager.Instance.RemovePopup();
                    }
                    
                    GUIBase.getGUIBase().ChangeToPreviousGUIState();

                    if (GUIGame.getInstance().CurrentGameMode == GameModes.MISSION)
                    {
                        if (GUIMenuMissionMapBase.getInstance().ActivePack.Equals(PackTypes.MISSION))
                        {
                            GUIDynamicLevelSelect.getInstance().Init(GUIMenuPackMission.getInstance().ActivePack);

                        }
                    }
                }


            }
            else if (GUIBase.getGUIBase().GuiState == GUIState.Info)
            {
                GUIBase.getGUIBase().ChangeGUIState(GUIState.SartScreen);
            }
            else if (GUIBase.getGUIBase().GuiState == GUIState.SartScreen)
            {
                Application.Quit();
                
            }
            else
            {
                GUIBase.getGUIBase().ChangeGUIState((GUIState)(GUIBase.getGUIBase().GuiState - 1));
            }
        }
    }
    /// <summary>
    /// Clamps the camera using view size, board size and a margin of cells. With orthographicSize 5
    /// and aspect 1.5 the view is 15 wide, so a 20-wide board with 1-unit cells and margin 3 limits
    /// x to ±14.5. The y axis is clamped the same way around GUIBase.CAM_POS_GAME_UI.
    /// </summary>
    public void ClipCameraPosition(int _minMargin = 3)
    {
        Board brd = GameLoop.getGameLoop().GetBoard();
        float camSize = gameCamera.orthographicSize * 2;
        float camWidth = camSize * gameCamera.aspect;

        int boardWidth = brd.GetWidth();
        int boardHeight = brd.GetHeight();

        float cellWidth = brd.GetCellWidth();
        float cellHeight = brd.GetCellHeight();

        Vector3 camPos = gameCamera.transform.position;

        float maxValueX = ((camWidth + boardWidth) / 2.0f) - (cellWidth * _minMargin);
        if (camPos.x > maxValueX)
        {
            camPos.x = maxValueX;
        }

        float minValueX = -((camWidth + boardWidth) / 2.0f) + (cellWidth * _minMargin);
        if (camPos.x < minValueX)
        {
            camPos.x = minValueX;
        }

        

        float maxValueY = GUIBase.CAM_POS_GAME_UI + ((camSize + boardHeight) / 2.0f) - (cellHeight * _minMargin);
        if (camPos.y > maxValueY)
        {
            camPos.y = maxValueY;
        }

        float minValueY = GUIBase.CAM_POS_GAME_UI - ((camSize + boardHeight) / 2.0f) + (cellHeight * _minMargin);
        
        if (camPos.y < minValueY)
        {
            camPos.y = minValueY;
        }


        gameCamera.transform.position = camPos;
    }
    /// <summary>
    /// Returns true when the button was among those pressed, comparing it by Equals against each
    /// held one.
    /// </summary>
    private bool isDownComponent(GUIButton _comp)
    {
        if (downButtons != null)
        {
            for(int i = 0; i < downButtons.Length; i++)
            {
                if(((GUIButton)downButtons[i]).Equals(_comp))
                {
                    return true;
                }
            }
        }
        return false;

    }
    // GETTERS

    public static InputManager getInputManager() {
        // Looks up ScriptContainer on every call; nothing is cached.
        return (InputManager)GameObject.Find("ScriptContainer").GetComponent(typeof(InputManager));
    }

    public Camera getUiCamera() { return this.uiCamera; }

    
}
