/*
 * Runs the whole game against a stats server started as a separate local process and checks the
 * rows it writes, along with products the billing inventory reports as paid when the game starts.
 * Each server and session is disposed through using, which ends the process and puts the console
 * back even when an assert fails. The billing test consumes its products in finally so that later
 * sessions start without them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stats server through its stand-in on loopback, and the billing inventory.
public class ServiceTests
{
    [Fact]
    public void Stats_SessionIdKept_GamesSentOnPauseAndQuit()
    {
        using (StatsServer server = new StatsServer())
        {
            string prefs, id;
            using (Session s = new Session(server: server.Url))
            {
                id = WebRequestManager.UserId;
                Assert.False(string.IsNullOrEmpty(id));
                // Escaping a quick game and then pausing sends a game row that shows the game as
                // canceled.
                s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman", "key escape", "pause");
                Assert.Contains(server.Rows, r => r.Contains("action=adGf") && r.Contains("id=" + id) && r.Contains("fieldType=7") && r.Contains("canceled=1"));
                s.Do("click GUI_Button_Missions", "click Mission_Pack_1", "click Mission 0", "wait 1");
                Play.ToEnd(s);
                // Quitting after a finished mission sends its level row with the stars earned.
                s.Do("quit");
                Assert.Contains(server.Rows, r => r.Contains("action=adLd") && r.Contains("levelPack=0") && r.Contains("level=0") && r.Contains("solved=1") && r.Contains("maxStars=1"));
                prefs = s.PrefsFile;
            }
            // A new session loading the same prefs file must find the same user id.
            using (Session s = new Session(prefs, server: server.Url))
            {
                Assert.Equal(id, WebRequestManager.UserId);
            }
        }
    }

    [Fact]
    public void Stats_SinglePlayerGamePastItsMoveTargetCountedFailed()
    {
        using (StatsServer server = new StatsServer())
        using (Session s = new Session(server: server.Url))
        {
            // Marking the tutorial as completed lets the quick single-player game start straight
            // away.
            StorageManager.setTutorialCompleted("tutorialQuickSP");
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_Single");
            // The loop runs threshold + 1 times, so the move count ends one past the limit for one
            // star, which must end in a loss.
            for (int i = 0; i <= MissionManager.GetActiveMission().GetMoveThresholdForStar(0); i++) Play.Press(s, 1);
            Play.ToEnd(s);
            Assert.Equal("Single_Lost", Play.EndScreen());
            s.Do("pause");
            Assert.Contains(server.Rows, r => r.Contains("action=adGf") && r.Contains("solved=0;failed=1"));
        }
    }

    [Fact]
    public void Stats_NoStatsAnswerStopsSending_TamperedHashIgnored()
    {
        // When the server answers that it takes no stats, the game stops sending and no row is
        // written.
        using (StatsServer server = new StatsServer("--no-stats"))
        using (Session s = new Session(server: server.Url))
        {
            s.Do("click GUI_Button_Start", "click GUI_Button_Quick_VsHuman", "key escape", "pause");
            Assert.Empty(server.Rows);
        }
        // With a different key the returned id fails its hash check, so the id stays empty and
        // nothing is stored.
        using (StatsServer server = new StatsServer("--key", "another key"))
        using (Session s = new Session(server: server.Url))
        {
            Assert.Equal(string.Empty, WebRequestManager.UserId);
            Assert.False(PlayerPrefs.HasKey("userId"));
        }
    }

    [Fact]
    public void Billing_OwnedProductsApplyAtStart_PaidPurchaseUnlocksPacks()
    {
        try
        {
            // Marked as paid before the session starts, so startup finds it in the inventory and
            // applies it.
            BillingStandIn.MarkPaid(InAppBillingManager.PRODUCT_NO_ADS);
            using (Session s = new Session())
            {
                Assert.True(StorageManager.isNoAds());
                Assert.Null(AdvertisingManager.GetInstance().banner);
                // After all prefs are cleared, the shop callback must restore the flag from the
                // inventory and log the purchase.
                PlayerPrefs.DeleteAll();
                GUIMenuMain.ShopCallback(null);
                Assert.Contains("Billing: purchase no_ads paid", s.Do("wait 0.1"));
                Assert.True(StorageManager.isNoAds());
            }
            BillingStandIn.MarkPaid(InAppBillingManager.PRODUCT_MISSION_PACK_56);
            using (Session s = new Session())
            {
                Assert.True(StorageManager.isMissionPackUnlocked(5));
                PlayerPrefs.DeleteAll();
                s.Do("click GUI_Button_Start", "click GUI_Button_Missions");
                // Four steps right bring the mission list to pack 5.
                for (int i = 0; i < 4; i++) s.Do("click GUI_Button_Right");
                s.Do("wait 2", "click Mission_Pack_5");
                // Buying pack 5 unlocks pack 6 too, and neither pack shows a buy button
                // afterwards.
                Assert.True(StorageManager.isMissionPackUnlocked(6));
                s.Do("wait 0.1");
                Assert.Null(GameObject.Find("Mission_Pack_5/GUI_Buy"));
                Assert.Null(GameObject.Find("Mission_Pack_6/GUI_Buy"));
            }
        }
        finally
        {
            BillingStandIn.consumePurchase(InAppBillingManager.PRODUCT_NO_ADS);
            BillingStandIn.consumePurchase(InAppBillingManager.PRODUCT_MISSION_PACK_56);
        }
    }
}
