using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using System;
using GameAnalyticsSDK;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using Fabric.Answers;
using System.Collections.Generic;

public class Player : MonoBehaviour {

    bool deathCanvasAnim;
    int pauseTimesOpened;
    public Vector3 CheckpointBase;
    public float CheckpointTime;
    public int CheckpointCoins;
    public bool godMode;
    public bool GameisPaused;
    bool GameisEnded = false;
    float isFlying = 0f;
    GameObject PauseCanvas;
    GameObject GameCanvas;
    GameObject DeathCanvas;
    GameObject OpeningCanvas;
    GameObject CollisionSensor;
    GameObject[] Earned;
    GameObject[] Enemies;
    GameObject loader;
    GameObject episodeTitle;
    GameObject OpeningArt;
    public bool canControl = false;
    Animator anim;
    GameObject WinCanvas;
    GameObject particleSprint;

    public bool trapsArePaused;

    public Text countText;

    float masterCounterTime;
    public Text masterCounterText;
    public Text LevelText;
    public Text elapsedTimeText;
    public Text titleLevelText;

    GameObject PauseLevelText;

    public bool stopPlayer;

    private string levelString;

    public Text btn_text;

    public bool isFast = false;
    private bool isDecreasing;

    public int isRestarting;

    private bool counterGone = false;

    private GameObject gameSettings;
    public Text extratime_text;
    public Text invisibility_text;
    public Text blocktraps_text;
    long elapsedTimeLong;
    GameObject star2;
    GameObject star3;
    GameObject uiStars;

    GameObject counter;

    Vector3 counterPosition;

    GameObject MainCam;
    public float playerSpeed;
    public float[] timescoreLevel;
    public int[] starsLevel;
    public float[] timescoreLoaded;
    public int[] starsLoaded;
    int starsCount;

    private GameObject wtfBubble;

    public float elapsedTime;
    private int levelNumber;
    GameObject isLevel;
    private float decrease = 7f;
    float bestTime;
    private int levelNumberLoaded, coinsLoaded, starsOnWin;
    public bool CanJump = true;

    private bool openCycle = true;

    bool invisibilityIsActive;
    float extraTime;
    int extraTimeLoaded;
    int invisibilityLoaded;
    int blocktrapsLoaded;

    private string savePath = "/gameData.dat";
    private string ratePath = "/ratePrefs.dat";
    float fixedMultiplier;
    private bool isAnimatingSprint;

    int rateIs;

    public int count;
    private GameObject[] enemies;

    public void UseExtraTime () {
        extraTime = 1;

        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_EXTRA_TIME_ID", 1, success => { });
    }

    private void FetchConfig()
    {
        string configURL = "http://particular.velraren.com/config.txt";

        WWW reqWWW = new WWW(configURL);

        StartCoroutine(WaitForRequest(reqWWW));

    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        // check for errors  
        if (www.error == null)
        {
            Debug.Log("Config received: " + www.text);

            string received = www.text;

            if (received != "0" && received != null)
            {
                if (levelNumber > 3)
                {
                    string szCurrentTime = System.DateTime.Now.ToString("ddhh");
                    Debug.Log(szCurrentTime);
                    gameSettings.GetComponent<adsSettings>().Load();
                    if (szCurrentTime != gameSettings.GetComponent<adsSettings>().currentAdServed || gameSettings.GetComponent<adsSettings>().currentAdServed == null)
                    {
                        GameCanvas.GetComponent<Advertising>().ShowRewardedAd();
                        gameSettings.GetComponent<adsSettings>().SaveAdServed(szCurrentTime);
                    }
                }

            }
        }
        else
        {
            Debug.Log("Config not received: " + www.error);
        }
    }

    public void PauseTraps () {
        GameObject.Find("btn_blocktraps").GetComponent<Button>().interactable = false;
        GameCanvas.GetComponent<Serializable>().SaveFromStore(0, 0, 0, -1);
        blocktrapsLoaded = blocktrapsLoaded - 1;
        trapsArePaused = true;
        refreshPowersText("blocktraps");
        if (enemies == null) {
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
        }
        foreach (GameObject enemy in enemies) {
            if (enemy.gameObject.name.Contains("monk_Short") == false) {
                iTween.Pause(enemy);
            }
        }
    }

    public void ShowLeaderboard () {
        Social.ShowLeaderboardUI();
    }
    private void PostScoreLeaderboard (string ID) {
        Social.ReportScore (elapsedTimeLong, ID, success => {});
    }

