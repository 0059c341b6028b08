/*
 * Runs the screen shown after a win: Start prints helperscript.winMessage, plays the win music
 * and, for two exact unlock texts, raises the saved available stage count. Next, Replay, Quit and
 * the Escape key save config values, play a click and load another scene. The invite button runs a
 * chain of callbacks: FaceBookInvite initializes or checks login, FBInit asks for login,
 * InviteFrian opens the app request dialog, and LogData reads the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook;

using NativeDialogModes;

public class winmenuscript : MonoBehaviour {

    public winmenuscript()
	{
	}
	// Use this for initialization
	void Start () {

		GameObject gb = GameObject.Find ("Txt");
		Text visText = gb.GetComponent<Text> ();
		visText.text = helperscript.winMessage;

		musicscript.Play("winmusic",0.3f);

		UnlockStagesFromWinMessage ();


	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }

	void UnlockStagesFromWinMessage(){
		// The message must match exactly, line breaks included; the unlock only raises the saved
		// value, so 12 becomes 20 but 25 stays.
		if (helperscript.winMessage == "Great work! You have unlocked\n upto 20 stages!" && helperscript.GetAvailableStage () < 20) {
			helperscript.SaveAvailableStage (20);
		} else if (helperscript.winMessage == "Awesome! You have unlocked jungle stages!\n (upto 35 stages)" && helperscript.GetAvailableStage () < 35) {

			helperscript.SaveAvailableStage (35);
		}
	}
	/// <summary>
	/// MarkNextStage runs first, so the scene is chosen from the advanced index: index 30 loads
	/// scene 7, GameStatus 5 loads scene 11 (which wallscript labels as a bonus stage), otherwise
	/// scene 1.
	/// </summary>
	public void Next()
	{

		helperscript.UpdateConfigValues ();
		musicscript.Play("click",1f);
		helperscript.MarkNextStage ();

		if(helperscript.currentStageIndex == 30){
			
			helperscript.LoadLevelCustom (7);

		}
		else if(helperscript.GameStatus == 5)
		{
			helperscript.LoadLevelCustom (11);
		}
		else{

			helperscript.LoadLevelCustom (1);
		}

    }

    public void FaceBookInvite()
    {

		helperscript.LogScreen ("FB Invitation process");
		helperscript.SetText ("backLoad", "Connecting to FaceBook,Please Wait");
		// FBInit is passed as the init callback, so login starts only after initialization
		// finishes.
		if (!FB.IsInitialized)
		{
            helperscript.SetText("backLoad", "Requesting FaceBook,Please Wait");
            helperscript.LogScreen ("FB Initializing");
			FB.Init(FBInit);
		}
        else
        {

            helperscript.SetText("backLoad", "Initializing FaceBook request,Please Wait");
            helperscript.LogScreen ("FB ActivatingApp");
            FB.ActivateApp ();

            helperscript.LogScreen ("FB Checking Login");
            helperscript.SetText ("backLoad", "Requesting FaceBook Login,Please Wait");
            if (FB.IsLoggedIn)
            {
                // An existing login goes straight to the invite; res is null here, which
                // InviteFrian's log line allows for.
                InviteFrian (null);
            }
            else
            {
                helperscript.SetText ("backLoad", "Requesting...");
                helperscript.LogScreen ("FB Initializing");
                FBInit ();
            }
        }
     
    }

    void FBInit()
    {

		helperscript.LogScreen ("FB Request Login");
		helperscript.SetText ("backLoad", "FaceBook Logging-in Request... Please Wait");
		// InviteFrian is the login callback and checks IsLoggedIn itself, so a failed login shows
		// "Couldn't Log In".
		FB.Login("", InviteFrian);
    }

    void InviteFrian(FBResult res)
    {

		helperscript.LogScreen ("FB Request Screen - " + (res != null ? res.Text : string.Empty));
        if (FB.IsLoggedIn)
        {
            helperscript.SetText ("backLoad", "Loading Invitating screen.  Please Wait");
            helperscript.LogScreen ("FB Invite Friend Now");
			FacebookDelegate callback = LogData;
			FB.AppRequest ("Play This Addictive Game!",
				null, null, null, null, string.Empty, string.Empty, callback);
		}
		else
		{
            helperscript.SetText ("backLoad", "Couldn't Log In");
		}
    }

    void LogData(FBResult res)
    {
        if (res.Error == null)
        {

			helperscript.LogScreen ("FB Invitation Sent win screen: " + res.Text);

            helperscript.SetText ("backLoad", "Done! Enjoy");
            bool cancelled = res.Text.Contains("cancelled");

			if (cancelled)
			{
                helperscript.SetText("backLoad", "You cancelled, please select friends and press send button");
			}
			else{
				
				// For a text like {"request":"1","to":["5","6"]}, skipping 4 characters from "to"
				// leaves ["5","6"]}, stripping brackets and braces leaves "5","6", and the split
				// gives 2 entries.
				string substr = (res.Text).Substring (res.Text.IndexOf ("to") + 4);

				string idList = substr.Replace ("[", string.Empty).Replace ("]", string.Empty).Replace ("}", string.Empty);

				string[] friendIds = idList.Split (',');

                helperscript.SetText("backLoad","Thanks for inviting friends.");
                helperscript.SetTextColor("backLoad",Color.green);
				helperscript.LogScreen ("Friends Invite" + friendIds.Length);

                // The invite button is hidden only after a sent request that was not cancelled.
                helperscript.SActive("inviteBtn",false);
			}
        }
        else
        {
			
			helperscript.LogScreen ("FB Invitation Error : " + res.Error);

            helperscript.SetText ("backLoad", "Something went wrong");
        }
    }

    public void Replay()
    {

		helperscript.UpdateConfigValues ();
		musicscript.Play("click",1f);
		helperscript.LoadLevelCustom (1);

    }
    public void Quit()
    {

		helperscript.UpdateConfigValues ();
		musicscript.Play("click",1f);
		helperscript.LoadLevelCustom (3);
    }
}
