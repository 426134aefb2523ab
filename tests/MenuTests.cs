using System.IO;
using GoogleMobileAds.Common;
using UnityEngine;
using Xunit;

// Start, menus, info, sound, links, promo code, shop and ads.
public class MenuTests
{
    /// <summary>
    /// Both casts throw if the advertising manager holds another client type. Where the banner may
    /// have been removed, tests check banner for null directly instead of going through this
    /// property.
    /// </summary>
    static StandInAdClient Banner { get { return (StandInAdClient)AdvertisingManager.GetInstance().banner; } }
    static StandInAdClient Interstitial { get { return (StandInAdClient)AdvertisingManager.GetInstance().interstitial; } }
    /// <summary>
    /// Found by object name on each access, so it reads the audio manager of the current scene.
    /// </summary>
    static AudioManager Audio { get { return GameObject.Find("ScriptContainer").GetComponent<AudioManager>(); } }

    [Fact]
    public void Start_ShowsStartScreen_StoresVersion_OpensPackAfterLevel15_AndAnnounces()
    {
        // GetTempFileName creates the file. Deleting it leaves a unique path with no file, so Load
        // starts from empty prefs before level 15 of pack 0 is stored.
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        PlayerPrefs.Load(prefs);
        PlayerPrefs.SetInt("unlockedLevel_0", 15);
        PlayerPrefs.Save();
        using (Session s = new Session(prefs))
        {
            Assert.Equal(GUIState.SartScreen, s.State);
            Assert.Equal(1, PlayerPrefs.GetInt("lastMainVersion_"));
            Assert.Equal(5, PlayerPrefs.GetInt("lastSubVersion_"));
            // Having reached level 15 of pack 0 opens pack 1 at level 0. Pack 2 stays at -1,
            // locked.
            Assert.Equal(0, StorageManager.getUnlockedLevel(1));
            Assert.Equal(-1, StorageManager.getUnlockedLevel(2));
            Assert.Contains("Rating: app launched", s.Log.ToString());
            Assert.True(Banner.BannerShown);
            Assert.True(Audio.musicSource.isPlaying);
        }
    }

    [Fact]
    public void Navigation_BackButtonsAndEscape_ReachEveryScreen()
    {
        using (Session s = new Session())
        {
            Assert.Contains("text: 0/306", s.Do("click GUI_Button_Start", "look"));
            s.Do("click GUI_Button_Missions");
            Assert.Equal(GUIState.MissionMapBase, s.State);
            s.Do("click Mission_Pack_1");
            Assert.Equal(GUIState.MissionMap, s.State);
            s.Do("click GUI_Button_Map_Back");
            Assert.Equal(GUIState.MissionMapBase, s.State);
            s.Do("click GUI_Button_MapBase_Back");
            Assert.Equal(GUIState.GameMode, s.State);
            s.Do("click GUI_Button_Missions", "click Mission_Pack_1", "key escape");
            Assert.Equal(GUIState.MissionMapBase, s.State);
            s.Do("key escape");
            Assert.Equal(GUIState.GameMode, s.State);
            s.Do("click GUI_Button_GameMode_Back");
            Assert.Equal(GUIState.SartScreen, s.State);
            s.Do("click GUI_Button_Info");
            Assert.Equal(GUIState.Info, s.State);
            s.Do("key escape");
            Assert.Equal(GUIState.SartScreen, s.State);
            s.Do("click GUI_Button_Info", "click GUI_Button_Info_Back");
            Assert.Equal(GUIState.SartScreen, s.State);
            // Escape on the start screen logs Application.Quit and sets the player's Quit flag.
            Assert.Contains("Application.Quit", s.Do("key escape"));
            Assert.True(s.Player.Quit);
        }
    }

    [Fact]
    public void Info_ShowsCredits_DeletesData_AndRemoveNoAdsRelocksPaidPacks()
    {
        using (Session s = new Session())
        {
            string look = s.Do("click GUI_Button_Info", "look");
            Assert.Contains("text: V1.5", look);
            Assert.Contains("text: Made by the studio", look);
            // The banner is hidden while the info screen is up.
            Assert.False(Banner.BannerShown);

            // A paid state is set up by hand. RemoveNoAds must undo all of it and consume both
            // products with billing.
            StorageManager.setNoAds(true);
            StorageManager.setMissionPackUnlocked(5, true);
            StorageManager.setMissionPackUnlocked(6, true);
            StorageManager.setUnlockedLevel(4, 3);
            string log = s.Do("click GUI_Button_RemoveNoAds");
            Assert.False(StorageManager.isNoAds());
            Assert.False(StorageManager.isMissionPackUnlocked(5));
            Assert.False(StorageManager.isMissionPackUnlocked(6));
            // The unlocked level of pack index 4 goes back to 0.
            Assert.Equal(0, StorageManager.getUnlockedLevel(4));
            Assert.Contains("Billing: consume no_ads", log);
            Assert.Contains("Billing: consume mission_pack_5_6", log);

            s.Do("click GUI_Button_DeleteAll");
            // DeleteAll clears the prefs, including the version key written at start.
            Assert.False(PlayerPrefs.HasKey("lastMainVersion_"));
        }
    }

