/*
 * Runs the shop scene: it shows the player's coin score, ball count and power-up counts, and
 * handles purchases, unlocks and rewarded ads. Every purchase follows one order: check
 * helperscript.score, deduct the price and push it with UpdateToConfigValues, then fetch, change,
 * set and save the Features object (or save the config for ball rounds), then redraw the counters
 * through UpdatePoints. Back and Quit first close an open sub-canvas and leave the scene or app
 * only from the basic canvas. Ad rewards arrive through the AdWatched callback handed to the
 * camera's adscript.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;




public class marketscript : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start, which overwrites any inspector value; it carries the adscript
    /// and unityanalytics components used for ads.
    /// </summary>
    public GameObject cam;

    /// <summary>
    /// The power-up and unlock canvases are opened from the basic one by GetPowerUps and GetUnlocks
    /// and closed again by Back or Quit.
    /// </summary>
    public GameObject featcanv;
    public GameObject basiccanv;
    public GameObject unlockcanv;

    private bool tryingAd = false;

    private Coroutine corout;

    // Use this for initialization
    void Start()
    {
       

        cam = GameObject.Find("Main Camera");

        featcanv = GameObject.Find("getFeatCanvas");
        basiccanv = GameObject.Find("getbasicCanvas");
        unlockcanv = GameObject.Find("getunlockCanvas");


        // Hidden only after all three Find calls, because GameObject.Find does not return inactive
        // objects.
        featcanv.SetActive(false);
        unlockcanv.SetActive(false);

        musicscript.MusicIfAllowed();

        LastConfig config = helperscript.GetConfig();
        helperscript.UpdateConfigValues();


        UpdatePoints();

        // Hides the ad button when the last ad was under 4 minutes ago; an ad 3.5 minutes ago
        // gives 3.5 < 4, so the button is hidden.
        if ((System.DateTime.Now.Subtract(helperscript.lastAdDT)).TotalMinutes < 4)
        {
            GameObject.Find("adwatch").SetActive(false);
        }
        IsAdfree();
    }

    void Update()
    {
        // Escape acts like the on-screen Back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    private void IsAdfree()
    {
        // The null check covers the case where Start already hid the button by the 4-minute rule,
        // since Find then returns null for the inactive object.
        if (staticdatascript.isAdFree && GameObject.Find("adwatch") != null)
        {
            GameObject.Find("adwatch").SetActive(false);
        }
    }

    /// <summary>
    /// Closes whichever sub-canvas is open and restores the basic one; only from the basic canvas
    /// does it load helperscript.lastScene.
    /// </summary>
    public void Back()
    {
        musicscript.Play("click", 1f);
        if (featcanv.activeSelf)
        {
            basiccanv.SetActive(true);
            featcanv.SetActive(false);
        }
        else if (unlockcanv.activeSelf)
        {
            basiccanv.SetActive(true);
            unlockcanv.SetActive(false);
        }
        else
        {
            helperscript.LoadLevelCustom(helperscript.lastScene);
        }
    }

    /// <summary>
    /// Three outcomes: offline shows a red message; a ready ad gets AdWatched registered as its
    /// callback before ShowAd runs, so the reward handler is in place; otherwise the ad is
    /// initialized and the user is asked to retry in yellow.
    /// </summary>
    public void ShowAds()
    {
        bool connected = helperscript.
                CheckForInternetConnection();
        if (!connected)
        {
            helperscript.SetText("msg", "Please connect to internet");
            helperscript.SetTextColor("msg", Color.red);
        }
        else if (cam.GetComponent<adscript>().IsReady())
        {
            cam.GetComponent<adscript>().callback = AdWatched;
            this.cam.GetComponent<unityanalytics>().
                Analytics(helperscript.GetAvailableStage(),
                helperscript.currentStageIndex, helperscript.score,"Watching Ad");
            cam.GetComponent<adscript>().ShowAd();
        }
        else
        {            
            cam.GetComponent<adscript>().InitializeAd();
            tryingAd = true;
            helperscript.SetText("msg", "Please try again in few seconds");
            helperscript.SetTextColor("msg", Color.yellow);            
        }
    }

    IEnumerator AdWaiting()
    {
        // Polls up to five times, one second apart, counting the message down from 5 to 1 and
        // showing the ad as soon as adscript reports ready.
        int count = 5;
        while (count > 0)
        {
            if (cam.GetComponent<adscript>().IsReady())
            {
                cam.GetComponent<adscript>().ShowAd();
                break;
            }
            helperscript.SetText("msg", "Please wait for " + count);
            count--;
            yield return new WaitForSeconds(1);
        }

        if (cam.GetComponent<adscript>().IsReady())
        {
            cam.GetComponent<adscript>().ShowAd();
        }


        StopCoroutine(corout);
    }

    /// <summary>
    /// Grants 300 coins: the score is raised and pushed with UpdateToConfigValues, the features are
    /// written back and saved, the message turns green, the counters are redrawn and wonStageCount
    /// is set to zero.
    /// </summary>
    public void AdWatched()
    {
        helperscript.LogScreen("Watching Ad");
        GameObject.Find("adwatch").SetActive(false);
        int addCoins = 300;
        helperscript.score += addCoins;   
        helperscript.UpdateToConfigValues();

        Features fes = helperscript.GetFeatures(false);
        helperscript.SetFeatures(fes);
        helperscript.SaveFeatures();

        helperscript.SetText("msg", "Free " + addCoins + " coins!");
        helperscript.SetTextColor("msg", Color.green);

        UpdatePoints();
        helperscript.wonStageCount = 0;
    }


    /// <summary>
    /// Redraws the score and ball-count buttons and the four power-up labels from the current
    /// Features; each label is " : " plus its count, so 2 missiles show " : 2".
    /// </summary>
    public void UpdatePoints()
    {
        Features f = helperscript.GetFeatures(false);


        int currScore = helperscript.score;
        int currBallCount = helperscript.BallCount();

        helperscript.SetButtonValue("urScore", currScore.ToString());
        helperscript.SetButtonValue("urFire", currBallCount.ToString());

        string laser2Text = " : " + f.CountLaser2;
        string missileText = " : " + f.CountMissile;
        string fireBText = " : " + f.CountFireB;
        string shots2Text = " : " + f.CountShots2;
        //for Shots2
        helperscript.SetText("countShots2", shots2Text);
        helperscript.SetText("countLsr2", laser2Text);
        helperscript.SetText("countMsl", missileText);
        helperscript.SetText("countFireB", fireBText);
    }

    /// <summary>
    /// Costs 300 coins; the &gt;= test lets a score of exactly 300 buy it and drop to 0. The score
    /// is pushed before Features is fetched, its Shots2 count incremented, then set and saved.
    /// </summary>
    public void GetShots2()
    {
        if (helperscript.score >= 300)
        {
            helperscript.LogEvent("PowerUp", "Buying", "Shots2");
            helperscript.score -= 300;
            helperscript.UpdateToConfigValues();

            Features f = helperscript.GetFeatures(false);
            f.CountShots2++;

            helperscript.SetFeatures(f);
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
    /// Same pattern as GetShots2 at 300 coins with a &gt;= test, incrementing CountLaser2.
    /// </summary>
    public void GetLaser2()
    {
        if (helperscript.score >= 300)
        {
            helperscript.LogEvent("PowerUp", "Buying", "Laser2");
            helperscript.score -= 300;
            helperscript.UpdateToConfigValues();

            Features f = helperscript.GetFeatures(false);
            f.CountLaser2++;

            helperscript.SetFeatures(f);
            helperscript.SaveFeatures();

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();

        }
        else
        {
            helperscript.LogEvent("PowerUp", "NoPoints", "Laser2");
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }


    /// <summary>
    /// Costs 600 coins with a &gt;= test; a score of 650 buys one missile and leaves 50.
    /// </summary>
    public void GetMissile()
    {
        if (helperscript.score >= 600)
        {
            helperscript.LogEvent("PowerUp", "Buying", "Missile");
            helperscript.score -= 600;
            helperscript.UpdateToConfigValues();


            Features f = helperscript.GetFeatures(false);
            f.CountMissile++;

            helperscript.SetFeatures(f);
            helperscript.SaveFeatures();

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();

        }
        else
        {
            helperscript.LogEvent("PowerUp", "NoPoints", "Missile");
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Costs 400 coins with a &gt;= test, incrementing CountFireB.
    /// </summary>
    public void GetFireB()
    {
        if (helperscript.score >= 400)
        {
            helperscript.LogEvent("PowerUp", "Buying", "FireBall");
            helperscript.score -= 400;
            helperscript.UpdateToConfigValues();

            Features f = helperscript.GetFeatures(false);
            f.CountFireB++;

            helperscript.SetFeatures(f);
            helperscript.SaveFeatures();

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();

        }
        else
        {
            helperscript.LogEvent("PowerUp", "NoPoints", "FireBall");
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Buys 5 ball rounds for 300 coins, but the test is strictly greater, so a score of exactly
    /// 300 is refused while 301 leaves 1. lastDT is stamped with the purchase time before
    /// UpdateToConfigValues runs.
    /// </summary>
    public void GetFireRounds()
    {
        if (helperscript.score > 300)
        {

            helperscript.LogEvent("PowerUp", "Buying", "Fire Rounds");
            helperscript.score -= 300;            
            helperscript.BallCountChange(5);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();


            // The config is fetched only after UpdateToConfigValues has run and is then saved;
            // this purchase writes the config rather than Features.
            LastConfig config = helperscript.GetConfig();           
            helperscript.SaveConfig(config);

            helperscript.SetText("msg", "You'v got it!");
            helperscript.SetTextColor("msg", Color.green);
            UpdatePoints();
        }
        else
        {
            helperscript.LogEvent("PowerUp", "NoPoints", "Fire Rounds");
            helperscript.SetText("msg", "Not enough points");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Swaps the basic canvas for the power-up canvas and refreshes the counters as it opens.
    /// </summary>
    public void GetPowerUps()
    {
        helperscript.LogScreen("Powerup shop");
        musicscript.Play("click", 1f);
        basiccanv.SetActive(false);
        featcanv.SetActive(true);
        UpdatePoints();
    }

    /// <summary>
    /// Swaps the basic canvas for the unlock canvas; unlike GetPowerUps it does not refresh the
    /// counters.
    /// </summary>
    public void GetUnlocks()
    {
        helperscript.LogScreen("Unlock shop");
        musicscript.Play("click", 1f);
        basiccanv.SetActive(false);
        unlockcanv.SetActive(true);
    }

    /// <summary>
    /// Checks the feature flag first, so an already unlocked cannon costs nothing and shows a red
    /// notice. The price test is strictly greater: 2000 coins is refused, 2001 unlocks it and
    /// leaves 1.
    /// </summary>
    public void UnlockHeavy()
    {
        if (!helperscript.GetFeatures(false).IsHeavy)
        {
            int neededPts = 2000;
            if ((helperscript.score > neededPts))
            {
                helperscript.LogEvent("Unlock", "Success", "Heavy Cannon");
                helperscript.score -= neededPts;
                helperscript.UpdateToConfigValues();

                Features f = helperscript.GetFeatures(false);
                f.IsHeavy = true;
                helperscript.SetFeatures(f);
                helperscript.SaveFeatures();
                helperscript.SetText("msg", "You'v got it!");
                helperscript.SetTextColor("msg", Color.green);
                UpdatePoints();
            }
            else
            {
                helperscript.LogEvent("Unlock", "NoPoints", "Heavy Cannon");
                helperscript.SetText("msg", "You don't have enough coins.");
                helperscript.SetTextColor("msg", Color.red);
            }
        }
        else
        {
            helperscript.LogEvent("Unlock", "Already", "Heavy Cannon");
            helperscript.SetText("msg", "You have already unlocked this.");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Same pattern as UnlockHeavy at 350 coins: a score of 350 is refused, 351 unlocks and leaves
    /// 1.
    /// </summary>
    public void UnlockOrange()
    {
        if (!helperscript.GetFeatures(false).IsOrange)
        {
            int neededPts = 350;
            if ((helperscript.score > neededPts))
            {
                helperscript.LogEvent("Unlock", "Success", "Orange Ball");
                helperscript.score -= neededPts;
                helperscript.UpdateToConfigValues();

                Features f = helperscript.GetFeatures(false);
                f.IsOrange = true;
                helperscript.SetFeatures(f);
                helperscript.SaveFeatures();
                helperscript.SetText("msg", "You'v got it!");
                helperscript.SetTextColor("msg", Color.green);
                UpdatePoints();
            }
            else
            {
                helperscript.LogEvent("Unlock", "NoPoints", "Orange Ball");
                helperscript.SetText("msg", "You don't have enough coins.");
                helperscript.SetTextColor("msg", Color.red);
            }
        }
        else
        {
            helperscript.LogEvent("Unlock", "Already", "Orange Ball");
            helperscript.SetText("msg", "You have already unlocked this.");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Same pattern as UnlockOrange at 350 coins, setting IsPurple.
    /// </summary>
    public void UnlockPurple()
    {
        if (!helperscript.GetFeatures(false).IsPurple)
        {
            int neededPts = 350;
            if ((helperscript.score > neededPts))
            {
                helperscript.LogEvent("Unlock", "Success", "Purple Ball");
                helperscript.score -= neededPts;
                helperscript.UpdateToConfigValues();

                Features f = helperscript.GetFeatures(false);
                f.IsPurple = true;
                helperscript.SetFeatures(f);
                helperscript.SaveFeatures();
                helperscript.SetText("msg", "You'v got it!");
                helperscript.SetTextColor("msg", Color.green);
                UpdatePoints();
            }
            else
            {
                helperscript.LogEvent("Unlock", "NoPoints", "Purple Ball");
                helperscript.SetText("msg", "You don't have enough coins.");
                helperscript.SetTextColor("msg", Color.red);
            }
        }
        else
        {
            helperscript.LogEvent("Unlock", "Already", "Purple Ball");
            helperscript.SetText("msg", "You have already unlocked this.");
            helperscript.SetTextColor("msg", Color.red);
        }
    }

    /// <summary>
    /// Only relabels the ButtonSound object's child Text from helperscript.music and logs the
    /// state; it does not change the music setting itself.
    /// </summary>
    public void SetSoundStatus()
    {
        GameObject bmusic = GameObject.Find("ButtonSound");
        if (helperscript.music)
        {
            helperscript.LogEvent("Options", "Music", "On");
            bmusic.transform.FindChild("Text").GetComponent<Text>().text = "Music on";
        }
        else
        {
            helperscript.LogEvent("Options", "Music", "Off");
            bmusic.transform.FindChild("Text").GetComponent<Text>().text = "Music off";
        }
    }

    public void BuyFromTimer3()
    {
        string fbIntText = "{abc:123,to:[123,123]}";
        Debug.Log(fbIntText.IndexOf("to") + 4);
        string _0 = fbIntText.Substring(fbIntText.IndexOf("to"));
        string _ = _0;
        string _0_1 = _0.Replace("[", string.Empty).Replace("]", string.Empty).Replace("}", string.Empty);
        _ = _ + " ** " + _0_1;
        string[] aa = _0_1.Split(new char[] { ',' });
        _ = _ + " ** " + aa;
        string _2 = _;
        _ = _2 + " ** " + aa.Length + " -> " + _0_1;
        helperscript.SetText("fbIntText", _);
    }

    /// <summary>
    /// Same purchase as GetFireRounds (300 coins for 5 rounds, strictly greater test), but it
    /// reports through the waitTimer text and logs a screen instead of a power-up event.
    /// </summary>
    public void BuyFromTimer()
    {
        helperscript.LogScreen("Buying rounds");
        if (helperscript.score > 300)
        {

            helperscript.score -= 300;
           
            helperscript.BallCountChange(5);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();

            LastConfig config = helperscript.GetConfig();
            helperscript.SaveConfig(config);


            UpdatePoints();

            helperscript.SetText("waitTimer", "You have got 5 rounds !");
            helperscript.SetTextColor("waitTimer", Color.green);

        }
        else
        {
            helperscript.SetText("waitTimer", "You don't have enough score");
            helperscript.SetTextColor("waitTimer", Color.red);
        }
    }



    /// <summary>
    /// Mirrors Back, except that from the basic canvas it quits the application instead of loading
    /// the last scene.
    /// </summary>
    public void Quit()
    {
        musicscript.Play("click", 1f);
        if (featcanv.activeSelf)
        {
            basiccanv.SetActive(true);
            featcanv.SetActive(false);
        }
        else if (unlockcanv.activeSelf)
        {
            basiccanv.SetActive(true);
            unlockcanv.SetActive(false);
        }
        else
        {
            Application.Quit();
        }
    }

    void emptyFunc()
    { }

    /// <summary>
    /// Handles the friend-invite response and runs only when Error is null and the reply names its
    /// recipients ("to"), so a cancelled invite grants nothing. Text after the first
    /// "to" plus 4 characters is stripped of brackets and split on commas. For example,
    /// {"to":["1","2"]} gives two entries.
    /// </summary>
    void LogData(FBResult res)
    {
        if (res.Error == null && res.Text.Contains("\"to\""))
        {
            string _ = res.Text.Substring(res.Text.IndexOf("to") + 4);
            string _1 = _;
            string textDirty = _.Replace("[", string.Empty).Replace("]", string.Empty).Replace("}", string.Empty);
            _1 = _1 + " ** " + textDirty;
            string[] lines = textDirty.Split(new char[] { ',' });
            _1 = _1 + " ** " + lines;
            LastConfig config;
            string _2 = _1;
            _1 = _2 + " ** " + lines.Length + " -> " + textDirty;

            // One round is granted per comma-separated recipient, so two ids give 2 rounds; lastDT
            // is stamped and the config saved as in GetFireRounds.
            helperscript.BallCountChange(lines.Length);
            helperscript.lastDT = System.DateTime.Now;
            helperscript.UpdateToConfigValues();

            config = helperscript.GetConfig();
            helperscript.SaveConfig(config);
            UpdatePoints();

            // The same count is shown both as rounds earned and as friends invited.
            helperscript.SetText("waitTimer", "You have got " + lines.Length + " rounds, by inviting " + lines.Length + " friends.");
            helperscript.SetTextColor("waitTimer", Color.green);
            helperscript.LogScreen("Friends Invite" + lines.Length);
        }
    }
}
