using UnityEngine;
 using System;
 using System.Collections;
using UnityEngine.Advertisements;


public class adscript : MonoBehaviour {
	public Action callback;
	public ShowOptions options;
	public Action callbackfailed;
	private bool testMode = false;
	private static readonly string POSTAddUserURL = "http://localhost:92/api/values/PostCall";

	#if UNITY_IOS
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	#elif UNITY_ANDROID
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	#else 
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	#endif
	public string placementId = "rewardedVideo";
	public string placementIdForced = "video";

	public void InitializeAd(){
		Debug.Log ("adinit");
		if (Advertisement.isSupported) {
			Advertisement.Initialize (gameId, testMode);
		}
		Advertisement.IsReady (placementId);    

	}
	public bool IsReady(){
		return Advertisement.IsReady (placementId);
	}
	public bool IsForcedAdReady(){
		return Advertisement.IsReady (placementIdForced); 
	}

	public void ShowForcedAd(){

		helperscript.lastAdDT = DateTime.Now;
		options = new ShowOptions();
		helperscript.lastAdDT = DateTime.Now;
		Advertisement.Show (placementIdForced,options);
	}

	public void ShowAd(){
		helperscript.lastAdDT = DateTime.Now;
		options = new ShowOptions { 
			resultCallback = HandleShowResult
		};
		Advertisement.Show (placementId,options);
		helperscript.MarkAdWatcher ();
	}

	public void HandleShowResult (ShowResult result) {
		Debug.Log ("callback");
		if (result == ShowResult.Finished) {
		if(callback!=null){
				callback ();	
			}	
		}
		else if (result == ShowResult.Skipped) {
			Debug.LogWarning ("Video was skipped - Do NOT reward the player");
			helperscript.LogScreen ("Video was skipped - Do NOT reward the player");

		}
		else if (result == ShowResult.Failed && callbackfailed != null) {
			callbackfailed ();
		}
	}
 
 public WWW POST(){
 WWW www;
	
	WWWForm form = new UnityEngine.WWWForm();
	form.AddField("Id", 1);
	form.AddField("Name", "tata");
	
	www = new WWW(POSTAddUserURL,form);
	StartCoroutine(WaitForRequest(www));
	return www;
	
}
 
 private IEnumerator WaitForRequest(WWW data)
 {
     yield return data; // Wait until the download is done
 }
}
