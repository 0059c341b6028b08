/*
 * Runs the screens between stages, choosing by loaded scene index: the lost-stage screen with an
 * optional coin-for-help offer (scene 2), the stage map with unlocks and bonus buttons (scene 6),
 * or a story panel whose picture and text depend on the current stage index (scene 5). Button
 * handlers wired from the UI advance story slides through sprNum, swap panels, record cannon and
 * ball choices in helperscript.cannConn, and load the next scene through
 * helperscript.LoadLevelCustom. Score, stage index, loss count and last scene all live in static
 * helperscript fields, so this class reads and writes that shared state rather than keeping its
 * own. Escape always goes to Quit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class middleLayerscript : MonoBehaviour
{
    /// <summary>
    /// Story slide sprites. Start and nextImage pick among them by stage index and slide number,
    /// and imginfo is the first picture for stage index 6.
    /// </summary>
    public Sprite img1;
    public Sprite img2;
    public Sprite img3;
    public Sprite img4;
	public Sprite img5;
	public Sprite img6;
	public Sprite img7;
	public Sprite img8;
	public Sprite img9;
	public Sprite imginfo;
	public GameObject desertBtn;
	/// <summary>
	/// frstBtn, hndFrst and lockImg are looked up again by name in CheckIfShowMap, so on the map
	/// scene those objects replace whatever was assigned here.
	/// </summary>
	public GameObject frstBtn;
	public GameObject hndFrst;
	/// <summary>
	/// Re-found by name in CanvasInit. YesClick hides the yes and no buttons and shows the ok and
	/// cancel buttons.
	/// </summary>
	public GameObject yesBtn;
	public GameObject noBtn;
	public GameObject okBtn;
	public GameObject cancelBtn;
	public GameObject lockImg;
	/// <summary>
	/// Main panel and overlay. The overlay is looked up as "CanvasOffer" on the lost screen but as
	/// "canv" on the map, where it holds the cannon and ball choices.
	/// </summary>
	private GameObject canv; 
	private GameObject offerCanv;
	/// <summary>
	/// Scene index loaded by StartStage. It starts at 3, and DesertStages or ForestStages set it to
	/// 3 or 7.
	/// </summary>
	private int nextScence = 3;
	/// <summary>
	/// One-based slide counter. nextImage acts on the current value and then increments it, so the
	/// first click handles slide 1.
	/// </summary>
	private int sprNum = 1;
    // Use this for initialization
    void Start()
    {
        // Runs before any branch, so bonus items are cleared on every scene this script starts in.
        helperscript.RemoveBonusItems();
		if (Application.loadedLevel == 2) {
			// Counts the loss before CanvasInit reads it. For example, a third loss raises the
			// count from 2 to 3, which passes the > 2 test.
			helperscript.lostStageCount++;
			CanvasInit();
			InfoShow();
			SeeIfShowAd();
		} else if (Application.loadedLevel == 6) {
			musicscript.Play("click",1);
			CheckIfShowMap();
			InfoShow();
		}
		else if (Application.loadedLevel == 5) {	
			if (helperscript.currentStageIndex == 6) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = imginfo;
				helperscript.SetText ("stText","Some times you cannot destroy enemy easily, use this reflector for help, it can move and rotate when dragged.");
			} else if (helperscript.currentStageIndex == 10) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = img5;
				helperscript.SetText ("stText","Great work! but Zormen knows about your mission now. They will plan against you.");
			} else if (helperscript.currentStageIndex == 20) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = img6;
				helperscript.SetText ("stText","Awesome! You have won half of village ! Zormenians are near lost , they have now released 'The Dragon' to defend.");
			}
			else if (helperscript.currentStageIndex == 30) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = img7;
				helperscript.SetText ("stText","Zormen have moved enslaved villagers to jungle");
			}
			else if (helperscript.currentStageIndex == 50) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = img9;
				helperscript.SetText ("stText","A king kong is on his way to stop you !");
			}
		} 

    }
	// Update is called once per frame
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Quit();
		}
		else if(helperscript.lastScene==3 || helperscript.lastScene==1 || helperscript.lastScene==7 || helperscript.lastScene==11){
			if (helperscript.currentStageIndex == 10 || helperscript.currentStageIndex == 20 || helperscript.currentStageIndex == 50 || helperscript.currentStageIndex == 6 || helperscript.currentStageIndex == 0 || helperscript.currentStageIndex == 30) {
				MoveLeft ();
			}
		}
	}



	private void CheckIfShowMap ()
	{
		// Resets the loadout to cannon 1 with ball 1 each time the map opens, so a choice from an
		// earlier visit does not carry over.
		helperscript.cannConn = helperscript.DefaultCannon (1);
		helperscript.cannConn.ball = 1;
		canv = GameObject.Find ("Canvas");
		offerCanv = GameObject.Find ("canv");
		// Hidden until DesertStages or ForestStages shows it.
		offerCanv.SetActive (false);
		int total = helperscript.GetTotalStageCount ();
		frstBtn = GameObject.Find ("ButtonFsrt");
		hndFrst = GameObject.Find ("emptyfrst");
		lockImg = GameObject.Find ("lockImg");
		// The forest button shows only when more than 30 stages exist, and its lock image hides
		// only when more than 30 are available. With 40 total and 31 available it is unlocked.
		// With 40 total and 20 available the button is hidden.
		if (total > 30) {
			int avail = helperscript.GetAvailableStage ();
			if(avail>30){
				lockImg.SetActive (false);
			}
			else {
				frstBtn.SetActive (false);
				hndFrst.SetActive (false);
			}
		}		
		else {
			frstBtn.SetActive (false);
			hndFrst.SetActive (false);
		}
		// Level 0 hides both bonus buttons and level 1 hides the second. Any other value leaves
		// both visible.
		int bonusLevel = helperscript.GetBonusLevel ();
		if (bonusLevel == 0) {
			GameObject.Find ("bonus1").SetActive (false);
			GameObject.Find ("bonus2").SetActive (false);
		} else if(bonusLevel==1){
			GameObject.Find ("bonus2").SetActive (false);
		}

			
	}
	private void SeeIfShowAd(){
		if (!helperscript.GetAdWatcher ()) {
			Debug.Log("no watch");
			if (helperscript.PlayCount () > 1 && helperscript.GetAvailableStage () > 5) {
				Debug.Log("looks like");
				if (helperscript.lastDT.Subtract (helperscript.gameStart).TotalMinutes > 1) {}
			}
		}
	}

	private void CanvasInit ()
	{
		canv = GameObject.Find ("Canvas");
		offerCanv = GameObject.Find ("CanvasOffer");
		yesBtn = GameObject.Find ("yesBtn");
		noBtn = GameObject.Find ("noBtn");
		okBtn = GameObject.Find ("okBtn");
		cancelBtn = GameObject.Find ("cancelBtn");

		// The offer needs score over 50, BallCount over 5 and more than two counted losses.
		// Showing it resets the count to 0, so it returns only after three more increments, from
		// here or from monkscript.
		if (helperscript.score > 50 && helperscript.BallCount () > 5) {
			if (helperscript.lostStageCount > 2) {
				helperscript.lostStageCount = 0;
				canv.SetActive (false);
				offerCanv.SetActive (true);
				// Only yes and no are visible at first. YesClick moves to the confirm step.
				okBtn.SetActive (false);
				cancelBtn.SetActive (false);
			} else {
				offerCanv.SetActive (false);
				canv.SetActive (true);
			}
		} else {
			offerCanv.SetActive (false);
			canv.SetActive (true);
		}
	}
	/// <summary>
	/// Second step of the offer: swaps to the ok and cancel buttons and fills in header and body
	/// text that quote the current score.
	/// </summary>
	public void YesClick(){
		helperscript.LogScreen ("Lost-Help");
		yesBtn.SetActive (false);
		noBtn.SetActive (false);
		okBtn.SetActive (true);
		cancelBtn.SetActive (true);
		helperscript.SetText ("header", "Consecutive fire Offer");
		string cnt = "Give 50 coins and get 5 non stop fire rounds. (You have total:" + helperscript.score + " coins)";
		helperscript.SetText ("content", cnt);
	}
	public void NoClick(){
		helperscript.LogScreen ("Lost-NoHelp");
		offerCanv.SetActive (false);
		canv.SetActive (true);
	}

	public void TakingHelp(){
		helperscript.LogScreen ("Lost-Help-Taken");
		// CanvasInit only shows this offer when score exceeds 50. The deduction is saved through
		// UpdateToConfigValues, and GameStatus is set to 2 before Replay reloads lastScene.
		helperscript.score-=50;
		helperscript.UpdateToConfigValues ();
		helperscript.GameStatus = 2;
		Replay ();
	}
	public void DesertStages(){		
		musicscript.Play("click",1);
		// Stores the target scene, shows the loadout overlay and clears locks for owned features.
		// StartStage then loads nextScence.
		nextScence = 3;
		offerCanv.SetActive (true);
		UnlockItems ();
	}
	public void ForestStages(){		
		musicscript.Play("click",1);
		nextScence = 7;
		offerCanv.SetActive (true);
		UnlockItems ();
	}
	public void StartStage(){
		helperscript.LoadLevelCustom(nextScence);
	}

	private void InfoShow()
	{		
		// Shown level is one-based, so stage index 4 displays "Level : 5".
		helperscript.SetText("doneLevel","Level : " + (helperscript.currentStageIndex + 1));
		helperscript.SetText("doneLeft","Rounds Left : " + helperscript.BallCount());
		helperscript.SetText("stageLeft","Level : " + helperscript.GetAvailableStage() +" out of "+ helperscript.TotalStages);
	}
	public void Replay()
	{
		musicscript.Play("click",1);
		helperscript.LoadLevelCustom(helperscript.lastScene);
	}

	public void Quit()
	{
		musicscript.Play("click",1);
		// The map returns to scene 0. Elsewhere a stage index above 29 returns to 7, otherwise to
		// 3, matching the forest and desert targets. For example, stage index 30 goes to 7.
		if(Application.loadedLevel==6){
			helperscript.LoadLevelCustom(0);
		}
		else if(helperscript.currentStageIndex>29){
			helperscript.LoadLevelCustom(7);
		}
		else{
        	helperscript.LoadLevelCustom(3);
		}
	}
	
	public void nextImage()
	{
		// Each click shows content for the current sprNum and then increments it. Story stages
		// take two or three clicks before PlayNow. For stage 30: click 1 shows img8 with "Next
		// 2/3", click 2 shows a text-only slide, and click 3 plays.
		GameObject go = GameObject.Find("img");
		musicscript.Play("click",1);
		if (helperscript.currentStageIndex == 6) {
			if (sprNum == 1) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = null;
				helperscript.SetText ("stText", "Remember!");
				helperscript.SetText ("bText", "Drag from centre to move, drag from corners to rotate.");				
				helperscript.SetButtonValue ("btnNext", "Continue");
			} else if (sprNum == 2) {
				PlayNow ();
			}
		}else if (helperscript.currentStageIndex == 10) {
			if (sprNum == 1) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = null;
				helperscript.SetText ("stText", "Ready ??");
				helperscript.SetText ("bText", "You need to hurry before they plan something evil!");				
				helperscript.SetButtonValue ("btnNext", "Continue");
			} else if (sprNum == 2) {
				PlayNow ();
			}
		}else if (helperscript.currentStageIndex == 20) {
			if (sprNum == 1) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = null;
				helperscript.SetText ("stText", "Ready ??");
				helperscript.SetText ("bText", "Be prepared to deal with dragon. Good luck!");				
				helperscript.SetButtonValue ("btnNext", "Continue");
			} else if (sprNum == 2) {
				PlayNow ();
			}
		}else if (helperscript.currentStageIndex == 30) {
			if (sprNum == 1) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = img8;
				helperscript.SetText ("stText", "Now you have to fight Zormen in jungle. To free the enslaved villagers.");			
				helperscript.SetButtonValue ("btnNext", "Next 2/3");
			} else if (sprNum == 2) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = null;
				helperscript.SetText ("stText", "Ready for jungle ?");			
				helperscript.SetButtonValue ("btnNext", "Continue");
			} else if (sprNum == 3) {
				PlayNow ();
			}
		}else if (helperscript.currentStageIndex == 50) {
			if (sprNum == 1) {
				GameObject.Find ("img").GetComponent<SpriteRenderer> ().sprite = null;
				helperscript.SetText ("stText", "Are you ready to deal with King Kong or you scared ?");
				helperscript.SetButtonValue ("btnNext", "Ready!");
			} else if (sprNum == 2) {
				PlayNow ();
			}
		}
      else if (sprNum == 1)
		{
			GameObject.Find("img").GetComponent<SpriteRenderer>().sprite = img2;
			helperscript.SetText("stText", "which got attacked by the inhabitants of the Zormen kingdom. ");
			helperscript.SetButtonValue("btnNext", "Next 2/4");
		}
		else if (sprNum == 2)
		{
			GameObject.Find("img").GetComponent<SpriteRenderer>().sprite = img3;
			helperscript.SetText("stText", "They ruined the village and enslaved its people..");
			helperscript.SetButtonValue("btnNext", "Next 3/4");
		}
		else if (sprNum == 3)
		{
			GameObject.Find("img").GetComponent<SpriteRenderer>().sprite = img4;
			helperscript.SetText("stText", "Some of the villagers managed to escape and are now trying to save their people from the evil clutches of the castle dwellers and gain independence over their homeland.");
			helperscript.SetButtonValue("btnNext", "Next 4/4");
			helperscript.LogScreen("Story");
		}
		else if (sprNum == 4)
        {
			GameObject.Find("img").GetComponent<SpriteRenderer>().sprite = null;
			helperscript.SetText("stText", "Ready ??");
			helperscript.SetText("bText", "The Zormen kingdom has its forces in castles and armed buildings, help these villagers in crushing their enemies and regaining the piece of land that formerly belonged to them.");
			helperscript.SetButtonValue("btnNext", "Play Now");
		}
        else if(sprNum ==5)
		{
			PlayNow();
		}

	

		// Puts the image back at x = 1.4 after every click, so MoveLeft in Update slides each new
		// slide in again.
		Vector3 v3 = new Vector3(1.4f, go.transform.position.y, go.transform.position.z);
		go.transform.position = v3;
		sprNum = sprNum + 1;
	}
	private void MoveLeft()
	{
		GameObject go = GameObject.Find("img");
		// Moves about 0.5 units per second. From 1.4 to -2.1 is 3.5 units, which takes about 7
		// seconds. The null check covers scenes without an "img" object.
		float speed = Time.deltaTime*0.5f;
		if (go) {
			if (go.transform.position.x > -2.1) {
				Vector3 v3 = new Vector3 (go.transform.position.x-speed, go.transform.position.y, go.transform.position.z);
				go.transform.position = v3;
			}
		}
	}

	private void UnlockItems(){
		// Each lock hides only when its feature flag is set. Flags left unset keep their lock
		// visible.
		if (helperscript.GetFeatures (false).IsHeavy) {			
			GameObject.Find ("hLock").SetActive(false);
		}
		if (helperscript.GetFeatures (false).IsOrange) {
			GameObject.Find ("oLock").SetActive(false);
		}
		if (helperscript.GetFeatures (false).IsPurple) {
			GameObject.Find ("pLock").SetActive(false);
		}
	}

	public void CannonSelect(){		
		// The clicked button's name decides the choice. Both cannon buttons are greyed, then the
		// clicked one is tinted green. Only the names cann1 and cann2 replace cannConn.
		var selectedName = EventSystem.current.currentSelectedGameObject.name;
		GameObject.Find ("cann1").transform.GetComponent<Image>().color = new Color32(160,160,160,255);
		GameObject.Find ("cann2").transform.GetComponent<Image>().color = new Color32(160,160,160,255);
		GameObject selected = GameObject.Find (selectedName);
		selected.transform.GetComponent<Image>().color = new Color32(144,194,119,255);
		if (selectedName == "cann1") {
			helperscript.cannConn = helperscript.DefaultCannon(1);
		} else if (selectedName == "cann2") {
			helperscript.cannConn = helperscript.DefaultCannon(2);
		}
	}
		
	public void BallSelect(){
		// Same highlighting as CannonSelect. The ball number 1–3 is written into the current
		// cannConn.
		var selectedName = EventSystem.current.currentSelectedGameObject.name;
		GameObject.Find ("ball1").transform.GetComponent<Image>().color = new Color32(160,160,160,255);
		GameObject.Find ("ball2").transform.GetComponent<Image>().color = new Color32(160,160,160,255);
		GameObject.Find ("ball3").transform.GetComponent<Image>().color = new Color32(160,160,160,255);
		GameObject selected = GameObject.Find (selectedName);
		selected.transform.GetComponent<Image>().color = new Color32(144,194,119,255);
		if (selectedName == "ball1") {
			helperscript.cannConn.ball = 1;
		} else if (selectedName == "ball2") {
			helperscript.cannConn.ball = 2;
		}else if(selectedName == "ball3"){
			helperscript.cannConn.ball = 3;
		}
	}

	public void GotoMarket(){
		musicscript.Play("click",1);
		helperscript.LoadLevelCustom(9);
	}

	public void BonusStage1(){
		musicscript.Play("click",1);
		// Sets stage index 7 and bonus slot 0, empties that bonus stage's coin list, writes the
		// info back to slot 0, then loads scene 11. BonusStage2 does the same with index 18 and
		// slot 1.
		helperscript.currentStageIndex = 7;
		helperscript.CurrentBonusIndex = 0;
		StageInfo info = helperscript.GetBonusStage (helperscript.CurrentBonusIndex);
		info.Coins = new System.Collections.Generic.List<CustomPos>();
		helperscript.bonusStageInfos [0] = info;
		helperscript.LoadLevelCustom (11);
	}
	public void BonusStage2(){
		musicscript.Play("click",1);
		helperscript.currentStageIndex = 18;
		helperscript.CurrentBonusIndex = 1;
		StageInfo info = helperscript.GetBonusStage (helperscript.CurrentBonusIndex);
		info.Coins = new System.Collections.Generic.List<CustomPos>();
		helperscript.bonusStageInfos [1] = info;
		helperscript.LoadLevelCustom (11);
	}
	public void PlayNow(){		
		helperscript.LoadLevelCustom(1);
	}

}
