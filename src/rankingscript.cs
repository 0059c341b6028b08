/*
 * Runs the ranking screen. Start picks one of three paths. If a UId is saved, it updates that
 * player's server entry. If the player is logged in to Facebook, has a score and has reached past
 * stage 1, it fetches the Facebook name and submits a new entry. Otherwise it only requests the
 * top list. Each request is a WWW call to helperscript.GameServerAPI plus an action name, awaited
 * by a coroutine that hides the loader and passes the XML reply to FillingBoard. FillingBoard
 * writes rows into cells found by the names tCell1, tCell2 and so on. Dragging, read in Update,
 * scrolls the seven top cells through topGuys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;
using Facebook;


public class rankingscript : MonoBehaviour {
	public GameObject t1;
	public GameObject t2;
	public GameObject t3;
	public GameObject t4;
	public GameObject t5;
	public GameObject t6;
	public GameObject t7;
	public GameObject t8;
	public GameObject t9;
	public GameObject t10;
	public GameObject t11;
	public GameObject NameCanvas;
	/// <summary>
	/// Shown while a submit request is pending and hidden by the coroutine that waits for the
	/// reply.
	/// </summary>
	public GameObject loader;

	private string FbId = string.Empty;
	

	private static string APIBaseUrl;

	private bool isPressed;
	private Vector3 lastPos;
	/// <summary>
	/// End of the window of topGuys rows shown in tCell1 to tCell7; the rows shown are index minus
	/// seven up to index minus one.
	/// </summary>
	private int index;
	/// <summary>
	/// Vertical drag added up since the last scroll step.
	/// </summary>
	private double distance;
	private List<RankUser> topGuys = new List<RankUser>();
	
	void Start () {
		APIBaseUrl = helperscript.GameServerAPI;
		helperscript.GetTotalStageCount();
		int UId = helperscript.GetUId();
		// A positive UId means the server already returned an id for this player, so the entry is
		// updated rather than created.
		if (UId > 0) {
			NameCanvas.SetActive(false);
			UpdateEntry(UId);
		}
		else
		{
			if(FB.IsInitialized && FB.IsLoggedIn && helperscript.score > 0 && helperscript.GetAvailableStage() > 1)
			{
				helperscript.SetText("extMsg", "Please Wait a while..");
				helperscript.SetTextColor("extMsg", Color.white);
				FB.API("/me?fields=id,first_name", HttpMethod.GET, LoginCallback2);
			}
			else
			{
				// UId is 0 or less here, so the request carries no uid query.
				GetTopTen(UId);
			}
		}
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Menu();
		}
		MultiControl();
	}
	void MultiControl()
	{
		if(Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
		{
			isPressed = false;
			Vector2 touchPos1 = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);
			lastPos = new Vector3(0,0,0);
		}
		else if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButton(0))
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);
			
			// The first frame of a press only records its position; later frames turn the movement
			// into scrolling.
			if(!isPressed)
			{
				RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
				isPressed = true;
				lastPos = touchPos;
			}
			else
			{
				// cp holds the old position minus the new one, so moving upward gives a negative
				// y.
				CustomPos cp = GetDistances(touchPos, lastPos);
				
				lastPos = touchPos;
				
				// The sum is checked before this frame's movement is added. A drag of 0.06 up per
				// frame goes to -0.06, then -0.12, and on the next frame scrolls one row and
				// resets to zero.
				if( distance < -0.1)
				{					
					Scroll(false);
					distance = 0.0;
				}
				else if( distance > 0.1)
				{
					Scroll(true);
					distance = 0.0;
				}
				else 
				{
					distance+=cp.y;
				}
			}
		}
	}

	public CustomPos GetDistances (Vector3 vec, Vector3 oPos)
	{ 
		CustomPos cp = new CustomPos();
		// Passes the old position minus the new one, for x and y, to Fill; MultiControl reads only
		// y.
		cp.Fill(oPos.x - vec.x, oPos.y - vec.y);
		return cp;
	}
	    
	public void EnterName()
	{

		string name = helperscript.GetInputText("InputField");
		if(name.Length > 0) 
		{
			// Submitting needs a positive score and an available stage above 1, the same gate used
			// for Facebook login.
			if(helperscript.score > 0 && helperscript.GetAvailableStage() > 1)
			{
				WholeEntry(name);
			}
			else
			{
				helperscript.SetText("extMsg", "Please play the game first");
				helperscript.SetTextColor("extMsg", Color.red);
			}
		} 
		else
		{
			helperscript.SetText("extMsg", "Please Enter Your Name!");
			helperscript.SetTextColor("extMsg", Color.red);
		}
	}

	public WWW GetTopTen(int UId) {

		string url = APIBaseUrl + "GetTopTen";
		if (UId > 0) {
						url += "?uid=" + UId;
				}
		WWW data = new WWW(url);
		StartCoroutine(FillTopTen(data));

		return data;
		
	}
	public WWW WholeEntry (string name) {
		
		loader.SetActive(true);
		NameCanvas.SetActive(false);
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "application/xml");
		WWWForm form = new WWWForm();

		// A missing clientID is sent as the text null.
		string clientId = PlayerPrefs.GetString("clientID", "null");
		int starCount = 0;
		LastConfig lc = helperscript.GetConfig();
		int stages = 0;

		// stages counts the entries before the first zero-star entry, while starCount adds up
		// every entry. For stars {3,2,0,1} this gives stages 2 and starCount 6.
		bool stop = false;
		if(lc != null && lc.stars != null && lc.stars.Length > 0)
		{
			foreach(int starcount in lc.stars)
			{
				if(starcount > 0 && !stop)
				{
					stages++;
				}
				else
				if(!stop)
				{
					stop = true;
				}
				starCount += starcount;
			}
		}
		string url = APIBaseUrl + "WholeEntry";
		form.AddField("Guid", 	clientId);
		form.AddField("Name", name);
		form.AddField("Score", helperscript.score);
		form.AddField("BallCount", helperscript.BallCount());
		CannonConfig ccon = helperscript.cannConn;
		// The cannon fields are sent only when a cannon config exists.
		if(ccon != null)
		{
			form.AddField("LLimit", helperscript.cannConn.laserLimit.ToString());
			form.AddField("TSpeed", helperscript.cannConn.turretSpeed.ToString());
		}
	
		form.AddField("Version", helperscript.GetVersion());
		form.AddField("Stages", stages);
		form.AddField("Stars", starCount);
		GeoData geodata = helperscript.GetGeoData();
		if(geodata != null)
		{
			form.AddField("Location", helperscript.GetGeoData().CountryCode);
		}

		WWW data = new WWW(url, form);
		// Passing true lets FillingBoard save the UId the server returns.
		StartCoroutine(WholeEntryCallback(data, true));
		return data;
		
	}



	
	/// <summary>
	/// Works like WholeEntry but sends the saved UId instead of a name and leaves out the cannon
	/// fields. It passes false, so the returned UId is not saved again.
	/// </summary>
	public WWW UpdateEntry (int UId) {

		loader.SetActive(true);
		NameCanvas.SetActive(false);
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "application/xml");
		WWWForm form = new WWWForm();

		string clientId = PlayerPrefs.GetString("clientID", "null");
		int starCount = 0;
		LastConfig lc = helperscript.GetConfig();
		int stages = 0;

		bool stop = false;
		if(lc != null && lc.stars != null && lc.stars.Length > 0)
		{
			foreach(int starcount in lc.stars)
			{
				if(starcount > 0 && !stop)
				{
					stages++;
				}
				else
				if(!stop)
				{
					stop = true;
				}
				starCount += starcount;
			}
		}
		string url = APIBaseUrl + "UpdateEntry";
		form.AddField("UId", UId);
		form.AddField("Guid", 	clientId);
		form.AddField("Score", helperscript.score);
		form.AddField("BallCount", helperscript.BallCount());
		form.AddField("Version", helperscript.GetVersion());
		form.AddField("Stages", stages);
		form.AddField("Stars", starCount);
		GeoData geodata = helperscript.GetGeoData();
		if(geodata != null)
		{
			form.AddField("Location", helperscript.GetGeoData().CountryCode);
		}


		WWW data = new WWW(url, form);
		StartCoroutine(WholeEntryCallback(data, false));
		return data;

	}
	IEnumerator FillTopTen(WWW data)
	{
		yield return data;
		loader.SetActive(false);
		// On error, hiding the loader is the only visible change.
		if (data.error != null) {
		} else if (data.text != null){
			FillingBoard(data.text, false);
		}
	}
	
	
	public void Menu()
	{
		musicscript.Play("click", 1.0F);
		helperscript.LoadLevelCustom(0);
	}

	public void FillingBoard(string text, bool firstTimeEntry)
	{
		DataTransfer<WorldScore> str = new DataTransfer<WorldScore>();
		// helperscript.ObjectToXML is called with this type, and its result is cast to a
		// WorldScore transfer.
		DataTransfer<WorldScore> result = (DataTransfer<WorldScore>)helperscript.ObjectToXML(text, str.GetType());

		// A non-empty Msg means the server turned down the request; the name form is shown again
		// with the message.
		if(result.Data.Msg != null &&  result.Data.Msg.Length > 0)
		{
			NameCanvas.SetActive(true);
			helperscript.SetText("extMsg", result.Data.Msg);
			helperscript.SetTextColor("extMsg", Color.red);

		}
		else
		{
			if(firstTimeEntry && result.Data.UId > 0)
			{
				helperscript.SetUId(result.Data.UId);
			}
			List<RankUser> topTen = result.Data.TopTen;
			if (topTen != null && topTen.Count > 0) {
				topGuys = topTen;
				// At most seven top rows go into tCell1 to tCell7, and index is set to the end of
				// that window.
				int count = topTen.Count < 7 ? topTen.Count : 7;
				index = count;
				for (int i = 0; i < count; i++) {
					
					int rr = i + 1;
					string cell = "tCell" + rr;

					SetCell(cell, topTen[i]);
				}
			}
			List<RankUser> currlist = result.Data.CurrentUserList;
			if(currlist != null && currlist.Count > 0)
			{
				for(int i = 0; i < currlist.Count; i ++)
				{
					// The current user's rows go into tCell8 onward, one cell for each entry.
					int rr = i + 8;
					string cell = "tCell" + rr;
					
					SetCell(cell, currlist[i]);
				}
			}
		}
	}

	public void Scroll(bool up)
	{
		List<RankUser> rlArr = topGuys;
		if(up)
		{
			// For example, with 10 users, moving down from index 7 (rows 0 to 6) goes to 8 (rows 1
			// to 7) and stops at 10 (rows 3 to 9). Moving up stops at 7. With fewer than seven
			// users, index equals Count, so neither direction moves.
			if(index > 7)
			{
				int count = rlArr.Count < 7 ? rlArr.Count : 7;

				index = index - 1;
				for (int i = 0; i < count; i++) {
					
					int rr = i + 1;
					string cell = "tCell" + rr;
					
					SetCell(cell, rlArr[i + (index - count)]);
				}
			}
		}
		else
		{
			if(index < topGuys.Count)
			{
				int count = rlArr.Count < 7 ? rlArr.Count : 7;
				index = index + 1;
				for (int i = 0; i < count; i++) {
					
					int rr = i + 1;
					string cell = "tCell" + rr;
					SetCell(cell, rlArr[i + (index - count)]);
				}
			}
		}
	}
	public void SetCell(string comp, RankUser item)
	{
		// Cells that cannot be found are skipped; the tags of the child objects decide which field
		// of item each one shows.
		GameObject cellPrent = GameObject.Find(comp);
		if(cellPrent != null)
		{
			foreach (Transform child in cellPrent.transform) {
				if(child.transform.tag == "rrank")
				{
					Text text = child.GetComponent<Text>();
					text.text = item.Rank + "";
					// The cell background is tinted only when the row is marked as the current
					// user and its UId matches the saved one.
					if(item.IsCurrentUser && item.UId == helperscript.GetUId())
					{
						child.GetComponent<Text>().color = Color.white;
						cellPrent.GetComponent<Image>().color = new Color32(255, 183, 0, 192);
					}
					else
					{
						child.GetComponent<Text>().color = Color.white;
					}
				}
				else	
					if(child.transform.tag == "rname")
				{
					child.GetComponent<Text>().text = item.Name;
					if(item.IsCurrentUser && item.UId == helperscript.GetUId())
					{
						child.GetComponent<Text>().color = Color.white;
						cellPrent.GetComponent<Image>().color =  new Color32(255, 183, 0, 192);
					}
					else
					{
						child.GetComponent<Text>().color = Color.white;
					}
				}
				else	
					if(child.transform.tag == "rimg")
				{
					child.GetComponent<Text>().text = "Stage " + item.Stages;
					if(item.IsCurrentUser && item.UId == helperscript.GetUId())
					{
						child.GetComponent<Text>().color = Color.white;
						cellPrent.GetComponent<Image>().color =  new Color32(255, 183, 0, 192);
					}
					else
					{
						child.GetComponent<Text>().color = Color.white;
					}
				}
				
				else	
					if(child.transform.tag == "rrate")
				{
					// Rating is capped at 10 on the item itself, and the bar's x scale is rating
					// times 17, so a rating of 10 gives 170.
					if(item.Rating > 10)
					{
						item.Rating = 10;
					}
					double width = item.Rating * 17;
					float wid = (float)width;
					Vector3 scale = child.transform.localScale;
					Vector3 rating = new Vector3(wid, scale.y);
					child.transform.localScale = rating;
				}
			}
		}
	}
	
	/// <summary>
	/// firstTimeEntry decides whether a returned UId is saved.
	/// </summary>
	IEnumerator WholeEntryCallback (WWW data, bool firstTimeEntry) {
		
		yield return data;
		loader.SetActive(false);
		if (data.error != null) {
			// On failure the name form returns so the player can try again.
			NameCanvas.SetActive(true);
			helperscript.SetText("extMsg", data.error);
			helperscript.SetTextColor("extMsg", Color.red);
		} else {
			FillingBoard(data.text, firstTimeEntry);
		}
	}

	public void FBLog()
	{
		if(!FB.IsInitialized)
		{
			// FBName is passed as the init callback, so the login step runs once init finishes.
			FB.Init(FBName);
		}
		else if (!FB.IsLoggedIn)
		{
			FBName();
		}
		else if (FB.IsLoggedIn)
		{
			helperscript.SetText("extMsg", "Please Wait..");
			helperscript.SetTextColor("extMsg", Color.white);
			// When already logged in, it goes straight to fetching the id and first name.
			FB.API("/me?fields=id,first_name", HttpMethod.GET, LoginCallback2);
		}
	}

	void FBName()
	{
		if(helperscript.score > 0 && helperscript.GetAvailableStage() > 1)
		{
		helperscript.LogScreen("FB Request Login");
		helperscript.SetText("backLoad", "FaceBook Logging-in Request... Please Wait");
		helperscript.SetText("extMsg", "FB Request Login");
		helperscript.SetTextColor("extMsg", Color.white);
		
		// Login is requested with an empty permission string; the reply goes to LoginCallback.
		FB.Login("", LoginCallback);
		}
		else
		{
			helperscript.SetText("extMsg", "Please play the game first");
			helperscript.SetTextColor("extMsg", Color.red);
		}

	}

	void LoginCallback(FBResult result)
	{
			if (result.Error != null)
			{
				helperscript.LogScreen(result.Error);
				helperscript.SetText("extMsg", "There was some error!");
				helperscript.SetTextColor("extMsg", Color.red);
			}
			else if (!FB.IsLoggedIn)
			{
				helperscript.SetText("extMsg", "Login cancelled by Player");
				helperscript.SetTextColor("extMsg", Color.red);
			}
			else
			{
				helperscript.SetText("extMsg", "Fetching Name..");
				helperscript.SetTextColor("extMsg", Color.white);
				// After a successful login it asks for the same id and first_name fields that
				// LoginCallback2 reads.
				FB.API("/me?fields=id,first_name", HttpMethod.GET, LoginCallback2);
			}



	}
	void GetPicture(FBResult result)
	{
		if (result.Error == null)
		{
			// Builds a sprite from the 128 by 128 region at the corner of the returned texture and
			// puts it on the image named umg.
			GameObject.Find("umg").GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(result.Texture, new Rect(0,0,128,128), new Vector2());
		}	
	}
	
	void LoginCallback2(FBResult result)
	{
		if (result.Error != null)
		{
			helperscript.SetText("extMsg", "Error Response: " + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			helperscript.SetText("extMsg", "Login cancelled by Player");
		}
		else
		{
			// The Graph reply is parsed as a JSON object, and first_name and id are read from it
			// by key.
			IDictionary<string, object> dic = Facebook.MiniJSON.Json.Deserialize(result.Text) as IDictionary<string, object>;
			string firstName = dic["first_name"].ToString();
			FbId = dic["id"].ToString();
			
			// Submits a new entry tied to the Facebook id, then saves the first name through
			// helperscript.
			WholeEntryFB(firstName, FbId);

			helperscript.SetFBName(firstName);
		}
	}

	public WWW WholeEntryFB(string name, string fbId) {	
		loader.SetActive(true);
		NameCanvas.SetActive(false);
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "application/xml");
		WWWForm form = new WWWForm();
		
		string clientId = PlayerPrefs.GetString("clientID", "null");
		int starCount = 0;
		LastConfig lc = helperscript.GetConfig();
		int stages = 0;
		
		bool stop = false;
		if(lc != null && lc.stars != null && lc.stars.Length > 0)
		{
			foreach(int starcount in lc.stars)
			{
				if(starcount > 0 && !stop)
				{
					stages++;
				}
				else
					if(!stop)
				{
					stop = true;
				}
				starCount += starcount;
			}
		}
		string url = APIBaseUrl + "WholeEntry";
		form.AddField("Guid", 	clientId);
		form.AddField("FbId", fbId);
		form.AddField("Name", name);
		form.AddField("Score", helperscript.score);
		form.AddField("BallCount", helperscript.BallCount());
		// Unlike WholeEntry, the cannon fields here are added without checking cannConn for null.
		form.AddField("LLimit", helperscript.cannConn.laserLimit.ToString());
		form.AddField("TSpeed", helperscript.cannConn.turretSpeed.ToString());
		form.AddField("Version", helperscript.GetVersion());
		form.AddField("Stages", stages);
		form.AddField("Stars", starCount);
		GeoData geodata = helperscript.GetGeoData();
		if(geodata != null)
		{
			form.AddField("Location", helperscript.GetGeoData().CountryCode);
		}
		WWW data = new WWW(url, form);
		StartCoroutine(WholeEntryCallback(data, true));
		return data;
		
	}

	public void Error()
	{
	}

}
