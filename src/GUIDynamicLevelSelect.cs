/*
 * Lays out a mission map of 15 regular level buttons in a 3 by 5 grid, plus two bonus buttons
 * below the grid, each button with three star icons. Start builds all objects once, in a fixed
 * order, so list positions match level ids. Init refreshes the map for one pack: it shows stars
 * from stored scores, enables unlocked buttons, and unlocks each bonus level from the regular
 * scores. The buttons call OnClickMissionCallback, which maps the clicked object back to its
 * index, checks the unlock again, and starts the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIDynamicLevelSelect: MonoBehaviour
{
    /// <summary>
    /// Sets the top row's y position, from which a quarter of the camera's orthographic size is
    /// taken away.
    /// </summary>
    private const int POS_TOP = 336;
    private const int POS_BOTTOM = 244;
    private const int LEVEL_MAX_Y = 3;
    private const int LEVEL_MAX_X = 5;
    private const int LEVEL_MAX = 15;
    
    public GameObject guiLevelSelectPrefab;
    public GameObject guiLevelExtra2Prefab;
    public GameObject guiLevelExtra3Prefab;
    public GameObject guiLevelStarPrefab;

    /// <summary>
    /// Indexed by level id: 0–14 are the grid buttons, and 15 and 16 are the bonus buttons.
    /// </summary>
    private List<GameObject> levelSelectObjs;
    /// <summary>
    /// Three stars per level in creation order, so star j of level i sits at i*3 + j.
    /// </summary>
    private List<GameObject> levelStarObjs;
    
    /// <summary>
    /// Holds number labels only for the 15 regular levels; the bonus buttons have none.
    /// </summary>
    private List<TextField> levelMissioNos;
    
    private int levelPack;
    
    /// <summary>
    /// Computed in Init and read again in OnClickMissionCallback, so clicks use the flags from the
    /// last Init.
    /// </summary>
    private bool allLevelsTwoStars = true;
    private bool allLevelsThreeStars = true;
    

    private float scale;

    // Use this for initialization
    private void Start ()
    {
        levelSelectObjs = new List<GameObject>();
        levelStarObjs = new List<GameObject>();
        levelMissioNos = new List<TextField>();
        
        // uiWidth is half the visible width in world units, since the orthographic size is half
        // the height.
        float aspectRatio = InputManager.getInputManager().getUiCamera().aspect;
        float orthoSize	= InputManager.getInputManager().getUiCamera().orthographicSize;
        float uiWidth = (aspectRatio) * orthoSize;
        Vector3 pos = new Vector3(0.0f, 0.0f, 40.0f);
		
        pos.y = POS_TOP - (orthoSize / 4.0f);
        // Example: aspect 1.5 and size 160 give uiWidth 240, offset 480/6 = 80, first column at
        // -160 and top row at 336 - 40 = 296.
        int levelOffsetX = (int)(uiWidth * 2) / 6;
        int levelBeginX = (int) (-uiWidth+levelOffsetX);
        pos.x = levelBeginX;

        const int levelOffsetY = -23;
        
        // Integer division rounds down to a multiple of 10: -23 gives -20, so scale is
        // min(|scaleX|, 20), which is 20 in the example above.
        float scaleX = levelOffsetX/10*10;
        float scaleY = levelOffsetY/10*10;
        scale = Mathf.Min(System.Math.Abs(scaleX), System.Math.Abs(scaleY));

        levelSelectObjs.Capacity = LEVEL_MAX_Y * LEVEL_MAX_X + 2;
        levelMissioNos.Capacity = LEVEL_MAX;
        levelStarObjs.Capacity = levelSelectObjs.Capacity*3;
        
        for(int y = 0; y < LEVEL_MAX_Y; y++)
        {
            for(int x = 0; x < LEVEL_MAX_X; x++)
            {
                int levelId = y*LEVEL_MAX_X + x;
                CreateDynamicLevelIcon(levelId, pos);
                
                pos.x += levelOffsetX;
            }
            pos.y += levelOffsetY;
            pos.x = levelBeginX;
        }
        
		// -23/6 is -3 in integer arithmetic, so the bonus row sits 3 units above the next grid
		// row. The second bonus icon goes three column widths to the right of the first.
		pos.y -= levelOffsetY/6;
        pos.x += levelOffsetX/2;
        CreateSpecialLevelIcon(LEVEL_MAX, pos);        
        pos.x += levelOffsetX*3;
        CreateSpecialLevelIcon(LEVEL_MAX + 1, pos);
    }

    /// <summary>
    /// Needs Start to have filled the lists; Clear and the loop index into them directly.
    /// </summary>
    public void Init(int levelPack)
    {
        Clear();
        
        this.levelPack = levelPack;
        
        GUIMenuPackMission.getInstance().ActivePack = this.levelPack;
        int unlockedLevel = StorageManager.getUnlockedLevel(GUIMenuPackMission.getInstance().ActivePack);

        allLevelsTwoStars = true;
        allLevelsThreeStars = true;
        for(int i = 0; i < LEVEL_MAX + 2; i++)
        {
            GameObject levelObj = levelSelectObjs[i];
            levelObj.renderer.enabled = true;
            
            int score = StorageManager.getScore(GUIMenuPackMission.getInstance().ActivePack, i);
            for(int j = 0; j < 3; j++)
            {
                // Score is read as a star count: a score of 2 shows stars 0 and 1 and hides star
                // 2.
                levelStarObjs[i*3 + j].renderer.enabled = (j < score);
            }

            bool levelUnlocked;
            if (i < LEVEL_MAX)
            {
                levelUnlocked = i <= unlockedLevel;
                levelMissioNos[i].RendererEnabled = true;
                Vector3 pos = levelMissioNos[i].Position;
                // Unlocked labels get z -1 and locked ones z 1, moving the number along the view
                // axis relative to its button.
                pos.z = levelUnlocked ? -1 : 1;
                levelMissioNos[i].Position = pos;
                
                // Regular levels come before indexes 15 and 16 in this loop, so both flags are
                // final by the time the bonus buttons are checked.
                if (score<2)
                {
                    allLevelsTwoStars = false;
                    allLevelsThreeStars = false;
                } else if (score < 3)
                {
                    allLevelsThreeStars = false;
                }
            } else
            {
                // Level 15 needs at least 2 stars on every regular level, and level 16 needs 3 on
                // every one.
                levelUnlocked = ((i == LEVEL_MAX) && allLevelsTwoStars) || ((i == LEVEL_MAX+1) && allLevelsThreeStars);
            }
            
            GUIButton button = (GUIButton) levelObj.GetComponent(typeof (GUIButton));
            if (button != null)
            {
                if (levelUnlocked)
                {
                    button.Enable();
                } else
                {
                    button.Disable();
                }
            }
        }
    }
    
    private void CreateDynamicLevelIcon(int levelId, Vector3 position)
    {
        Quaternion rot = guiLevelSelectPrefab.transform.localRotation;
        GameObject obj = (GameObject)Instantiate(guiLevelSelectPrefab, position, rot);
        obj.name = "Mission " + levelId;
        obj.transform.parent = this.transform;
        obj.renderer.enabled = false;

        GUIButton button = (GUIButton) obj.GetComponent(typeof (GUIButton));
        if (button != null)
        {
            button.Enable();
            button.SetOnClickCallback(OnClickMissionCallback);
        }

        Vector3 lScale = new Vector3(scale, scale, 1.0f);
        
        // Stars are spaced scale/70 apart and centred: with scale 20 they sit at x -0.29, 0 and
        // 0.29, and y -0.14.
        Vector3 starPos = new Vector3(0.0f, scale/-140.0f, -0.1f);
        starPos.x = scale/-70.0f;
        for(int i = 0; i < 3; i++)
        {
            GameObject levelStarObj = (GameObject)Instantiate(guiLevelStarPrefab);
            levelStarObj.transform.parent = obj.transform;
            levelStarObj.transform.localPosition = starPos;
            levelStarObj.renderer.enabled = false;
            levelStarObjs.Add(levelStarObj);
            
            // Subtracting a negative step moves each star to the right.
            starPos.x -= scale/-70.0f;
        }
        
        TextField numberTf = TextCreator.GetInstance().CreateTexField(obj.transform, (levelId+1).ToString());
        numberTf.HAlign = HAlignment.Center;
        numberTf.Size = 6;
        numberTf.Position = new Vector3(0.0f, scale/100.0f, 1.0f);
        levelMissioNos.Add(numberTf);
        
        levelSelectObjs.Add(obj);
        // The scale is set after the stars and label are parented, so it grows them too.
        obj.transform.localScale = lScale;
    }
    
    private void CreateSpecialLevelIcon(int levelId, Vector3 position)
    {
        Quaternion rot = guiLevelSelectPrefab.transform.localRotation;
        GameObject obj = null;
        // Only ids 15 and 16 have a prefab; any other id leaves obj null.
        if (levelId == LEVEL_MAX)
        {
            obj = (GameObject)Instantiate(guiLevelExtra2Prefab, position, rot);
        } else if (levelId == LEVEL_MAX + 1)
        {
            obj = (GameObject)Instantiate(guiLevelExtra3Prefab, position, rot);
        }
        
        obj.name = "Mission " + levelId;
        obj.transform.parent = this.transform;
        obj.renderer.enabled = false;

        GUIButton button = (GUIButton) obj.GetComponent(typeof (GUIButton));
        if (button != null)
        {
            button.Enable();
            button.SetOnClickCallback(OnClickMissionCallback);
        }
        
        // Bonus stars start at -scale/1000 and step scale/116 to the right, each at 1.25 times the
        // prefab's scale.
        Vector3 starPos = new Vector3(0.0f, scale/400.0f, -0.1f);
        starPos.x = scale/-1000.0f;
        for(int i = 0; i < 3; i++)
        {
            GameObject levelStarObj = (GameObject)Instantiate(guiLevelStarPrefab);
            levelStarObj.transform.parent = obj.transform;
            levelStarObj.transform.localPosition = starPos;
            levelStarObj.transform.localScale = levelStarObj.transform.localScale*1.25f;
            levelStarObj.renderer.enabled = false;
            levelStarObjs.Add(levelStarObj);
            
            starPos.x -= scale/-116.0f;
        }
        
        levelSelectObjs.Add(obj);
    }
    
    public void OnClickMissionCallback(GameObject clickedComponent)
    {
        int level = 0;
        // The list index is the level id; if the object is not found, level ends equal to the
        // list's count.
        foreach (GameObject levelSelectObj in levelSelectObjs)
        {
            if(levelSelectObj.Equals(clickedComponent))
            {
                break;    
            }
            level++;
        }

        int unlockedLevel = StorageManager.getUnlockedLevel(GUIMenuPackMission.getInstance().ActivePack);
        // Repeats the unlock rules from Init, since the button being enabled is the only other
        // guard.
        if(level <= unlockedLevel || ((level == LEVEL_MAX) && allLevelsTwoStars) || 
            ((level == LEVEL_MAX+1) && allLevelsThreeStars))
        {
            Mission mission = new Mission(levelPack, level);
            if(mission != null && mission.BoardColors != null)
            {
                GUIBase.getGUIBase().ChangeGUIState(GUIState.Game);
                GUIGame.getInstance().initInGameGUI(GameModes.MISSION);
                // Passes the length of the first row of BoardColors, then the number of rows.
                GameLoop.getGameLoop().StartGame(mission.BoardColors[0].Length, 
                    mission.BoardColors.Length, GameModes.MISSION, mission, 
                    mission.GetPlayerStartPositions());
            }
        }
    }

    public void Clear()
    {
        // Hides only the 15 regular levels; Init enables all 17 buttons again before setting their
        // states.
        for(int i=0; i<LEVEL_MAX; i++)
        {
            levelSelectObjs[i].renderer.enabled = false;
            for(int j=0; j<3; j++)
            {
                levelStarObjs[i*3 + j].renderer.enabled = false;
            }
            
            levelMissioNos[i].RendererEnabled = false;
        }
    }
    
    public static GUIDynamicLevelSelect getInstance()
    {
        // Searches by tag on every call and needs a tagged object that has this component.
        return (GUIDynamicLevelSelect)GameObject.FindGameObjectWithTag("MissionMapContainer").
                GetComponent(typeof (GUIDynamicLevelSelect));
    }
}