    [Fact]
    public void MusicAndEffects_Toggles_AreStoredAndRestoredAtStart()
    {
        string prefs;
        using (Session s = new Session())
        {
            // The prefs file is kept so the second session starts from the toggles stored here.
            prefs = s.PrefsFile;
            s.Do("click GUI_Button_Music", "click GUI_Button_SFX");
            Assert.False(StorageManager.isMusicEnabled());
            Assert.False(StorageManager.isSFXEnabled());
            Assert.False(Audio.musicSource.isPlaying);
            s.Do("click GUI_Button_Website");
            // With effects off, a click plays no sound.
            Assert.False(Audio.sfxSource.isPlaying);
        }
        using (Session s = new Session(prefs))
        {
            Assert.False(Audio.musicSource.isPlaying);
            // The stored music setting shows as an inactive button after restart.
            Assert.False(GameObject.Find("GUI_Button_Music").GetComponent<GUIButton>().IsActive());
            s.Do("click GUI_Button_Music", "click GUI_Button_SFX", "click GUI_Button_Website");
            Assert.True(Audio.musicSource.isPlaying);
            Assert.True(StorageManager.isSFXEnabled());
        }
    }

    [Fact]
    public void LinksAndShare_OpenTheirUrlsAndReachTheShareSheet()
    {
        using (Session s = new Session())
        {
            string log = s.Do("click GUI_Button_Website", "click GUI_Button_Facebook", "click GUI_Button_Twitter", "click GUI_Button_GooglePlus", "click GUI_Button_Share");
            Assert.Contains("OpenURL: http://www.examplestudio.example", log);
            Assert.Contains("OpenURL: http://www.facebook.com/examplestudio", log);
            Assert.Contains("OpenURL: https://twitter.com/examplestudio", log);
            Assert.Contains("OpenURL: https://plus.google.com/", log);
            Assert.Contains("Share: I am currently playing", log);
            log = s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman", "click GUI_Button_Game_Share");
            Assert.Contains("Share: I am currently playing this level", log);
        }
    }

    [Fact]
    public void PromoCode_IsSentAndTheServersRefusalShown_CancelCloses()
    {
        // Using blocks dispose in reverse order: the session ends before the server.
        using (StatsServer server = new StatsServer())
        using (Session s = new Session(server: server.Url))
        {
            string log = s.Do("click GUI_Button_PromoCode", "click GUI_Button_Promo_Input", "type FREE-GAME", "look", "click GUI_Button_Promo_OK");
            Assert.Contains("text: Enter Promo Code", log);
            Assert.Contains("text: FREE-GAME", log);
            Assert.Contains("MessageBox: This promo code is not valid", log);
            // Assert.False on a GameObject uses its implicit bool conversion, false when Find
            // gives null: the overlay is gone after the refusal.
            Assert.False(GameObject.Find("Promo_Overlay"));
            Assert.False(StorageManager.isNoAds());

            s.Do("click GUI_Button_PromoCode");
            Assert.True(GameObject.Find("Promo_Overlay"));
            // Reopening the dialog starts with an empty input.
            Assert.DoesNotContain("text: FREE-GAME", s.Look());
            // Cancel removes the dialog, so the later click logs that no such object exists.
            Assert.Contains("no object GUI_Button_Promo_OK", s.Do("click GUI_Button_Promo_Cancel", "click GUI_Button_Promo_OK"));
        }
    }

    [Fact]
    public void Shop_AsksServerThenBilling_UnpaidKeepsAds_NoAdsDeviceIsConfirmed()
    {
        using (StatsServer server = new StatsServer())
        using (Session s = new Session(server: server.Url))
        {
            // ShopCallback is called directly. The wait gives the server request and billing time
            // to answer.
            GUIMenuMain.ShopCallback(null);
            string log = s.Do("wait 0.1");
            Assert.Contains("Billing: purchase no_ads not paid", log);
            Assert.Contains("MessageBox: The purchase was not completed", log);
            Assert.False(StorageManager.isNoAds());
            Assert.True(Banner.BannerShown);

            // With no-ads already stored, the shop only confirms, and the banner is removed
            // entirely.
            StorageManager.setNoAds(true);
            GUIMenuMain.ShopCallback(null);
            log = s.Do("wait 0.1");
            Assert.Contains("MessageBox: Removed ads from", log);
            Assert.Null(AdvertisingManager.GetInstance().banner);
        }
    }

    [Fact]
    public void Ads_BannerFollowsScreens_InterstitialReadyByThirdAndShownAfterFourthGame()
    {
        string prefs;
        using (Session s = new Session())
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman");
            Assert.False(Banner.BannerShown);
            s.Do("click GUI_Button_Pause");
            Assert.True(Banner.BannerShown);
            s.Do("click GUI_Button_Pause");
            Assert.False(Banner.BannerShown);
            // Worked trace over four games: after games 2 and 3 the interstitial is loaded; after
            // game 4 it is shown once and no longer reported loaded.
            for (int game = 1; game <= 4; game++)
            {
                Play.ToEnd(s);
                s.Do("click GUI_Button_End_Restart");
                Assert.Equal(game == 2 || game == 3, Interstitial.Loaded);
                Assert.Equal(game == 4 ? 1 : 0, Interstitial.InterstitialsShown);
            }
            s.Do("click GUI_Button_Pause", "click GUI_Button_Pause_Back");
            Assert.True(Banner.BannerShown);
            // Saving writes no-ads to the prefs file, so the next session never creates a banner.
            StorageManager.setNoAds(true);
            StorageManager.save();
            prefs = s.PrefsFile;
        }
        using (Session s = new Session(prefs))
        {
            Assert.Null(AdvertisingManager.GetInstance().banner);
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman", "click GUI_Button_Pause");
            Assert.Null(AdvertisingManager.GetInstance().banner);
        }
    }
}