    private void CheckIfLeaderboard () {
        if (levelNumber == 5) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_ONE_ID");
        }
        if (levelNumber == 10) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_TWO_ID");
        }
        if (levelNumber == 16) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_THREE_ID");
        }
        if (levelNumber == 20) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_FOUR_ID");
        }
        if (levelNumber == 28) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_FIVE_ID");
        }
        if (levelNumber == 36) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_SIX_ID");
        }
        if (levelNumber == 41) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_SEVEN_ID");
        }
        if (levelNumber == 44) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_EIGHT_ID");
        }
        if (levelNumber == 50) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_NINE_ID");
        }
        if (levelNumber == 56) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_TEN_ID");
        }
        if (levelNumber == 63) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_ELEVEN_ID");
        }
        if (levelNumber == 80) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_TWELVE_ID");
        }
        if (levelNumber == 90) {
            GameObject.Find("btn_leaderboard").GetComponent<Image>().color = new Color32(255,255,255,255);
            PostScoreLeaderboard("LEADERBOARD_CHAPTER_THIRTEEN_ID");
        }
    }

    public void UseInvisibility () {
        GameObject.Find("btn_invisibility").GetComponent<Button>().interactable = false;
        GameCanvas.GetComponent<Serializable>().SaveFromStore(0, -1, 0, 0);
        gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,80);
        particleSprint.GetComponent<ParticleSystem>().startColor = new Color32(75,255,226,180);
        invisibilityIsActive = true;
        invisibilityLoaded = invisibilityLoaded - 1;
        refreshPowersText("invisibility");
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_INVISIBILITY_ID", 1, success => { });
    }

    public void TriggerPause () {
        Debug.Log("pressed");
        if (GameisPaused == false)
        {
            Time.timeScale = 0;
            GameisPaused = true;
            GameCanvas.GetComponent<CanvasGroup>().alpha = 0;
            PauseCanvas.SetActive(true);
            pauseTimesOpened++;
            if (pauseTimesOpened == 1) {
                GameObject.Find("audio").GetComponent<Button>().onClick.AddListener(gameSettings.GetComponent<gameSettings>().SaveAudio);
            }
            gameObject.GetComponent<Player>().titleLevelText = PauseLevelText.GetComponent<Text>();
            titleLevelText.text = "L E V E L  " + levelNumber;
        }
        else
        {
            Time.timeScale = 1;
            GameisPaused = false;
            PauseCanvas.SetActive(false);
            GameCanvas.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    IEnumerator TriggerEnd (GameObject collider) {
        stopPlayer = true;
        GameisEnded = true;
        GameisPaused = true;
        var PlayerAlreadyDead = isRestarting;
        yield return new WaitForSeconds(1.3f);

        anim.SetBool("playerIsDead", false);
        Physics2D.IgnoreCollision(collider.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), false);
        if (PlayerAlreadyDead == isRestarting) {
            if (CheckpointTime != 0) {
                ShowDeathCanvas();
            } else {
                Restart_button(false);
            }
        }
    }

    void ShowDeathCanvas () {
        DeathCanvas.GetComponent<CanvasGroup>().alpha = 1;
        DeathCanvas.GetComponent<CanvasGroup>().interactable = true;
        DeathCanvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
        GameCanvas.GetComponent<CanvasGroup>().alpha = 0;
        GameCanvas.GetComponent<CanvasGroup>().interactable = false;
        GameCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
        stopPlayer = true;
        gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,0);
        if (deathCanvasAnim == false) {
            DeathCanvas.GetComponent<deathCanvas_animation>().Animate();
            deathCanvasAnim = true; 
        }
    }

    void HideDeathCanvas () {
        DeathCanvas.GetComponent<CanvasGroup>().alpha = 0;
        DeathCanvas.GetComponent<CanvasGroup>().interactable = false;
        DeathCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameCanvas.GetComponent<CanvasGroup>().alpha = 1;
        GameCanvas.GetComponent<CanvasGroup>().interactable = true;
        GameCanvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
        stopPlayer = false;
        gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
        deathCanvasAnim = false;
    }

    public void Restart_button (bool checkpoint) {
        anim.SetBool("playerIsDead", false);
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        GetComponent<Collider2D>().enabled = true;
        stopPlayer = false;
        anim.SetBool ("isFast", false);
        GameCanvas.GetComponent<CanvasGroup>().alpha = 1;
        GameObject.Find("pause_btn").GetComponent<Button>().interactable = true;
        Earned = GameObject.FindGameObjectsWithTag("CoinEarned");
        foreach( GameObject coinplus in Earned)
        {
            coinplus.GetComponent<SpriteRenderer>().color = new Color (255, 255, 255, 255);
            coinplus.gameObject.tag = "Coin";
        }
        Enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach( GameObject monk in Enemies)
        {
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), monk.GetComponent<Collider2D>(), false);
        }
        if (checkpoint == true) {
            transform.position = CheckpointBase;
            count = CheckpointCoins;
            SetCountText();
            elapsedTime = CheckpointTime;
        } else {
            transform.position = new Vector3(-12,-479.68f,0);
            count = 0;
            SetCountText();
            elapsedTime = 0;
        } 
        CheckpointCoins = 0;
        CheckpointTime = 0;
        HideDeathCanvas ();
        Time.timeScale = 1;
        PauseCanvas.SetActive(false);
        wtfBubble.SetActive(false);
        uiStars.GetComponent<Image>().color = new Color32(255,255,255,255);
        isRestarting = isRestarting + 1;
        masterCounterTime = bestTime;
        ResetPowers ();
        iTween.Stop(counter);
        counterGone = false;
        counter.GetComponent<Transform>().position = counterPosition;
        GameisPaused = false;
        GameisEnded = false;
        GameObject.Find("particles_player").GetComponent<ParticleSystem>().Play(true);
        GameObject.Find("ovals_player").GetComponent<ParticleSystem>().Play(true);
    }

    public void RetryLevel()
    {
        SceneManager.LoadScene("Level " + levelNumber);
        StartCoroutine(ShowSpinner());
    }

    public void TriggerMenu_button()
    {
        Time.timeScale = 1;
        GameisPaused = false;
        GameisEnded = false;
        SceneManager.LoadScene("intro");
        Debug.Log("User pressed Back to Menu");
    }

    IEnumerator OpeningFadeTo()
    {
        for (int i = 0; i <= 10; i++)
        {
            yield return new WaitForSeconds(0.05f);
            float newAlpha = i / 10.0f;
            episodeTitle.GetComponent<CanvasRenderer>().SetAlpha(newAlpha);
            OpeningArt.GetComponent<CanvasRenderer>().SetAlpha(newAlpha);
            LevelText.GetComponent<CanvasRenderer>().SetAlpha(newAlpha);
        }
        yield return new WaitForSeconds(1.3f);
        for (int i = 16; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.05f);
            float newAlpha = i / 16.0f;
            OpeningCanvas.GetComponent<CanvasGroup>().alpha = newAlpha;
        }
        OpeningCanvas.SetActive(false);
        if (levelNumber != 1) {
            canControl = true;
        }
    }

    void TriggerWin(){
        if (elapsedTime <= bestTime) {
            starsOnWin = 3;
        } else if (elapsedTime > bestTime && elapsedTime <= bestTime + 2) {
            starsOnWin = 2;
            star3.GetComponent<Image>().color = new Color32(255,255,255,80);
        }
        else {
            starsOnWin = 1;
            star2.GetComponent<Image>().color = new Color32(255,255,255,80);
            star3.GetComponent<Image>().color = new Color32(255,255,255,80);
        }
        GameObject.Find("SerializeListener").GetComponent<Serializable>().Save(levelNumber, elapsedTime, count, starsOnWin);
        GameisPaused = true;
        WinCanvas.SetActive(true);
        GameCanvas.GetComponent<CanvasGroup>().alpha = 0;
        elapsedTime = float.Parse(elapsedTime.ToString("0.##"));
        elapsedTimeLong = (System.Convert.ToInt64(elapsedTime * 100));
        elapsedTimeText.text = elapsedTime.ToString();
        showRate();
        if (!GameObject.Find("premium_token")) {
            FetchConfig();
        }
        CheckIfLeaderboard();

        if (levelNumber == 1) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_I_ID", 100.0f, success => { });
        } else if (levelNumber == 5) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_II_ID", 100.0f, success => { });
        } else if (levelNumber == 10) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_III_ID", 100.0f, success => { });
        } else if (levelNumber == 14 && isRestarting == 0) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_NO_RESTARTS_ID", 100.0f, success => { });
        } else if (levelNumber == 15) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_WITHOUT_INVISIBILITY_ID", 100.0f, success => { });
        } else if (levelNumber == 20) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_WITHOUT_SPRINT_ID", 100.0f, success => { });
            if (isRestarting == 0) {
                Social.ReportProgress("ACHIEVEMENT_VICTORY_FULL_STAR_ID", 100.0f, success => { });
            }
        } else if (levelNumber == 30) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_IV_ID", 100.0f, success => { });
        } else if (levelNumber == 40) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_V_ID", 100.0f, success => { });
        } else if (levelNumber == 50) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_VI_ID", 100.0f, success => { });
        } else if (levelNumber == 60) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_VII_ID", 100.0f, success => { });
        } else if (levelNumber == 70) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_VIII_ID", 100.0f, success => { });
        } else if (levelNumber == 80) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_IX_ID", 100.0f, success => { });
        } else if (levelNumber == 90) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_X_ID", 100.0f, success => { });
        } else if (levelNumber == 100) {
            Social.ReportProgress("ACHIEVEMENT_VICTORY_XI_ID", 100.0f, success => { });
        }

        #region Fabric

        string contentName = "Level " + levelNumber.ToString();

        Dictionary<string, object> customAttributes = new Dictionary<string, object>();

        customAttributes.Add("Success", "Completed");
        customAttributes.Add ("Final Time", elapsedTime);
        customAttributes.Add ("Attempts", isRestarting);

        Answers.LogCustom (contentName, customAttributes);

        #endregion

        #region GameAnalytics

        string gameAnalytics = "Level " + levelNumber.ToString();

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, gameAnalytics, starsOnWin);

        #endregion


    }

    IEnumerator ShowSpinner()
    {
        yield return new WaitForSeconds(3f);

        GameObject.Find("btn_nextlevel").SetActive(false); 
        GameObject.Find ("finalTime").SetActive (false);
        GameObject.Find ("sub").SetActive(false);
        GameObject.Find("star1").SetActive(false);
        GameObject.Find("star2").SetActive(false);
        GameObject.Find("star3").SetActive(false);
        GameObject.Find("greenBlock_pause").SetActive(false);
        GameObject.Find("title_victory").SetActive(false);
        GameObject.Find("rotating_ball").SetActive(false);

        loader.SetActive(true);

        iTween.RotateBy(loader, iTween.Hash("z", -1f, "easetype", "linear", "looptype", "loop"));
    }
     
    IEnumerator LevelingBot () {
        yield return new WaitForSeconds(3.5f);
         gameObject.GetComponent<Transform>().position = new Vector3(GameObject.Find("winner_base").GetComponent<Transform>().position.x - 4f, GameObject.Find("winner_base").GetComponent<Transform>().position.y, 0);
    }

    public void TriggerWin_button()
    {
        var nextLevel = levelNumber + 1;
        Load();
        checkStarsForNextLevel ();
        if (levelNumber == SceneManager.sceneCountInBuildSettings - 1) {
            SceneManager.LoadScene("intro");
            StartCoroutine(ShowSpinner());
        } else if (gameObject.GetComponent<Chapters>().checkFromPlayer(nextLevel, starsCount) == false) {
            GameObject.Find("btn_nextlevel").GetComponent<Button>().interactable = false;
            GameObject.Find ("starsrequired").GetComponent<Text>().color = new Color32 (234,205,83,255);
        } else
        {   
            SceneManager.LoadScene("Level " + nextLevel);
            StartCoroutine(ShowSpinner());
        }
    }

    void checkStarsForNextLevel () {
        if (openCycle) {
            for (int i = 1; i < levelNumberLoaded + 1; i++) {
                starsCount += starsLoaded[i];
            }
        }
        openCycle = false;
    }

    void Start () {
        Application.targetFrameRate = 60;
        fixedMultiplier = (1.0f / Time.fixedDeltaTime);
        if (godMode)
        {
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        GameObject level_identifier = new GameObject("level_identifier");
        DontDestroyOnLoad(GameObject.Find("level_identifier"));
        MainCam = GameObject.Find("Main Camera");
        PauseCanvas = GameObject.Find("PauseCanvas");
        WinCanvas = GameObject.Find("WinCanvas");
        particleSprint = GameObject.Find ("particle_sprint");
        OpeningCanvas = GameObject.Find("OpeningCanvas");
        GameCanvas = GameObject.Find("GameCanvas");
        DeathCanvas = GameObject.Find("DeathCanvas");
        isLevel = GameObject.Find("LevelID");
        counter = GameObject.Find("counter");
        loader = GameObject.Find ("loader");
        episodeTitle = GameObject.Find("episodeTitle");
        gameSettings = GameObject.Find("gameSettings");
        OpeningArt = GameObject.Find("OpeningArt");
        wtfBubble = GameObject.Find("wtf_bubble");
        uiStars = GameObject.Find("ui_stars");
        PauseLevelText = GameObject.Find ("title_level");
        GameObject.Find("pause_btn").GetComponent<Button>().onClick.AddListener(PauseCanvas.GetComponent<pauseCanvas_animation>().Animate);
        GameObject.Find("retry_btn").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().RetryLevel);
        GameObject.Find("menu_btn_win").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().TriggerMenu_button);
        GameObject.Find("btn_nextlevel").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().TriggerWin_button);
        GameObject.Find("resume_btn").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().TriggerPause);
        GameObject.Find("restart_btn").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().RestartWithFalse);
        GameObject.Find("restart_entire_btn").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().RestartWithFalse);
        GameObject.Find("checkpoint_restart_btn").GetComponent<Button>().onClick.AddListener(DeathCanvas.GetComponent<CheckpointAd>().ShowCheckpointAd);
        GameObject.Find("menu_btn").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().TriggerMenu_button);
        GameObject.Find("btn_extratime").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().UseExtraTime);
        GameObject.Find("btn_invisibility").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().UseInvisibility);
        GameObject.Find("btn_blocktraps").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().PauseTraps);
        GameObject.Find("btn_videoad").GetComponent<Button>().onClick.AddListener(GameCanvas.GetComponent<Advertising>().ShowRewardedAd);
       
        gameObject.GetComponent<Player>().extratime_text = GameObject.Find("extratime_text").GetComponent<Text>();
        gameObject.GetComponent<Player>().invisibility_text = GameObject.Find("invisibility_text").GetComponent<Text>();
        gameObject.GetComponent<Player>().blocktraps_text = GameObject.Find("blocktraps_text").GetComponent<Text>();
        gameObject.GetComponent<Player>().masterCounterText = GameObject.Find("master_counter").GetComponent<Text>();

        Load();
        refreshPowersText("all");
        ResetPowers();
        loader.SetActive(false);
        episodeTitle.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        OpeningArt.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        LevelText.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        star2 = GameObject.Find("star2");
        star3 = GameObject.Find("star3");
        Time.timeScale = 1;
        levelNumber = isLevel.GetComponent<LevelID>().level;
        bestTime = isLevel.GetComponent<LevelID>().bestTime;
        if (levelNumber == 1 ) {
            GameObject.Find("pause_btn").GetComponent<Button>().interactable = false;
        } 
        masterCounterTime = bestTime;
        masterCounterText.text = masterCounterTime.ToString ("0.#");
        counterPosition = counter.GetComponent<Transform>().position;
        LevelText.text = levelNumber.ToString();
        StartCoroutine(OpeningFadeTo());
        wtfBubble.SetActive(false);
        PauseCanvas.SetActive(false);
        WinCanvas.SetActive(false);
        GameCanvas.SetActive(false);
        count = 0;
        SetCountText ();
        GameCanvas.SetActive(true);
        anim = GetComponent<Animator>();
    }

    private void RestartWithFalse () {
        Restart_button(false);
    }

    public void RestartWithTrue () {
        Restart_button(true);
    }

    public void Rate () {
#if UNITY_IOS
    Application.OpenURL("");
#elif UNITY_ANDROID
    Application.OpenURL("market://details?id=com.particular");
#endif
        GameAnalytics.NewDesignEvent("rating:onstore");
        notNowRate();
        
    }

    public void RateAgree () {
        iTween.MoveBy( GameObject.Find("rate_pop"), iTween.Hash("y", (Screen.height)*-1, "easeType", "easeOutBuonce", "loopType", "none", "time", .5));
        GameObject.Find("rateagreed_pop").GetComponent<CanvasGroup>().alpha = 1;
        iTween.MoveBy( GameObject.Find("rateagreed_pop"), iTween.Hash("y", ((Screen.height/1.3f))*-1, "easeType", "easeOutBuonce", "loopType", "none", "time", .5));
    }

    void showRate () {
        gameObject.GetComponent<RatePref>().LoadPref();
        if (isRestarting < gameObject.GetComponent<Config>().tries && gameObject.GetComponent<RatePref>().rateIs < gameObject.GetComponent<Config>().rating) {
            if (levelNumber == gameObject.GetComponent<Config>().level_one || levelNumber == gameObject.GetComponent<Config>().level_two) {
                GameObject.Find("btn_no").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().hideRate);
                GameObject.Find("btn_notnow").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().notNowRate);
                GameObject.Find("btn_yes").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().RateAgree);
                GameObject.Find("btn_yesagreed").GetComponent<Button>().onClick.AddListener(gameObject.GetComponent<Player>().Rate);
            iTween.MoveBy( GameObject.Find("rate_pop"), iTween.Hash("y", ((Screen.height/1.3f))*-1, "easeType", "easeOutBuonce", "loopType", "none", "time", .5));
            GameObject.Find("rate_pop").GetComponent<CanvasGroup>().alpha = 1;
            gameObject.GetComponent<RatePref>().SavePref();
            blockRaycastRate(true);
            GameAnalytics.NewDesignEvent("rating:showed");
            }
        }
    }

    public void hideRate () {
        iTween.MoveBy( GameObject.Find("rate_pop"), iTween.Hash("y", (Screen.height/1.3f), "easeType", "easeInBuonce", "loopType", "none", "time", .5));
        blockRaycastRate(false);
    }

    public void notNowRate () {
        iTween.MoveBy( GameObject.Find("rateagreed_pop"), iTween.Hash("y", (Screen.height/1.3f), "easeType", "easeInBuonce", "loopType", "none", "time", .5));
        blockRaycastRate(false);
    }

    void blockRaycastRate (bool block) {
        if (block == true) {
            GameObject.Find("dark_over").GetComponent<CanvasGroup>().alpha = 0.4f;
            GameObject.Find("dark_over").GetComponent<CanvasGroup>().blocksRaycasts = true;
            GameObject.Find("dark_over").GetComponent<Image>().raycastTarget = true;
        } else {
            GameObject.Find("dark_over").GetComponent<CanvasGroup>().alpha = 0f;
            GameObject.Find("dark_over").GetComponent<CanvasGroup>().blocksRaycasts = false;
            GameObject.Find("dark_over").GetComponent<Image>().raycastTarget = false;
        }
    }

    public void ResetPowers () {
        GameObject.Find("extraTime_txt").GetComponent<CanvasGroup>().alpha = 0;
        gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
        particleSprint.GetComponent<ParticleSystem>().startColor = new Color32(255,255,255,180);
        invisibilityIsActive = false;
        trapsArePaused = false;
        if (GameObject.Find("DialogEngine") != null) {
            if (GameObject.Find("DialogEngine").GetComponent<DialogEngine>().dialogIsActive == false) {
                if (extraTimeLoaded > 0) {
                    GameObject.Find("btn_extratime").GetComponent<Button>().interactable = true;
                }
                if (invisibilityLoaded > 0) {
                    GameObject.Find("btn_invisibility").GetComponent<Button>().interactable = true;    
                }
                if (blocktrapsLoaded > 0) {
                    GameObject.Find("btn_blocktraps").GetComponent<Button>().interactable = true;
                }
            }
        } else {
            if (extraTimeLoaded > 0) {
                GameObject.Find("btn_extratime").GetComponent<Button>().interactable = true;
            }
            if (invisibilityLoaded > 0) {
                GameObject.Find("btn_invisibility").GetComponent<Button>().interactable = true;    
            }
            if (blocktrapsLoaded > 0) {
                GameObject.Find("btn_blocktraps").GetComponent<Button>().interactable = true;
            }
        }
    }

    void FixedUpdate ()
    {

        if (extraTime == 1) {
            GameObject.Find("btn_extratime").GetComponent<Button>().interactable = false;
            GameCanvas.GetComponent<Serializable>().SaveFromStore(0, 0, -1, 0);
            elapsedTime = elapsedTime - 2;
            extraTime = 0;
            extraTimeLoaded = extraTimeLoaded - 1;
            refreshPowersText("extratime");
            GameObject.Find ("extraTime_txt").GetComponent<CanvasGroup>().alpha = 1f;
        }

        if (GameisPaused == false && stopPlayer == false ) {
            elapsedTime = elapsedTime + Time.timeScale / fixedMultiplier;
            if (masterCounterTime > 0) {
                double mcR = Math.Round(masterCounterTime);
                masterCounterTime = bestTime - elapsedTime;
                if (masterCounterTime - mcR > -1 && masterCounterTime - mcR < 1) {
                    if (masterCounterTime > 1) {
                        masterCounterText.text = masterCounterTime.ToString(".0");
                    } else {
                        masterCounterText.text = masterCounterTime.ToString("0.0");
                    }
                } else {
                    masterCounterText.text = masterCounterTime.ToString(".#");    
                }
            } else {
                if (counterGone == false) {
                    GameObject.Find("btn_extratime").GetComponent<Button>().interactable = false;  
                    iTween.MoveBy( counter, iTween.Hash("y", Screen.height*0.2f, "easeType", "easeInElastic", "loopType", "none", "time", 1));
                    counterGone = true;
                }
                masterCounterTime = 0;
                masterCounterText.text = masterCounterTime.ToString("0");
            }

        }

        if (isDecreasing == true) {
            decrease = decrease - Time.fixedDeltaTime * 0.006f / 0.001f;
            transform.Translate(Vector2.right * Time.deltaTime * decrease);
 
            if (decrease < 0.004f) {
                isDecreasing = false;
                TriggerWin();
            }
        }
    }

    void Update() {
        if(gameObject.GetComponent<Rigidbody2D>().velocity.y < -1.7)
         {           
             anim.SetBool("CanJump", false);
             CanJump = false;
         }
        if (!stopPlayer) {
            playerSpeed = 7; 
            transform.Translate(Vector2.right * Time.deltaTime * 7);
        } else {
            playerSpeed = 0; 
        }

        if (Input.GetKeyDown(KeyCode.Z) && CanJump == true && GameisPaused == false && canControl == true) {
            var invertForce = GetComponent<Rigidbody2D>().velocity.y * -1;
            GetComponent<Rigidbody2D>().AddForce (new Vector2(0, 13 + invertForce), ForceMode2D.Impulse);
        }


        if (Input.GetKey (KeyCode.X)) {
            playerSpeed = 15; 
            transform.Translate(Vector2.right * Time.deltaTime * 8);
            particleSprint.SetActive(true);
            isFast = true;
        }
        
        foreach (Touch touch in Input.touches) {
            if(touch.position.x < Screen.width*0.3 && touch.position.y < (Screen.height*60)/100)
            {
                if (CanJump == true && GameisPaused == false && canControl == true)
                {
                    var invertForce = GetComponent<Rigidbody2D>().velocity.y * -1;
                    if (isFast == true) {
                        GetComponent<Rigidbody2D>().AddForce (new Vector2(3 - GetComponent<Rigidbody2D>().velocity.x, 14 + invertForce), ForceMode2D.Impulse);
                    } else {
                        GetComponent<Rigidbody2D>().AddForce (new Vector2(0, 13 + invertForce), ForceMode2D.Impulse);
                    }
                }
            }
            else if (canControl == true && GameisPaused == false && CanJump == true && Input.touchCount == 1)
            {
                if (touch.position.x > Screen.width*0.7 && touch.position.y < (Screen.height*60)/100)
                {
                    if (isAnimatingSprint == false) {
                        particleSprint.GetComponent<ParticleSystem>().Play();
                        isAnimatingSprint = true;
                    }
                    playerSpeed = 14.4f; 
                    transform.Translate(Vector2.right * Time.deltaTime * 7.4f);
                    isFast = true;
                }
                else
                {
                    particleSprint.GetComponent<ParticleSystem>().Stop();
                    isAnimatingSprint = false;
                    isFast = false;
                }
            }

            if (touch.position.x > Screen.width*0.7 && touch.position.y < (Screen.height*60)/100 && touch.phase == TouchPhase.Ended)
            {
                particleSprint.GetComponent<ParticleSystem>().Stop();
                isAnimatingSprint = false;
                isFast = false;
            }
        }


         if (Input.GetKeyDown(KeyCode.Escape)) {
             if (GameisEnded == false) {
                TriggerPause();
             }
         }
    }

    void LateUpdate ()  {

        if (gameObject.GetComponent<Transform>().position.y < -479.8) {
            MainCam.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
        } else {
            MainCam.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            if(stopPlayer == false )
            {
                MainCam.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, gameObject.GetComponent<Transform>().position.y, MainCam.GetComponent<Transform>().position.z);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        if ( collider.gameObject.tag == "Enemy")
        {
            if (invisibilityIsActive == true && collider.gameObject.name.Contains("monk_Short")) {
                Physics2D.IgnoreCollision(collider.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
            } else {
                anim.SetBool("playerIsDead", true); 
                playerSpeed = 0;
                Physics2D.IgnoreCollision(collider.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
                if (gameSettings.GetComponent<gameSettings>().currentAudio && DeathCanvas.GetComponent<CanvasGroup>().alpha == 0) {
                    GameObject.Find ("death_sound").GetComponent<AudioSource>().Play();
                }
                SendFailedLog();
                StartCoroutine(TriggerEnd(collider.gameObject));
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_KILLED_ID", 1, success => { });
                if (collider.gameObject.name == "gate") {
                    GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_CRUSHED_ID", 1, success => { });
                }
            }

        }

        if (collider.gameObject.name == "fog") {
            SendFailedLog();
            if (CheckpointTime != 0) {
                ShowDeathCanvas();
            } else {
                Restart_button(false);
            }
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_LOST_ID", 1, success => { });
        }
    }

    void SendFailedLog() {
        var deathPosition = gameObject.GetComponent<Transform>().position.x;
        deathPosition = deathPosition / 10;
        deathPosition = ((int)deathPosition);
        deathPosition = deathPosition * 10;

        #region Fabric
            
        string contentName = "Level " + levelNumber.ToString();
                
        Dictionary<string, object> customAttributes = new Dictionary<string, object>();
            
        customAttributes.Add("Success", "Failed");
        customAttributes.Add("Death Position", deathPosition);
            
        Answers.LogCustom (contentName, customAttributes);
            
        #endregion
    }

    IEnumerator GameCanvFader() 
    {
        for (int i = 10; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.05f);
            float newAlpha = i / 10.0f;
            GameCanvas.GetComponent<CanvasGroup>().alpha = newAlpha;
        }
        GameCanvas.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Terrain") {
            anim.SetBool("CanJump", true);
            CanJump = true;
        }

        if (other.gameObject.name == "GameCanvFader")
        {
            StartCoroutine(GameCanvFader());
            GameObject.Find("pause_btn").GetComponent<Button>().interactable = false;
            if (gameSettings.GetComponent<gameSettings>().currentAudio) {
                GameObject.Find("win_sound").GetComponent<AudioSource>().Play();
                GameObject.Find("background_song").GetComponent<AudioSource>().volume = 0.2f;
            }
        }

        if (other.gameObject.tag == "FallingTrigger")
        {
            wtfBubble.SetActive(true);
        }

        if (other.gameObject.name == "winner_base" )
        {
            isDecreasing = true;
            stopPlayer = true;
            canControl = false;
        }

        if (other.gameObject.tag == "Bird") 
        {
            other.GetComponent<Animator>().SetBool ("fly", true);
            if (gameSettings.GetComponent<gameSettings>().currentAudio) {
                other.GetComponent<AudioSource>().Play();
            }
            iTween.MoveBy( other.gameObject, iTween.Hash("y", 30, "x", 36, "easeType", "linear", "loopType", "none", "time", 5));
        }

        if (other.gameObject.name.Contains ("lava_wok_triggered") || other.gameObject.name.Contains ("terrain_triggered")) 
        {
            other.GetComponent<enemies_triggered>().startAnimation();
        }

        if (other.gameObject.tag == "GateLever")
        {
            other.gameObject.GetComponent<SpriteRenderer>().flipY = true;
            GameObject triggeredGear = other.gameObject.transform.FindChild("gear").gameObject;
            GameObject triggeredGate = other.gameObject.transform.FindChild("gate").gameObject;
            iTween.RotateBy (triggeredGear, iTween.Hash("z", -1f, "easetype", "linear", "looptype", "loop"));
            iTween.MoveBy(triggeredGate,iTween.Hash("y", 4f, "easeType", "easeIn", "loopType", "none", "time", 1.8f));
        }

        if (other.gameObject.tag == "TimedDoor")
        {
            GameObject triggeredGear = other.gameObject.transform.FindChild("gear").gameObject;
            GameObject triggeredGate = other.gameObject.transform.FindChild("gate").gameObject;
            if (trapsArePaused == false) {
                iTween.RotateBy (triggeredGear, iTween.Hash("z", -1f, "easetype", "linear", "looptype", "none", "time", 1.3f));
                iTween.MoveBy(triggeredGate,iTween.Hash("y", -3.2f, "easeType", "easeInBack", "loopType", "none", "time", 1.2f,"oncomplete", "smoke", "oncompletetarget", gameObject, "oncompleteparams", other));
            }
        }

        if (other.gameObject.tag == "Coin"){
            other.gameObject.tag = "CoinEarned";
            other.GetComponent<SpriteRenderer>().color = new Color (255, 255, 255, 0);
            if (gameSettings.GetComponent<gameSettings>().currentAudio) {
                other.GetComponent<AudioSource>().Play();
            }
            count = count + 1;
            SetCountText ();
        }
        
    }

    public void smoke (Collider2D other) {
        GameObject smokeParticles = other.gameObject.transform.FindChild("smoke").gameObject;
        smokeParticles.GetComponent<ParticleSystem>().Play(true);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Terrain") {
            anim.SetBool("CanJump", true);
            CanJump = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Terrain") {
            if (gameObject.GetComponent<Rigidbody2D>().velocity.y > 0.6 ||gameObject.GetComponent<Rigidbody2D>().velocity.y < -0.6) {
                anim.SetBool("CanJump", false);
            }
            CanJump = false;
        } 

        if (other.gameObject.tag == "FallingTrigger")
        {
            wtfBubble.SetActive(false);
        }
    }

    void SetCountText ()
    {
        countText.text = count.ToString();
    }

    void refreshPowersText (string refreshed) {
        if (refreshed == "extratime" || refreshed == "all") {
            if (extraTimeLoaded > 99) {
                extratime_text.text = "99+";
            } else {
                extratime_text.text = extraTimeLoaded.ToString(); 
            }
        }
        if (refreshed == "invisibility" || refreshed == "all") {
            if (invisibilityLoaded > 99) {
                invisibility_text.text = "99+";
            } else {
                invisibility_text.text = invisibilityLoaded.ToString();
            }
        }
        if (refreshed == "blocktraps" || refreshed == "all") {
            if (blocktrapsLoaded > 99) {
                blocktraps_text.text = "99+";
            } else {
                blocktraps_text.text = blocktrapsLoaded.ToString();
            }
        }

    }

    public void Load ()
    {
           if(File.Exists(Application.persistentDataPath + savePath))
           {
               BinaryFormatter bf = new BinaryFormatter();
               FileStream file = File.Open (Application.persistentDataPath + savePath, FileMode.Open);
               PlayerData data = (PlayerData)bf.Deserialize(file);
               file.Close ();

               levelNumberLoaded = data.Level;
               timescoreLoaded = data.timescoreLevel;
               starsLoaded = data.starsLevel;

               coinsLoaded = data.Coins;
               extraTimeLoaded = data.ExtraTime;
               invisibilityLoaded = data.Invisibility;
               blocktrapsLoaded = data.BlockTraps;
               Debug.Log ("Data loaded PASS: "+ levelNumberLoaded + " Level Number; " + timescoreLoaded[0] + " Timescore; " + starsLoaded[0] + " Stars Level; " + coinsLoaded + " Coins; " + extraTimeLoaded + " Extra Time;");
           }
           else
           {
               BinaryFormatter bf = new BinaryFormatter();
               FileStream file = File.Create (Application.persistentDataPath + savePath); 
               PlayerData data = new PlayerData();
               data.Level = 1;
               data.ExtraTime = 3;
               data.Invisibility = 1;
               data.BlockTraps = 1;
               data.Coins = 0;
               data.timescoreLevel[0] = 0f;
               data.starsLevel[0] = 0;
               bf.Serialize(file, data);
               file.Close();
               Debug.Log ("Data: file .dat not exist, created empty .dat."); 
               Debug.Log ("Data: reloading .dat just created");
               Load (); 
           }
    }

}
