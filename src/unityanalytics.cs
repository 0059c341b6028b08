/*
 * Starts the Unity Analytics SDK when the component starts, then sends custom events carrying
 * current stage, total stages and coin count under a caller-given event name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class unityanalytics : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UnityAnalytics.StartSDK ("YOUR_UNITY_ANALYTICS_PROJECT_ID");
	}

	public void Analytics(int totalstages,int currentStage,int totalCoins,string eventname)
	{
		var eventParams = new Dictionary<string, object>();
		eventParams.Add("currentstage", currentStage);
		eventParams.Add("stages", totalstages);
		eventParams.Add("coins", totalCoins);

		UnityAnalytics.CustomEvent (eventname, eventParams);
	}
}
