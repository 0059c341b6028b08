/*
 * Runs the title screen: Start finds the scene's panels, hides all but the main one, and then
 * either handles a return from another scene at once or starts the Loading coroutine that checks
 * the game version first. Each panel change stops the coroutine held in corout and starts a slide
 * that moves the camera along x, with the sky and cloud following, before the target panel is
 * shown. Fire rounds, kept through helperscript, refill over time in CalculateRemaining, which
 * Update calls each frame while isTimer is set. Rounds can also be bought with score or granted
 * for ads, rating and social invites, and each grant is saved to the config. The rating and
 * feedback prompts share one rated state number, and the feedback form steps through its questions
 * with feedbackQ.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook;

public class titlescript : MonoBehaviour
{
    /// <summary>
    /// Panels of the title screen, found by name in Start. Most of the class switches between them
    /// with pairs of SetActive calls.
    /// </summary>
    GameObject canv,configCanv,moreCanv,helpCanv,creditCanv,featCanv,rateCanv,timerCanv;
    GameObject giftCanv,fbCanv,feedbackCanv;
    /// <summary>
    /// Step cap for each camera slide: at 0.1 units per step, 120 steps bound a slide to about 12
    /// units even if the target x is never crossed.
    /// </summary>
    int maxMoveFrame = 120;
    System.Action updateAction;
    GameObject cam;
    /// <summary>
    /// Handle of the slide or loading coroutine now running. Each navigation method stops it before
    /// starting its own, so two slides never push the camera at the same time.
    /// </summary>
    Coroutine corout;
    GameObject feedbackInput,opt1,opt2,opt3,backsky,cloud;
    GameObject inviteBtn,adBtn,adexception;
    /// <summary>
    /// Build number compared with versions in Loading: a stored value below 62 selects the gift,
    /// and a server value above 62 selects the update prompt.
    /// </summary>
    int currentVersion = 62;
    System.DateTime dt1;
    string appStore = helperscript.appStore;

    int frameNum = 0;

    // Use this for initialization
    void Start () {
        // Every Find below must match an active scene object, because the results are used later
        // without null checks.
        cam = GameObject.Find("Main Camera");
        canv = GameObject.Find("Canvas");
        configCanv = GameObject.Find("configCanvas");
        moreCanv = GameObject.Find("moreCanvas");
        helpCanv = GameObject.Find("helpCanvas");
        creditCanv = GameObject.Find("CreditCanvas");
        featCanv = GameObject.Find("featCanvas");
        rateCanv = GameObject.Find("rateCanvas");
        timerCanv = GameObject.Find("timerCanvas");
        giftCanv = GameObject.Find("giftCanvas");
        fbCanv = GameObject.Find("fbCanvas");
        feedbackCanv = GameObject.Find("feedbackCanvas");
        feedbackInput = GameObject.Find("feedbackInput");
        opt1 = GameObject.Find("opt1");
        opt2 = GameObject.Find("opt2");
        opt3 = GameObject.Find("opt3");
        backsky = GameObject.Find("backsky");
        cloud = GameObject.Find("cloud");
        inviteBtn = GameObject.Find("inviteBtn");
        adBtn = GameObject.Find("adBtn");
        adexception = GameObject.Find("adexception");
        // The panels are hidden only after all the Finds have run, because GameObject.Find does
        // not return inactive objects; from here on, the panels are reached only through these
        // fields.
        configCanv.SetActive(false);
        moreCanv.SetActive(false);
        helpCanv.SetActive(false);
        creditCanv.SetActive(false);
        featCanv.SetActive(false);
        rateCanv.SetActive(false);
        timerCanv.SetActive(false);
        giftCanv.SetActive(false);
        fbCanv.SetActive(false);
        feedbackInput.SetActive(false);
        feedbackCanv.SetActive(false);
        LastConfig conf;
        // A positive lastScene means the title was reached from another scene. In that case the
        // loading screen is skipped, and the refill, rating prompt and forced ad are handled at
        // once; otherwise the Loading coroutine runs the version check first.
        if (helperscript.lastScene > 0)
        {
            musicscript.Play("click", 1);
            GameObject.Find("loading").SetActive(false);
            CalculateRemaining(true);
            UpdatePoints();

            int rateVal = helperscript.GetRated();
            
            // Rate sets state 1 (or 4 if the state is already 3), finishing the feedback form sets
            // 3 (or 4 if it is already 1), and NeverAsk sets 2, so only states 0 and 3 are still
            // asked to rate. The prompt also needs an available stage above 4 and at least one
            // round; otherwise the empty-rounds check runs instead.
            if (rateVal == 0 || rateVal == 3)
            {
                if ((helperscript.GetAvailableStage() > 4) && (helperscript.BallCount() > 0) && (helperscript.GameStatus!=-2))
                {
                    toRate();
                }
                else
                {
                    CheckForFirsLeft();
                }
            }
            else
            {
                CheckForFirsLeft();
            }

            // When CheckForFirsLeft has opened the timer panel it sets isTimer, and this keeps the
            // forced ad from covering that panel.
            if (!isTimer)
            {
                SeeIfShowAd();
            }

        }else
        {
            helperscript.LogCurrent(0);
            corout = StartCoroutine(Loading());
        }
        // This config setup runs after the branch above on both the first-run and returning paths.
        // A stored config without a cannon gets DefaultCannon(1), written both into the config and
        // into cannConn.
        conf = helperscript.GetConfig();
        if (conf == null)
        {
            helperscript.CreateNewConfig();
        }else
        {
            helperscript.UpdateConfigValues();
            if(conf.cannon == null)
            {

                conf.cannon = helperscript.DefaultCannon(1);
                helperscript.cannConn = conf.cannon;
            }
        }
        cam.GetComponent<adscript>().InitializeAd();
        cam.GetComponent<adscript>().IsReady();
        staticdatascript.InitData();
        musicscript.MusicIfAllowed();
    }
    /// <summary>
    /// A forced ad needs all of these: no ad-watcher flag, not ad free, an available stage above 5,
    /// more than 5 minutes between gameStart and lastDT, and more than 5 minutes since lastAdDT.
    /// For example, with lastDT 12 minutes after gameStart but the last ad only 3 minutes ago, no
    /// ad is shown.
    /// </summary>
    void SeeIfShowAd()
    {
        int adTimeDelayinMin = 5;
        if (!helperscript.GetAdWatcher() && !staticdatascript.isAdFree)
        {
            Debug.Log("no watch");
            if (helperscript.GetAvailableStage() > 5)
            {
                Debug.Log("looks like");
                Debug.Log(helperscript.lastDT.Subtract(helperscript.gameStart).TotalMinutes);
                if ((helperscript.lastDT.Subtract(helperscript.gameStart).TotalMinutes) > adTimeDelayinMin)
                {
                    if ((System.DateTime.Now.Subtract(helperscript.lastAdDT).TotalMinutes) > adTimeDelayinMin)
                    {
                        cam.GetComponent<adscript>().ShowForcedAd();
                    }
                }
            }
        }
    }
    /// <summary>
    /// The reward callback is assigned before ShowAd, so a completed ad reaches AdWatched. When no
    /// ad is ready, only the waitTimer label changes and nothing is retried.
    /// </summary>
    public void ShowAds()
    {
        if (IsAdReady())
        {
            cam.GetComponent<adscript>().callback = AdWatched;
            helperscript.LogScreen("Watching Ad");
            cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Watching Ad");
            cam.GetComponent<adscript>().ShowAd();
        }
        else
        {
            helperscript.SetText("waitTimer", "Loading ...");
            helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
        }
    }
    public bool IsAdReady()
    {
        return cam.GetComponent<adscript>().IsReady();
    }
    /// <summary>
    /// Schedules local notifications: one when the player has no rounds left, plus the reminders
    /// built by the loop below.
    /// </summary>
    void SendFutureMessages()
    {
        int fireCount = helperscript.BallCount();
        if (fireCount < 1)
        {
            LocalNotification.SendNotification(5, 7200000 , "Bounce N Bang", "Your have got fire rounds. Lets start playing.", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon");
        }
        // The loop picks a message by an index taken modulo 4, so this array needs at least four
        // entries.
        string[] msgs = new string[] { "Our Friends have been imprisoned in Zormen Kinddom. Help Them !", "We have been raided by enemy , its time to battle.", "We need your help to win the war.", "The war has started , come help us."
                 };

        int msgIndex = 0;
        // This loop runs only once, with i = 3. That makes batch 4, a delay of 4 days, and msgIndex (0
        // + 1) % 4 = 1, so msgs[1] is sent. The random start is never reached.
        for (int i = 3; i < 4; i++)
        {
            if (i == 0)
            {
                var random = new System.Random();
                msgIndex = random.Next(0, 4);
            }
            else
            {
                msgIndex = (msgIndex + 1) % 4;
            }

            int batch = i + 1;
            long timetonotify = 86400000 * batch;

            LocalNotification.SendNotification(batch, timetonotify, "Bounce N Bang", msgs[msgIndex], new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon");
        }
    }
    /// <summary>
    /// With at least one round this loads level 6; with none it opens the timer panel through
    /// CheckForFirsLeft instead of starting play.
    /// </summary>
    public void Play()
    {
        if (helperscript.BallCount() > 0)
        {
            helperscript.LoadLevelCustom(6);

        }else
        {
            CheckForFirsLeft();
        }
    }

    /// <summary>
    /// Returns true only when it opens the timer panel for a player with no rounds. Ad-free players
    /// never see that panel: they get 9999 rounds, saved at once, and false is returned.
    /// </summary>
    bool CheckForFirsLeft()
    {
        if (helperscript.BallCount() < 1)
        {
            if (staticdatascript.isAdFree)
            {
                helperscript.BallCountChange(9999);
                // Each path in this class that adds rounds repeats this sequence: change the
                // count, set lastDT to now, run UpdateToConfigValues, then save the config
                // returned by GetConfig.
                helperscript.lastDT = System.DateTime.Now;
                helperscript.UpdateToConfigValues();
                LastConfig conf = helperscript.GetConfig();
                helperscript.SaveConfig(conf);

                UpdatePoints();

                helperscript.SetText("waitTimer", "Free Rounds awarded!");
                return false;
            }

            canv.SetActive(false);
            timerCanv.SetActive(true);
            inviteBtn.SetActive(true);
            isTimer = true;

            // Buttons shown by rated state: 3 leaves only the rate button, 4 hides both, and 0, 1
            // and 2 leave only the feedback button.
            int rateVal = helperscript.GetRated();
            if (rateVal == 0 || rateVal == 1 || rateVal == 2)
            {
                helperscript.SActive("rateBuyBtn",false);
            }else if(rateVal == 4)
            {
                helperscript.SActive("rateBuyBtn", false);
                helperscript.SActive("feedBuyBtn", false);
            }else if(rateVal==3)
            {
                helperscript.SActive("feedBuyBtn", false);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while the refill timer panel is up. Update then refreshes the countdown every frame,
    /// and HideTimer clears the flag.
    /// </summary>
    bool isTimer;
    // Update is called once per frame
    void Update () {
        if (isTimer)
        {
            CalculateRemaining(true);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }

    }
    /// <summary>
    /// Escape closes the innermost visible panel, checked in this order. The main canvas quits,
    /// options or more return to the menu, help, credits or features return to more, the rate
    /// prompt counts as ask later, and the timer returns to the main canvas. Gift, feedback and
    /// social panels are not covered here.
    /// </summary>
    void Back()
    {
        if (canv.activeSelf)
        {
            Quit();
        }else if (configCanv.activeSelf||moreCanv.activeSelf)
        {
            Menu();
        }else if(helpCanv.activeSelf || creditCanv.activeSelf || featCanv.activeSelf)
        {
            More();
        }
        else if (rateCanv.activeSelf)
        {
            askLater();
        }
        else if (timerCanv.activeSelf)
        {
            HideTimer();
        }
    }
    /// <summary>
    /// Refills rounds over time. While there are fewer than 30 rounds, nothing is earned until 15
    /// minutes after conf.lastDt; after that, each full 5 minutes elapsed gives one round, capped
    /// so the total stays at 30. For example, lastDt 47 minutes ago with 2 rounds gives 47 / 5 = 9
    /// rounds; with 25 rounds and 60 minutes, the 12 earned rounds are cut to 30 - 25 = 5.
    /// </summary>
    public void CalculateRemaining(bool show)
    {
        int total = 30;
        float tmin = 15;
        LastConfig conf = helperscript.GetConfig();
        helperscript.UpdateConfigValues();
        if (conf.ballCount < total)
        {
            System.DateTime newDt = conf.lastDt.AddMinutes(tmin);
            System.TimeSpan rem = newDt.Subtract(System.DateTime.Now);
            System.TimeSpan elapsed = System.DateTime.Now.Subtract(conf.lastDt);

            // Countdown case: under 15 minutes, no rounds, and the timer panel open. With lastDt 6
            // min 30 s ago the remaining time is 8 min 30 s, shown as "8:30" because the seconds
            // are padded to two digits.
            if (elapsed.TotalMinutes < tmin && conf.ballCount == 0 && isTimer)
            {
                string rm = rem.Minutes + ":" + rem.Seconds.ToString("00");
                if (show)
                {
                    helperscript.SetText("remTimer", rm);
                    WaitingForAd();
                }
            }
            else
            {
                // Strictly more than 15 minutes is required, so at exactly 15 neither branch acts.
                // Between 0 and 15 minutes with some rounds left, nothing happens either.
                if(elapsed.TotalMinutes > tmin)
                {
                    if (timerCanv.activeSelf)
                    {
                        HideTimer();
                    }
                    // Whole minutes are divided by 5 with integer division, so 19.9 minutes gives
                    // 19 / 5 = 3 rounds. The leftover minutes are not carried over, because lastDT
                    // is then set to now and saved.
                    int earnedRounds = ((int)elapsed.TotalMinutes)/5;
                    if ((earnedRounds + helperscript.BallCount()) > total)
                    {
                        earnedRounds = total - helperscript.BallCount();
                    }
                    helperscript.BallCountChange(earnedRounds);
                    helperscript.lastDT = System.DateTime.Now;
                    helperscript.UpdateToConfigValues();
                    conf = helperscript.GetConfig();
                    helperscript.SaveConfig(conf);

                    if (show)
                    {
                        helperscript.SetText("waitTimer", "You have recieved "+ earnedRounds+" rounds!");
                        helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
                        UpdatePoints();
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Builds a fixed StageInfo that matches ToSaveDataStageOne except for the cannon x, which is
    /// 3.65 here instead of 0.91.
    /// </summary>
    public StageInfo ToSaveDataStageTwo()
    {
        int[] pos = new int[4] { 12, -1, -1, -1 };
        
        StageInfo info = new StageInfo();
        info.box = new CustomPos();info.box.Fill(20, 20);
        info.background = new CustomPos(); info.background.Fill(14, 12);
        info.cannon = new CustomPos();info.cannon.Fill(3.65f, 0.5f);
        info.enemy = new CustomPos();info.enemy.Fill(1.3f, 3.84f);
        info.boxPos = pos;
        info.hurdles = new List<CustomPos>();
        // Both hurdle entries are this one CustomPos instance, so changing one of them changes the
        // other.
        CustomPos c = new CustomPos(); c.Fill(0.52f, 3.03f);
        info.hurdles.Add(c);
        info.hurdles.Add(c);
        info.reflector = new List<CustomPos>();
        return info;
    }

    /// <summary>
    /// Builds the same fixed layout as the stage-two builder, with the cannon at x 0.91.
    /// </summary>
    public StageInfo ToSaveDataStageOne()
    {

        int[] pos = new int[4] { 12, -1, -1, -1 };
        
        StageInfo info = new StageInfo();
        info.box = new CustomPos(); info.box.Fill(20, 20);
        info.background = new CustomPos(); info.background.Fill(14, 12);
        info.cannon = new CustomPos(); info.cannon.Fill(0.91f, 0.5f);
        info.enemy = new CustomPos(); info.enemy.Fill(1.3f, 3.84f);
        info.boxPos = pos;
        info.hurdles = new List<CustomPos>();
        CustomPos c = new CustomPos(); c.Fill(0.52f, 3.03f);
        info.hurdles.Add(c);
        info.hurdles.Add(c);
        info.reflector = new List<CustomPos>();

        return info;
    }

    /// <summary>
    /// Hides the main canvas first, then slides right to x 4 and shows the options panel when the
    /// slide ends.
    /// </summary>
    public void Options()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        canv.SetActive(false);
        helperscript.LogScreen("Options");
        corout = StartCoroutine(GotoOptions());
    }
    /// <summary>
    /// Reached both from the main menu and back from help, credits or features, so it hides all of
    /// those before sliding. GotoMore handles both slide directions.
    /// </summary>
    public void More()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        helpCanv.SetActive(false);
        canv.SetActive(false);
        creditCanv.SetActive(false);
        featCanv.SetActive(false);
        corout = StartCoroutine(GotoMore());
    }
    /// <summary>
    /// Hides the more panel, logs the screen through both LogScreen and the analytics component,
    /// then slides to x 7, where GotoHelp fills helpTxt.
    /// </summary>
    public void Help()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        moreCanv.SetActive(false);
        helperscript.LogScreen("Help");
        cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Help");
        corout = StartCoroutine(GotoHelp());
    }
    /// <summary>
    /// Same pattern as Help, but it ends on the features panel.
    /// </summary>
    public void Features()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        moreCanv.SetActive(false);
        helperscript.LogScreen("Watching features");
        cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Watching features");
        corout = StartCoroutine(GotoFeat());
    }

    /// <summary>
    /// Leaves the title scene for level 9 without a camera slide.
    /// </summary>
    public void GetFeatures()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        helperscript.LoadLevelCustom(9);
    }

    /// <summary>
    /// Called from the countdown every frame, so the ad button appears as soon as an ad becomes
    /// ready. Until then, adexception is shown with its text cleared.
    /// </summary>
    void WaitingForAd()
    {
        if (IsAdReady())
        {
            adBtn.SetActive(true);
            adexception.SetActive(false);
        }else
        {
			helperscript.SetText ("adexception", string.Empty);
            adBtn.SetActive(false);
            adexception.SetActive(true);
        }
    }
    /// <summary>
    /// Same pattern as Help, ending on the credits panel.
    /// </summary>
    public void Credits()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        moreCanv.SetActive(false);
        helperscript.LogScreen("Developers Credits");
        cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Developers Credits");
        corout = StartCoroutine(GotoCred());
    }
    /// <summary>
    /// Saves the config before leaving any sub-panel, so changes made in the options panel are
    /// written when the player returns; then it slides back to x 0.
    /// </summary>
    public void Menu()
    {
        if (corout != null)
            StopCoroutine(corout);
        musicscript.Play("click", 1);
        helperscript.UpdateToConfigValues();
        LastConfig conf = helperscript.GetConfig();
        helperscript.SaveConfig(conf);
        configCanv.SetActive(false);
        moreCanv.SetActive(false);
        helpCanv.SetActive(false);
        creditCanv.SetActive(false);
        featCanv.SetActive(false);
        corout = StartCoroutine(GotoMenu());
    }
    /// <summary>
    /// Starts the request and returns the WWW at once. The parsing coroutine stores the result
    /// later, so the returned object may not be done yet.
    /// </summary>
    public WWW GetGEO()
    {
        WWW www = new WWW("http://ip-api.com/json");
        StartCoroutine(GetCountryData(www));
        return www;
    }
    /// <summary>
    /// Reads three fields from the JSON text by fixed offsets rather than with a parser. Each
    /// offset is the key length plus three, for the closing quote, the colon and the opening quote:
    /// city is +7, country +10, countryCode +14. For "city":"Abc" the start lands on A and the next
    /// quote ends the value, giving Abc. Nothing is stored when the request fails.
    /// </summary>
    private IEnumerator GetCountryData(WWW data)
    {
        yield return data;
        if (data.error != null)
        {

        }
        else
        {
            string str = data.text;
            int city1 = str.IndexOf("city") + 7;
            int city2 = str.Substring(city1).IndexOf('"');
            string city = str.Substring(city1, city2);

            int country1 = str.IndexOf("country") + 10;
            int country2 = str.Substring(country1).IndexOf('"');
            string country = str.Substring(country1, country2);

            int countryd1 = str.IndexOf("countryCode") + 14;
            int countryd2 = str.Substring(countryd1).IndexOf('"');
            string countrycode = str.Substring(countryd1, countryd2);

            helperscript.SetGeoData(city, country, countrycode);
        }
    }
    /// <summary>
    /// First-run flow. A stored version below currentVersion selects the gift and skips the
    /// network. Otherwise, with a connection, the server version is fetched and parsed from XML,
    /// geo data is requested if missing, and session details are logged.
    /// </summary>
    IEnumerator Loading()
    {
        int x = 0;
        bool serverChecked = false;
        GameVersion gm = new GameVersion();
        bool gift = false;
        if (helperscript.GetVersion() < currentVersion)
        {
            gift = true;
        }else if (helperscript.CheckForInternetConnection())
        {
            WWW www = new WWW(helperscript.GameServerAPI + "GetVersion");
            yield return www;

            if (www.text != null)
            {
                DataTransfer<GameVersion> proto = new DataTransfer<GameVersion>();
                DataTransfer<GameVersion> transfer = (DataTransfer<GameVersion>)helperscript.ObjectToXML(www.text, proto.GetType());

                // gm keeps the server data only when the server reports a newer build than 62;
                // otherwise gm is set to null and no update prompt appears.
                if (transfer != null && transfer.Data != null && transfer.Data.CurrentVersion > currentVersion)
                {
                    gm = transfer.Data;
                }
                else
                {
                    gm = null;
                }
            }
            serverChecked = true;

            if (helperscript.GetGeoData() == null)
            {
                GetGEO();
            }

            // isGameActive is set after logging, so later visits to the title during the same run
            // skip this block.
            if (!helperscript.isGameActive)
            {
                string pldet = PlayerPrefs.GetString("cicocd", "null");
                string playerDetail = pldet + " ; guid:" + helperscript.GetUId() + " ; store:" + helperscript.appStore;
                helperscript.LogEvent("Gameplay", "UserDetail", playerDetail);

                int plCount = helperscript.GetSetPlayCount();
                helperscript.LogEvent("Gameplay", "PlayCount", plCount + "");

                helperscript.isGameActive = true;
            }

        }
        // The loop ticks every 0.05 s. Without a server check, x runs from 0 to 34, so the loading
        // screen holds for 35 ticks, about 1.75 s. After a server check, x jumps to 36 and the
        // loop finishes on the next tick.
        while (true)
        {
            if (x < 35)
            {
                if (serverChecked)
                {
                    x = 36;
                }
            }
            else
            {
                // These are the same steps the returning path in Start runs: hide loading, refill,
                // refresh the labels, then check for no rounds.
                GameObject.Find("loading").SetActive(false);
                CalculateRemaining(true);
                UpdatePoints();

                int rateVal = helperscript.GetRated();
                CheckForFirsLeft();

                StopCoroutine(corout);

                break;
            }
            x++;
            yield return new WaitForSeconds(0.05f);
        }

        // The stored version is written here only when neither the gift nor the update prompt
        // applies. ShowGift writes it itself, and the prompt leaves it unchanged.
        if (gift)
        {
            ShowGift();
        }else if (serverChecked && gm != null)
        {
            ShowPopUp("New update Available",string.Empty,gm.Message,string.Empty);
        }
        else
        {
            helperscript.SetVersion(currentVersion);
        }
    }
    /// <summary>
    /// Moves the camera left by 0.1 per step until x is no longer above 0, keeping the sky in step,
    /// then shows the main canvas. WaitForSeconds resumes no sooner than the next frame, so the
    /// slide speed also depends on frame rate.
    /// </summary>
    IEnumerator GotoMenu()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x > 0)
            {
                Vector3 temp = new Vector3(cam.transform.position.x - 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.01f);
        }
        updateAction = null;
        canv.SetActive(true);

        StopCoroutine(corout);
    }
    /// <summary>
    /// Slides right until x reaches 4, about 40 steps from x 0. The options component's sound and
    /// turret settings are refreshed only after its panel is made active.
    /// </summary>
    IEnumerator GotoOptions()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 4)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.002f);
        }
        updateAction = null;
        configCanv.SetActive(true);
        StopCoroutine(corout);
        cam.GetComponent<configscript>().SetSoundStatus();
        cam.GetComponent<configscript>().SetTurretSpeedAndOthers();
    }
    /// <summary>
    /// Slides toward x 4 from either side. From x 0 it moves right until x reaches 4, and the next
    /// pass breaks because x is no longer 0. From x 7, the first pass matches neither move branch,
    /// so the x == 0 branch sets oppositeDirection, and later passes move left until x is no more
    /// than 4.
    /// </summary>
    IEnumerator GotoMore()
    {
        int x = 0;
        int count = 0;
        bool oppositeDirection = false;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 4 && !oppositeDirection)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else if (oppositeDirection && cam.transform.position.x > 4)
            {
                Vector3 temp = new Vector3(cam.transform.position.x - 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else if (x == 0 && count < 10)
            {
                oppositeDirection = true;
            }
            else
            {
                break;
            }
            x++;
            count++;
            yield return new WaitForSeconds(0.002f);
        }
        updateAction = null;
        moreCanv.SetActive(true);
        // The store button in the more panel is hidden when appStore is "play".
        if (helperscript.appStore == "play")
        {
            helperscript.SActive("storeBtnSlide", false);
        }

        StopCoroutine(corout);
    }
    /// <summary>
    /// Slides right to x 7, then shows the help panel and fills its text from staticdatascript.
    /// </summary>
    IEnumerator GotoHelp()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 7)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.002f);
        }
        updateAction = null;
        helpCanv.SetActive(true);
        helperscript.SetText("helpTxt", staticdatascript.HelpText());

        StopCoroutine(corout);
    }
    /// <summary>
    /// Same slide to x 7 as GotoHelp, ending on the features panel.
    /// </summary>
    IEnumerator GotoFeat()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 7)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.002f);
        }
        updateAction = null;
        featCanv.SetActive(true);
        StopCoroutine(corout);
    }
    /// <summary>
    /// Same slide to x 7, but no panel is shown; afterwards it refreshes the counters and clears
    /// the msg label.
    /// </summary>
    IEnumerator GotoGetFeat()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 7)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.002f);
        }
        updateAction = null;
        StopCoroutine(corout);
        UpdatePoints();
        helperscript.SetText("msg", string.Empty);
    }
    /// <summary>
    /// Same slide to x 7, but with the longer 0.01 s step wait that GotoMenu uses; it ends on the
    /// credits panel.
    /// </summary>
    IEnumerator GotoCred()
    {
        int count = 0;
        while (true)
        {
            if (count > maxMoveFrame) break;
            if (cam.transform.position.x < 7)
            {
                Vector3 temp = new Vector3(cam.transform.position.x + 0.1f, cam.transform.position.y, cam.transform.position.z);
                cam.transform.position = temp;

                MoveSkyToo(cam.transform.position);
            }
            else
            {
                break;
            }
            count++;
            yield return new WaitForSeconds(0.01f);
        }
        updateAction = null; creditCanv.SetActive(true);
        StopCoroutine(corout);
    }
    /// <summary>
    /// Copies the score, the rounds and the Shots2 and Laser2 counts into their labels. It is
    /// called after purchases and round rewards so the labels match the saved values.
    /// </summary>
    public void UpdatePoints()
    {
        Features nf = helperscript.GetFeatures(false);
        int score = helperscript.score;
        int balls = helperscript.BallCount();

        helperscript.SetButtonValue("urScore", score + "");
        helperscript.SetButtonValue("urFire", balls + "");

        string laser2Text = " : "+ nf.CountLaser2+"";
        string shots2Text = " : "+nf.CountShots2+"";
        helperscript.SetText("countShots2", shots2Text);
        helperscript.SetText("countLsr2", laser2Text);
    }

    /// <summary>
    /// The sky follows the camera exactly, while the cloud moves at 0.8 of the camera x to give
    /// parallax: with the camera at x 4, the cloud sits at 3.2. Both are placed at z 2, and the
    /// cloud keeps its own y.
    /// </summary>
    public void MoveSkyToo(Vector3 camPos)
    {
		float z1 = 2;
        Vector3 skyPos = new Vector3(camPos.x, camPos.y, z1);
        backsky.transform.position = skyPos;
        Vector3 cloudPos = new Vector3(camPos.x * 0.8f, cloud.transform.position.y,z1);
        cloud.transform.position = cloudPos;
    }
    /// <summary>
    /// Toggles the music flag and relabels the button. The click plays only when music is being
    /// turned on, after the flag is set.
    /// </summary>
    public void Sound()
    {
        GameObject sObj = GameObject.Find("ButtonSound");
        
        if (helperscript.music)
        {
            helperscript.music = false;
            sObj.transform.FindChild("Text").GetComponent<Text>().text = "Music off";
        }
        else
        {
            helperscript.music = true;
            musicscript.Play("click", 1);
            sObj.transform.FindChild("Text").GetComponent<Text>().text = "Music on";
        }
    }
    /// <summary>
    /// Costs 300 points and accepts a score of exactly 300. The score is deducted and pushed to the
    /// config before the feature count is raised and saved.
    /// </summary>
    public void GetShots2()
    {
        if (helperscript.score >= 300)
        {
            helperscript.LogEvent("PowerUp", "Buying", "Shots2");
            helperscript.score -= 300;
            helperscript.UpdateToConfigValues();

            Features nf = helperscript.GetFeatures(false);
            nf.CountShots2 = nf.CountShots2 + 1;
            helperscript.SetFeatures(nf);
            helperscript.SaveFeatures();

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();
        }
        else
        {
            helperscript.LogEvent("PowerUp", "NoPoints", "Shots2");
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }
    /// <summary>
    /// Same purchase as GetShots2, for Laser2. It logs the screen before checking the score, so
    /// refused attempts are logged too.
    /// </summary>
    public void GetLaser2()
    {
        helperscript.LogScreen("Buying Laser2");
        if (helperscript.score >= 300)
        {
            helperscript.score -= 300;
            helperscript.UpdateToConfigValues();

            Features nf = helperscript.GetFeatures(false);
            nf.CountLaser2 = nf.CountLaser2 + 1;
            helperscript.SetFeatures(nf);
            helperscript.SaveFeatures();

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();
        }
        else
        {
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Needs a score above 300, so exactly 300 is refused here, while the power-ups accept it. It
    /// grants 5 rounds and saves them like the other round rewards.
    /// </summary>
    public void GetFireRounds()
    {
        if (helperscript.score > 300)
        {
            helperscript.score -= 300;
            helperscript.BallCountChange(5);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();
            LastConfig conf = helperscript.GetConfig();
            helperscript.SaveConfig(conf);

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();
        }else
        {
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Sets the music button label from the current flag without changing the flag.
    /// </summary>
    public void SetSoundStatus()
    {
        GameObject sObj = GameObject.Find("ButtonSound");
        if (helperscript.music)
        {
            sObj.transform.FindChild("Text").GetComponent<Text>().text = "Music on";
        }
        else
        {
             sObj.transform.FindChild("Text").GetComponent<Text>().text = "Music off";
        }
    }
    /// <summary>
    /// Closes the rate prompt. Start showed that prompt in place of the empty-rounds check, so the
    /// check runs now.
    /// </summary>
    public void askLater()
    {
        rateCanv.SetActive(false);
        canv.SetActive(true);
        CheckForFirsLeft();
    }

    /// <summary>
    /// Logs whatever answers were collected, marked incomplete, and resets the question counter to
    /// 0; FeedbackForm sets it back to 1 when the form opens again.
    /// </summary>
    public void FeedbackCancle()
    {
        helperscript.LogScreen(feedbackString + " (incomplete)");
        feedbackCanv.SetActive(false);
        canv.SetActive(true);
        CheckForFirsLeft();
        feedbackQ = 0;
    }
    string feedbackString = string.Empty;
    /// <summary>
    /// Hides the timer, then checks the connection synchronously. Only with a connection does it
    /// open question 1, with three choice buttons and the text field hidden.
    /// </summary>
    public void FeedbackForm()
    {

        HideTimer();
        helperscript.SetText("waitTimer", "Checking internet");
        helperscript.SetTextColor("waitTimer",Color.blue);
        bool hasConn = helperscript.CheckForInternetConnection();
        if (hasConn)
        {
            Debug.Log("here");
            helperscript.LogScreen("FeedBackForm");
            helperscript.SetText("waitTimer", string.Empty);

            feedbackQ = 1;
            feedbackCanv.SetActive(true);
            canv.SetActive(false);
            feedbackInput.SetActive(false);
            opt1.SetActive(true);
            opt2.SetActive(true);
            opt3.SetActive(true);

            helperscript.SetText("feedBackQuest", "(1/3) How was the game?");
            helperscript.SetText("extraOpt", "Please select any option");
            helperscript.SetButtonValue("opt1","Good");
             helperscript.SetButtonValue("opt2", "Average");
             helperscript.SetButtonValue("opt3", "Bad");
        }else
        {
            helperscript.SetText("waitTimer", "Please Connect to internet");
            helperscript.SetTextColor("waitTimer", Color.red);
        }
    }
    /// <summary>
    /// Current question of the feedback form, from 1 to 3. FeedBackOpt increments it after every
    /// click and first decrements it when an answer is empty, so an empty answer repeats the same
    /// question.
    /// </summary>
    int feedbackQ = 0;
    /// <summary>
    /// The clicked button is found through the event system's selected object, so the option
    /// buttons must be named opt1, opt2 and opt3. Its label is read before any label is rewritten.
    /// Answers build feedbackString, for example "FeedBack:Average,too hard,friend".
    /// </summary>
    public void FeedBackOpt()
    {
        string key = EventSystem.current.currentSelectedGameObject.name;
        string val = helperscript.GetButtonText(key);
        Debug.Log(key); helperscript.SetTextColor("extraOpt",Color.white);
        if (feedbackQ == 1)
        {
            feedbackString = "FeedBack:" + val + ",";
            // Good leads to a second choice question. Average or Bad switch to a text answer and
            // leave only opt2, relabelled Submit.
            if (key == "opt1")
            {
                helperscript.SetText("feedBackQuest", "(2/3) What was the best in game?");
                helperscript.SetButtonValue("opt1", "Game Play");
                helperscript.SetButtonValue("opt2", "Graphics");
                helperscript.SetButtonValue("opt3", "Game Concept");
            }
            else if (key == "opt2")
            {
                //show input field
                helperscript.SetText("feedBackQuest", "(2/3) What should we improve in this game");
                helperscript.SetButtonValue("opt2", "Submit");

                feedbackInput.SetActive(true);
                helperscript.SetInputText("feedbackInput", string.Empty);
                helperscript.SetText("extraOpt", "Please write something");

                opt1.SetActive(false);
                opt3.SetActive(false);
            }
            else if (key == "opt3")
            {
                //show input field
                helperscript.SetText("feedBackQuest", "(2/3) But why ?");
                helperscript.SetButtonValue("opt2", "Submit");
                feedbackInput.SetActive(true);
                helperscript.SetText("extraOpt", "Please share with us how can we improve");
                helperscript.SetInputText("feedbackInput", string.Empty);

                opt1.SetActive(false);
                opt3.SetActive(false);
            }
            helperscript.LogEvent("Feedback","Question", val);
        }
        else if (feedbackQ == 2)
        {
            string fbinp;
            // The text field is active here only on the Average or Bad path; on the Good path,
            // question 2 is answered with a button.
            if (feedbackInput.activeSelf)
            {
                fbinp = helperscript.GetInputText("feedbackInput");
                if (fbinp.Trim().Length == 0)
                {
                    helperscript.SetText("extraOpt", "Please write something below");
                    helperscript.SetTextColor("extraOpt", Color.red);
                    feedbackQ--;
                }
                else
                {
                    feedbackString = feedbackString + fbinp + ",";
                    helperscript.SetText("feedBackQuest", "How do you find this game ?");
                    helperscript.SetButtonValue("opt2", "Submit");
                    helperscript.SetInputText("feedbackInput", string.Empty);
                    feedbackInput.SetActive(true);
                    helperscript.SetText("extraOpt", "(Friend suggested the game, searching for 'physics puzzle' , someone invited on facebook etc) Please write");
                    helperscript.SetInputText("feedbackInput", string.Empty);
                }
                helperscript.LogEvent("Feedback", "Question", fbinp);
            }
            else
            {
                feedbackString = feedbackString + val + ",";
                helperscript.SetText("feedBackQuest", "(Last Question) How do you find this game ?");
                helperscript.SetButtonValue("opt2", "Submit");
                helperscript.SetInputText("feedbackInput", string.Empty);
                feedbackInput.SetActive(true);
                
                helperscript.SetText("extraOpt", "Example: Friend suggested the game, searching for 'physics puzzle' , someone invited on facebook etc ");
                 

                opt1.SetActive(false);
                opt3.SetActive(false);

                helperscript.LogEvent("Feedback", "Question", val);
            }
        }
        else if (feedbackQ == 3)
        {
            string fbinp = helperscript.GetInputText("feedbackInput");
            if (fbinp.Trim().Length == 0)
            {
                helperscript.SetText("extraOpt", "Please share your answer");
                helperscript.SetTextColor("extraOpt", Color.red);
                feedbackQ--;
            }
            else
            {
                // Completing the form moves rated from 1 to 4 and any other value to 3, mirroring
                // how Rate moves 3 to 4.
                feedbackString += fbinp;
                helperscript.LogScreen(feedbackString);
                int rated = helperscript.GetRated();
                if(rated == 1)
                {
                    helperscript.SetRated(4);
                }else
                {
                    helperscript.SetRated(3);
                }
                helperscript.SetText("waitTimer", "Thank you , we will consider your views");
                helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
                feedbackCanv.SetActive(false);
                canv.SetActive(true);
                helperscript.LogEvent("Feedback", "Question", fbinp);
            }
        }
        // This runs on every call, including after question 3, so the counter then passes 3 and
        // further clicks match no branch until FeedbackForm sets it back to 1.
        feedbackQ++;
    }
    public void ShowTimer()
    {
        timerCanv.SetActive(true);
        canv.SetActive(false);
        isTimer = true;
    }
    /// <summary>
    /// Only players with a score above 1 see the gift of two Laser2 and two Missile. Both branches
    /// store currentVersion, the value Loading compares against when choosing the gift, and the
    /// gift path also runs FixStagesIssue.
    /// </summary>
    public void ShowGift()
    {
        
        if (helperscript.score > 1)
        {
            giftCanv.SetActive(true);
            canv.SetActive(false);

            Features nf = helperscript.GetFeatures(true);
            nf.CountLaser2 = nf.CountLaser2 + 2;
            nf.CountMissile = nf.CountMissile + 2;
            helperscript.SetFeatures(nf);
            helperscript.SaveFeatures();

            helperscript.SetVersion(currentVersion);
            helperscript.LogScreen("Gift Given Version "+ currentVersion);
            cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Gift Given Version " + currentVersion);
            FixStagesIssue();
        }else
        {
            helperscript.SetVersion(currentVersion);
        }
    }
    /// <summary>
    /// Reuses the gift panel for the update prompt with a bundled image, and adds a dontBtn
    /// listener that opens the store. Like the gift, it is shown only with a score above 1.
    /// </summary>
    public void ShowPopUp(string title, string stitle, string desc, string img)
    {

        if (helperscript.score > 1)
        {
            giftCanv.SetActive(true);
            canv.SetActive(false);
            Image im = GameObject.Find("giftImage").GetComponent<Image>();
            im.sprite = Resources.Load<Sprite>("updateimg");

            helperscript.SetText("customgiftTitle", title);
            helperscript.SetText("gifttitle", stitle);
            helperscript.SetText("giftinfo", desc);
            
            GameObject.Find("dontBtn").GetComponent<Button>().onClick.AddListener(StoreLink);
            helperscript.LogScreen("Prompt Update");
        }
        
    }
    /// <summary>
    /// Clears the gift image while loading, then makes a sprite from the whole downloaded texture,
    /// with its pivot at the bottom-left corner.
    /// </summary>
    IEnumerator DownloadImage(string url)
    {
        Image img = GameObject.Find("giftImage").GetComponent<Image>();
        img.sprite = null;
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("img d");
        img.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
    }

    /// <summary>
    /// Runs the same string steps as LogData on a fixed sample and writes them to fbIntText. From
    /// {abc:123,to:[123,123]}, the text from "to" is to:[123,123]}; removing brackets and braces
    /// leaves to:123,123, and splitting on commas gives two parts.
    /// </summary>
    public void BuyFromTimer3()
    {
string s = "{abc:123,to:[123,123]}";
        Debug.Log(s.IndexOf("to")+4);
        string txt = s.Substring (s.IndexOf ("to"));
        string tx = txt;
        string tx2 = txt.Replace("[",string.Empty).Replace("]",string.Empty).Replace("}",string.Empty);
tx = tx + " ** "+tx2;
        string[] arry = tx2.Split(',');
        tx = tx + " ** "+arry;
        tx = tx + " ** " + arry.Length + " -> "+tx2;

        helperscript.SetText("fbIntText", tx);
    }
    /// <summary>
    /// Hides the timer first, then trades 300 points for 5 rounds. As in GetFireRounds, a score of
    /// exactly 300 is refused.
    /// </summary>
    public void BuyFromTimer()
    {
        HideTimer();

        helperscript.LogScreen("Buying rounds");
        cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "Buy from Timer");
        if (helperscript.score > 300)
        {
            helperscript.score -= 300;
            helperscript.BallCountChange(5);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();
            LastConfig conf = helperscript.GetConfig();
            helperscript.SaveConfig(conf);
            UpdatePoints();

            helperscript.SetText("waitTimer", "You have got 5 rounds !");
            helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
        }else
        {
            helperscript.SetText("waitTimer", "You don't have enough score");
            helperscript.SetTextColor("waitTimer", Color.red);
        }
    }
    public void HideTimer()
    {
        isTimer = false;
        timerCanv.SetActive(false);
        canv.SetActive(true);
    }
    public void HideGiftBox()
    {
        giftCanv.SetActive(false);
        canv.SetActive(true);
    }
    /// <summary>
    /// Opens the store, records the rating (3 becomes 4, any other value 1) and starts the delayed
    /// 20-round award. With no connection, nothing is recorded or awarded.
    /// </summary>
    public void Rate()
    {
        bool hasConn = helperscript.CheckForInternetConnection();
        if (hasConn)
        {
            StoreLink();
            int rated = helperscript.GetRated();

            if (rated == 3)
            {
                helperscript.SetRated(4);
            }else
            {
                helperscript.SetRated(1);
            }

            
            helperscript.LogEvent("Feedback", "Rating", "Rated");
            StartCoroutine(WaitingForAddingBalls());

        }
        else
        {
            helperscript.SetText("waitTimer", "Please Connect to internet");
            helperscript.SetTextColor("waitTimer", Color.red);
        }
    }
    public void StoreLink()
    {
        cam.GetComponent<configscript>().StoreLinkManage();
    }
    /// <summary>
    /// 20 rounds are awarded after a short delay: progress rises by 0.1 every 0.05 s until it reaches 2,
    /// which is about 20 ticks.
    /// </summary>
    IEnumerator WaitingForAddingBalls()
    {
        float progress = 0;
        while (true)
        {
            if (progress >= 2) break;
            progress += 0.1f;
            yield return new WaitForSeconds(0.05f);
        }
        helperscript.BallCountChange(20);
        helperscript.lastDT = System.DateTime.Now;
        helperscript.UpdateToConfigValues();
        LastConfig conf = helperscript.GetConfig();
        helperscript.SaveConfig(conf);
        UpdatePoints(); timerCanv.SetActive(false);
        canv.SetActive(true);
        rateCanv.SetActive(false);

        helperscript.SetText("waitTimer", "20 Rounds awarded !");
        helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
    }
    /// <summary>
    /// Reward callback set by ShowAds: it grants 15 rounds, saves them like the other rewards,
    /// closes the timer and resets wonStageCount to 0.
    /// </summary>
    public void AdWatched()
    {
        helperscript.BallCountChange(15);
        helperscript.lastDT = System.DateTime.Now;
        helperscript.UpdateToConfigValues();
        LastConfig conf = helperscript.GetConfig();
        helperscript.SaveConfig(conf);
        UpdatePoints();
        helperscript.SetText("waitTimer", "15 Rounds awarded !");
        helperscript.LogEvent("Ads", "Rewarded", "Refill-Title");
        helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
        timerCanv.SetActive(false);
        canv.SetActive(true);
        helperscript.wonStageCount = 0;
    }
    /// <summary>
    /// Grants 10 rounds at once and then calls Rate, which checks the connection again and adds 20
    /// more after its delay, so rating from the timer yields 30 rounds in total when the connection
    /// holds.
    /// </summary>
    public void RatefromTimer()
    {
        bool hasConn = helperscript.CheckForInternetConnection();
        if (hasConn)
        {
            helperscript.BallCountChange(10);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();
        LastConfig conf = helperscript.GetConfig();
        helperscript.SaveConfig(conf);
        UpdatePoints();
        helperscript.SetText("waitTimer", "10 Rounds awarded for rating!");
        helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
            helperscript.LogEvent("Feedback", "Rating", "Rewarded 10 Refill");
            timerCanv.SetActive(false);
            Rate();
        }else
        {
            helperscript.SetText("waitTimer", "Please Connect to internet");
            helperscript.SetTextColor("waitTimer", Color.red);
            HideTimer();
        }
    }
    /// <summary>
    /// Sets rated state 2, which Start no longer prompts for, and then behaves like askLater.
    /// </summary>
    public void NeverAsk()
    {
        helperscript.SetRated(2);
        askLater();
        helperscript.LogEvent("Feedback", "Rating", "Never Ask");
    }

    /// <summary>
    /// Shows the rate prompt at most once per 4 minutes, tracked in lastAskRate. Within that
    /// window, no panel changes.
    /// </summary>
    public void toRate()
    {
        if (System.DateTime.Now.Subtract(helperscript.lastAskRate).TotalMinutes>4)
        {
            helperscript.lastAskRate = System.DateTime.Now;
            timerCanv.SetActive(false);
            canv.SetActive(false);
            rateCanv.SetActive(true);
            helperscript.LogEvent("Feedback", "Rating", "Asking");
        }
    }

    public void Quit()
    {
        musicscript.Play("click", 1);
        Application.Quit();
    }

    /// <summary>
    /// Initializes the Facebook SDK if needed, then logs in through FBNameTest. The login callback
    /// then requests the player's email, first name and gender through FB.API.
    /// </summary>
    public void FBTest()
    {
        if(!FB.IsInitialized)
        FB.Init(FBNameTest);
    }
    void FBNameTest()
    {
        List<string> permissions = new List<string>(){
            "public_profile","email","user_friends"

        };

        FB.Login(string.Empty, LoginCallback);
    }
    /// <summary>
    /// Errors are dropped here; a successful login chains to LoginCallback2.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error != null) {} else
        {
            if (FB.IsLoggedIn){
                FB.API("/me?fields=email,first_name,gender", Facebook.HttpMethod.GET, LoginCallback2);
            }
        }
    }

    /// <summary>
    /// Uses a fixed 128 by 128 rectangle, so the texture must be at least that size for
    /// Sprite.Create to accept it.
    /// </summary>
    void GetPicture(FBResult result)
    {
        if (result.Error == null)
            GameObject.Find("umg").GetComponent<Image>().sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
    }

    /// <summary>
    /// Parses the response with MiniJSON and writes the raw text to waitTimerz. first_name and id
    /// must be present, because the dictionary indexer throws on missing keys.
    /// </summary>
    void LoginCallback2(FBResult result)
    {
        if (result.Error != null)
        helperscript.SetText("waitTimer","Error Response: " + result.Error);
        else if (!FB.IsLoggedIn)
        {
            helperscript.SetText("waitTimer","Login cancelled by Player");
        }
        else {
            var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as IDictionary<string, object>;
            string firstname = dict["first_name"].ToString();
            string uid = dict["id"].ToString();
            helperscript.SetText("waitTimerz",result.Text);
        }
    }
    public void FBIntro()
    {
        fbCanv.SetActive(true);
    }
    /// <summary>
    /// Three routes lead to InviteFrian. An uninitialized SDK runs FB.Init with FBInit as its
    /// callback, so login follows init; an initialized, logged-in SDK invites at once with a null
    /// result; an initialized but logged-out SDK logs in through FBInit. backLoad shows the current
    /// step on each route.
    /// </summary>
    public void FaceBookInvite()
    {
        fbCanv.SetActive(false);
        helperscript.LogScreen("FB Invitation process");
        cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex, helperscript.score, "FB Init");
        helperscript.SetText("backLoad", "Connecting to FaceBook,Please Wait");
        inviteBtn.SetActive(false);
        if (!FB.IsInitialized)
        {
            helperscript.SetText("backLoad", "Requesting FaceBook,Please Wait");
            helperscript.LogScreen("FB Initializing");
            FB.Init(FBInit);
        }
        else
        {
            helperscript.SetText("backLoad", "Initializing FaceBook request,Please Wait");
            helperscript.LogScreen("FB ActivatingApp");
            FB.ActivateApp();
            helperscript.LogScreen("FB Checking Login");
            helperscript.SetText("backLoad", "Requesting FaceBook Login,Please Wait");
            if (FB.IsLoggedIn)
            {
                InviteFrian(null);
            }
            else
            {
                helperscript.SetText("backLoad", "Requesting...");
                helperscript.LogScreen("FB Initializing");
                FBInit();
            }
        }


    }
    /// <summary>
    /// Logs in with an empty scope string and passes the result to InviteFrian, which decides by
    /// FB.IsLoggedIn rather than by the result.
    /// </summary>
    void FBInit()
    {
        helperscript.LogScreen("FB Request Login");
        helperscript.SetText("backLoad", "FaceBook Logging-in Request... Please Wait");
        List<string> permissions = new List<string>(){
            "public_profile","email","user_friends"

        };
        FB.Login(string.Empty, InviteFrian);
        
    }
    /// <summary>
    /// res is null when this is called directly from FaceBookInvite, hence the null check in the
    /// log line. The app request sends the message with its other arguments left empty or null, and
    /// its result goes to LogData.
    /// </summary>
    void InviteFrian(FBResult res)
    {
        helperscript.LogScreen("FB Request Screen - " + (res != null ? res.Text : string.Empty));
        if (FB.IsLoggedIn)
        {
            helperscript.SetText("backLoad", "Loading Invitating screen.  Please Wait");
            helperscript.LogScreen("FB Invite Friend Now");
            FacebookDelegate callback = LogData;
            FB.AppRequest(
                "Play This Addictive Game!",null,null,null,default(int?),string.Empty, string.Empty,
                    callback
                );
        }
        else
        {
            helperscript.SetText("backLoad", "Couldn't Log In");
        }


    }
    void emptyFunc()
    {

    }

    /// <summary>
    /// Raises the saved available stage to the number of entries in conf.stars when it is lower;
    /// for example, 12 star entries with 9 saved stages sets it to 12. It never lowers the value,
    /// and nothing happens when there is no config or the stars array is empty.
    /// </summary>
    void FixStagesIssue()
    {
        LastConfig conf = helperscript.GetConfig();
        if (conf != null)
        {
            if (conf.stars.Length > 0)
            {
                int totalcount = helperscript.GetTotalStageCount();
                int savedcount = helperscript.GetAvailableStage();

                if (savedcount < conf.stars.Length)
                {
                    helperscript.SaveAvailableStage(conf.stars.Length);
                    helperscript.SetText("waitTimer", "Older won stages recovered ! Sorry for inconvenience.");
                    helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
                }
            }
        }
    }

    /// <summary>
    /// Rewards 2 rounds per id in the invite response, and text containing "cancelled" gives
    /// nothing. Otherwise, the text after the four characters from the first "to" has brackets and
    /// braces removed and is split on commas. For a remainder of [11,22,33]} that gives 11,22,33:
    /// three ids and 6 rounds.
    /// </summary>
    void LogData(FBResult res)
    {
        if (res.Error == null)
        {
            helperscript.LogScreen("FB Invitation Sent : " + res.Text);
            helperscript.SetText("backLoad", "Done! Enjoy");
            bool cancelled = res.Text.Contains("cancelled");
            if (cancelled)
            {
                helperscript.SetText("backLoad", "You cancelled, please select friends and press send button");
            }
            else
            {
                string txt = res.Text.Substring(res.Text.IndexOf("to") + 4);
                string tx = txt;
                string idList = txt.Replace("[", string.Empty).Replace("]", string.Empty).Replace("}", string.Empty);
                tx = tx + " ** " + idList;
                string[] friendIds = idList.Split(',');
                tx = tx + " ** " + friendIds;
                tx = tx + " ** " + friendIds.Length + " -> " + idList;

                // HideTimer runs before the award, so the main canvas is already back when the
                // result message is set.
                HideTimer();
                
                int rewardRounds = friendIds.Length * 2;
                helperscript.BallCountChange(rewardRounds);
                helperscript.lastDT = System.DateTime.Now;
                helperscript.UpdateToConfigValues();
                LastConfig conf = helperscript.GetConfig();
                helperscript.SaveConfig(conf);
                UpdatePoints();
                helperscript.SetText("waitTimer", "You have got "+ rewardRounds +" rounds, by inviting "+ friendIds.Length +" friends." );
                helperscript.SetTextColor("waitTimer", new Color(0.08f, 0.5f, 1f, 1f));
                helperscript.LogScreen("Friends Invite"+ friendIds.Length);
            }
            
            

        }
        else
        {
            helperscript.LogScreen("FB Invitation Error : " + res.Error);
            helperscript.SetText("backLoad","Something went wrong");
        }

    }
}
