using System;
using UnityEngine;

/// <summary>
/// Sends one Measurement Protocol hit per call (a screen view or an event) to the analytics collect
/// address, with the store and the country code as custom dimensions 1 and 2. The client id is made
/// once as a new Guid and kept in PlayerPrefs "clientID"; the leaderboard sends the same id.
/// </summary>
public class GoogleAnalytics
{
    public static string collectURL = "http://www.google-analytics.com/collect";
    private string trackingId = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";

    public static string ClientId()
    {
        string cid = PlayerPrefs.GetString("clientID", "null");
        if (cid == "null" || cid.Length == 0)
        {
            cid = Guid.NewGuid().ToString();
            PlayerPrefs.SetString("clientID", cid);
        }
        return cid;
    }

    public WWW LogScreen(string name, string store, string countryCode)
    {
        WWWForm form = NewHit("screenview", store, countryCode);
        form.AddField("cd", name);
        return new WWW(collectURL, form);
    }

    public WWW LogEvent(string category, string action, string label, string countryCode)
    {
        WWWForm form = NewHit("event", helperscript.appStore, countryCode);
        form.AddField("ec", category);
        form.AddField("ea", action);
        form.AddField("el", label);
        return new WWW(collectURL, form);
    }

    private WWWForm NewHit(string type, string store, string countryCode)
    {
        WWWForm form = new WWWForm();
        form.AddField("v", 1);
        form.AddField("tid", trackingId);
        form.AddField("cid", ClientId());
        form.AddField("t", type);
        form.AddField("cd1", store == null ? "" : store);
        form.AddField("cd2", countryCode == null ? "" : countryCode);
        return form;
    }
}
