/*
 * xUnit tests that drive the game through a Session fed with text commands ("click" a named
 * object, "key escape", "wait" seconds, "look"). Do and Look return log text that the asserts
 * search. Play helpers press colour buttons, let moves settle, play a game to its end and name the
 * end screen shown. Outcomes are checked against MissionManager counts, stored progress in
 * StorageManager and the disabled state of GUIButton components found by object name. Each test
 * owns one Session in a using block, so its state ends with the test.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Quick games, field pickers, pause menu and end screen.
public class GameTests
{
    /// <summary>
    /// Looked up anew on each access through the game loop singleton, so it gives the board of
    /// whichever game the latest click started.
    /// </summary>
    static Board Board { get { return GameLoop.getGameLoop().GetBoard(); } }

    [Fact]
    public void QuickSinglePlayer_TutorialFirst_ThenRandomField_EndsByMoves()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_Single");
            Assert.Equal("QuickSP", MissionManager.GetActiveMission().TutorialName);
            Play.Press(s, 1);
            Play.Press(s);
            Assert.True(StorageManager.hasTutorialCompleted("tutorialQuickSP"));
            Assert.Contains("text: 2", s.Look());
            // Leaving through pause and starting quick single again gives a mission with no
            // tutorial, because the tutorial is now stored as completed.
            s.Do("click GUI_Button_Pause", "click GUI_Button_Pause_Back", "click GUI_Button_Quick_Single");

            Mission quick = MissionManager.GetActiveMission();
            Assert.Null(quick.TutorialName);
            Assert.True(GameFieldManager.GetInstance().GetGameField(quick.LevelId).ForSP);
            // Star 0's move threshold is the target the game shows as text. The test expects it
            // between 3 and 60.
            int target = quick.GetMoveThresholdForStar(0);
            Assert.InRange(target, 3, 60);
            string look = s.Look();
            Assert.True(look.Contains("text: " + target), s.Log.ToString());
            int moves = Play.ToEnd(s);
            // ToEnd returns the moves used. With a target of 15, 15 moves give Single_Won and 16
            // give Single_Lost.
            Assert.Equal(moves <= target ? "Single_Won" : "Single_Lost", Play.EndScreen());
            Assert.Contains("text: " + moves, s.Look());
        }
    }

    [Fact]
    public void QuickVersusComputer_TutorialFirst_ComputerAnswersEachMove_WinnerShown()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsComputer");
            Assert.Equal("QuickPvE", MissionManager.GetActiveMission().TutorialName);
            Play.Press(s, 1);
            Play.Press(s);
            Assert.True(StorageManager.hasTutorialCompleted("tutorialQuickPvE"));
            // Escape leaves the tutorial game. Starting again begins a real match without
            // tutorial.
            s.Do("key escape", "click GUI_Button_Quick_VsComputer");
            Assert.Null(MissionManager.GetActiveMission().TutorialName);

            int enemy = MissionManager.GetNumEnemyFields();
            // One press by the player also brings the computer's answer, so the enemy count has
            // grown by the time Press returns.
            Play.Press(s);
            Assert.True(MissionManager.GetNumEnemyFields() > enemy);
            string look = s.Look();
            int total = MissionManager.GetTotalAmountOfColors();
            // Worked example: 11 player fields of 200 colours give (11 - 1) * 100 / 200 = 5, so
            // "text: 5%" must appear.
            int percent = (int)System.Math.Round((MissionManager.GetNumPlayerFields() - 1) * 100.0 / total);
            Assert.Contains("text: " + percent + "%", look);
            // Against the computer, the second player's colour buttons must not be on screen.
            Assert.DoesNotContain("GUI_Button_P2_01_Red", look);

            Play.ToEnd(s);
            int player = MissionManager.GetNumPlayerFields(), cpu = MissionManager.GetNumEnemyFields();
            // The winner follows the field counts. Equal counts expect Draw.
            Assert.Equal(player > cpu ? "Player1_Won" : player < cpu ? "Player2_Won" : "Draw", Play.EndScreen());
        }
    }

    [Fact]
    public void QuickVersusHuman_TurnsAlternate_OtherSideOff_EndScreen()
    {
        using (Session s = new Session(seed: 3))
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman");
            Assert.Equal(GameModes.VSHUMAN_QUICK, Board.GameMode);
            for (int turn = 0; turn < 4; turn++)
            {
                // Exactly one side's red button is enabled each turn; p1 is true when it is player
                // one's.
                bool p1 = !GameObject.Find("GUI_Button_01_Red").GetComponent<GUIButton>().IsDisabled();
                Assert.NotEqual(p1, !GameObject.Find("GUI_Button_P2_01_Red").GetComponent<GUIButton>().IsDisabled());
                int before = p1 ? MissionManager.GetNumPlayerFields() : MissionManager.GetNumEnemyFields();
                // The second argument of Play.Button picks player two's button set when true, so
                // the move goes to the side whose turn it is. Settle waits for the move to finish
                // before counting.
                s.Do("click " + Play.Button(Play.BestColor(p1 ? Tile.Type.Player1 : Tile.Type.Player2), !p1));
                Play.Settle(s);
                Assert.True((p1 ? MissionManager.GetNumPlayerFields() : MissionManager.GetNumEnemyFields()) > before);
                // After the move the turn flips: player two's button is enabled exactly when
                // player one just moved.
                Assert.Equal(p1, !GameObject.Find("GUI_Button_P2_01_Red").GetComponent<GUIButton>().IsDisabled());
            }
            Play.ToEnd(s);
            Assert.Contains(Play.EndScreen(), new[] { "Player1_Won", "Player2_Won", "Draw" });
        }
    }

    [Fact]
    public void Tutorial_StepForPlayerTwo_WaitsForPlayerTwosMove()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman");
            // A one-step tutorial is built at runtime for player two, of type SP, with six colours
            // as its actions. It is made a prefab and set as the active tutorial.
            GameObject go = new GameObject("Tutorial_Test_Step");
            FinalQuickTutorialStep step = go.AddComponent<FinalQuickTutorialStep>();
            step.playerOne = false;
            step.tutType = FinalQuickTutorialStep.QuickTutorialType.SP;
            step.actionToPerform = new[] { Tile.Type.Roses, Tile.Type.Grass, Tile.Type.Water, Tile.Type.Wheat, Tile.Type.Candy, Tile.Type.Stone };
            Engine.MakePrefab(go);
            Tutorial tutorial = new GameObject("Tutorial_Test").AddComponent<Tutorial>();
            tutorial.steps = new TutorialStep[] { step };
            TutorialManager.Instance.SetActiveTutorial(tutorial);
            s.Do("wait 0.1");
            // If player one may move first, that move must not complete the tutorial, since the
            // step waits for player two.
            if (!GameObject.Find("GUI_Button_01_Red").GetComponent<GUIButton>().IsDisabled())
            {
                Play.Press(s);
                Assert.False(StorageManager.hasTutorialCompleted("tutorialQuickSP"));
            }
            // Player two's move completes it. The completion is stored under the SP key because
            // tutType is SP.
            s.Do("click " + Play.Button(Play.BestColor(Tile.Type.Player2), true));
            Assert.True(StorageManager.hasTutorialCompleted("tutorialQuickSP"));
        }
    }

    [Fact]
    public void TileArt_MeshesFollowTheirAtlasLayout_MarkersKeepTheirMaterial()
    {
        using (Session s = new Session())
        {
            TextureAtlas fourPerRow = new TextureAtlas(8, 4, 32, 32, 256, 256, 0, 0);
            TextureAtlas twoPerRow = new TextureAtlas(8, 2, 32, 32, 256, 256, 0, 0);
            // Worked example: with four tiles per row, index 3 is column 3 of row 0, so the first
            // uv is (96/256, 0). With two per row it is column 1 of row 1, giving (32/256,
            // 32/256).
            Assert.Equal(new Vector2(3 * 32 / 256f, 0), fourPerRow.GetMeshForIndex(3).uv[0]);
            Assert.Equal(new Vector2(32 / 256f, 32 / 256f), twoPerRow.GetMeshForIndex(3).uv[0]);

            // A tile of a type without background: its background quad shows the first tile.
            Tile prefab = GameLoop.getGameLoop().prefabTile;
            Tile border = Object.Instantiate(prefab) as Tile;
            border.SetMaterial(Tile.Type.Border);
            border.SetMultipatchMode(Tile.PatchMode.SinglePatch);
            border.SetSinglePatchTileID(0);
            // The background quad is the tile's last child.
            Mesh background = border.transform.GetChild(border.transform.childCount - 1).GetComponent<MeshFilter>().sharedMesh;
            // Every uv being non-negative shows the background mesh was taken from a valid atlas
            // index.
            Assert.All(background.uv, uv => Assert.True(uv.x >= 0 && uv.y >= 0));

            Tile marker = Object.Instantiate(prefab) as Tile;
            marker.SetMultipatchMode(Tile.PatchMode.ReachPoint);
            marker.SetMaterial(Tile.Type.PointToReach);
            // Assert.Same checks reference identity: the marker uses the very material of the
            // prefab, not a copy.
            Assert.Same(prefab.reachPointPrefab.renderer.sharedMaterial, marker.transform.GetChild(marker.transform.childCount - 1).renderer.sharedMaterial);
        }
    }

    [Fact]
    public void FieldPickers_StartTheirFieldsInTheirMode()
    {
        using (Session s = new Session())
        {
            // Each row pairs a mode with its picker button and the level id that button is
            // expected to start. The button number and the field id need not match (SP_Field_3
            // starts field 2).
            var pickers = new[] {
                new { mode = GameModes.SINGLEPLAYER, button = "GUI_Button_SP_Field_3", field = 2 },
                new { mode = GameModes.VSCOMP, button = "GUI_Button_VsC_Field_5", field = 5 },
                new { mode = GameModes.VSHUMAN, button = "GUI_Button_VsH_Field_4", field = 3 } };
            foreach (var p in pickers)
            {
                // Mode and GUI state are set directly rather than by clicks. The wait lets the map
                // finish appearing before the click, and escape returns for the next row.
                GUIGame.getInstance().CurrentGameMode = p.mode;
                GUIBase.getGUIBase().ChangeGUIState(GUIState.MissionMapBase);
                s.Do("wait 1", "click " + p.button);
                Assert.Equal(GUIState.Game, s.State);
                Assert.Equal(p.mode, Board.GameMode);
                Assert.Equal(p.field, MissionManager.GetActiveMission().LevelId);
                s.Do("key escape");
            }
        }
    }

    [Fact]
    public void PauseAndEndScreen_ResumeBackRestartNext()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "click Mission_Pack_1", "click Mission 0", "wait 1");
            // Do returns the log of all its commands, so the "look" shows the pause screen with
            // the level label 1-1.
            Assert.Contains("text: 1-1", s.Do("click GUI_Button_Pause", "look"));
            Assert.True(GUIGame.getInstance().isPaused);
            // During a mission that is not yet won, the pause screen's Next button is disabled.
            Assert.True(GameObject.Find("GUI_Button_Pause_Next").GetComponent<GUIButton>().IsDisabled());
            s.Do("click GUI_Button_Pause");
            Assert.False(GUIGame.getInstance().isPaused);
            // Restart from pause keeps the player in the game state. Back leads to the mission
            // map.
            s.Do("click GUI_Button_Pause", "click GUI_Button_Pause_Restart", "wait 1");
            Assert.Equal(GUIState.Game, s.State);
            s.Do("click GUI_Button_Pause", "click GUI_Button_Pause_Back");
            Assert.Equal(GUIState.MissionMap, s.State);

            s.Do("click Mission 0", "wait 1");
            Play.ToEnd(s);
            Assert.Equal("Mission_End", Play.EndScreen());
            Assert.False(GameObject.Find("GUI_Button_End_Next").GetComponent<GUIButton>().IsDisabled());
            s.Do("click GUI_Button_End_Next", "wait 1");
            // The end screen and the splashes are gone, and so are the game's references to them.
            foreach (string list in new[] { "endGameElements", "endGameTextFields", "uiElements" })
                Assert.Empty((System.Collections.ICollection)typeof(GUIGame).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GUIGame.getInstance()));
            Assert.Contains("shown: PopUp_PopUpIntro", s.Look());
            // While the intro pop-up of the next mission is shown, the board has nothing to paint.
            Assert.Null(Board.BoardToPaint);
            s.Do("click GUI_Button_PopUp_Continue", "wait 1");
            Assert.DoesNotContain("shown: PopUp", s.Look());
            Assert.Equal(1, MissionManager.GetActiveMission().LevelId);
            s.Do("key escape");
            Assert.Equal(GUIState.MissionMap, s.State);
        }
    }
}
