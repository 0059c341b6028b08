/*
 * Opens the Twitter tweet intent in the browser, with the name, the description and a fixed store
 * link URL-escaped into its text parameter.
 */
using UnityEngine;

public static class twitterscript{

	public static string descriptionParam;

	static string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
	static string TWEET_LANGUAGE = "en"; 
	static string appStoreLink="https://apps.example/game";

	public static void ShareToTW(string name,string desc)
	{
		descriptionParam = desc;

		Application.OpenURL (TWITTER_ADDRESS +
			                                "?text=" + WWW.EscapeURL(name + "\n" + descriptionParam + "\nGet the Game:\n" +appStoreLink ));

	}
}
