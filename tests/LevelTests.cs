/*
 * Play whole levels through Host frames, key presses, touches, collisions and clicks, and check
 * the outcome by object name: texts, button state, CanvasGroup alpha, positions, the binary save
 * and the log. Most tests write a save first to choose the unlocked level, coins and powers, then
 * start a level and run to named objects. Calls to the social, analytics and ad stubs are checked
 * by the lines they log. The config fetch is a real HTTP request on its own thread, so tests that
 * depend on it poll the log with WaitFor.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void LevelStartsFromTheSaveWithItsOpening()
    {
        // Extra time 150 is more than the label shows; it reads "99+".
        WriteSave(2, 0, 150);
        Host.Load("Level 2");

        Assert.Equal("99+", TextOf("extratime_text"));
        Assert.Equal("1", TextOf("invisibility_text"));
        Assert.Equal("2", TextOf("level_text"));
        // The counter starts at the level's best time, the same 15 that a best-time win saves in
        // timescoreLevel[2].
        Assert.Equal(15, float.Parse(TextOf("master_counter")), 0);
        Assert.True(Interactable("btn_extratime"));
        Assert.NotNull(GameObject.Find("OpeningCanvas"));
        Assert.False(Get<Player>("Player").canControl);

        Host.Frames(160);
        Assert.Null(GameObject.Find("OpeningCanvas"));
        Assert.True(Get<Player>("Player").canControl);
        Assert.True(Interactable("pause_btn"));
    }

    [Fact]
    public void TutorialShowsItsStepsWithTheGamePausedOnLevelOne()
    {
        Host.Load("Level 1");
        Assert.False(Interactable("pause_btn"));

        Host.Frames(100);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Get<Player>("Player").GameisPaused);
        Assert.NotNull(GameObject.Find("tutorialStep1"));

        Host.Frames(250);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("tutorialStep1"));

        Host.Frames(220);
        Assert.NotNull(GameObject.Find("tutorialStep2"));
        Assert.False(Get<Player>("Player").canControl);
    }

    [Fact]
    public void PlayerRunsJumpsAndSprintsAndTheSceneFollows()
    {
        var player = StartLevel(2);
        var body = player.GetComponent<Rigidbody2D>();
        float x = player.transform.position.x;

        Host.Frames(10);
        // Ten frames of running move the player 1.4, which is 0.14 a frame, with camera and fog
        // kept at the player's x.
        Assert.Equal(x + 1.4f, player.transform.position.x, 3);
        Assert.Equal(player.transform.position.x, GameObject.Find("Main Camera").transform.position.x);
        Assert.Equal(player.transform.position.x, GameObject.Find("fog").transform.position.x);
        Assert.True(GameObject.Find("background").transform.position.x > -40);
        Assert.Equal(-479.68f + 14.5f, GameObject.Find("mountains").transform.position.y, 3);

        Input.PressKey(KeyCode.Z);
        Host.Frames(1);
        Input.ReleaseKey(KeyCode.Z);
        // A Z key press and a touch at x 100 both give a jump speed of 13; the velocity is cleared
        // between them so the second check is not left over from the first.
        Assert.Equal(13, body.velocity.y);

        body.velocity = Vector3.zero;
        Input.touches = new[] { new Touch { position = new Vector2(100, 100) } };
        Host.Frames(1);
        Assert.Equal(13, body.velocity.y);

        // A touch at x 1200 sprints while it is held and stops when its phase is Ended.
        Input.touches = new[] { new Touch { position = new Vector2(1200, 100) } };
        Host.Frames(1);
        Assert.True(player.isFast);
        Input.touches = new[] { new Touch { position = new Vector2(1200, 100), phase = TouchPhase.Ended } };
        Host.Frames(1);
        Assert.False(player.isFast);
        Input.touches = new Touch[0];

        x = player.transform.position.x;
        Input.PressKey(KeyCode.X);
        Host.Frames(10);
        Input.ReleaseKey(KeyCode.X);
        // Holding X moves 3 in ten frames, 0.3 a frame against 0.14 when running.
        Assert.Equal(x + 3f, player.transform.position.x, 3);
        Assert.True(player.isFast);

        float background = GameObject.Find("background").transform.position.x;
        for (int i = 0; i < 10; i++)
        {
            // Runs the engine directly at a 1/144 s step to check that the background still moves
            // forward at a smaller frame time.
            Engine.Frame(1 / 144f);
        }
        Assert.True(GameObject.Find("background").transform.position.x > background);
    }

    [Fact]
    public void CounterRunsDownAndLeavesAtZero()
    {
        var player = StartLevel(2);
        float counterY = GameObject.Find("counter").transform.position.y;

        Host.Frames(500);
        Assert.True(Interactable("btn_extratime"));
        // Assert.Equal with precision 0 rounds both sides to whole numbers, so a reading of 11
        // matches 15 minus 3.7.
        Assert.Equal(Host.BestTime - player.elapsedTime, float.Parse(TextOf("master_counter")), 0);

        Host.Frames(200);
        Assert.Equal("0", TextOf("master_counter"));
        Assert.False(Interactable("btn_extratime"));
        // At zero the counter rises by a fifth of the screen height and extra time can no longer
        // be bought.
        Assert.Equal(counterY + Screen.height * 0.2f, GameObject.Find("counter").transform.position.y, 2);
    }

    [Fact]
    public void ThingsMetAlongTheRun()
    {
        // The scene is loaded without Host.Load and run one frame, so the activator object exists
        // before the opening ends; with it the water's green becomes 134/255.
        SceneManager.LoadScene("Level 2");
        Host.Frames(1);
        new GameObject("water_color_activator");
        Host.Frames(160);
        var player = Get<Player>("Player");
        Assert.Equal(134 / 255f, Get<SpriteRenderer>("water").color.g, 3);

        // CanJump is cleared by hand to check that touching terrain sets it again.
        player.CanJump = false;
        Host.RunTo("terrain");
        Assert.True(player.CanJump);

        Host.RunTo("coin");
        Assert.Equal(1, player.count);
        Assert.Equal("1", TextOf("count_text"));
        Assert.Equal("CoinEarned", GameObject.Find("coin").tag);

        Host.RunTo("bird");
        Host.RunTo("lever");
        // The gate is a child of the lever; 70 frames after the timed door it has risen by 4.
        var gate = GameObject.Find("lever").transform.FindChild("gate");
        float gateY = gate.position.y;
        Assert.True(Get<SpriteRenderer>("lever").flipY);
        Assert.True(Get<Animator>("bird").GetBool("fly"));

        Host.RunTo("timed_door");
        var door = GameObject.Find("timed_door").transform;
        Host.Frames(70);
        // By then the timed door's gate stands at -3.2 and its smoke plays.
        Assert.Equal(gateY + 4, gate.position.y, 2);
        Assert.Equal(-3.2f, door.FindChild("gate").position.y, 2);
        Assert.True(door.FindChild("smoke").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(GameObject.Find("bird").transform.position.x > 24);

        Host.RunTo("falling_trigger");
        // Passing falling_trigger shows the wtf_bubble.
        Assert.NotNull(GameObject.Find("wtf_bubble"));
        Host.RunTo("lava_wok_triggered");
        Host.Frames(60);
        // The triggered wok rises 3 from its start; BlockedTrapsHoldTimedDoorsAndTriggeredTraps
        // checks that it stays put when traps are paused, as enemies_triggered.startAnimation only
        // moves it when trapsArePaused is false.
        Assert.Equal(-479.68f + 3, GameObject.Find("lava_wok_triggered").transform.position.y, 2);
    }

    [Fact]
    public void DeathWithoutCheckpointRestartsTheLevel()
    {
        var player = StartLevel(2);
        var saw = GameObject.Find("saw");
        Host.RunTo("coin");
        Host.RunTo("saw");

        // The saw stops the player and sets the death animation before any restart.
        Host.Collide(player.gameObject, saw);
        Assert.True(player.stopPlayer);
        Assert.True(player.GetComponent<Animator>().GetBool("playerIsDead"));
        Host.Frames(70);

        // With no checkpoint, 70 frames later the level restarts near -12 with zero coins, the
        // coin's tag back to "Coin" and collision with the saw on again.
        Assert.InRange(player.transform.position.x, -12, -11);
        Assert.Equal(0, player.count);
        Assert.Equal(1, player.isRestarting);
        Assert.Equal("Coin", GameObject.Find("coin").tag);
        Assert.False(Physics2D.GetIgnoreCollision(player.GetComponent<Collider2D>(), saw.GetComponent<Collider2D>()));

        Host.Frames(20);
        // Touching fog also restarts, at exactly -12, and counts a second restart.
        Host.Collide(player.gameObject, GameObject.Find("fog"));
        Assert.Equal(-12, player.transform.position.x);
        Assert.Equal(2, player.isRestarting);
    }

    [Fact]
    public void DeathAfterCheckpointOffersItsRestart()
    {
        Host.Load("intro");
        var player = StartLevel(2);
        Host.RunTo("coin");
        Host.RunTo("checkpoint");
        float checkpointTime = player.CheckpointTime;
        Assert.True(checkpointTime > 0);
        Host.RunTo("saw");
        Host.Collide(player.gameObject, GameObject.Find("saw"));
        Host.Frames(70);
        // After a checkpoint, death shows DeathCanvas instead of restarting.
        Assert.Equal(1, Get<CanvasGroup>("DeathCanvas").alpha);

        Host.Click("checkpoint_restart_btn");
        // The checkpoint restart returns to x 50 with the coin count and elapsed time the
        // checkpoint held.
        Assert.Equal(50, player.transform.position.x);
        Assert.Equal(1, player.count);
        Assert.Equal(checkpointTime, player.elapsedTime);
        Assert.Equal(0, Get<CanvasGroup>("DeathCanvas").alpha);

        Host.RunTo("checkpoint");
        Host.Collide(player.gameObject, GameObject.Find("saw"));
        Host.Frames(70);
        // restart_btn goes back to the level's start and drops the coin.
        Host.Click("restart_btn");
        Assert.Equal(-12, player.transform.position.x, 1);
        Assert.Equal(0, player.count);
    }

    [Fact]
    public void PauseResumeAudioMenuAndRetry()
    {
        var player = StartLevel(2);

        Host.Click("pause_btn");
        float x = player.transform.position.x;
        // With time scale 0 the player stays still for 40 frames.
        Host.Frames(40);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(x, player.transform.position.x);
        Assert.Equal(1, Get<CanvasGroup>("PauseCanvas").alpha);
        Assert.Equal("L E V E L  2", TextOf("title_level"));

        Host.Click("audio");
        // Turning audio off stays off after retry_btn reloads the level.
        Assert.False(Get<gameSettings>("gameSettings").currentAudio);
        Host.Click("resume_btn");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseCanvas"));

        Win();
        Host.Click("retry_btn");
        Host.Frames(2);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
        Assert.False(Get<gameSettings>("gameSettings").currentAudio);

        // Waits out the reloaded level's opening so pause_btn can be clicked; leaving for the menu
        // sets time scale back to 1.
        Host.Frames(140);
        Host.Click("pause_btn");
        Host.Click("menu_btn");
        Host.Frames(2);
        Assert.Equal("intro", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PowersInTheLevelTakeOneFromTheSave()
    {
        var player = StartLevel(2);
        var saw = GameObject.Find("saw");

        float elapsed = player.elapsedTime;
        Host.Click("btn_extratime");
        Host.Frames(1);
        // Extra time takes 1.98 off elapsed time, drops the count from 3 to 2 and disables the
        // button, so it can be used only once a level.
        Assert.Equal(elapsed - 1.98f, player.elapsedTime, 3);
        Assert.Equal("2", TextOf("extratime_text"));
        Assert.False(Interactable("btn_extratime"));

        Host.Click("btn_invisibility");
        Host.RunTo("monk_Short");
        // While invisible, touching the monk does not stop the player, and the save's Invisibility
        // is 0 at once.
        Host.Collide(player.gameObject, GameObject.Find("monk_Short"));
        Assert.False(player.stopPlayer);
        Assert.Equal(0, Saved().Invisibility);

        Host.Click("btn_blocktraps");
        float sawY = saw.transform.position.y;
        Host.Frames(10);
        // Blocked traps hold the saw in place for 10 frames.
        Assert.Equal(sawY, saw.transform.position.y);
        Assert.True(player.trapsArePaused);

        var data = Saved();
        // After one use of each power the save holds 2, 0 and 0.
        Assert.Equal(new[] { 2, 0, 0 }, new[] { data.ExtraTime, data.Invisibility, data.BlockTraps });
    }

    [Fact]
    public void BlockedTrapsHoldTimedDoorsAndTriggeredTraps()
    {
        StartLevel(2);
        Host.Click("btn_blocktraps");

        Host.RunTo("timed_door");
        Host.RunTo("lava_wok_triggered");
        Host.Frames(70);

        var door = GameObject.Find("timed_door").transform;
        Assert.Equal(0, door.FindChild("gate").position.y);
        Assert.False(door.FindChild("smoke").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(-479.68f, GameObject.Find("lava_wok_triggered").transform.position.y);
    }

    [Fact]
    public void WinSavesAndReportsTheLevel()
    {
        // Winning level 5 from a save at level 5 unlocks level 6, saves 3 stars and the time, and
        // reports the time as a whole number of hundredths, since ReportScore takes a long.
        WriteSave(5, 0);
        Host.Load("intro");
        var player = StartLevel(5);
        Host.RunTo("coin");
        Win();

        Assert.NotNull(GameObject.Find("WinCanvas"));
        float x = player.transform.position.x;
        Host.Frames(10);
        Assert.Equal(x, player.transform.position.x);
        var data = Saved();
        Assert.Equal(6, data.Level);
        Assert.Equal(3, data.starsLevel[5]);
        Assert.Equal(player.elapsedTime, data.timescoreLevel[5], 2);
        Assert.Equal(player.elapsedTime.ToString(), TextOf("finalTime"));
        Assert.Equal(1f, Get<Image>("btn_leaderboard").color.a);
        string said = log.ToString();
        Assert.Contains("Social.ReportScore: " + System.Convert.ToInt64(player.elapsedTime * 100) + " on LEADERBOARD_CHAPTER_ONE_ID", said);
        Assert.Contains("Social.ReportProgress: ACHIEVEMENT_VICTORY_II_ID", said);
        Assert.Contains("Answers.LogCustom: Level 5 Success=Completed", said);
        Assert.Contains("GameAnalytics.NewProgressionEvent: Complete Level 5 3", said);

        // Coins are 61: the 1 coin picked up plus 60 from the ad that follows the config, which
        // the ad stub always plays to its end; adsPrefs.dat is written then.
        WaitFor(() => log.ToString().Contains("Config received: 1"));
        Assert.Equal(61, Saved().Coins);
        Assert.True(File.Exists(dataPath + "/adsPrefs.dat"));
    }

    [Fact]
    public void StarsByTimeAndTheSaveKeepsTheBest()
    {
        WriteSave(3, 0);
        StartLevel(2);
        Win(16);
        // A time of 16 gives 2 stars, so star3 is dimmed to alpha 80/255.
        Assert.Equal(2, Saved().starsLevel[2]);
        Assert.Equal(80 / 255f, Get<Image>("star3").color.a, 3);
        Assert.Equal(1f, Get<Image>("star2").color.a);

        StartLevel(2);
        // Winning at the best time gives 3 stars and saves 15.
        Win(Host.BestTime);
        Assert.Equal(3, Saved().starsLevel[2]);
        Assert.Equal(15, Saved().timescoreLevel[2]);

        StartLevel(2);
        // A slower 18 shows only one star this run, but the save keeps 3 stars and 15, and Level
        // stays 3 because level 2 was won with level 3 already open.
        Win(18);
        Assert.Equal(80 / 255f, Get<Image>("star2").color.a, 3);
        var data = Saved();
        Assert.Equal(new[] { 3, 3 }, new[] { data.starsLevel[2], data.Level });
        Assert.Equal(15, data.timescoreLevel[2]);

        StartLevel(3);
        Win();
        // Winning the highest open level moves Level up by one.
        Assert.Equal(4, Saved().Level);
    }

    [Fact]
    public void ConfigAdAtMostOnceAnHourAndNeverForPremium()
    {
        WriteSave(4, 0);
        Host.Load("intro");
        StartLevel(4);
        Win();
        WaitFor(() => log.ToString().Contains("Config received"));
        // The first win gets the config and the ad's 60 coins.
        Assert.Equal(60, Saved().Coins);

        StartLevel(4);
        Win();
        WaitFor(() => log.ToString().Split('\n').Count(l => l.StartsWith("Config received")) == 2);
        // A second win within the hour fetches the config again but plays no ad.
        Assert.Equal(60, Saved().Coins);

        File.Delete(dataPath + "/adsPrefs.dat");
        Object.DontDestroyOnLoad(new GameObject("premium_token"));
        StartLevel(4);
        Win();
        // With adsPrefs.dat gone but premium_token kept across scenes, the test waits a fixed 50
        // frames; the config count staying at 2 shows that no fetch was made.
        WaitFor(() => false, 50);
        Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("Config received")));
        Assert.Equal(60, Saved().Coins);
    }

    [Fact]
    public void NextLevelOpensWithEnoughStarsAndTheLastGoesToTheMenu()
    {
        // Stars of one for levels 1 to 4 leave too few for level 6, so after winning level 5 next
        // level is disabled, starsrequired shows and the scene stays.
        WriteSave(5, 0, 3, 1, 1, 1, 1);
        StartLevel(5);
        Win();
        Host.Click("btn_nextlevel");
        Host.Frames(2);
        Assert.False(Interactable("btn_nextlevel"));
        Assert.Equal(1f, Get<Text>("starsrequired").color.a);
        Assert.Equal("Level 5", SceneManager.GetActiveScene().name);

        // Level 5 opens after winning level 4, as ChaptersNeedTwoStarsForEveryLevelBefore allows
        // level 5 with 0 stars.
        StartLevel(4);
        Win();
        Host.Click("btn_nextlevel");
        Host.Frames(2);
        Assert.Equal("Level 5", SceneManager.GetActiveScene().name);

        // After the last level, next level goes to the menu.
        StartLevel(Host.Levels);
        Win();
        Host.Click("btn_nextlevel");
        Host.Frames(2);
        Assert.Equal("intro", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RatingPrompt()
    {
        WriteSave(3, 0);
        StartLevel(3);
        Win();
        // With Config's defaults, winning level 3 (level_one) with no restarts shows the prompt
        // over a darkened screen.
        Assert.Equal(1, Get<CanvasGroup>("rate_pop").alpha);
        Assert.Equal(0.4f, Get<CanvasGroup>("dark_over").alpha);

        Host.Click("btn_no");
        Assert.Equal(0, Get<CanvasGroup>("dark_over").alpha);
        Host.Click("btn_yes");
        Assert.Equal(1, Get<CanvasGroup>("rateagreed_pop").alpha);
        Host.Click("btn_yesagreed");
        // Agreeing logs OpenURL with the store link and a rating design event.
        Assert.Contains("OpenURL: market://details?id=com.particular", log.ToString());
        Assert.Contains("GameAnalytics.NewDesignEvent: rating:onstore", log.ToString());
        Host.Click("btn_notnow");
        Assert.False(Get<CanvasGroup>("dark_over").blocksRaycasts);
    }

    [Fact]
    public void RatingPromptShowsAtMostRatingTimesAfterFewRestarts()
    {
        WriteSave(3, 0);
        for (int win = 1; win <= 3; win++)
        {
            StartLevel(3);
            Win();
            // The prompt shows on the first two wins only, rating being 2.
            Assert.Equal(win <= 2 ? 1 : 0, Get<CanvasGroup>("rate_pop").alpha);
        }

        // With the count file deleted, 3 restarts are not fewer than tries, so no prompt shows.
        File.Delete(dataPath + "/ratePrefs.dat");
        StartLevel(3).isRestarting = 3;
        Win();
        Assert.Equal(0, Get<CanvasGroup>("rate_pop").alpha);

        // Level 2 is neither level_one nor level_two, so it never prompts.
        StartLevel(2);
        Win();
        Assert.Equal(0, Get<CanvasGroup>("rate_pop").alpha);
    }

    [Fact]
    public void InLevelRewardedVideoGivesSixtyCoins()
    {
        Host.Load("intro");
        StartLevel(2);

        Host.Click("btn_videoad");

        // The ad stub finishes every ad at once, so the 60 coins are saved before the click
        // returns.
        Assert.Equal(60, Saved().Coins);
    }

    [Fact]
    public void SaveLoadKeepsItsListOfNumbers()
    {
        var saving = new GameObject("saving", typeof(SaveLoad)).GetComponent<SaveLoad>();
        saving.myArrayList.AddRange(Enumerable.Range(0, 10).Select(i => (float)i));
        saving.Save();
        var loading = new GameObject("loading", typeof(SaveLoad)).GetComponent<SaveLoad>();

        // One frame lets the new component load what the first one saved.
        Host.Frames(1);

        // Loading gives back the saved list with its first entry as 1950, and logs that entry.
        Assert.Equal(new float[] { 1950, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, loading.myArrayList);
        Assert.Contains("1950 on pos 0", log.ToString());
    }

    [Fact]
    public void ChaptersNeedTwoStarsForEveryLevelBefore()
    {
        var chapters = new GameObject("chapters", typeof(Chapters)).GetComponent<Chapters>();

        // Pairs below a threshold fail and pairs at it pass: 9 fails at 6 while 10 passes at 10,
        // and 159 fails at 81 while 160 passes at 90.
        Assert.True(chapters.checkFromPlayer(5, 0));
        Assert.False(chapters.checkFromPlayer(6, 9));
        Assert.True(chapters.checkFromPlayer(10, 10));
        Assert.False(chapters.checkFromPlayer(81, 159));
        Assert.True(chapters.checkFromPlayer(90, 160));
    }

    [Fact]
    public void SaveFilesRefuseAnotherType()
    {
        using (var file = File.Create(dataPath + "/gameData.dat"))
        {
            // A save file that holds a ratePreference instead of player data.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new ratePreference());
        }
        var serializable = new GameObject("SerializeListener", typeof(Serializable)).GetComponent<Serializable>();

        // SaveFromStore on that file is expected to throw SerializationException instead of
        // reading it.
        Assert.Throws<SerializationException>(() => serializable.SaveFromStore(60, 0, 0, 0));
    }
}
