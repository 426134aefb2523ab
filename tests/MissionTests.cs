/*
 * xUnit tests of the mission map pages, the level select and missions played to their end, driven
 * through a Session and the Play helpers. The map's page position is read from the x of its
 * sliding container, whose pages sit 200 units apart in these asserts. Locks are read from the
 * disabled state of named GUIButtons. Progress is set or read through StorageManager before and
 * after screens are opened, so screens must be reopened to see changes made behind them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The mission map, the level select and missions played to their end.
public class MissionTests
{
    /// <summary>
    /// Page 0 is at x 0, the next at -200, the one after at -400.
    /// </summary>
    static float SlideX { get { return GameObject.Find("Slide_Container").transform.position.x; } }
    /// <summary>
    /// Throws if no object has that name or it has no GUIButton.
    /// </summary>
    static bool Off(string name) { return GameObject.Find(name).GetComponent<GUIButton>().IsDisabled(); }

    [Fact]
    public void MissionMapBase_PagesByArrowsSlideFlickAndTap_PacksLockedAndPaid()
    {
        using (StatsServer server = new StatsServer())
        using (Session s = new Session(server: server.Url))
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "wait 1");
            // Pack 1 is open, pack 2 locked by progress, and pack 5, a paid pack, stays clickable
            // so it can be bought.
            Assert.False(Off("Mission_Pack_1"));
            Assert.True(Off("Mission_Pack_2"));
            Assert.False(Off("Mission_Pack_5"));
            s.Do("click GUI_Button_Right", "wait 2");
            Assert.Equal(-200, Mathf.RoundToInt(SlideX));
            s.Do("click GUI_Button_Left", "wait 2");
            Assert.Equal(0, Mathf.RoundToInt(SlideX));
            // A still finger whose touch took no time leaves the map where it is.
            float x = SlideX;
            // One touch with default fields in the Moved phase, held for a single frame.
            Input.SetTouches(new Touch { phase = TouchPhase.Moved });
            s.Player.Frames(1);
            Assert.Equal(x, SlideX);
            // A long slide still moves only one page: from 0 to -200.
            s.Do("slide -1000", "wait 2");
            Assert.Equal(-200, Mathf.RoundToInt(SlideX));
            // A flick moves one page in its direction: -20 goes on to -400, and 20 comes back to
            // -200.
            s.Do("flick -20", "wait 2");
            Assert.Equal(-400, Mathf.RoundToInt(SlideX));
            s.Do("flick 20", "wait 2");
            Assert.Equal(-200, Mathf.RoundToInt(SlideX));

            s.Do("click GUI_Button_Right", "click GUI_Button_Right", "click GUI_Button_Right", "wait 2");
            string log = s.Do("click Mission_Pack_5");
            // Clicking the unpaid pack only tries a purchase. When it is not paid, the map stays
            // and the buy badge stays.
            Assert.Contains("Billing: purchase mission_pack_5_6 not paid", log);
            Assert.Equal(GUIState.MissionMapBase, s.State);
            Assert.False(StorageManager.isMissionPackUnlocked(5));
            Assert.NotNull(GameObject.Find("Mission_Pack_5/GUI_Buy"));

            s.Do("click GUI_Button_Right", "click GUI_Button_Right", "wait 2");
            Assert.Contains("Billing: store page opened", s.Do("click Mission_Pack_Coming_Soon"));

            // Three stars on levels 0 to 16 of packs 0 to 3 unlock pack 5 but not pack 6 once the
            // map is reopened.
            for (int pack = 0; pack < 4; pack++)
                for (int level = 0; level < 17; level++) StorageManager.setScore(pack, level, 3);
            s.Do("click GUI_Button_MapBase_Back", "click GUI_Button_Missions", "wait 1");
            Assert.True(StorageManager.isMissionPackUnlocked(5));
            Assert.False(StorageManager.isMissionPackUnlocked(6));
            // An extra short wait lets the badge of pack 5 be removed.
            s.Do("wait 0.1");
            Assert.Null(GameObject.Find("Mission_Pack_5/GUI_Buy"));
            Assert.NotNull(GameObject.Find("Mission_Pack_6/GUI_Buy"));

            // The scene loaded again: its own pack buttons are locked by progress.
            SceneBuilder.Build();
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "wait 1");
            Assert.False(Off("Mission_Pack_1"));
            Assert.True(Off("Mission_Pack_2"));
        }
    }

    [Fact]
    public void LevelSelect_ShowsStarsAndLocks_BonusLevelsNeedTwoAndThreeStars()
    {
        using (Session s = new Session())
        {
            StorageManager.setUnlockedLevel(0, 14);
            // Every level of pack 0 gets two stars except level 4 with one. With this, the test
            // expects bonus mission 15 to stay locked.
            for (int level = 0; level < 15; level++) StorageManager.setScore(0, level, level == 4 ? 1 : 2);
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "click Mission_Pack_1");
            Assert.Equal(2, Stars("Mission 3"));
            Assert.Equal(1, Stars("Mission 4"));
            Assert.False(Off("Mission 14"));
            Assert.True(Off("Mission 15"));
            // Raising level 4 to three stars opens mission 15 while 16 stays locked. The map must
            // be reopened to show it.
            StorageManager.setScore(0, 4, 3);
            s.Do("click GUI_Button_Map_Back", "click Mission_Pack_1");
            Assert.False(Off("Mission 15"));
            Assert.True(Off("Mission 16"));
            s.Do("click Mission 15", "wait 1");
            Assert.Equal(GUIState.Game, s.State);
            Assert.Equal(15, MissionManager.GetActiveMission().LevelId);
            s.Do("key escape");
            // Lowering the stored unlocked level locks mission 4 again on reopening.
            StorageManager.setUnlockedLevel(0, 3);
            s.Do("click GUI_Button_Map_Back", "click Mission_Pack_1");
            Assert.True(Off("Mission 4"));
        }
    }

    /// <summary>
    /// Counts direct children whose names start with Level_Star and whose renderer is enabled.
    /// </summary>
    static int Stars(string level)
    {
        return GameObject.Find(level).transform.Cast<Transform>().Count(t => t.gameObject.name.StartsWith("Level_Star") && t.gameObject.renderer.enabled);
    }

    [Fact]
    public void Mission_WonStoresStarsUnlocksNext_LastLevelLeadsToNextPack()
    {
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "click Mission_Pack_1", "click Mission 0", "wait 1");
            string look = s.Look();
            Assert.Contains("shown: Splash_CollectMore", look);
            Assert.Contains("text: 0\n", look);
            Play.ToEnd(s);
            Assert.True(MissionManager.HasPlayerWon());
            // Winning the first mission stores one star and unlocks level 1.
            Assert.Equal(1, StorageManager.getScore(0, 0));
            Assert.Equal(1, StorageManager.getUnlockedLevel(0));
            Assert.Equal("Mission_End", Play.EndScreen());
            Assert.Contains("text: 1-1", s.Look());

            // Jumping to level 14 and winning it sets the unlocked level to 15 and opens pack
            // index 1 at 0. Next then goes to the pack page at -200 with the rating prompt.
            StorageManager.setUnlockedLevel(0, 14);
            s.Do("click GUI_Button_End_Back", "click Mission 14", "wait 1");
            Play.ToEnd(s);
            Assert.Equal(15, StorageManager.getUnlockedLevel(0));
            Assert.Equal(0, StorageManager.getUnlockedLevel(1));
            string log = s.Do("click GUI_Button_End_Next", "wait 1");
            Assert.Contains("Rating: prompt after the first mission pack", log);
            Assert.Equal(GUIState.MissionMapBase, s.State);
            Assert.Equal(-200, Mathf.RoundToInt(SlideX));
        }
    }

    [Fact]
    public void Mission_GoalsShownAndCounted_ReachPointMarked()
    {
        using (Session s = new Session())
        {
            StorageManager.setUnlockedLevel(0, 16);
            s.Do("click GUI_Button_Start", "click GUI_Button_Missions", "click Mission_Pack_1", "click Mission 1", "wait 1");
            // A single move in mission 1 must log no engine errors.
            s.Do("click GUI_Button_01_Red", "wait 1");
            Assert.Empty(Engine.Errors);
            s.Do("click GUI_Button_PopUp_Continue", "key escape", "click Mission 9", "wait 1");
            Mission mission = MissionManager.GetActiveMission();
            Assert.Equal(MissionType.CollectColors, mission.Type);
            Assert.Contains("shown: Splash_CollectColor", s.Look());
            GUIMissionProgress[] rows = GameObject.Find("Mission_Goals").GetComponentsInChildren<GUIMissionProgress>();
            Assert.Equal(mission.GetInitialColorsToCollect().Count, rows.Length);
            Play.ToEnd(s);
            string look = s.Look();
            // Each goal row reads "goal / count"; the count follows the colours taken.
            foreach (var goal in mission.GetInitialColorsToCollect())
            {
                // Worked example: for a goal of 5, the last "text: 5\ntext: /\ntext: " in the look
                // is found and the number after it, say 7, must be at least 5.
                string row = "text: " + goal.Value + "\ntext: /\ntext: ";
                int at = look.LastIndexOf(row);
                Assert.True(at >= 0 && int.Parse(look.Substring(at + row.Length).Split('\n')[0]) >= goal.Value, look);
            }

            s.Do("click GUI_Button_End_Back", "click Mission 13", "wait 1");
            Assert.Equal(MissionType.ReachPoint, MissionManager.GetActiveMission().Type);
            Assert.Contains("shown: Splash_ReachPointVsC", s.Look());
            // Some child of the board must itself have a child named Tile_ReachPoint(Clone), the
            // marked point.
            Assert.Contains(GameObject.Find("GameBoard").transform.Cast<Transform>(), t => t.Find("Tile_ReachPoint(Clone)") != null);
            Play.ToEnd(s);
            Assert.True(MissionManager.HasGameFinished());
        }
    }
}
