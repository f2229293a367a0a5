/*
 * Stands in for the engine side of the game. Start sets the data path, the screen size and the
 * scene count, hooks Build to sceneLoaded and starts ConfigServer, so it must run before the first
 * Load. Load asks SceneManager for a scene, and its sceneLoaded event calls Build, which creates
 * every object that scene's scripts look up by name and fills their fields directly. Frames,
 * Click, RunTo and Collide then stand in for time, taps and physics events. ConfigServer takes
 * HTTP requests on a loopback port that it sets as the default web proxy, and it answers each one
 * with the config string.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part, what Unity would do for the game: it builds the objects of the menu scene ("intro")
// and of the level scenes ("Level N") as the scenes would, runs frames, clicks buttons as a player
// would, and sends the physics engine's triggers and collisions.
public static class Host
{
    /// <summary>
    /// Count of level buttons built in the menu; the build settings count adds one for the intro
    /// scene, giving 7 scenes.
    /// </summary>
    public const int Levels = 6;
    /// <summary>
    /// Given to every level's LevelID as bestTime.
    /// </summary>
    public const float BestTime = 15;

    /// <summary>
    /// Removing Build before adding it keeps a single handler if Start runs more than once, and
    /// ConfigServer.Start returns early on a repeat, so a second call changes nothing but the
    /// settings above.
    /// </summary>
    public static void Start(string dataPath)
    {
        // The game's save scripts build their file paths from this folder, e.g. adsSettings writes
        // persistentDataPath + "/adsPrefs.dat".
        Application.persistentDataPath = dataPath;
        Screen.width = 1280;
        Screen.height = 720;
        SceneManager.sceneCountInBuildSettings = Levels + 1;
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        ConfigServer.Start();
    }

    /// <summary>
    /// Any scene other than "intro" must be named "Level " plus a number: "Level 2" loses its first
    /// 6 characters to give "2" and builds level 2; any other name makes Substring or int.Parse
    /// throw.
    /// </summary>
    static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "intro")
        {
            BuildIntro();
        }
        else
        {
            BuildLevel(int.Parse(scene.name.Substring("Level ".Length)));
        }
    }

    // The scene loads at the end of the first frame; its objects start in the second.
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    /// <summary>
    /// Each frame advances the engine by a fixed step of 0.02, so Frames(50) adds up to 1 and
    /// Frames(400) to 8.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.02f);
        }
    }

    // A player's tap: only an interactable button answers.
    public static bool Click(string name)
    {
        var button = GameObject.Find(name).GetComponent<Button>();
        // A button built with interactable false, such as each lvlN at first, is refused with a
        // log line and none of its listeners run; Program does not check the result.
        if (!button.interactable)
        {
            Debug.Log("Host: " + name + " is not interactable");
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    // Runs until the player reaches the object, then sends the trigger both ways.
    public static void RunTo(string name)
    {
        var player = GameObject.Find("Player");
        var thing = GameObject.Find(name);
        // Stops when the player's x reaches the object's or after 5000 frames (a step total of
        // 100), whichever comes first. Only x is compared because every Thing sits on the player's
        // line y = -479.68. The triggers below are sent in both cases, even if the player never
        // moved.
        for (int i = 0; i < 5000 && player.transform.position.x < thing.transform.position.x; i++)
        {
            Engine.Frame(0.02f);
        }
        // Physics would call OnTriggerEnter2D on both objects, so each gets the other's collider;
        // Checkpoint, for one, reacts on its own side by reading the Player from the collider's
        // object.
        player.SendMessage("OnTriggerEnter2D", thing.GetComponent<Collider2D>());
        thing.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
    }

    public static void Collide(GameObject a, GameObject b)
    {
        // A pair that a script passed to Physics2D.IgnoreCollision with true gets no messages, as
        // with the engine.
        if (!Physics2D.GetIgnoreCollision(a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>()))
        {
            // Each side receives a Collision2D whose gameObject is the other object.
            a.SendMessage("OnCollisionEnter2D", new Collision2D(b));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(a));
        }
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        // A null parent leaves the object at the root, since parent?.transform gives null.
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    static GameObject UI(string name, GameObject parent, params Type[] components)
    {
        // RectTransform is appended after the listed components, so every UI object carries one.
        return Make(name, parent, components.Concat(new[] { typeof(RectTransform) }).ToArray());
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = UI(name, parent, typeof(Text), typeof(CanvasRenderer)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button ButtonTo(string name, GameObject parent, UnityAction onClick, bool interactable = true)
    {
        var button = UI(name, parent, typeof(Button), typeof(Image)).GetComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        button.interactable = interactable;
        return button;
    }

    /// <summary>
    /// The object must carry a CanvasGroup. It becomes invisible and stops taking raycasts, which
    /// is the state of a closed panel.
    /// </summary>
    static void Hidden(GameObject canvas)
    {
        canvas.GetComponent<CanvasGroup>().alpha = 0;
        canvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    // The menu. IntroEngine starts before Purchaser, whose Start reads its costs.
    public static void BuildIntro()
    {
        // The fields of intro and store are set directly during this build, in the load frame, so
        // they hold their Labels before any Start runs in the next frame.
        var intro = Make("EventSystem", null, typeof(IntroEngine), typeof(Chapters)).GetComponent<IntroEngine>();
        var store = Make("StoreListener", null, typeof(Purchaser), typeof(Serializable)).GetComponent<Purchaser>();
        Make("UnityAds", null, typeof(UnityAds_2_0));
        Make("Particle System", null, typeof(ParticleSystem));
        Make("background_song", null, typeof(AudioSource));
        Make("particle_store_1", null, typeof(ParticleSystem));
        var canvas = UI("Canvas2 DO NOT MOVE", null, typeof(CanvasGroup));
        var panel = UI("Panel", canvas);
        // Centre of the 1280 × 720 screen set in Start: (640, 360).
        panel.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        UI("LandingImage", canvas);
        UI("title", canvas, typeof(Image));
        UI("mover", canvas);
        UI("loader", canvas);
        UI("fallingStar", canvas);
        UI("fallingStar2", canvas);
        UI("fallingStar3", canvas);
        // Sits at the root, outside the canvas, with its Image switched off.
        UI("loadingLevelFade", null, typeof(Image), typeof(CanvasRenderer)).GetComponent<Image>().enabled = false;
        intro.stat_stars = Label("stat_stars", UI("collected_stars", canvas));
        intro.EarnedCoins = Label("EarnedCoins", UI("collected_coins", canvas));
        ButtonTo("store_up_btn", canvas, intro.showStore);
        ButtonTo("play_btn", canvas, intro.GoToLevelSelection);
        ButtonTo("leaderboard_btn", canvas, intro.ShowLeaderboard);
        ButtonTo("achievements_btn", canvas, intro.ShowAchievements);
        ButtonTo("clear_data_btn", canvas, intro.TestingClearData);
        for (int i = 1; i <= Levels; i++)
        {
            // A fresh copy for each pass: the for variable is shared by all passes, so lambdas
            // that captured i would all see its final value 7 and load level 7.
            int level = i;
            // Every level button starts locked. Its level_number text and three star images are
            // drawn at alpha 80 of 255.
            var button = ButtonTo("lvl" + i, panel, () => intro.LoadLevel(level), false).gameObject;
            Label("level_number", button, i.ToString()).color = new Color32(255, 255, 255, 80);
            UI("star1", button, typeof(Image)).GetComponent<Image>().color = new Color32(255, 255, 255, 80);
            UI("star2", button, typeof(Image)).GetComponent<Image>().color = new Color32(255, 255, 255, 80);
            UI("star3", button, typeof(Image)).GetComponent<Image>().color = new Color32(255, 255, 255, 80);
        }
        // The tip button is built without a listener; ShowLeaderboardTip is wired to it once the
        // LeaderboardTip exists on the same object.
        var tip = ButtonTo("chapter_one_tip", panel, null).gameObject.AddComponent<LeaderboardTip>();
        tip.GetComponent<Button>().onClick.AddListener(tip.ShowLeaderboardTip);
        var lead = Make("lead_tip", canvas, typeof(LeadController)).GetComponent<LeadController>();
        Make("lead_tip_image", lead.gameObject, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
        // Starts locked; once it is enabled, a tap runs both intro.ShowLeaderboard and lead.Hide.
        var leadButton = ButtonTo("lead_button", lead.gameObject, intro.ShowLeaderboard, false);
        leadButton.onClick.AddListener(lead.Hide);

        var stats = UI("StatsCanvas", canvas, typeof(CanvasGroup));
        var inApps = UI("InAppsCanvas", canvas, typeof(CanvasGroup));
        // The store panel starts hidden, but Click checks only Button.interactable and not the
        // CanvasGroup, so its buttons can still be clicked.
        Hidden(inApps);
        UI("Scroll_view_store", inApps);
        intro.EarnedCoinsStore = Label("EarnedCoinsStore", inApps);
        // Each store button calls a Purchaser method; the cost and count labels go into
        // IntroEngine fields and the price labels into Purchaser fields.
        ButtonTo("button_star", inApps, store.BuyExtraTime);
        intro.extratime_text = Label("extratime_text", inApps);
        intro.extratime_cost_txt = Label("extratime_cost_txt", inApps);
        Label("extratime_title", inApps, "TIME GEM");
        Label("extratime_desc", inApps, "Add 2 extra seconds to the run.");
        ButtonTo("button_level", inApps, store.BuyInvisibility);
        intro.invisibility_text = Label("invisibility_text", inApps);
        intro.invisibility_cost_txt = Label("invisibility_cost_txt", inApps);
        Label("invisibility_title", inApps, "INVISIBILITY");
        Label("invisibility_desc", inApps, "Hard level? Become invisible to your enemies.");
        ButtonTo("button_blocktraps", inApps, store.BuyBlockTraps);
        intro.blocktraps_text = Label("blocktraps_text", inApps);
        intro.blocktraps_cost_txt = Label("blocktraps_cost_txt", inApps);
        Label("blocktraps_title", inApps, "GOLDEN GEAR");
        Label("blocktraps_desc", inApps, "Block all the traps.");
        ButtonTo("button_1000_coins", inApps, store.Buy1000Coins);
        store.InApp_one = Label("InApp_one", inApps);
        ButtonTo("button_5000_coins", inApps, store.Buy5000Coins);
        store.InApp_two = Label("InApp_two", inApps);
        store.InApp_two_oldprice = Label("InApp_two_oldprice", inApps);
        ButtonTo("button_15000_coins", inApps, store.Buy15000Coins);
        store.InApp_three = Label("InApp_three", inApps);
        store.InApp_three_oldprice = Label("InApp_three_oldprice", inApps);
        ButtonTo("button_no_ads", inApps, store.BuyNoAds);
        store.InApp_noads = Label("InApp_noads", inApps);
        ButtonTo("button_video", inApps, store.ShowRewardedAd);
        Label("prize_txt", UI("prize_container", canvas));
    }

    // A level: the Player and every object that its scripts look up, then what it meets along the run.
    public static void BuildLevel(int level)
    {
        // All these components share the Player object. It starts at x -12 on the run's line, y =
        // -479.68.
        var player = Make("Player", null, typeof(Player), typeof(Config), typeof(Chapters), typeof(RatePref), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(SpriteRenderer)).GetComponent<Player>();
        player.transform.position = new Vector3(-12, -479.68f, 0);
        // The camera has the player's x and y, 10 units back on z.
        Make("Main Camera", null, typeof(Rigidbody2D)).transform.position = new Vector3(-12, -479.68f, -10);
        var levelID = Make("LevelID", null, typeof(LevelID)).GetComponent<LevelID>();
        levelID.level = level;
        levelID.bestTime = BestTime;
        Make("gameSettings", null, typeof(gameSettings), typeof(adsSettings));
        Make("SerializeListener", null, typeof(Serializable));
        Make("particle_sprint", null, typeof(ParticleSystem));
        Make("particles_player", null, typeof(ParticleSystem));
        Make("ovals_player", null, typeof(ParticleSystem));
        Make("death_sound", null, typeof(AudioSource));
        Make("win_sound", null, typeof(AudioSource));
        Make("background_song", null, typeof(AudioSource));
        Make("loader", null);
        Make("wtf_bubble", null);

        var opening = UI("OpeningCanvas", null, typeof(CanvasGroup));
        UI("episodeTitle", opening, typeof(CanvasRenderer));
        UI("OpeningArt", opening, typeof(CanvasRenderer));
        player.LevelText = Label("level_text", opening);

        // Advertising finds Serializable on this same object when it rewards a finished ad.
        var game = UI("GameCanvas", null, typeof(CanvasGroup), typeof(Serializable), typeof(Advertising));
        ButtonTo("pause_btn", game, null);
        ButtonTo("btn_extratime", game, null, false);
        ButtonTo("btn_invisibility", game, null, false);
        ButtonTo("btn_blocktraps", game, null, false);
        ButtonTo("btn_videoad", game, null);
        Label("extratime_text", game);
        Label("invisibility_text", game);
        Label("blocktraps_text", game);
        Label("master_counter", game);
        player.countText = Label("count_text", game);
        UI("ui_stars", game, typeof(Image));
        // x 640, y 648: centred, and 90% of the way up the 720-pixel screen.
        UI("counter", game).transform.position = new Vector3(Screen.width / 2, Screen.height * 0.9f, 0);
        Hidden(UI("extraTime_txt", game, typeof(CanvasGroup)));

        var pause = UI("PauseCanvas", null, typeof(CanvasGroup), typeof(pauseCanvas_animation));
        ButtonTo("resume_btn", pause, null);
        ButtonTo("menu_btn", pause, null);
        ButtonTo("restart_entire_btn", pause, null);
        ButtonTo("audio", pause, null);
        Label("title_level", pause);

        // CheckpointAd lives on this canvas, which starts invisible, without raycasts and not
        // interactable.
        var death = UI("DeathCanvas", null, typeof(CanvasGroup), typeof(deathCanvas_animation), typeof(CheckpointAd));
        Hidden(death);
        death.GetComponent<CanvasGroup>().interactable = false;
        ButtonTo("restart_btn", death, null);
        ButtonTo("checkpoint_restart_btn", death, null);

        var win = UI("WinCanvas", null, typeof(CanvasGroup));
        ButtonTo("btn_nextlevel", win, null);
        ButtonTo("retry_btn", win, null);
        ButtonTo("menu_btn_win", win, null);
        player.elapsedTimeText = Label("finalTime", win);
        UI("sub", win);
        UI("star1", win, typeof(Image));
        UI("star2", win, typeof(Image));
        UI("star3", win, typeof(Image));
        UI("greenBlock_pause", win);
        UI("title_victory", win);
        UI("rotating_ball", win);
        // Dimmed to alpha 80 but still interactable; a tap calls player.ShowLeaderboard.
        ButtonTo("btn_leaderboard", win, player.ShowLeaderboard).GetComponent<Image>().color = new Color32(255, 255, 255, 80);
        Label("starsrequired", win, "STARS REQUIRED").color = new Color32(255, 255, 255, 0);
        var rate = UI("rate_pop", win, typeof(CanvasGroup));
        Hidden(rate);
        ButtonTo("btn_no", rate, null);
        ButtonTo("btn_yes", rate, null);
        var rateAgreed = UI("rateagreed_pop", win, typeof(CanvasGroup));
        Hidden(rateAgreed);
        ButtonTo("btn_notnow", rateAgreed, null);
        ButtonTo("btn_yesagreed", rateAgreed, null);
        Hidden(UI("dark_over", win, typeof(CanvasGroup), typeof(Image)));

        // Only level 1 gets the tutorial objects.
        if (level == 1)
        {
            Make("Tutorial", null, typeof(Tutorial));
            UI("tutorialStep1", null, typeof(CanvasGroup));
            UI("tutorialStep2", null, typeof(CanvasGroup));
        }
        Make("background", null, typeof(Parallax)).GetComponent<Parallax>().speedPercent = 0.5f;
        Make("mountains", null, typeof(ParallaxHeight)).GetComponent<ParallaxHeight>().effector = 1;
        Make("water", null, typeof(SpriteRenderer), typeof(Water_color));
        // Thing places every object on the run's line; the fog is then moved 10.32 lower, to y
        // -490.
        Thing("fog", "Untagged", -12, typeof(SubFog)).transform.position = new Vector3(-12, -490, 0);
        Thing("terrain", "Terrain", -12);
        // Spaced along x from the coin at 20 to winner_base at 70, all ahead of the player's -12,
        // so RunTo meets them in this order.
        Thing("coin", "Coin", 20, typeof(SpriteRenderer), typeof(AudioSource));
        Thing("bird", "Bird", 24, typeof(Animator), typeof(AudioSource));
        var lever = Thing("lever", "GateLever", 28, typeof(SpriteRenderer));
        Make("gear", lever);
        Make("gate", lever);
        var door = Thing("timed_door", "TimedDoor", 38);
        Make("gear", door);
        Make("gate", door);
        Make("smoke", door, typeof(ParticleSystem));
        Thing("falling_trigger", "FallingTrigger", 42);
        // This trap moves 3 up (x stays 0) over a time of 1 when startAnimation runs, unless traps
        // are paused.
        Thing("lava_wok_triggered", "Untagged", 46, typeof(enemies_triggered)).GetComponent<enemies_triggered>().y = 3;
        Thing("checkpoint", "Untagged", 50, typeof(Checkpoint));
        Thing("monk_Short", "Enemy", 54);
        // The saw bobs by 2 in y with a looping one-second iTween.
        iTween.MoveBy(Thing("saw", "Enemy", 58), iTween.Hash("y", 2, "time", 1, "looptype", "loop"));
        Thing("GameCanvFader", "Untagged", 66);
        Thing("winner_base", "Untagged", 70);
    }

    /// <summary>
    /// Every thing gets a BoxCollider2D, which RunTo and Collide read as its Collider2D, plus a tag
    /// and a position at x on the run's line.
    /// </summary>
    static GameObject Thing(string name, string tag, float x, params Type[] components)
    {
        var thing = Make(name, null, components.Concat(new[] { typeof(BoxCollider2D) }).ToArray());
        thing.tag = tag;
        thing.transform.position = new Vector3(x, -479.68f, 0);
        return thing;
    }
}

// A config server on this machine: the proxy setting points the game's config fetch here, so that no
// run reaches the game's config host. It answers every request with config.
public static class ConfigServer
{
    /// <summary>
    /// Read anew for every request, so a new value applies to later fetches; it is sent as UTF-8.
    /// </summary>
    public static string config = "1";
    static TcpListener listener;

    public static void Start()
    {
        if (listener != null)
        {
            return;
        }
        // Port 0 lets the system pick a free loopback port, which is read back on the next line
        // for the proxy.
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Requests made through WebRequest with the default proxy go to this port instead of their
        // own host.
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // Background threads do not keep the process alive, so Main can return while the accept
        // loop is blocked; each connection is answered on its own thread.
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Answer(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static void Answer(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            // Reads request lines up to the blank line that ends the headers, or to the end of the
            // stream, where ReadLine gives null; any request body is left unread.
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            var body = Encoding.UTF8.GetBytes(config);
            // Content-Length counts the UTF-8 bytes of the body, e.g. "1" gives 1. Connection:
            // close and the using block end the connection after one answer.
            var response = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(response, 0, response.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
