/*
 * Keeps the game's shared state in static fields of helperscript and moves it between memory,
 * PlayerPrefs and an XML file in the persistent data folder. GetConfig reads that file once into a
 * cached LastConfig. UpdateConfigValues copies the cache into the static fields,
 * UpdateToConfigValues copies them back into the cache, and SaveConfig serializes the cache and
 * writes it to the file. SaveFeatures folds unlocked features into the config's string array as
 * "name" or "name:count" entries. Stage layouts load from XML text assets and are cached on first
 * use; while scene 11 is loaded, balls and features get fixed large values and saves are skipped.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using UnityEngine.UI;
using UnityEngine;
using System;

public static class helperscript
{
    #region Global Variables

    /// <summary>
    /// Upper x/y limit that CameraSet clamps the camera position to.
    /// </summary>
    public static CustomPos Boundary;

    /// <summary>
    /// Lower x/y limit that CameraSet clamps the camera position to.
    /// </summary>
    public static CustomPos initCam;

    public static List<wayPoint> wayPointList;

    public static int GameStatus = -2;

    /// <summary>
    /// Zero-based index into stageInfos, starting at -1; LogCurrent shows it plus one, and
    /// UpdateNextAvailableStage unlocks up to index plus two.
    /// </summary>
    public static int currentStageIndex = -1;

    /// <summary>
    /// Set by LoadLevelCustom to the scene being left, so RemoveBonusItems can tell whether scene
    /// 11 was just exited.
    /// </summary>
    public static int lastScene = 0;

    public static bool doFollowBall = false;

    public static bool music = true;

    public static bool sEffects = true;

    /// <summary>
    /// Stays 1 until GetTotalStageCount reads the stage asset; that method treats any value above 1
    /// as already loaded.
    /// </summary>
    public static int TotalStages = 1;

    /// <summary>
    /// One-based count of unlocked stages, mirrored in the PlayerPrefs key "Stage".
    /// </summary>
    public static int AvailabeStages = 1;

    /// <summary>
    /// Live cannon settings: GetFeatures creates them with DefaultCannon(1) when null, and
    /// CloseAllFeatures halves laserLimit when laser2 was on.
    /// </summary>
    public static CannonConfig cannConn = null;

    public static float gameTime = 0;

    public static int score = 0;

    /// <summary>
    /// Starts at staticdatascript.fireRounds() when the class is first used, and UpdateConfigValues
    /// later overwrites it from the saved config; BallCount ignores it in scene 11.
    /// </summary>
    private static int ballCount = staticdatascript.fireRounds();

    public static DateTime lastDT = DateTime.Now;

    public static DateTime gameStart = DateTime.Now;

    /// <summary>
    /// Cached config; while null, GetConfig rereads the file, and RemoveBonusItems sets it back to
    /// null to force that reread.
    /// </summary>
    private static LastConfig cConfig = null;

    public static string winMessage = string.Empty;

    public static List<StageInfo> stageInfos = null;

    public static List<StageInfo> bonusStageInfos = null;

    /// <summary>
    /// Built by GetFeatures, changed in place by SetFeatures and CloseAllFeatures, and written to
    /// the config by SaveFeatures.
    /// </summary>
    private static Features currentFeatures = null;

    public static bool featuresNotice = false;

    public static int lostStageCount = 0;

    public static int wonStageCount = 0;

    public static int AdOfferCount = 3;

    public static int UId = 0;

    public static string FBName = string.Empty;

    /// <summary>
    /// 0 means "not read yet", so GetBonusLevel reads PlayerPrefs again whenever it is 0.
    /// </summary>
    private static int BonusLevel = 0;

    /// <summary>
    /// Index into bonusStageInfos used while scene 11 is loaded; index 1 also gets the missile in
    /// GetBonusFeatures.
    /// </summary>
    public static int CurrentBonusIndex = 0;

    public static string GameServerAPI = "http://bnb.gameserver.example/api/bnb/";

    public static string appStore = "play";

    /// <summary>
    /// Filled by SetGeoData, or lazily by GetGeoData from the PlayerPrefs key "cicocd"; LogScreen
    /// and LogEvent read only this field.
    /// </summary>
    private static GeoData geo = null;

    public static bool isGameActive = false;

    public static bool isNameAsked = false;

    /// <summary>
    /// Starts an hour in the past, so the six-minute window in GetAdWatcher stays closed until this
    /// is reassigned.
    /// </summary>
    public static DateTime lastAdDT = DateTime.Now.AddHours(-1);

    public static DateTime lastAskRate = DateTime.Now.AddHours(-1);
    #endregion

    #region Generic Functions

    public static bool isAdFree()
    {
        return staticdatascript.isAdFree;
    }

    /// <summary>
    /// Stores the three values joined by ';' so GetGeoData can split them back into positions 0, 1
    /// and 2, and also replaces the cache.
    /// </summary>
    public static GeoData SetGeoData(string ci, string co, string cd)
    {
        GeoData gd = new GeoData();
        gd.City = ci;
        gd.Country = co;
        gd.CountryCode = cd;
        PlayerPrefs.SetString("cicocd", ci + ";" + co + ";" + cd);
        geo = gd;
        return gd;
    }

    /// <summary>
    /// Returns the cache if present; otherwise the "null" default stands for a missing key, and
    /// both a missing key and an empty string return null without filling the cache.
    /// </summary>
    public static GeoData GetGeoData()
    {
        if (geo == null)
        {
            string stored = PlayerPrefs.GetString("cicocd", "null");
            if (stored == "null")
            {
                return null;
            }
            if (stored.Length == 0)
            {
                return null;
            }
            GeoData gd = new GeoData();
            string[] parts = stored.Split(';');
            gd.City = parts[0].ToString();
            gd.Country = parts[1].ToString();
            gd.CountryCode = parts[2].ToString();
            geo = gd;
            return gd;
        }
        return geo;
    }

    public static int PlayCount()
    {
        return PlayerPrefs.GetInt("PlayCount");
    }

    /// <summary>
    /// A missing key reads as 0 and is stored as 1; any other value is raised by one and saved, so
    /// a stored 4 becomes 5 and is returned.
    /// </summary>
    public static int GetSetPlayCount()
    {
        int pc = PlayerPrefs.GetInt("PlayCount");
        if (pc == 0)
        {
            pc = 1;
        }
        else
        {
            pc = pc + 1;
        }
        PlayerPrefs.SetInt("PlayCount", pc);
        return pc;
    }

    /// <summary>
    /// Reads the stored level only while the cache is 0, so a stored level of 0 is read again on
    /// every call.
    /// </summary>
    public static int GetBonusLevel()
    {
        if (BonusLevel == 0)
        {
            BonusLevel = PlayerPrefs.GetInt("BonusL");
        }
        return BonusLevel;
    }

    /// <summary>
    /// Writes through to PlayerPrefs and the cache, then returns the value from GetBonusLevel.
    /// </summary>
    public static int SetBonusLevel(int x)
    {
        PlayerPrefs.SetInt("BonusL", x);
        BonusLevel = x;
        return GetBonusLevel();
    }

    /// <summary>
    /// In scene 11 the count is a fixed 999, so bonus play never reads or spends the stored balls.
    /// </summary>
    public static int BallCount()
    {
        if (Application.loadedLevel == 11)
        {
            return 999;
        }
        return ballCount;
    }

    /// <summary>
    /// Adds x (negative to spend) to the stored count, for example 10 with x = -1 gives 9; in scene
    /// 11 nothing changes and 999 is returned.
    /// </summary>
    public static int BallCountChange(int x)
    {
        if (Application.loadedLevel == 11)
        {
            return BallCount();
        }
        ballCount = ballCount + x;
        return BallCount();
    }

    /// <summary>
    /// Converts degrees to radians, for example 90 gives π/2, about 1.5708.
    /// </summary>
    public static double DegreeToRadian(double angle)
    {
        return Math.PI * angle / 180.0;
    }

    public static double RadianToDegree(double angle)
    {
        return angle * (180.0 / Math.PI);
    }

    #endregion

    #region Switching Level and Creating LOG

    /// <summary>
    /// Raises the counter in "adWatcher" by one, or sets it to 1 when the key is missing or not
    /// positive.
    /// </summary>
    public static void MarkAdWatcher()
    {
        int ap = PlayerPrefs.GetInt("adWatcher");
        if (ap > 0)
        {
            ap = ap + 1;
            PlayerPrefs.SetInt("adWatcher", ap);
        }
        else
        {
            PlayerPrefs.SetInt("adWatcher", 1);
        }
    }

    /// <summary>
    /// True when the ad counter is positive and differs from the play count by less than 2; for
    /// example, play count 5 and counter 4 gives 1, so true, while counter 2 gives 3, which falls
    /// through. In that case the result is true only if lastAdDT is under six minutes old.
    /// </summary>
    public static bool GetAdWatcher()
    {
        int cp = helperscript.PlayCount();
        int ap = PlayerPrefs.GetInt("adWatcher");
        if (ap > 0 && Math.Abs(cp - ap) < 2)
        {
            return true;
        }

        if (ap > 0)
        {
            if (DateTime.Now.Subtract(lastAdDT).TotalMinutes < 6)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The current scene is recorded before loading, so lastScene always names the scene just left.
    /// On a real change, features are closed unless the target is scene 1 or 2, and the screen is
    /// logged; reloading the same scene skips both steps but still loads it.
    /// </summary>
    public static void LoadLevelCustom(int x)
    {
        lastScene = Application.loadedLevel;
        if (lastScene != x)
        {
            if (x == 1 || x == 2)
            {
                // do nothing
            }
            else
            {
                CloseAllFeatures();
            }
            LogCurrent(x);
        }

        Application.LoadLevel(x);
    }

    /// <summary>
    /// Turns off the toggles that last one stage. When laser2 was on, laserLimit is halved by
    /// integer division, so 40 becomes 20 and 25 becomes 12.
    /// </summary>
    public static void CloseAllFeatures()
    {
        if (currentFeatures != null)
        {
            if (currentFeatures.IsLaser2)
            {
                currentFeatures.IsLaser2 = false;
                cannConn.laserLimit = (cannConn.laserLimit / 2);
                // Copies currentFeatures onto itself through SetFeatures.
                helperscript.SetFeatures(currentFeatures);
            }
            if (currentFeatures.IsShots2)
            {
                currentFeatures.IsShots2 = false;
            }
            if (currentFeatures.IsFireB)
            {
                currentFeatures.IsFireB = false;
            }
        }
    }

    /// <summary>
    /// Maps a scene index to an analytics screen name; indices with no case, such as 5, 7, 8 or
    /// above 11, log nothing.
    /// </summary>
    public static void LogCurrent(int x)
    {
        string screenName = string.Empty;
        if (x == 0)
        {
            screenName = "Title";
            if (ballCount == 0)
            {
                screenName = "Title - No rounds";
            }
        }
        else if (x == 1)
        {
            // Shown one-based, so stage index 0 is logged as "Stage-1".
            screenName = "Stage-" + (currentStageIndex + 1);
        }
        else if (x == 2)
        {
            screenName = "Lost";
        }
        else if (x == 3)
        {
            screenName = "Stage Selection";
        }
        else if (x == 4)
        {
            screenName = "Win";
        }
        else if (x == 6)
        {
            screenName = "Map";
        }
        else if (x == 9)
        {
            screenName = "Market";
        }
        else if (x == 10)
        {
            screenName = "LeaderBoard";
        }
        else if (x == 11)
        {
            screenName = "Bonus -" + (helperscript.CurrentBonusIndex + 1);
        }

        if (screenName != string.Empty)
        {
            helperscript.LogScreen(screenName);
        }
    }

    /// <summary>
    /// Builds a new object on each call, with 999 uses of each counted feature and the on/off
    /// toggles copied from currentFeatures, which is created empty when null. Changes to the
    /// returned object reach the cache only through SetFeatures.
    /// </summary>
    public static Features GetBonusFeatures()
    {
        Features bonusFeatures = new Features();
        bonusFeatures.CountLaser2 = 999;
        bonusFeatures.CountShots2 = 999;
        if (currentFeatures == null)
        {
            currentFeatures = new Features();
        }
        bonusFeatures.IsLaser2 = currentFeatures.IsLaser2;
        bonusFeatures.Laser = currentFeatures.Laser;
        bonusFeatures.IsFireB = currentFeatures.IsFireB;
        bonusFeatures.CountFireB = 999;
        if (helperscript.CurrentBonusIndex == 1)
        {
            bonusFeatures.IsMissile = currentFeatures.IsMissile;
            bonusFeatures.CountMissile = 999;
        }
        return bonusFeatures;
    }

    /// <summary>
    /// After leaving scene 11, drops both caches, so the next GetFeatures and GetConfig calls
    /// rebuild them from the saved file.
    /// </summary>
    public static void RemoveBonusItems()
    {
        if (helperscript.lastScene == 11)
        {
            currentFeatures = null;
            cConfig = null; ;
        }
    }

    //features needed validatation
    public static Features GetFeatures(bool force)
    {
        // Scene 11 gets a fresh bonus set; the regular cache is not rebuilt here.
        if (Application.loadedLevel == 11)
        {
            return GetBonusFeatures();
        }

        // A rebuild starts from a new Features object, so on/off toggles such as IsShots2 always
        // come back as false and only counts and flags are restored from the config.
        if (currentFeatures == null || force)
        {
            currentFeatures = new Features();
            LastConfig lss = helperscript.GetConfig();
            // Created before the laser limit is copied below, because cannConn is written in
            // either branch.
            if (cannConn == null)
            {
                cannConn = helperscript.DefaultCannon(1);
            }

            // FindValueInArray matches only "laser" or an entry starting with "laser:", so a
            // "laser2:5" entry does not count as the plain laser.
            string laser = helperscript.FindValueInArray(lss.features, "laser");

            if (laser != null)
            {
                // This also changes the cached config's cannon, so a later save keeps the limit of
                // 20.
                lss.cannon.laserLimit = 20;
                currentFeatures.Laser = true;
            }
            // Any earlier laserLimit on cannConn, such as one halved by CloseAllFeatures, is
            // replaced by the config value.
            cannConn.laserLimit = lss.cannon.laserLimit;

            string shots2 = helperscript.FindValueInArray(lss.features, "shots2");
            if (shots2 != null)
            {
                // Takes the text after the first colon, so "shots2:3" gives "3" and CountShots2
                // becomes 3; a non-numeric count makes int.Parse throw.
                string sl = shots2.Split(':')[1];
                currentFeatures.CountShots2 = int.Parse(sl);
                currentFeatures.IsShots2 = false;
            }

            string laser2 = helperscript.FindValueInArray(lss.features, "laser2");
            if (laser2 != null)
            {
                string sl = laser2.Split(':')[1];
                currentFeatures.CountLaser2 = int.Parse(sl);
                currentFeatures.IsLaser2 = false;
            }

            string missile = helperscript.FindValueInArray(lss.features, "missile");
            if (missile != null)
            {
                string sl = missile.Split(':')[1];
                currentFeatures.CountMissile = int.Parse(sl);
                currentFeatures.IsLaser2 = false;
            }

            string heavy = helperscript.FindValueInArray(lss.features, "heavy");
            if (heavy != null)
            {
                currentFeatures.IsHeavy = true;
            }

            string orange = helperscript.FindValueInArray(lss.features, "orange");
            if (orange != null)
            {
                currentFeatures.IsOrange = true;
            }

            string purple = helperscript.FindValueInArray(lss.features, "purple");
            if (purple != null)
            {
                currentFeatures.IsPurple = true;
            }

            string firB = helperscript.FindValueInArray(lss.features, "fireB");
            if (firB != null)
            {
                string sl = firB.Split(':')[1];
                currentFeatures.CountFireB = int.Parse(sl);
                currentFeatures.IsFireB = false;
            }
        }
        return currentFeatures;
    }

    /// <summary>
    /// Copies field by field into the cached object instead of replacing it, so any reference
    /// already handed out by GetFeatures sees the change; outside scene 11 the cache must already
    /// exist.
    /// </summary>
    public static void SetFeatures(Features feat)
    {
        if (Application.loadedLevel == 11)
        {
            // In scene 11 only the four toggles reach the regular cache; the 999 bonus counts live
            // on the separate object from GetBonusFeatures and are not copied.
            currentFeatures.IsShots2 = feat.IsShots2;
            currentFeatures.IsLaser2 = feat.IsLaser2;
            currentFeatures.IsMissile = feat.IsMissile;
            currentFeatures.IsFireB = feat.IsFireB;
            return;
        }

        currentFeatures.Laser = feat.Laser;
        currentFeatures.CountShots2 = feat.CountShots2;
        currentFeatures.IsShots2 = feat.IsShots2;
        currentFeatures.IsLaser2 = feat.IsLaser2;
        currentFeatures.CountLaser2 = feat.CountLaser2;
        currentFeatures.CountMissile = feat.CountMissile;
        currentFeatures.IsMissile = feat.IsMissile;
        currentFeatures.IsHeavy = feat.IsHeavy;
        currentFeatures.IsOrange = feat.IsOrange;
        currentFeatures.IsPurple = feat.IsPurple;
        currentFeatures.CountFireB = feat.CountFireB;
        currentFeatures.IsFireB = feat.IsFireB;
    }

    /// <summary>
    /// Nothing is saved in scene 11. Each counted feature entry is either overwritten in place or
    /// appended. For example, ["laser","shots2:3"] with CountShots2 2 and other counts 0 becomes
    /// ["laser","shots2:2","laser2:0","missile:0","fireB:0"].
    /// </summary>
    public static void SaveFeatures()
    {
        if (Application.loadedLevel == 11)
        {
            return;
        }

        LastConfig lss = helperscript.GetConfig();
        Features current = currentFeatures;
        string[] as1 = new string[lss.features.Length];
        string shots2 = helperscript.FindValueInArray(lss.features, "shots2");
        string laser2 = helperscript.FindValueInArray(lss.features, "laser2");
        string missile = helperscript.FindValueInArray(lss.features, "missile");
        string heavy = helperscript.FindValueInArray(lss.features, "heavy");
        string orange = helperscript.FindValueInArray(lss.features, "orange");
        string purple = helperscript.FindValueInArray(lss.features, "purple");
        string fireB = helperscript.FindValueInArray(lss.features, "fireB");
        if (shots2 == null)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "shots2:" + current.CountShots2);
        }
        else
        {
            // IndexOf finds the exact string that FindValueInArray returned, so the old
            // "name:count" entry is replaced rather than duplicated.
            int ind = System.Array.IndexOf(lss.features, shots2);
            lss.features[ind] = "shots2:" + current.CountShots2;
        }

        if (laser2 == null)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "laser2:" + current.CountLaser2);
        }
        else
        {
            int ind = System.Array.IndexOf(lss.features, laser2);
            lss.features[ind] = "laser2:" + current.CountLaser2;
        }

        if (missile == null)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "missile:" + current.CountMissile);
        }
        else
        {
            int ind = System.Array.IndexOf(lss.features, missile);
            lss.features[ind] = "missile:" + current.CountMissile;
        }

        // Flag features are appended only when set and absent; this method never removes a flag or
        // writes the plain "laser" entry.
        if (heavy == null && current.IsHeavy)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "heavy");
        }

        if (orange == null && current.IsOrange)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "orange");
        }

        if (purple == null && current.IsPurple)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "purple");
        }

        if (fireB == null)
        {
            lss.features = helperscript.UpdateArrayString(lss.features, "fireB:" + current.CountFireB);
        }
        else
        {
            int ind = System.Array.IndexOf(lss.features, fireB);
            lss.features[ind] = "fireB:" + current.CountFireB;
        }

        SaveConfig(lss);
    }

    /// <summary>
    /// Cannon 1 always gets laserLimit 20 and pan 350. Cannon 2 gets 25 with the Laser feature,
    /// otherwise -1, which UpdateConfigValues replaces with the saved limit. Other numbers keep
    /// only the cannon id, with other values at their defaults.
    /// </summary>
    public static CannonConfig DefaultCannon(int x)
    {
        CannonConfig config = new CannonConfig();
        config.cannon = x;
        if (x == 1)
        {
            config.turretSpeed = 1.0f;
            Features features = helperscript.currentFeatures;
            if (currentFeatures != null && features.Laser)
            {
                config.laserLimit = 20;
            }
            else
            {
                config.laserLimit = 20;
            }
            config.panSpeed = 350;
        }
        else if (x == 2)
        {
            config.turretSpeed = 1.0f;
            Features features = helperscript.currentFeatures;
            if (currentFeatures != null && features.Laser)
            {
                config.laserLimit = 25;
            }
            else
            {
                config.laserLimit = -1;
            }
            config.panSpeed = 420;
        }
        return config;
    }

    /// <summary>
    /// Forcing GetFeatures first ensures cannConn exists and already holds the config's laser limit
    /// before the turret speed is copied; the -1 check then covers a cannon-2 default.
    /// </summary>
    public static void UpdateConfigValues()
    {
        LastConfig conf = helperscript.GetConfig();
        if (conf.cannon != null)
        {
            GetFeatures(true);
            cannConn.turretSpeed = conf.cannon.turretSpeed;

            if (cannConn.laserLimit == -1)
            {
                cannConn.laserLimit = conf.cannon.laserLimit;
            }
        }
        helperscript.score = conf.score;
        helperscript.music = conf.music;
        helperscript.sEffects = conf.soundEffects;
        // Overwrites the ball count set by the static initializer with the saved one.
        helperscript.ballCount = conf.ballCount;
        helperscript.lastDT = conf.lastDt;
    }

    /// <summary>
    /// Updates only the cached config; the file changes only when SaveConfig runs afterwards.
    /// </summary>
    public static void UpdateToConfigValues()
    {
        if (Application.loadedLevel == 11)
        {
            return;
        }

        LastConfig conf = helperscript.GetConfig();
        if (cannConn != null)
        {
            // Assumes the cached config has a cannon whenever cannConn is set.
            conf.cannon.laserLimit = helperscript.cannConn.laserLimit;
            conf.cannon.turretSpeed = helperscript.cannConn.turretSpeed;
        }
        conf.score = helperscript.score;
        conf.music = helperscript.music;
        conf.soundEffects = helperscript.sEffects;
        conf.ballCount = helperscript.ballCount;
        conf.lastDt = helperscript.lastDT;
        cConfig = conf;
    }

    /// <summary>
    /// Clamps x into [initCam.x, Boundary.x] and y into [initCam.y, Boundary.y]; for example,
    /// initCam (0,0), Boundary (10,5) and request (12,-3) give (10,0). If the limits cross, the
    /// later check wins: Boundary for y, initCam for x.
    /// </summary>
    public static void CameraSet(Vector3 nCamPos)
    {
        // for min/max x,y
        if (helperscript.initCam.y > nCamPos.y)
        {
            nCamPos.y = helperscript.initCam.y;
        }
        if (nCamPos.x > helperscript.Boundary.x)
        {
            nCamPos.x = helperscript.Boundary.x;
        }
        if (helperscript.Boundary.y < nCamPos.y)
        {
            nCamPos.y = helperscript.Boundary.y;
        }
        if (helperscript.initCam.x > nCamPos.x)
        {
            nCamPos.x = helperscript.initCam.x;
        }

        // The camera is looked up by name on every call, so it must be named "Main Camera" and be
        // active.
        GameObject cam = GameObject.Find("Main Camera");

        cam.transform.position = nCamPos;
    }

    /// <summary>
    /// Finishing stage index i unlocks i+2 stages (a one-based count); for example, index 2 with 3
    /// unlocked saves 4. It only ever raises the count.
    /// </summary>
    public static void UpdateNextAvailableStage()
    {
        if (helperscript.currentStageIndex < helperscript.TotalStages && helperscript.AvailabeStages < (helperscript.currentStageIndex + 2))
        {
            helperscript.SaveAvailableStage(helperscript.currentStageIndex + 2);
        }
    }

    /// <summary>
    /// Moves to the next stage, but steps back when that passes the last index, so it stops at
    /// TotalStages - 1.
    /// </summary>
    public static void MarkNextStage()
    {
        helperscript.currentStageIndex++;
        if (helperscript.TotalStages > helperscript.currentStageIndex)
        {
        }
        else
        {
            helperscript.currentStageIndex--;
        }
    }

    /// <summary>
    /// Returns 20 for every stage number.
    /// </summary>
    public static int StagePoints(int stage)
    {
        return 20;
    }

    /// <summary>
    /// The country code comes only from the cached geo data, so it stays empty until SetGeoData or
    /// GetGeoData has filled the cache.
    /// </summary>
    public static void LogScreen(string name)
    {
        string cc = string.Empty;
        if (geo != null)
        {
            cc = geo.CountryCode;
        }
        GoogleAnalytics ga = new GoogleAnalytics();
        ga.LogScreen(name, helperscript.appStore, cc);
    }

    public static void LogEvent(string cat, string act, string name)
    {
        string cc = string.Empty;
        if (geo != null)
        {
            cc = geo.CountryCode;
        }
        GoogleAnalytics ga = new GoogleAnalytics();
        ga.LogEvent(cat, act, name, cc);
    }

    #endregion

    #region XML Handling

    /// <summary>
    /// With no cached config, a new LastConfig is built from the current static values and stage
    /// unlocks are reset to 1; in either case the result then overwrites the file.
    /// </summary>
    public static void CreateNewConfig()
    {
        #region First time

        if (cConfig == null)
        {
            cConfig = new LastConfig();
            SaveAvailableStage(1);
            AvailabeStages = 1;
        }
        SaveConfig(cConfig);

        #endregion
    }

    /// <summary>
    /// In scene 11 nothing is written or cached. On web-player platforms the file write is skipped
    /// but st still becomes the cache, so GetConfig returns it while the cache lasts.
    /// </summary>
    public static void SaveConfig(LastConfig st)
    {
        if (Application.loadedLevel == 11)
        {
            return;
        }

        string fileName = "bnbconfig.txt";

        fileName = Application.persistentDataPath + "/bnbconfig.txt";

        string config = helperscript.GetXMLFromObject(st);

        if (Application.platform != RuntimePlatform.WindowsWebPlayer
            && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            File.WriteAllText(fileName, config);
        }

        if (cConfig == null)
        {
            cConfig = new LastConfig();
        }
        cConfig = st;
    }

    /// <summary>
    /// Returns a new array one element longer with item at the end, for example ["a"] and "b" give
    /// ["a","b"]; a null or empty input gives [item]. Callers must assign the result.
    /// </summary>
    public static string[] UpdateArrayString(string[] _oldarray, string item)
    {
        if (_oldarray == null || _oldarray.Length == 0)
        {
            _oldarray = new string[] { item };
        }
        else
        {
            string[] itemArray = new string[] { item };
            string[] array = _oldarray;
            _oldarray = new string[array.Length + 1];
            array.CopyTo(_oldarray, 0);
            itemArray.CopyTo(_oldarray, array.Length);
        }
        return _oldarray;
    }

    /// <summary>
    /// Same as UpdateArrayString for ints, but _oldarray must not be null.
    /// </summary>
    public static int[] UpdateArrayInt(int[] _oldarray, int item)
    {
        int[] itemArray = new int[] { item };
        int[] array = _oldarray;
        _oldarray = new int[array.Length + 1];
        array.CopyTo(_oldarray, 0);
        itemArray.CopyTo(_oldarray, array.Length);

        return _oldarray;
    }

    /// <summary>
    /// Returns a new array of length index with the old values copied to its start; index must be
    /// at least the old length, or CopyTo throws.
    /// </summary>
    public static int[] UpdateArrayIntAtIndex(int[] _oldarray, int item, int index)
    {
        int[] itemArray = new int[] { item };
        int[] array = _oldarray;
        _oldarray = new int[index];
        array.CopyTo(_oldarray, 0);
        return _oldarray;
    }

    /// <summary>
    /// Returns the first element that equals item or starts with item plus ':' using ordinal
    /// comparison, for example "missile" matches "missile:4"; it returns the stored string itself,
    /// which SaveFeatures relies on for IndexOf.
    /// </summary>
    public static string FindValueInArray(string[] array, string item)
    {
        if (array == null || array.Length == 0)
        {
            return null;
        }
        string match = System.Array.Find(array, element => element == item || element.StartsWith(item + ":", StringComparison.Ordinal));

        if (match == null)
        {
            return null;
        }
        return match;
    }

    /// <summary>
    /// On web players this returns null without caching. If the file is missing it returns the
    /// still-null cache.
    /// </summary>
    public static LastConfig GetConfig()
    {
        // Used only for its type below; its constructor still reads the current static values.
        LastConfig conf = new LastConfig();
        if (cConfig == null)
        {
            string fileName = "bnbconfig.txt";

            if (Application.platform == RuntimePlatform.WindowsWebPlayer
                || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                return null;
            }

            fileName = Application.persistentDataPath + "/bnbconfig.txt";

            if (File.Exists(fileName))
            {
                StreamReader reader = new StreamReader(fileName);
                if (reader != null)
                {
                    string line = string.Empty;
                    string converted = string.Empty;
                    using (reader)
                    {
                        while (line != null)
                        {
                            line = reader.ReadLine();
                            if (line != null)
                            {
                                // Lines are joined without newlines, which XML parsing tolerates;
                                // if parsing fails, ObjectToXML gives null and the cache stays
                                // null.
                                converted = converted + line;
                            }
                        }
                        reader.Close();
                    }
                    cConfig = (LastConfig)ObjectToXML(converted, conf.GetType());
                }
                return cConfig;
            }
            else
            {
                return cConfig;
            }
        }
        return cConfig;
    }

    /// <summary>
    /// Writes to "stage.txt" relative to the working directory, while GetStage and
    /// GetTotalStageCount read the "stage" Resources asset instead.
    /// </summary>
    public static void SaveStageInfo(List<StageInfo> st)
    {
        List<StageInfo> test = new List<StageInfo>();
        test.AddRange(st);

        string config = helperscript.GetXMLFromObject(test);

        File.WriteAllText("stage.txt", config);
    }

    /// <summary>
    /// Loading the stage asset also fills stageInfos, so GetStage can skip its own load. Because
    /// the cached count is trusted only above 1, a one-stage asset is parsed again on each call.
    /// </summary>
    public static int GetTotalStageCount()
    {
        if (TotalStages > 1)
        {
            return TotalStages;
        }
        TextAsset textAsset = Resources.Load("stage") as TextAsset;

        if (textAsset.text != null)
        {
            List<StageInfo> test = new List<StageInfo>();
            List<StageInfo> stageInfos = (List<StageInfo>)helperscript.ObjectToXML(textAsset.text, test.GetType());
            helperscript.TotalStages = stageInfos.Count;
            helperscript.stageInfos = stageInfos;
            return helperscript.TotalStages;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// A stored 0 or a missing key becomes 1, and the result is capped at TotalStages, for example
    /// stored 7 with 5 stages gives 5. Call this after GetTotalStageCount, or the cap is 1.
    /// </summary>
    public static int GetAvailableStage()
    {
        int stage = PlayerPrefs.GetInt("Stage");
        if (stage > 0)
        {
            AvailabeStages = stage;
        }
        else
        {
            AvailabeStages = 1;
        }
        if (AvailabeStages > TotalStages)
        {
            AvailabeStages = TotalStages;
        }
        return AvailabeStages;
    }

    public static int SaveAvailableStage(int x)
    {
        PlayerPrefs.SetInt("Stage", x);
        AvailabeStages = x;
        return AvailabeStages;
    }

    public static int SetUId(int x)
    {
        PlayerPrefs.SetInt("UId", x);
        UId = x;
        return UId;
    }

    /// <summary>
    /// 0 means unknown, so PlayerPrefs is read again until a positive id is stored.
    /// </summary>
    public static int GetUId()
    {
        if (UId > 0)
        {
            return UId;
        }
        UId = PlayerPrefs.GetInt("UId");
        return UId;
    }

    public static string SetFBName(string x)
    {
        PlayerPrefs.SetString("FBName",x);
        FBName = x;
        return FBName;
    }

    public static int GetRated()
    {
        return PlayerPrefs.GetInt("BnbRate");
    }

    public static void SetRated(int x)
    {
        PlayerPrefs.SetInt("BnbRate", x);
    }

    /// <summary>
    /// num is zero-based and must be within the list. In scene 11, num is ignored and the bonus
    /// stage at CurrentBonusIndex is returned.
    /// </summary>
    public static StageInfo GetStage(int num)
    {
        if (Application.loadedLevel == 11)
        {
            return GetBonusStage(CurrentBonusIndex);
        }

        if (helperscript.stageInfos == null)
        {
            TextAsset textAsset = Resources.Load("stage") as TextAsset;

            if (textAsset.text != null)
            {
                List<StageInfo> test = new List<StageInfo>();
                List<StageInfo> stageInfos = (List<StageInfo>)helperscript.ObjectToXML(textAsset.text, test.GetType());
                helperscript.stageInfos = stageInfos;
                return stageInfos[num];
            }
        }
        else
        {
            return helperscript.stageInfos[num];
        }
        return null;
    }

    /// <summary>
    /// Loads the "bonusStage" asset once and indexes it by num, which must be within the list.
    /// </summary>
    public static StageInfo GetBonusStage(int num)
    {
        if (helperscript.bonusStageInfos == null)
        {
            TextAsset textAsset = Resources.Load("bonusStage") as TextAsset;

            if (textAsset.text != null)
            {
                List<StageInfo> test = new List<StageInfo>();
                List<StageInfo> stageInfos = (List<StageInfo>)helperscript.ObjectToXML(textAsset.text, test.GetType());
                helperscript.bonusStageInfos = stageInfos;
            }
        }
        return helperscript.bonusStageInfos[num];
    }
    #endregion

    #region Gui functions

    /// <summary>
    /// GameObject.Find returns only active objects, so a call with true cannot bring back an object
    /// that is already inactive.
    /// </summary>
    public static void SActive(string item, bool val)
    {
        GameObject target = GameObject.Find(item);
        if (target != null)
        {
            target.SetActive(val);
        }
    }

    /// <summary>
    /// The label lives on a child named "Text". "On" and "Off" also restyle the background and text
    /// colors, while any other text changes only the label.
    /// </summary>
    public static void SetButtonValue(string btn, string text)
    {
        GameObject g = GameObject.Find(btn);
        if (g != null)
        {
            Text t = g.transform.FindChild("Text").GetComponent<Text>();
            t.text = text;
            if (text == "On")
            {
                g.GetComponent<Image>().color = new Color(1f, 0.5f, 0f, 1f);
                t.color = Color.black;
            }
            else if (text == "Off")
            {
                g.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
                t.color = Color.white;
            }
        }
    }

    public static string GetButtonText(string btn)
    {
        GameObject g = GameObject.Find(btn);
        if (g != null)
        {
            Text t = g.transform.FindChild("Text").GetComponent<Text>();
            return t.text;
        }
        return string.Empty;
    }

    public static string GetInputText(string Comp)
    {
        GameObject g = GameObject.Find(Comp);
        if (g != null)
        {
            return g.GetComponent<InputField>().text;
        }
        return string.Empty;
    }

    public static void SetInputText(string Comp, string txt)
    {
        GameObject g = GameObject.Find(Comp);
        if (g != null)
        {
            g.GetComponentInChildren<InputField>().text = txt;
        }
    }

    /// <summary>
    /// Number 2 gets a different color from every other number; the object must exist, since it is
    /// not checked.
    /// </summary>
    public static void SetMedal(string med, int num)
    {
        GameObject g = GameObject.Find(med);
        Color newC = new Color(0.87f, 0.682f, 0.207f, 0.75f);

        if (num == 1)
        {
        }
        else if (num == 2)
        {
            newC = new Color(1f, 0.952f, 0f, 0.75f);
        }
        g.GetComponent<Image>().color = newC;
    }

    public static void SetText(string Comp, string txt)
    {
        GameObject g = GameObject.Find(Comp);
        if (g != null)
        {
            g.GetComponent<Text>().text = txt;
        }
    }

    public static string GetText(string comp)
    {
        GameObject g = GameObject.Find(comp);
        if (g != null)
        {
            return g.GetComponent<Text>().text;
        }
        return null;
    }

    /// <summary>
    /// Cuts the time to whole seconds and shows only the minutes part, so 75.9 gives "01:15" and
    /// 3725 gives "02:05", with the hour dropped.
    /// </summary>
    public static string toMMSS(float time)
    {
        TimeSpan tSpan = new TimeSpan(0, 0, (int)(time));
        return tSpan.Minutes.ToString("00") + ":" + tSpan.Seconds.ToString("00");
    }

    public static void SetTextColor(string Comp, Color color)
    {
        GameObject g = GameObject.Find(Comp);
        if (g != null)
        {
            g.GetComponent<Text>().color = color;
        }
    }

    /// <summary>
    /// Returns 0 when no version has been stored.
    /// </summary>
    public static int GetVersion()
    {
        return PlayerPrefs.GetInt("versionNumber");
    }

    public static int SetVersion(int x)
    {
        PlayerPrefs.SetInt("versionNumber", x);
        return x;
    }
    #endregion

    #region  Online functions
    /// <summary>
    /// Reachability only reports the network type, so for either connected type a real request
    /// decides the result; that request blocks the caller.
    /// </summary>
    public static bool CheckForInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Not Connected
            return false;
        }

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            // Using Cell DATA
            return helperscript.GoogleClient();
        }

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            // Using Wifi or Cable
            return helperscript.GoogleClient();
        }

        return false;
    }

    /// <summary>
    /// Counts as online when the request to the fixed endpoint opens a response stream; any
    /// exception gives false.
    /// </summary>
    private static bool GoogleClient()
    {
        try
        {
            using (var client = new WebClient())
            using (client.OpenRead("http://clients3.google.com/generate_204"))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }
    
    /// <summary>
    /// Turns XML text into an object of objectType; failures are logged and give null. XmlResolver
    /// is null, so external references in the document are not fetched.
    /// </summary>
    public static object ObjectToXML(string xml, Type objectType)
    {
        StringReader strReader = null;
        XmlSerializer serializer = null;
        XmlTextReader xmlReader = null;
        object obj = null;
        try
        {
            strReader = new StringReader(xml);
            serializer = new XmlSerializer(objectType);
            xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;
            obj = serializer.Deserialize(xmlReader);
        }
        catch (Exception exp)
        {
            Debug.Log(exp);
        }
        finally
        {
            if (xmlReader != null)
            {
                xmlReader.Close();
            }
            if (strReader != null)
            {
                strReader.Close();
            }
        }
        return obj;
    }

    /// <summary>
    /// Serializes o to XML text; on failure the exception is logged and whatever was written so far
    /// is returned. A StringWriter keeps its text after Close, so ToString still works.
    /// </summary>
    public static string GetXMLFromObject(object o)
    {
        StringWriter sw = new StringWriter();
        XmlTextWriter tw = null;
        try
        {
            XmlSerializer serializer = new XmlSerializer(o.GetType());
            tw = new XmlTextWriter(sw);
            serializer.Serialize(tw, o);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        finally
        {
            sw.Close();
            if (tw != null)
            {
                tw.Close();
            }
        }
        return sw.ToString();
    }

    #endregion

}

/// <summary>
/// Plain x/y pair used for stage positions and camera limits; public fields let XmlSerializer read
/// and write them.
/// </summary>
public class CustomPos
{
    public float x;

    public float y;

    public CustomPos()
    {

    }

    /// <summary>
    /// Sets both coordinates at once.
    /// </summary>
    public void Fill(float _x, float _y)
    {
        x = _x;
        y= _y;
    }
}

/// <summary>
/// One stage layout deserialized from the XML assets; the position in the loaded list is the stage
/// index used by GetStage.
/// </summary>
public class StageInfo
{
    public StageInfo()
    { }

    public CustomPos cannon { get; set; }

    public CustomPos enemy { get; set; }

    public CustomPos box { get; set; }

    public CustomPos background { get; set; }

    public int[] boxPos { get; set; }

    public List<CustomPos> reflector { get; set; }

    public List<CustomPos> Coins { get; set; }

    public List<CustomPos> hurdles { get; set; }
}

/// <summary>
/// Cannon settings saved inside LastConfig; a laserLimit of -1 from DefaultCannon(2) tells
/// UpdateConfigValues to take the saved limit.
/// </summary>
public class CannonConfig
{
    public CannonConfig()
    { }

    public float turretSpeed { get; set; }

    public int laserLimit { get; set; }

    public int ball { get; set; }

    public int cannon { get; set; }

    public int panSpeed { get; set; }
}

/// <summary>
/// Count fields are restored from "name:count" config entries and saved by SaveFeatures. The
/// toggles IsShots2, IsLaser2 and IsFireB are reset to false by GetFeatures and CloseAllFeatures,
/// while IsHeavy, IsOrange and IsPurple are stored as plain flags.
/// </summary>
public class Features
{
    public Features()
    { }

    public bool Laser { get; set; }

    public int CountShots2 { get; set; }

    public bool IsShots2 { get; set; }

    public int CountLaser2 { get; set; }

    public bool IsLaser2 { get; set; }

    public int CountMissile { get; set; }

    public bool IsMissile { get; set; }

    public bool IsHeavy { get; set; }

    public bool IsOrange { get; set; }

    public bool IsPurple { get; set; }

    public int CountFireB { get; set; }

    public bool IsFireB { get; set; }
}

/// <summary>
/// The constructor takes a snapshot of the current static values. XmlSerializer calls it before
/// filling fields from the file, so any element missing from the XML keeps the in-memory value.
/// </summary>
public class LastConfig
{
    public LastConfig()
    {
        // DefaultCannon reads currentFeatures, so the default limit depends on the features loaded
        // at that moment.
        cannon = helperscript.DefaultCannon(1);
        score = helperscript.score;
        ballCount = helperscript.BallCount();
        lastDt = DateTime.Now;
        soundEffects = helperscript.sEffects;
        music = helperscript.music;
        stars = new int[0];
        features = new string[0];
    }

    public CannonConfig cannon { get; set; }

    public int score { get; set; }

    public int ballCount { get; set; }

    public DateTime lastDt { get; set; }

    public bool music { get; set; }

    public bool soundEffects { get; set; }

    public int[] stars { get; set; }

    public string[] features { get; set; }
}


/// <summary>
/// Pairs a 3D direction with a 2D hit point; such pairs fill wayPointList.
/// </summary>
public class wayPoint
{
    public wayPoint(Vector3 dir, Vector2 hit)
    {
        direction = dir;
        hitPoint = hit;
    }

    public Vector3 direction { get; set; }

    public Vector2 hitPoint { get; set; }
}
#region Leader board config
/// <summary>
/// Data-only record with leaderboard fields for one player.
/// </summary>
public class FirstEntry
{
    public FirstEntry()
    { }

    public string Name { get; set; }

    public Guid Guid { get; set; }

    public int UId { get; set; }

    public int Score { get; set; }

    public int BallCount { get; set; }

    public int LLimit { get; set; }

    public int TSpeed { get; set; }

    public int Version { get; set; }

    public int Stages { get; set; }

    public int Stars { get; set; }
}

/// <summary>
/// One leaderboard row; IsCurrentUser marks the row of the player on this device.
/// </summary>
public class RankUser
{
    public RankUser()
    { }

    public int UId { get; set; }

    public string Name { get; set; }

    public int Score { get; set; }

    public bool IsCurrentUser { get; set; }

    public int RankScore { get; set; }

    public int Rank { get; set; }

    public int Stars { get; set; }

    public double Rating { get; set; }

    public int Stages { get; set; }
}

/// <summary>
/// Leaderboard result holding the top list, the list around the current user, a message and an id.
/// </summary>
public class WorldScore
{
    public WorldScore()
    { }

    public List<RankUser> TopTen { get; set; }

    public List<RankUser> CurrentUserList { get; set; }

    public string Msg { get; set; }

    public int UId { get; set; }
}

#endregion

/// <summary>
/// Data-only record pairing a version number with a message.
/// </summary>
public class GameVersion
{
    public GameVersion()
    { }

    public int Id { get; set; }

    public int CurrentVersion { get; set; }

    public string Message { get; set; }
}
