/*
 * Drives the main menu scene: on start it localizes the store text, signs in to Google Play Games,
 * reads or creates the binary save file, and unlocks level buttons and lights their stars from the
 * saved progress. The loaded coin and power-up counts feed checkAvailableProducts, which enables
 * store buttons by price, and the star total goes to Chapters. While the menu panel scrolls,
 * Update and ifScrolling slide a header bar, fade the title and push the landing image, all
 * measured from the panel's starting height. Picking a level shrinks its button, then a coroutine
 * fades the menu and music out before loading the scene named after the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class IntroEngine : MonoBehaviour
{

    //Costs

    public int extratimeCost;
    /// <summary>
    /// Coin prices for the three store items; Start overwrites these and extratimeCost with fixed
    /// values, so values set in the Inspector are replaced.
    /// </summary>
    public int invisibilityCost;
    public int blocktrapsCost;




    /// <summary>
    /// Highest unlocked level; Load replaces it with the saved value, and Start unlocks buttons
    /// lvl1 through lvl&lt;levelNumber&gt;.
    /// </summary>
    public int levelNumber = 1;
    private int earnedCoins;
    public Text EarnedCoins;
    public Text EarnedCoinsStore;
    public Text btn_text;
    private string levelString;

    private GameObject LevelStar;

    private GameObject scroller;
    private GameObject fallingStar;
    private GameObject fallingStar2;
    private GameObject fallingStar3;
    private GameObject title;
    private GameObject loadingLevelFade;
    private GameObject loader;
    private int scroll_tracker;
    /// <summary>
    /// Appended directly to Application.persistentDataPath, hence the leading slash; Load, Start
    /// and TestingClearData all build the same full path from it.
    /// </summary>
    private string savePath = "/gameData.dat";
    private GameObject collected_stars;
    private GameObject collected_coins;
    private GameObject store_up_btn;
    private GameObject mover;
    public int earned_stars;
    public Text stat_stars;

    /// <summary>
    /// The panel's world y at start, which is the reference point for the scroll maths in Update,
    /// ifScrolling and GoToLevelSelection.
    /// </summary>
    private float minus;
    /// <summary>
    /// Power-up counts filled by Load and shown on the store labels through checkAvailableProducts.
    /// </summary>
    private int invisibilityLoaded;
    private int blocktrapsLoaded;
    private int extratimeLoaded;

    public Text blocktraps_text;
    public Text extratime_text;
    public Text invisibility_text;
    public Text blocktraps_cost_txt;
    public Text extratime_cost_txt;
    public Text invisibility_cost_txt;

    /// <summary>
    /// LandingImage's anchored y at start; ifScrolling offsets the image from this value as the
    /// panel moves.
    /// </summary>
    private float starting_landingimage;
    /// <summary>
    /// Also the panel's starting y; ifScrolling compares the current y against it to decide whether
    /// to move the landing image.
    /// </summary>
    private float fixedmove;
    public float[] timescoreLevel;
    /// <summary>
    /// Per-level records from the save file, indexed by level number, so Start reads starsLevel[1]
    /// for lvl1; index 0 belongs to no level button.
    /// </summary>
    public int[] starsLevel;
    private Color title_alpha;
   
    /// <summary>
    /// Deletes the save file; the next Load finds no file and writes fresh defaults.
    /// </summary>
    public void TestingClearData()
    {
        var fileToDelete = Application.persistentDataPath + savePath;
        File.Delete(fileToDelete);
    }
    /// <summary>
    /// Picks the store texts by the name of Application.systemLanguage; for any language not
    /// listed, English included, the texts set in the scene stay as they are and only a log line is
    /// written.
    /// </summary>
    private void SetLanguage() {
      
        string language = Application.systemLanguage.ToString();
        // GameObject.Find returns null for a missing name, so all six named objects must be
        // present in the scene before this runs.
        Text mex_extratime = GameObject.Find("extratime_desc").GetComponent<Text>();
        Text mex_invisibility = GameObject.Find("invisibility_desc").GetComponent<Text>();
        Text mex_blocktraps = GameObject.Find("blocktraps_desc").GetComponent<Text>();

        Text mex_extratime1 = GameObject.Find("extratime_title").GetComponent<Text>();
        Text mex_invisibility1 = GameObject.Find("invisibility_title").GetComponent<Text>();
        Text mex_blocktraps1 = GameObject.Find("blocktraps_title").GetComponent<Text>();
        if (language == "Italian")
        {
            mex_extratime.text = "Aggiungi 2 secondi extra durante la corsa.";
            mex_invisibility.text = "Livello difficile? Diventa invisibile ai tuoi nemici.";
            mex_blocktraps.text = "Blocca tutte le trappole.";

            mex_extratime1.text = "GEMMA DEL TEMPO";
            mex_invisibility1.text = "INVISIBILITA'";
            mex_blocktraps1.text = "BLOCCO D'ORO";
            
        }
        else if (language == "Spanish") {
            mex_extratime.text = "Añadir 2 segundos extra.";
            mex_invisibility.text = "Volverse invisibles a sus enemigos.";
            mex_blocktraps.text = "Bloquear todas las trampas.";
            mex_extratime1.text = "GEM DE TIEMPO";
            mex_invisibility1.text = "INVISIBILIDAD";
            mex_blocktraps1.text = "ENGRANAJE DE ORO";
        }
        else if (language == "French")
        {
            mex_extratime.text = "Ajouter 2 secondes supplémentaires.";
            mex_invisibility.text = "Devenir invisible à vos ennemis.";
            mex_blocktraps.text = "Bloquer tous les pièges.";
            mex_extratime1.text = "GEM DU TEMPS";
            mex_invisibility1.text = "INVISIBILITE'";
            mex_blocktraps1.text = "ROUE D'OR";
        }
        else if (language == "German")
        {
            mex_extratime.text = "Fügen Sie 2 zusätzliche Sekunden.";
            mex_invisibility.text = "Werden Sie unsichtbar, um Ihre Feinde.";
            mex_blocktraps.text = "Blockieren Sie alle Fallen.";
            mex_extratime1.text = "ZEIT JUWEL";
            mex_invisibility1.text = "UNSICHTBARKEIT";
            mex_blocktraps1.text = "ZAHNRAD";
        }
        else if (language == "Chinese")
        {
            mex_extratime.text = "添加2个额外秒.";
            mex_invisibility.text = "成为看不见你的敌人.";
            mex_blocktraps.text = "屏蔽所有的陷阱.";
            mex_extratime1.text = "创业板的时间";
            mex_invisibility1.text = "隐形";
            mex_blocktraps1.text = "齿轮";
        }
        else
        {
            Debug.Log("Language: English");
        }
        
    
    }
    void Start()
    {
        // Set before checkAvailableProducts and the cost labels below, which both read them.
        extratimeCost = 250;
        invisibilityCost = 200;
        blocktrapsCost = 200; 

        // Makes Google Play Games the Social platform, so the Social calls here and in
        // ShowLeaderboard and ShowAchievements go through it.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;  
        GooglePlayGames.PlayGamesPlatform.Activate();  

        Application.targetFrameRate = 60;
        if (GameObject.Find("level_identifier") == null) // Just a secure statement since it pops up the authentication every time you go back to this scene.
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Play Games Authentication: PASS");
                }
                else
                {
                    Debug.Log("Play Games Authentication: FAILED");
                }

            });
        }
        scroller = GameObject.Find("Panel");
        loadingLevelFade = GameObject.Find("loadingLevelFade");

        loader = GameObject.Find("loader");
        fallingStar = GameObject.Find("fallingStar");
        fallingStar2 = GameObject.Find("fallingStar2");
        fallingStar3 = GameObject.Find("fallingStar3");
        collected_stars = GameObject.Find("collected_stars");
        collected_coins = GameObject.Find("collected_coins");
        store_up_btn = GameObject.Find("store_up_btn");
        mover = GameObject.Find("mover");
        // Parks the header bar above the visible screen at 120% of its height; Update slides it
        // down once the panel has scrolled.
        mover.GetComponent<Transform>().position = new Vector3(mover.GetComponent<Transform>().position.x, Screen.height * 1.2f, 0);
        loader.SetActive(false);

        // minus and fixedmove record the same starting y; ifScrolling uses both.
        minus = scroller.GetComponent<RectTransform>().position.y;
        starting_landingimage = GameObject.Find("LandingImage").GetComponent<RectTransform>().anchoredPosition.y;
        fixedmove = scroller.GetComponent<RectTransform>().position.y;
        // Single touch while in the menu; LoadLevel turns multi-touch back on before leaving.
        Input.multiTouchEnabled = false;

        title = GameObject.Find("title");
        SetLanguage();


        
        // Must run before the calls below, which read earnedCoins, the power-up counts and
        // starsLevel that Load fills.
        Load();
        
        checkAvailableProducts(earnedCoins,blocktrapsLoaded,invisibilityLoaded,extratimeLoaded);
        extratime_cost_txt.text = extratimeCost.ToString();
        invisibility_cost_txt.text = invisibilityCost.ToString();
        blocktraps_cost_txt.text = blocktrapsCost.ToString();

        //Check How Many Levels the prefs has and unlock them.
        Debug.Log("Levels unlocked are " + levelNumber);
        // Walks levels 1..levelNumber; with levelNumber 3 it enables lvl1, lvl2 and lvl3 and adds
        // up their stars, so earned_stars ends as the total saved stars over unlocked levels.
        // Buttons not found in the scene are skipped.
        for (int i = 1; i < levelNumber+1; i++)
        {
            if (i <= levelNumber)
            {
                LevelStar = GameObject.Find("lvl" + i);
                if (LevelStar)
                {
                    LevelStar.GetComponent<Button>().interactable = true;
                    GameObject testo = LevelStar.transform.FindChild("level_number").gameObject;

                    testo.GetComponent<Text>().color = new Color32(255, 255, 255, 255);



                    var star1 = LevelStar.transform.FindChild("star1").gameObject;
                    var star2 = LevelStar.transform.FindChild("star2").gameObject;
                    var star3 = LevelStar.transform.FindChild("star3").gameObject;

                    if (File.Exists(Application.persistentDataPath + savePath))
                    {
                        // One star image is tinted white per earned star: a value of 2 lights
                        // star1 and star2 and adds 2. Any value other than 1, 2 or 3 lights none
                        // and adds nothing.
                        if (starsLevel[i] == 3)
                        {
                            star1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            star2.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            star3.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            earned_stars = earned_stars + 3;
                        }
                        else if (starsLevel[i] == 2)
                        {
                            star1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            star2.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            earned_stars = earned_stars + 2;
                        }
                        else if (starsLevel[i] == 1)
                        {
                            star1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            earned_stars = earned_stars + 1;
                        }

                    }
                    
                }

            }  
        }

        stat_stars.text = earned_stars.ToString();
        EarnedCoins.text = earnedCoins.ToString();
        EarnedCoinsStore.text = earnedCoins.ToString();
        // Hands the star total to Chapters.checkChapters on the EventSystem object.
        GameObject.Find("EventSystem").GetComponent<Chapters>().checkChapters(earned_stars);
        
        
        // Three falling-star decorations each loop a diagonal move of 80 units down and left; the
        // different times and delays (9, 1.5 and 4.5 s) keep them out of step.
        iTween.MoveBy(fallingStar, iTween.Hash("y", -80, "x", -80, "easeType", "linear", "loopType", "loop", "time", 2.6, "delay", 9));
        iTween.MoveBy(fallingStar2, iTween.Hash("y", -80, "x", -80, "easeType", "linear", "loopType", "loop", "time", 2.3, "delay", 1.5));
        iTween.MoveBy(fallingStar3, iTween.Hash("y", -80, "x", -80, "easeType", "linear", "loopType", "loop", "time", 2.4, "delay", 4.5));

        // Reports the achievement as fully complete (100) when saved coins exceed 5000; the
        // callback ignores the result.
        if (earnedCoins > 5000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
               
            });
        }
    }

    /// <summary>
    /// Every frame, slides mover down to 93% of screen height once the panel sits more than 5 units
    /// below its start, and back up to 120% (off screen) otherwise; a new MoveTo tween is issued
    /// each frame in both cases.
    /// </summary>
    void Update()
    {
        if (scroller.GetComponent<RectTransform>().position.y < minus - 5f) {
            iTween.MoveTo(mover, iTween.Hash("y", Screen.height * 0.93f, "easeType", "easeInOutExpo", "time", 0.5));
            } else {
            iTween.MoveTo(mover, iTween.Hash("y", Screen.height * 1.2f, "easeType", "easeInOutExpo", "time", 0.5));
            }
    }
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Toggles between the stats and store canvases, taking a store alpha of 0 to mean the store is
    /// hidden. blocksRaycasts is switched together with alpha so the hidden canvas does not catch
    /// taps.
    /// </summary>
    public void showStore() {
        if (GameObject.Find("InAppsCanvas").GetComponent<CanvasGroup>().alpha == 0) {
            GameObject.Find("StatsCanvas").GetComponent<CanvasGroup>().alpha = 0;
            GameObject.Find("StatsCanvas").GetComponent<CanvasGroup>().blocksRaycasts = false;

            // The store list slides in from an offset of 20 on x over half a second.
            iTween.MoveFrom(GameObject.Find("Scroll_view_store"), iTween.Hash("x", 20, "easeType", "easeOut", "time", 0.5));

            GameObject.Find("InAppsCanvas").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("InAppsCanvas").GetComponent<CanvasGroup>().blocksRaycasts = true;
        } else {
            GameObject.Find("StatsCanvas").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("StatsCanvas").GetComponent<CanvasGroup>().blocksRaycasts = true;
            GameObject.Find("InAppsCanvas").GetComponent<CanvasGroup>().alpha = 0;
            GameObject.Find("InAppsCanvas").GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // Runs after either branch, so the no-ads state is rechecked on every toggle.
        GameObject.Find("StoreListener").GetComponent<Purchaser>().checkNoAdsIsPurchased();

    }

    /// <summary>
    /// Called as the panel scrolls. Despite its name, one_percent is 12% of the starting y: with
    /// minus 500 it is 60, so the title alpha is 1 at y 500 and 0 at y 440, falling linearly
    /// between (y 470 gives 0.5).
    /// </summary>
    public void ifScrolling()
    {
        float one_percent = (minus * 12) / 100;
        float trailer_y = scroller.GetComponent<RectTransform>().position.y - minus + one_percent;
        float scroll_percent = trailer_y / one_percent;


        Color title_color = title.GetComponent<Image>().color;
        title_color.a = scroll_percent;
        title.GetComponent<Image>().color = title_color;

        // Once the panel is below its start, the landing image moves five times as far: 10 units
        // down shifts it 50 below its starting anchored y. Above the start it is left where it
        // last was.
        float movepoint_result = (fixedmove - scroller.GetComponent<RectTransform>().position.y)*5;
        if (scroller.GetComponent<RectTransform>().position.y < fixedmove)
        {
            GameObject.Find("LandingImage").GetComponent<RectTransform>().anchoredPosition = new Vector3(GameObject.Find("LandingImage").GetComponent<RectTransform>().anchoredPosition.x, starting_landingimage - movepoint_result, 0);
        }
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Scrolls the panel down by 12% of its starting y over one second, e.g. 60 units for minus
    /// 500, which is the same span over which ifScrolling fades the title out.
    /// </summary>
    public void GoToLevelSelection()
    {

        float one_percent_mt = (minus * 12) / 100;
        float Difference_y = (-1) *(one_percent_mt);
      
        iTween.MoveBy(scroller, iTween.Hash("y", Difference_y, "easeType", "easeInOutCirc", "loopType", "none", "time", 1));
        

        

    }

    /// <summary>
    /// Reads PlayerData with BinaryFormatter from the save path. When no file exists it writes one
    /// with defaults and calls itself again, so the fields are then filled by reading that new
    /// file.
    /// </summary>
    public void Load() {
        if (File.Exists(Application.persistentDataPath + savePath)) //If file exist, load data.
        {
           
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);
            PlayerData data = (PlayerData)bf.Deserialize(file);


            file.Close();
			// Copies the saved values into the fields; the two arrays are the deserialized
			// instances themselves.
			levelNumber = data.Level;
           	earnedCoins = data.Coins;
            timescoreLevel = data.timescoreLevel;
            starsLevel = data.starsLevel;
            invisibilityLoaded = data.Invisibility;
            extratimeLoaded = data.ExtraTime;
            blocktrapsLoaded = data.BlockTraps;
       
        }
        else { //Otherwise create the file and save blank file.
            
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + savePath);
            //save function
            PlayerData data = new PlayerData();
            // Defaults for a new player: level 1 unlocked, 3 extra-time, 1 invisibility and 1
            // block-traps power-up, and no coins.
            data.Level = 1; //default is 1
            data.ExtraTime = 3;
            data.Invisibility = 1;
            data.BlockTraps = 1;
            data.Coins = 0;
            data.timescoreLevel[0] = 0;
            data.starsLevel[0] = 0;
           
            bf.Serialize(file, data);
            file.Close();
            Debug.Log("Data: file .dat not exist, created empty .dat.");
            // This second call finds the file just written and takes the read branch.
            Load();

        }

    }

   
    // Level Selection Script
    public void LoadLevel(int levelButton)
    {
        // Level numbers not below the build's scene count are ignored; the scene itself is later
        // loaded by the name "Level N", not by index.
        if (levelButton < SceneManager.sceneCountInBuildSettings)
        {
            // Hides the leaderboard tip sprite by making it fully transparent.
            GameObject.Find("lead_tip_image").GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);

            GameObject levelclicked = GameObject.Find("lvl"+levelButton);
            GameObject star1ss = levelclicked.transform.FindChild("star1").gameObject;
            GameObject star2ss = levelclicked.transform.FindChild("star2").gameObject;
            GameObject star3ss = levelclicked.transform.FindChild("star3").gameObject;
            collected_stars.SetActive(false);
            collected_coins.SetActive(false);
            store_up_btn.SetActive(false);
            

            // Stretches the clicked button and shrinks its three stars to zero, each star starting
            // 0.1 s after the previous one.
            iTween.ScaleTo(levelclicked, iTween.Hash("scale", new Vector3(1.2f, 0.56f, 0.56f), "easetype", "easeOutQuart", "time", .5));
            iTween.ScaleTo(star1ss, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "easeOutQuart", "time", .5));
            iTween.ScaleTo(star2ss, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "easeOutQuart", "time", .5, "delay", .1));
            iTween.ScaleTo(star3ss, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "easeOutQuart", "time", .5, "delay", .2));


            
            // The fade overlay is enabled at alpha 0 so UIFadeTo can raise it step by step.
            loadingLevelFade.GetComponent<Image>().enabled = true;
            loadingLevelFade.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
           

            StartCoroutine(UIFadeTo(levelButton));

            // Restores multi-touch, which Start turned off, for the level scene.
            Input.multiTouchEnabled = true;
           
        }
    }




    /// <summary>
    /// Yields for the given number of whole seconds.
    /// </summary>
    IEnumerator Wait(int time)
    {      
        yield return new WaitForSeconds(time);
    }
    /// <summary>
    /// Shows the loader after 3 s and spins it continuously around z.
    /// </summary>
    IEnumerator ShowSpinner()
    {
        yield return new WaitForSeconds(3f);
        loader.SetActive(true);
        iTween.RotateBy(loader, iTween.Hash("z", -1, "easetype", "linear", "looptype", "loop"));
    }
    /// <summary>
    /// Fades out in 15 steps 0.05 s apart (about 0.75 s), then loads scene "Level
    /// &lt;levelButton&gt;" and starts the spinner coroutine.
    /// </summary>
    IEnumerator UIFadeTo(int levelButton)
    {

        int multiply = 15;
        for (int i = 0; i <= multiply - 1; i++)
        {
            yield return new WaitForSeconds(0.05f);
            // Goes from 0 at i = 0 to 1 at i = 14; the menu canvas gets 1 minus this value, so the
            // menu fades out as the overlay fades in.
            float newAlpha = i / 14.0f; //increment loading image 


            // Music volume drops from 1.0 to about 0.006 at i = 14.
            float volume = 1f - 0.071f * i;
        GameObject.Find("background_song").GetComponent<AudioSource>().volume = volume;

            loadingLevelFade.GetComponent<CanvasRenderer>().SetAlpha(newAlpha);
            GameObject.Find("Canvas2 DO NOT MOVE").GetComponent<CanvasGroup>().alpha = (100 - (newAlpha * 100)) / 100; // Rimuove il menu

            // The particle system drops 200 units per step, 3000 over the whole fade.
            GameObject.Find("Particle System").GetComponent<Transform>().position = new Vector3(GameObject.Find("Particle System").GetComponent<Transform>().position.x, GameObject.Find("Particle System").GetComponent<Transform>().position.y - 200, GameObject.Find("Particle System").GetComponent<Transform>().position.z);    



        }

        Debug.Log("Level " + levelButton + " loaded.");
        SceneManager.LoadScene("Level " + levelButton);




        StartCoroutine(ShowSpinner());
        
    }
    /// <summary>
    /// Enables each store button only when coins reach its price: button_star uses extratimeCost,
    /// button_level invisibilityCost, button_blocktraps blocktrapsCost. With 220 coins and costs
    /// 250/200/200, only button_star is disabled. It then writes the coin and power-up counts to
    /// their labels.
    /// </summary>
    public void checkAvailableProducts(int coins, int blocktraps, int invisibility, int extratime) {
        if (coins < extratimeCost)
        {
            GameObject.Find("button_star").GetComponent<Button>().interactable = false;
        }
        else
        {
            GameObject.Find("button_star").GetComponent<Button>().interactable = true;
        }


        if (coins < invisibilityCost)
        {
            GameObject.Find("button_level").GetComponent<Button>().interactable = false;
        }
        else
        {
            GameObject.Find("button_level").GetComponent<Button>().interactable = true;
        }

        if (coins < blocktrapsCost)
        {
            GameObject.Find("button_blocktraps").GetComponent<Button>().interactable = false;
        }
        else
        {
            GameObject.Find("button_blocktraps").GetComponent<Button>().interactable = true;
        }

        EarnedCoins.text = coins.ToString();
        EarnedCoinsStore.text = coins.ToString();
        blocktraps_text.text = blocktraps.ToString();
        invisibility_text.text = invisibility.ToString();
        extratime_text.text = extratime.ToString();
    }
}
