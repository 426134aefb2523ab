// Builds the game's scene in code, as the engine's scene file would: every object the scripts
// find by name or tag, with its components and public fields. Art and sound are blank
// placeholders; buttons are quads with a box collider.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build resets the engine, recreates the whole scene and calls Engine.Load only after every object
/// exists and every field is wired; the helpers below only create objects and set fields.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Only the texture's square size differs between calls: 64 for quads, 512 for text materials
    /// and 1024 for the tile material.
    /// </summary>
    static Material Blank(int size)
    {
        return new Material { name = "Blank", mainTexture = new Texture { width = size, height = size } };
    }

    /// <summary>
    /// Positions are world coordinates set before parenting, which is why callers add the menu's y
    /// to each child rather than giving offsets; w and h become the x and y scale, and z scale
    /// stays 1.
    /// </summary>
    static GameObject Node(string name, Transform parent, float x, float y, float z = 0, float w = 1, float h = 1)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        go.transform.localScale = new Vector3(w, h, 1);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static GameObject Quad(string name, Transform parent, float x, float y, float w, float h, float z = 0)
    {
        // The quad's size comes from its scale, so Quad(name, t, 0, 0, 12, 8) is the quad mesh
        // stretched 12 by 8.
        GameObject go = Node(name, parent, x, y, z, w, h);
        go.AddComponent<MeshFilter>().sharedMesh = Mesh.Quad();
        go.AddComponent<MeshRenderer>().sharedMaterial = Blank(64);
        return go;
    }

    // A container the game places children in: an unscaled node whose art is a child quad.
    static GameObject Panel(string name, Transform parent, float x, float y, float w, float h, float z = 0)
    {
        // The node keeps scale 1, so children placed in it, such as the pause and end-game
        // buttons, are not stretched by the art's w and h; the art is only their sibling.
        GameObject go = Node(name, parent, x, y, z);
        Quad(name + "_Art", go.transform, x, y, w, h, z);
        return go;
    }

    /// <summary>
    /// Returns the GameObject for menu fields of that type; the default button is 12 by 8.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, float z = 0, float w = 12, float h = 8)
    {
        return Button<GUIButton>(name, parent, x, y, z, w, h).gameObject;
    }

    static T Button<T>(string name, Transform parent, float x, float y, float z = 0, float w = 12, float h = 8) where T : GUIButton
    {
        // Every button is a quad with a BoxCollider; T lets a caller add a GUIButton subtype, as
        // BuildGameGUI does with GUIBoardButton, and set its fields on the returned component.
        GameObject go = Quad(name, parent, x, y, w, h, z);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    static TextMesh Text(string name, Transform parent, float x, float y, float z = 0)
    {
        // Player.VisibleTexts reads the renderer of every object with a TextMesh, so each text
        // node gets a MeshRenderer.
        GameObject go = Node(name, parent, x, y, z);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<TextMesh>();
    }

    static GameObject Prefab(GameObject go)
    {
        // Returns the object it was given, so a constructor call can be wrapped and assigned to a
        // field in one line.
        Engine.MakePrefab(go);
        return go;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    public static void Build()
    {
        // Resetting first means each Build starts from an empty scene rather than adding to the
        // previous one.
        Engine.Reset();

        // Cameras
        GameObject uiCam = Node("UICamera", null, 0, GUIBase.CAM_POS_START_UI, -10);
        // Each camera starts at the height GUIBase's constants give its view: the UI and
        // background cameras over the start menu, the game camera and GameBoard over the game UI;
        // only the UI and background cameras get an Animation.
        Camera uiCamera = uiCam.AddComponent<Camera>();
        uiCam.AddComponent<Animation>();
        GameObject bgCam = Node("BackgroundCamera", null, 0, GUIBase.CAM_POS_START_BG, -20);
        Camera bgCamera = bgCam.AddComponent<Camera>();
        bgCam.AddComponent<Animation>();
        Camera gameCamera = Node("GameCamera", null, 0, GUIBase.CAM_POS_GAME_UI, -10).AddComponent<Camera>();
        Node("GameBoard", null, 0, GUIBase.CAM_POS_GAME_UI);

        // Prefabs of the board
        Tile tilePrefab = BuildTilePrefab();

        // Script container
        GameObject sc = Node("ScriptContainer", null, 0, 0);
        // The same tile prefab goes to GameLoop here and to the tutorials' bang component below.
        GameLoop gameLoop = sc.AddComponent<GameLoop>();
        gameLoop.prefabTile = tilePrefab;
        InputManager input = sc.AddComponent<InputManager>();
        input.uiCamera = uiCamera;
        input.gameCamera = gameCamera;
        TextCreator text = sc.AddComponent<TextCreator>();
        // The glyph prefab is a unit quad; TextCreator's three colour materials are separate blank
        // 512-square materials.
        text.m_textPrefab = Prefab(Quad("Glyph", null, 0, 0, 1, 1));
        text.m_whiteMaterial = Blank(512);
        text.m_greenMaterial = Blank(512);
        text.m_redMaterial = Blank(512);
        SharedMaterialManager materials = sc.AddComponent<SharedMaterialManager>();
        SetMaterialLayout(materials);
        sc.AddComponent<WebRequestManager>();
        sc.AddComponent<InAppBillingPlugin>();
        sc.AddComponent<InAppBillingManager>();
        AudioManager audio = sc.AddComponent<AudioManager>();
        // Both AudioSources sit on the ScriptContainer: the music source loops a 60-second clip,
        // and every effect and the won clip share the second source.
        audio.musicSource = sc.AddComponent<AudioSource>();
        audio.musicSource.clip = Clip("Music", 60);
        audio.musicSource.loop = true;
        audio.sfxSource = sc.AddComponent<AudioSource>();
        audio.buttonPressClip = Clip("ButtonPress", 0.2f);
        audio.clearFieldClip = Clip("ClearField", 0.2f);
        audio.starClip = Clip("Star", 0.3f);
        audio.wonClip = Clip("Won", 2);
        TutorialManager tutorials = sc.AddComponent<TutorialManager>();
        // The tutorials are parented to the ScriptContainer; the single pop-up is a prefab, not
        // placed in the scene.
        tutorials.tutorials = BuildTutorials(sc.transform, tilePrefab);
        tutorials.popUps = new PopUpTutorial[] { BuildPopUp("PopUpIntro") };

        GUIBase guiBase = Node("GUI_Container", null, 0, 0).AddComponent<GUIBase>();
        guiBase.uicamera = uiCamera;
        guiBase.backgroundcamera = bgCamera;
        // The GUI container exists before the menus, which are built in this order, each under its
        // own root node at its camera height.
        guiBase.guiStyle = new GUIStyle();

        BuildMainMenu();
        BuildInfoMenu();
        BuildGameModeMenu();
        BuildMissionMapBase();
        BuildMissionMap();
        BuildGameGUI();
        BuildPromoOverlay();

        // Loading comes last, after every field the scripts read has been assigned.
        Engine.Load();
    }

    static Tile BuildTilePrefab()
    {
        // The Tile node becomes a prefab only at the end, after its parts and effect are assigned;
        // small and castle parts are 5 units, the others 10.
        GameObject go = Node("Tile", null, 0, 0);
        Tile tile = go.AddComponent<Tile>();
        tile.smallPrefab = Prefab(Quad("Tile_Small", null, 0, 0, 5, 5));
        tile.bigPrefab = Prefab(Quad("Tile_Big", null, 0, 0, 10, 10));
        tile.bigCastlePrefab = Prefab(Quad("Tile_Castle", null, 0, 0, 5, 5));
        tile.reachPointPrefab = Prefab(Quad("Tile_ReachPoint", null, 0, 0, 10, 10));
        tile.inFrontOfWhiteCastlePrefab = Prefab(Quad("Tile_FrontWhite", null, 0, 0, 10, 10));
        tile.inFrontOfBlackCastlePrefab = Prefab(Quad("Tile_FrontBlack", null, 0, 0, 10, 10));
        GameObject effect = Prefab(Node("Tile_Effect", null, 0, 0));
        tile.materialChangeEffect = effect.AddComponent<ParticleSystem>();
        // The material-change effect lasts 0.5 seconds.
        tile.materialChangeEffect.duration = 0.5f;
        Prefab(go);
        return tile;
    }

    static void SetMaterialLayout(SharedMaterialManager m)
    {
        m.tileMaterial = Blank(1024);
        // tileTextureSize matches the 1024-square Blank texture given to tileMaterial; the
        // remaining counts and sizes are passed to SharedMaterialManager as they stand.
        m.tileTextureSize = 1024;
        m.multiPatchTileWidth = 32;
        m.multiPatchTileHeight = 32;
        m.singlePatchTileHeight = 64;
        m.castleTileHeight = 64;
        m.multipatchTileCount = 20;
        m.multipatchRowCount = 5;
        m.singlePatchTileCount = 4;
        m.singlePatchRowCount = 4;
        m.castleTileCount = 32;
        m.castleRowCount = 8;
        m.castleStreetTileCount = 20;
        m.backgroundCols = 6;
        m.backgroundCount = 6;
    }

    static Tutorial[] BuildTutorials(Transform parent, Tile tilePrefab)
    {
        // One bang prefab is shared by all four tutorials below, each with two steps named
        // Tutorial_<kind>_Step1 and Tutorial_<kind>_Step2.
        GameObject bang = Prefab(Quad("Tutorial_Bang", null, 0, 0, 4, 4));
        var kinds = new[] {
            new { name = "QuickSP", type = FinalQuickTutorialStep.QuickTutorialType.SP },
            new { name = "QuickPvE", type = FinalQuickTutorialStep.QuickTutorialType.PvE },
            new { name = "QuickPvP", type = FinalQuickTutorialStep.QuickTutorialType.PvP },
            new { name = "MissionIntro", type = (FinalQuickTutorialStep.QuickTutorialType)(-1) } };
        List<Tutorial> result = new List<Tutorial>();
        foreach (var kind in kinds)
        {
            Tutorial tutorial = Node("Tutorial_" + kind.name, parent, 0, 0).AddComponent<Tutorial>();
            tutorial.tutorialName = kind.name;
            // Both step quads are 40 by 10 units, 30 above the game camera's height at z -3.
            GameObject first = Quad("Tutorial_" + kind.name + "_Step1", null, 0, GUIBase.CAM_POS_GAME_UI + 30, 40, 10, -3);
            TutorialStep step1 = first.AddComponent<TutorialStep>();
            // The first step asks for Roses and adds bangs for Roses with the tile prefab; the
            // last step accepts all six colours and records the kind.
            step1.actionToPerform = new Tile.Type[] { Tile.Type.Roses };
            TutorialAddBangsForColor bangs = first.AddComponent<TutorialAddBangsForColor>();
            bangs.bangPrefab = bang;
            bangs.tilePrefab = tilePrefab;
            bangs.colors = new Tile.Type[] { Tile.Type.Roses };
            GameObject last = Quad("Tutorial_" + kind.name + "_Step2", null, 0, GUIBase.CAM_POS_GAME_UI + 30, 40, 10, -3);
            FinalQuickTutorialStep step2 = last.AddComponent<FinalQuickTutorialStep>();
            step2.actionToPerform = new Tile.Type[] { Tile.Type.Grass, Tile.Type.Water, Tile.Type.Wheat, Tile.Type.Candy, Tile.Type.Stone, Tile.Type.Roses };
            step2.tutType = kind.type;
            // Each step object becomes a prefab only here, after its components are set, and the
            // tutorial keeps the TutorialStep found on it.
            tutorial.steps = new TutorialStep[] { Prefab(first).GetComponent<TutorialStep>(), Prefab(last).GetComponent<TutorialStep>() };
            result.Add(tutorial);
        }
        return result.ToArray();
    }

    static PopUpTutorial BuildPopUp(string name)
    {
        GameObject go = Quad("PopUp_" + name, null, 0, 0, 80, 60, 3);
        PopUpTutorial popUp = go.AddComponent<PopUpTutorial>();
        popUp.name = name;
        // With the cameras at negative z, the continue button at z 2 is nearer than the modal
        // layer at 2.5, which is nearer than the pop-up's art at 3.
        Button("GUI_Button_PopUp_Continue", go.transform, 0, -20, 2);
        // The panel covers the screen and takes the touches behind it.
        Quad("PopUp_Modal_Layer", go.transform, 0, 0, 200, 120, 2.5f).AddComponent<BoxCollider>();
        AnimationClip fade = new AnimationClip();
        // The fade shrinks x scale from 80, the pop-up's width, to 0 over 0.3 seconds; the event
        // at 0.3 seconds calls RemovePopup once the shrink ends, and the clip is stored as
        // "PopupFadeOutAnimation".
        fade.SetCurve(string.Empty, typeof(Transform), "localScale.x", AnimationCurve.EaseInOut(0, 80, 0.3f, 0));
        fade.AddEvent(new AnimationEvent { time = 0.3f, functionName = "RemovePopup" });
        go.AddComponent<Animation>().AddClip(fade, "PopupFadeOutAnimation");
        Prefab(go);
        return popUp;
    }

    static void BuildMainMenu()
    {
        // Children sit around the main menu's height y; the nine small buttons form a row 15 units
        // apart from x -60 to 60, 35 below it.
        float y = GUIBase.CAM_POS_START_UI;
        GUIMenuMain menu = Node("Menu_Main", null, 0, y).AddComponent<GUIMenuMain>();
        Transform t = menu.transform;
        menu.guiElementStart = Button("GUI_Button_Start", t, 0, y + 10);
        menu.guiElementInfo = Button("GUI_Button_Info", t, -60, y - 35);
        menu.guiElementPromoCode = Button("GUI_Button_PromoCode", t, -45, y - 35);
        menu.guiElementMusic = Button("GUI_Button_Music", t, -30, y - 35);
        menu.guiElementSFX = Button("GUI_Button_SFX", t, -15, y - 35);
        menu.guiElementWebsite = Button("GUI_Button_Website", t, 0, y - 35);
        menu.guiElementFacebook = Button("GUI_Button_Facebook", t, 15, y - 35);
        menu.guiElementTwitter = Button("GUI_Button_Twitter", t, 30, y - 35);
        menu.guiElementGooglePlus = Button("GUI_Button_GooglePlus", t, 45, y - 35);
        menu.guiElementShare = Button("GUI_Button_Share", t, 60, y - 35);
        GUIButton shop = Button<GUIButton>("GUI_Button_Shop", t, 60, y + 30);
        // shaking is a field of the component, which is why the generic Button is used here.
        shop.shaking = true;
        menu.guiElementShop = shop.gameObject;
        menu.guiCCLogo = Quad("CC_Logo", t, -60, y + 35, 20, 10);
    }

    static void BuildInfoMenu()
    {
        float y = GUIBase.CAM_POS_INFO_UI;
        GUIMenuInfo menu = Node("Menu_Info", null, 0, y).AddComponent<GUIMenuInfo>();
        Transform t = menu.transform;
        menu.guiElementBack = Button("GUI_Button_Info_Back", t, -60, y + 38);
        menu.guiElementDelete = Button("GUI_Button_DeleteAll", t, 30, y - 35);
        menu.guiElementRemoveNoAds = Button("GUI_Button_RemoveNoAds", t, 50, y - 35);
        // The four credit texts are stacked 15 units apart, from y + 25 down to y - 20, with the
        // version text at y - 45.
        menu.developerMesh = Text("Credits_Developer", t, 0, y + 25);
        menu.specialThanksMesh = Text("Credits_SpecialThanks", t, 0, y + 10);
        menu.musicMesh = Text("Credits_Music", t, 0, y - 5);
        menu.alretecMesh = Text("Credits_Studio", t, 0, y - 20);
        menu.versionMesh = Text("Version", t, 0, y - 45);
        menu.versionPadding = 10;
        menu.alretecLogoMesh = Quad("Studio_Logo", t, -40, y - 35, 20, 10);
    }

    static void BuildGameModeMenu()
    {
        float y = GUIBase.CAM_POS_GAME_MODE_UI;
        GUIMenuGameMode menu = Node("Menu_GameMode", null, 0, y).AddComponent<GUIMenuGameMode>();
        Transform t = menu.transform;
        menu.guiElementBack = Button("GUI_Button_GameMode_Back", t, -60, y + 38);
        menu.guiElementMission = Button("GUI_Button_Missions", t, 0, y + 20);
        menu.guiElementSinglePlayerQuick = Button("GUI_Button_Quick_Single", t, -40, y - 10);
        menu.guiElementVSCompQuick = Button("GUI_Button_Quick_VsComputer", t, 0, y - 10);
        menu.guiElementVSHumanQuick = Button("GUI_Button_Quick_VsHuman", t, 40, y - 10);
        // Score and Score_Missions are bare nodes with no components of their own.
        menu.guiContainerScore = Node("Score", t, 60, y + 38);
        menu.guiContainerScore2 = Node("Score_Missions", t, 20, y + 20);
    }

    static void BuildMissionMapBase()
    {
        float y = GUIBase.CAM_POS_MISSION_MAP_BASE_UI;
        GUIMenuMissionMapBase map = Node("Menu_Mission_Map_Base", null, 0, y).AddComponent<GUIMenuMissionMapBase>();
        Transform t = map.transform;
        map.guiElementBack = Button("GUI_Button_MapBase_Back", t, -60, y + 38);
        // Left and right sit at x -62 and 62, either side of the slide container at x 0.
        map.guiElementLeft = Button("GUI_Button_Left", t, -62, y);
        map.guiElementRight = Button("GUI_Button_Right", t, 62, y);
        map.guiElementPaidMissions = Button("GUI_Button_PaidMissions", t, -62, y - 20);
        map.slideContainer = Node("Slide_Container", t, 0, y);
        Transform slide = map.slideContainer.transform;

        GUIMenuPackMission packs = Node("Mission_Pack_Container", slide, 0, y).AddComponent<GUIMenuPackMission>();
        GameObject[] packButtons = new GameObject[6];
        // The six pack buttons keep scale 1 so their background and particle children are not
        // scaled, and are 200 units apart on x, from 0 to 1000; the coming-soon button follows at
        // 1200.
        for (int i = 0; i < 6; i++)
        {
            GUIButton b = Button<GUIButton>("Mission_Pack_" + (i + 1), packs.transform, 200 * i, y, 0, 1, 1);
            GUIMissionPack pack = b.gameObject.AddComponent<GUIMissionPack>();
            pack.missionPackNumber = i + 1;
            pack.animatedBackground1 = Quad("Pack_Background", b.transform, 200 * i, y, 50, 50, 1);
            pack.particles = Node("Pack_Particles", b.transform, 200 * i, y);
            pack.particles.AddComponent<ParticleSystem>();
            // Only packs 5 and 6 (i = 4 and 5) get a buy button and a sign, and each sign records
            // its pack number.
            if (i >= 4)
            {
                pack.buyButton = Quad("GUI_Buy", b.transform, 200 * i, y - 15, 20, 8, -1);
                GUISign sign = Node("Sign_Container", b.transform, 200 * i + 15, y + 15, -1).AddComponent<GUISign>();
                sign.missionPack = i + 1;
                sign.signTextContainer = Node("Sign_Text", sign.transform, 200 * i + 15, y + 15, -1);
            }
            packButtons[i] = b.gameObject;
        }
        packs.mission1 = packButtons[0];
        packs.mission2 = packButtons[1];
        packs.mission3 = packButtons[2];
        packs.mission4 = packButtons[3];
        packs.mission5 = packButtons[4];
        packs.mission6 = packButtons[5];
        packs.commingSoon = Button("Mission_Pack_Coming_Soon", packs.transform, 1200, y, 0, 40, 40);
        map.missionPack = packs.gameObject;
        map.missionPageAmount = 6;

        // The three mode packs share the slide container with the mission packs, all at x 0; their
        // level buttons lie in one row 5 units below y.
        GUIMenuPackSP sp = Node("Pack_SinglePlayer", slide, 0, y).AddComponent<GUIMenuPackSP>();
        sp.level1 = Button("GUI_Button_SP_Field_1", sp.transform, -30, y - 5);
        sp.level2 = Button("GUI_Button_SP_Field_2", sp.transform, 0, y - 5);
        sp.level3 = Button("GUI_Button_SP_Field_3", sp.transform, 30, y - 5);
        map.singlePlayerPack = sp.gameObject;
        GUIMenuPackVsC vsc = Node("Pack_VsComputer", slide, 0, y).AddComponent<GUIMenuPackVsC>();
        vsc.level1 = Button("GUI_Button_VsC_Field_1", vsc.transform, -40, y - 5);
        vsc.level2 = Button("GUI_Button_VsC_Field_2", vsc.transform, -20, y - 5);
        vsc.level3 = Button("GUI_Button_VsC_Field_3", vsc.transform, 0, y - 5);
        vsc.level4 = Button("GUI_Button_VsC_Field_4", vsc.transform, 20, y - 5);
        vsc.level5 = Button("GUI_Button_VsC_Field_5", vsc.transform, 40, y - 5);
        map.vsCompPack = vsc.gameObject;
        GUIMenuPackVsP vsh = Node("Pack_VsHuman", slide, 0, y).AddComponent<GUIMenuPackVsP>();
        vsh.level1 = Button("GUI_Button_VsH_Field_1", vsh.transform, -40, y - 5);
        vsh.level2 = Button("GUI_Button_VsH_Field_2", vsh.transform, -20, y - 5);
        vsh.level3 = Button("GUI_Button_VsH_Field_3", vsh.transform, 0, y - 5);
        vsh.level4 = Button("GUI_Button_VsH_Field_4", vsh.transform, 20, y - 5);
        vsh.level5 = Button("GUI_Button_VsH_Field_5", vsh.transform, 40, y - 5);
        map.vsHumanPack = vsh.gameObject;
    }

    static void BuildMissionMap()
    {
        float y = GUIBase.CAM_POS_MISSION_MAP_UI;
        GUIMenuMissionMap map = Node("Menu_Mission_Map", null, 0, y).AddComponent<GUIMenuMissionMap>();
        map.guiElementBack = Button("GUI_Button_Map_Back", map.transform, -66, y + 43, 0, 8, 6);
        // The level select is a root node found by its tag, not a child of the map; its level,
        // bonus 2, bonus 3 and star prefabs are sized 1, 20, 20 and 0.25.
        GameObject container = Node("Level_Select", null, 0, 0);
        container.tag = "MissionMapContainer";
        GUIDynamicLevelSelect select = container.AddComponent<GUIDynamicLevelSelect>();
        select.guiLevelSelectPrefab = Prefab(LevelButton("Level_Button", 1));
        select.guiLevelExtra2Prefab = Prefab(LevelButton("Level_Button_Bonus2", 20));
        select.guiLevelExtra3Prefab = Prefab(LevelButton("Level_Button_Bonus3", 20));
        select.guiLevelStarPrefab = Prefab(Quad("Level_Star", null, 0, 0, 0.25f, 0.25f));
    }

    static GameObject LevelButton(string name, float size)
    {
        return Button(name, null, 0, 0, 0, size, size);
    }

    static void BuildGameGUI()
    {
        float y = GUIBase.CAM_POS_GAME_UI;
        GUIGame game = Node("Menu_Game", null, 0, y).AddComponent<GUIGame>();
        Transform t = game.transform;
        game.guiElementShare = Button("GUI_Button_Game_Share", t, 62, y + 43, 0, 8, 6);
        game.guiElementPause = Button("GUI_Button_Pause", t, 62, y + 35, 0, 8, 6);

        // Lower z is nearer the cameras at z -10: the pause panel at -5 with its buttons at -6,
        // and the end-game panel at -7 with its buttons at -8.
        game.guiElementPauseMenu = Panel("Pause_Menu", t, 0, y, 60, 40, -5);
        Transform pause = game.guiElementPauseMenu.transform;
        game.guiElementPauseBack = Button("GUI_Button_Pause_Back", pause, -20, y - 5, -6);
        game.guiElementPauseRestart = Button("GUI_Button_Pause_Restart", pause, 0, y - 5, -6);
        game.guiElementPauseNext = Button("GUI_Button_Pause_Next", pause, 20, y - 5, -6);

        // Index i gives boardButtonColor i + 1, so colours run 1 to 6; each row spans x -50 to 25
        // in steps of 15, player 1 at y - 42 and player 2 at y + 42 with isPlayerTwo set.
        string[] colors = { "01_Red", "02_Green", "03_Blue", "04_Yellow", "05_Pink", "06_Brown" };
        game.guiElementPlayer1 = Node("Player1_Buttons", t, 0, y - 42);
        game.guiElementPlayer2 = Node("Player2_Buttons", t, 0, y + 42);
        for (int i = 0; i < colors.Length; i++)
        {
            GUIBoardButton b1 = Button<GUIBoardButton>("GUI_Button_" + colors[i], game.guiElementPlayer1.transform, -50 + 15 * i, y - 42);
            b1.boardButtonColor = i + 1;
            GUIBoardButton b2 = Button<GUIBoardButton>("GUI_Button_P2_" + colors[i], game.guiElementPlayer2.transform, -50 + 15 * i, y + 42);
            b2.boardButtonColor = i + 1;
            b2.isPlayerTwo = true;
        }

        game.guiElementPercentPlayer1 = Panel("Percent_Player1", t, -45, y + 30, 20, 8);
        game.guiElementPercentPlayer2 = Panel("Percent_Player2", t, 45, y + 30, 20, 8);
        // Moves_XY and Moves_X share one position between the two percent panels.
        game.guiElementXY = Panel("Moves_XY", t, 0, y + 30, 30, 8);
        game.guiElementSingleX = Panel("Moves_X", t, 0, y + 30, 15, 8);
        game.guiElementMission = Node("Mission_Goals", t, -62, y + 20);
        // The mission progress prefab is a root node with its icon as a child, made a prefab once
        // both exist.
        GameObject progress = Node("Mission_Progress", null, 0, 0);
        GUIMissionProgress missionProgress = progress.AddComponent<GUIMissionProgress>();
        missionProgress.guiElementIcon = Quad("Mission_Progress_Icon", progress.transform, 0, 0, 5, 5);
        game.prefabMissionProgress = Prefab(progress);

        // Splash_Container is one of the containers Player.Look lists copies under; the six splash
        // prefabs are each 60 by 10.
        game.guiSplashContainer = Node("Splash_Container", t, 0, y, -2);
        game.prefabSplashCollectAll = Prefab(Quad("Splash_CollectAll", null, 0, 0, 60, 10));
        game.prefabSplashCollectMore = Prefab(Quad("Splash_CollectMore", null, 0, 0, 60, 10));
        game.prefabSplashCollectColor = Prefab(Quad("Splash_CollectColor", null, 0, 0, 60, 10));
        game.prefabSplashCollectColorVsC = Prefab(Quad("Splash_CollectColorVsC", null, 0, 0, 60, 10));
        game.prefabSplashReachPoint = Prefab(Quad("Splash_ReachPoint", null, 0, 0, 60, 10));
        game.prefabSplashReachPointVsC = Prefab(Quad("Splash_ReachPointVsC", null, 0, 0, 60, 10));

        game.guiElementEndGame = Panel("End_Game", t, 0, y, 70, 50, -7);
        Transform end = game.guiElementEndGame.transform;
        game.guiElementEndGameBack = Button("GUI_Button_End_Back", end, -20, y - 20, -8);
        game.guiElementEndGameRestart = Button("GUI_Button_End_Restart", end, 0, y - 20, -8);
        game.guiElementEndGameNext = Button("GUI_Button_End_Next", end, 20, y - 20, -8);
        // End_Game_BG is another container Look lists; the result prefabs are 50 by 20 and the
        // mission star 1 by 1.
        game.guiElementEndBG = Node("End_Game_BG", end, 0, y, -8);
        game.prefabPlayer1Won = Prefab(Quad("Player1_Won", null, 0, 0, 50, 20));
        game.prefabPlayer2Won = Prefab(Quad("Player2_Won", null, 0, 0, 50, 20));
        game.prefabDraw = Prefab(Quad("Draw", null, 0, 0, 50, 20));
        game.prefabSPWon = Prefab(Quad("Single_Won", null, 0, 0, 50, 20));
        game.prefabSPLost = Prefab(Quad("Single_Lost", null, 0, 0, 50, 20));
        game.prefabMissionBG = Prefab(Quad("Mission_End", null, 0, 0, 50, 20));
        game.prefabMissionStar = Prefab(Quad("Mission_Star", null, 0, 0, 1, 1));
    }

    static void BuildPromoOverlay()
    {
        OverlayInput overlay = Node("Overlay", null, 0, 0).AddComponent<OverlayInput>();
        // The overlay's parts are children of the Promo_Overlay quad itself, and its modal layer
        // at z -1 lies behind the texts and buttons at -2.
        overlay.guiNameOverlay = Quad("Promo_Overlay", overlay.transform, 0, 0, 80, 40, 0);
        Transform o = overlay.guiNameOverlay.transform;
        overlay.modalLayer = Quad("Modal_Layer", o, 0, 0, 200, 120, -1);
        overlay.modalLayer.AddComponent<BoxCollider>();
        overlay.overlayTitleMesh = Text("Overlay_Title", o, 0, 12, -2);
        overlay.overlayNameMesh = Text("Overlay_Name", o, 0, 2, -2);
        // The name input is a 40 by 8 button placed over the name text.
        overlay.overlayNameBg = Button("GUI_Button_Promo_Input", o, 0, 2, -2, 40, 8);
        overlay.overlayErrorMesh = Text("Overlay_Error", o, 0, -5, -2);
        overlay.overlayOkButton = Button("GUI_Button_Promo_OK", o, 15, -12, -2);
        overlay.overlayCancelButton = Button("GUI_Button_Promo_Cancel", o, -15, -12, -2);
    }
}
