/*
 * Drives the intro menu scene through the GameTest host and checks what it saves, shows and logs.
 * Each test may first write a save with WriteSave, then loads the scene with Host.Load, clicks
 * buttons or steps frames, and reads back the stored data through Saved, label text through TextOf
 * and button state through Interactable. Sign-in, purchase, ad and social calls are checked
 * through the text they leave in the shared log. In these tests a store purchase pays only after
 * the test sets UnityPurchasing.testPurchasesPay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void FirstMenuStartCreatesTheSaveAndShowsIt()
    {
        // No WriteSave comes first, so the save is created by the scene load itself.
        Host.Load("intro");

        var data = Saved();
        // A new save starts at level 1 with three extra-time gems, one invisibility, one
        // block-traps and no coins.
        Assert.Equal(new[] { 1, 3, 1, 1, 0 }, new[] { data.Level, data.ExtraTime, data.Invisibility, data.BlockTraps, data.Coins });
        Assert.Equal("0", TextOf("EarnedCoins"));
        Assert.Equal("0", TextOf("stat_stars"));
        Assert.True(Interactable("lvl1"));
        Assert.False(Interactable("lvl2"));
        Assert.Equal(new[] { "250", "200", "200" }, new[] { TextOf("extratime_cost_txt"), TextOf("invisibility_cost_txt"), TextOf("blocktraps_cost_txt") });
        Assert.Equal(new[] { "3", "1", "1" }, new[] { TextOf("extratime_text"), TextOf("invisibility_text"), TextOf("blocktraps_text") });
        Assert.False(Interactable("button_star"));
        Assert.Contains("Play Games Authentication: FAILED", log.ToString());
        Assert.Equal("TIME GEM", TextOf("extratime_title"));
    }

    [Fact]
    public void MenuShowsSavedStarsCoinsAndChapters()
    {
        WriteSave(6, 5200, 3, 3, 2, 0, 0, 0);
        Host.Load("intro");

        Assert.Equal("5", TextOf("stat_stars"));
        // The second WriteSave argument comes back here as the shown coin total.
        Assert.Equal("5200", TextOf("EarnedCoins"));
        var lvl2 = GameObject.Find("lvl2").transform;
        // Earned stars are shown at full alpha, and unearned ones at a lower alpha.
        Assert.Equal(1f, lvl2.FindChild("star2").GetComponent<Image>().color.a);
        Assert.NotEqual(1f, lvl2.FindChild("star3").GetComponent<Image>().color.a);
        Assert.True(Interactable("lvl5"));
        Assert.False(Interactable("lvl6")); // chapter two needs 10 stars
        Assert.True(Interactable("button_star") && Interactable("button_level") && Interactable("button_blocktraps"));
        Assert.Contains("Social.ReportProgress: ACHIEVEMENT_ID_PLACEHOLDER", log.ToString());
    }

    [Fact]
    public void PowerTextsFollowTheSystemLanguage()
    {
        // Set before Host.Load so that the scene is built with the Italian texts.
        Application.systemLanguage = SystemLanguage.Italian;
        Host.Load("intro");

        Assert.Equal("GEMMA DEL TEMPO", TextOf("extratime_title"));
        Assert.Equal("Blocca tutte le trappole.", TextOf("blocktraps_desc"));
    }

    [Fact]
    public void LevelSelectionScrollsAndLoadsTheLevel()
    {
        Host.Load("intro");
        var intro = Get<IntroEngine>("EventSystem");
        float panelY = GameObject.Find("Panel").transform.position.y;

        Host.Click("play_btn");
        // ifScrolling is called by hand after each of the 60 frames so that the scroll runs to its
        // end.
        for (int i = 0; i < 60; i++)
        {
            Host.Frames(1);
            intro.ifScrolling();
        }

        // The panel ends at 88% of its starting height, compared to two decimal places.
        Assert.Equal(panelY * 0.88f, GameObject.Find("Panel").transform.position.y, 2);
        Assert.Equal(0f, Get<Image>("title").color.a, 2);
        Assert.True(Get<RectTransform>("LandingImage").anchoredPosition.y < 0);
        Assert.Equal(Screen.height * 0.93f, GameObject.Find("mover").transform.position.y, 0);

        // A level number one past the last level must leave the intro scene active.
        intro.LoadLevel(Host.Levels + 1);
        Host.Frames(60);
        Assert.Equal("intro", SceneManager.GetActiveScene().name);

        Host.Click("lvl1");
        Host.Frames(60);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void StoreSwitchesWithStatsAndRefreshes()
    {
        Host.Load("intro");

        // store_up_btn switches between the store and stats canvases, so a second click brings the
        // stats back.
        Host.Click("store_up_btn");
        Assert.Equal(1, Get<CanvasGroup>("InAppsCanvas").alpha);
        Assert.Equal(0, Get<CanvasGroup>("StatsCanvas").alpha);
        Assert.True(Interactable("button_no_ads"));
        Assert.Contains("No Purchase", log.ToString());

        Host.Click("store_up_btn");
        Assert.Equal(0, Get<CanvasGroup>("InAppsCanvas").alpha);
        Assert.Equal(1, Get<CanvasGroup>("StatsCanvas").alpha);
    }

    [Fact]
    public void PowersAreBoughtWithCoinsWhileTheyLast()
    {
        // With 450 coins, extra time at 250 leaves 450 - 250 = 200. That is below its cost, so
        // button_star turns off, but it still covers the 200 for invisibility.
        WriteSave(1, 450);
        Host.Load("intro");

        Assert.True(Host.Click("button_star"));
        Assert.Equal(200, Saved().Coins);
        Assert.Equal(4, Saved().ExtraTime);
        Assert.Equal("4", TextOf("extratime_text"));
        Assert.Equal("200", TextOf("EarnedCoinsStore"));
        Assert.False(Interactable("button_star"));
        Assert.True(Interactable("button_level"));

        Assert.True(Host.Click("button_level"));
        Assert.Equal(2, Saved().Invisibility);
        Assert.Equal(0, Saved().Coins);
        // After the second purchase the coins are 0, so the click reports false and block-traps
        // stays at 1.
        Assert.False(Host.Click("button_blocktraps"));
        Assert.Equal(1, Saved().BlockTraps);
    }

    [Fact]
    public void InAppPurchasesAreUnpaidUnlessTheTestPays()
    {
        Host.Load("intro");

        Host.Click("button_1000_coins");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '1000_coins_android'", log.ToString());
        Assert.Equal(0, Saved().Coins);

        // Until this flag is set, the same product logs a failed purchase and grants no coins.
        UnityPurchasing.testPurchasesPay = true;
        Host.Click("button_1000_coins");
        Assert.Equal(1000, Saved().Coins);
        Assert.Equal("1000 COINS EARNED", TextOf("prize_txt"));

        Host.Click("button_no_ads");
        // No-ads adds 5000 coins on top of the earlier 1000 and marks the product as purchased.
        Assert.Equal(6000, Saved().Coins);
        Assert.NotNull(GameObject.Find("premium_token"));
        Assert.Equal("PURCHASED", TextOf("InApp_noads"));
        Assert.False(Interactable("button_no_ads"));
    }

    [Fact]
    public void StoreRewardedVideoGivesSixtyCoins()
    {
        Host.Load("intro");

        Host.Click("button_video");

        Assert.Equal(60, Saved().Coins);
        Assert.Equal("60", TextOf("EarnedCoins"));
        Assert.Equal("60 COINS EARNED", TextOf("prize_txt"));
    }

    [Fact]
    public void LeaderboardAchievementsAndTheLeaderboardTip()
    {
        Host.Load("intro");

        Host.Click("leaderboard_btn");
        Host.Click("achievements_btn");
        Assert.Contains("Social.ShowLeaderboardUI", log.ToString());
        Assert.Contains("Social.ShowAchievementsUI", log.ToString());

        Host.Click("chapter_one_tip");
        Host.Frames(60);
        Assert.Equal(1f, Get<SpriteRenderer>("lead_tip_image").color.a);
        Assert.Equal("chapter_one_tip", Get<LeadController>("lead_tip").Source);
        // The tip is placed 0.8 units below the button that opened it, checked to three decimals.
        Assert.Equal(GameObject.Find("chapter_one_tip").transform.position.y - 0.8f, GameObject.Find("lead_tip").transform.position.y, 3);

        // lead_button hides the tip, turns itself off and clears the stored source.
        Host.Click("lead_button");
        Assert.Equal(0f, Get<SpriteRenderer>("lead_tip_image").color.a);
        Assert.False(Interactable("lead_button"));
        Assert.Null(Get<LeadController>("lead_tip").Source);
    }

    [Fact]
    public void ClearingTheDataAndSettingUpAds()
    {
        Host.Load("intro");
        Assert.True(Advertisement.isInitialized);

        Host.Click("clear_data_btn");

        // Clearing the data deletes the save file from the data path.
        Assert.False(File.Exists(dataPath + "/gameData.dat"));
    }
}
