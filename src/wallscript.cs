/*
 * Builds a stage one step per frame and then places its actors. While isLoading is set, each
 * Update either picks the brick prefab and backdrop (step -1) or lets MakeStage add one piece: the
 * four box walls in steps 0 to 3, then the stage's hurdle bricks and reflectors one per frame.
 * When nothing is left, MakeStage clears isLoading and leaves stateId at 1000, so the next Update
 * places the cannon, enemy, coins and ball pickups once and starts the stage message. The public
 * InitiateCannonBall and InitiateMissile each replace any earlier shot with a new one at the
 * stage's cannon point.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class wallscript : MonoBehaviour {

	public GameObject brick;
	public GameObject tree;
	public GameObject cannon;
	public GameObject backG;
	public GameObject reflectorL;
	public GameObject castle1;
	public GameObject canBall;
	public GameObject canBall2;
	public GameObject canBall3;
	public GameObject canBallFire;

	public GameObject coin;

	public GameObject missile;

	public GameObject roundColl;

	public Sprite cann1;
	public Sprite cann2;

	public Sprite desert;
	public Sprite jungle;

	/// <summary>
	/// Prefab that every wall and hurdle piece is cloned from: tree for stage indexes above 29,
	/// brick otherwise, set by StageBasics and again by CreateLineVertical.
	/// </summary>
	GameObject brickpreFab;

	public Vector3 tPos;

	public GameObject canv;

	public List<CustomPos> hurdles;
	public List<CustomPos> reflector;

	/// <summary>
	/// While loading, stateId counts build steps: -1 for setup, 0 to 3 for walls, 4 to read the
	/// lists, then one per hurdle and reflector; 999 or more means built but actors not yet placed.
	/// </summary>
	public bool isLoading;
	public int stateId;

	/// <summary>
	/// Running suffix for brick object names, so each clone gets its own name.
	/// </summary>
	public int wallID;

	void Start () {
		stateId = -1;
		isLoading = true;
		hurdles = new List<CustomPos> ();
		wallID = 0;

		helperscript.RemoveBonusItems ();
	}

	// Update is called once per frame
	void Update () {
		if (isLoading) {
			if (stateId == -1) {
				StageBasics ();
			}
			else {
				MakeStage ();
			}
		}
		else if (stateId >= 999) {
			// Runs once after loading, because stateId is reset to 0 below and, with isLoading
			// false, neither branch fires again.
			GameObject camer = GameObject.Find ("Main Camera");

			helperscript.initCam = new CustomPos ();
			helperscript.initCam.Fill (camer.transform.position.x, camer.transform.position.y);

			StageInfo info = helperscript.GetStage (helperscript.currentStageIndex);

			cannon = GameObject.Find ("cannon");

			// A z of -2 puts the cannon and enemy in front of coins and balls at -1, bricks at 0
			// and backdrop tiles at 2.
			cannon.transform.position = new Vector3 (info.cannon.x, info.cannon.y, -2f);

			if (helperscript.cannConn.cannon == 2) {

				cannon.transform.GetComponent<SpriteRenderer> ().sprite = cann2;
			}

			GameObject thisenemy = enemy ();
			GameObject tObj = Instantiate(thisenemy, new Vector3(info.enemy.x, info.enemy.y ,-2f), Quaternion.identity) as GameObject;
			tObj.name = "enemy";

			stateId = 0;

			CreateCoins (info);

			CreateRoundsColl ();

			Coroutine coroutine = null;
			string initMessage = GetInitMessage();
			cannonscript csc = cannon.GetComponent<cannonscript>();

			coroutine = StartCoroutine (csc.blinkZoomMessage (initMessage, coroutine));
			csc.Activate();
						
			Vector3 camerPos = new Vector3 (helperscript.initCam.x, helperscript.initCam.y, camer.transform.position.z);

			helperscript.CameraSet (camerPos);

			singeltonscript.MuteMusic ();
			singeltonscript.MusicIfAllowed ();
		}
	}

	/// <summary>
	/// Stage numbers are shown 1-based, so index 4 gives "Stage 5"; in scene 11 the label becomes a
	/// bonus title, the second one when the bonus level is 1.
	/// </summary>
	string GetInitMessage(){

		string message = "Stage " + (helperscript.currentStageIndex + 1);

		if (Application.loadedLevel == 11) {
			message = "Bonus Stage 1";
			if (helperscript.GetBonusLevel () == 1) {
				message = "Bonus Stage 2";
			}

		}

		return message;

	}
	/// <summary>
	/// The increment moves loading on to wall step 0 on the next frame.
	/// </summary>
	void StageBasics(){

		GameObject backscrollG; 

		backscrollG = GameObject.FindWithTag ("backGround");

		if (helperscript.currentStageIndex > 29) {
			brickpreFab = tree;
			backscrollG.GetComponent<SpriteRenderer> ().sprite = jungle;
		} else {
			brickpreFab = brick;
			backscrollG.GetComponent<SpriteRenderer> ().sprite = desert;
		}


		stateId ++;
	}

	GameObject enemy(){

		return castle1;

	}

	void CreateCoins(StageInfo info){

		float c = 0;

		float btm = 0f;

		float h1 = 0.3f * info.box.y - 2;
		float w1 = 0.27f * info.box.x -2;

		c = UnityEngine.Random.Range (2,w1);
		btm = UnityEngine.Random.Range (2,h1);


		// Coin positions come only from the stage's Coins list; each coin is tagged coin.
		foreach (CustomPos coi in info.Coins) {
			
			c = coi.x;
			btm = coi.y;
			
			GameObject cObj = Instantiate(coin, new Vector3(c, btm ,-1f), Quaternion.identity) as GameObject;
			cObj.transform.tag = "coin";
		}
	}

	void CreateRoundsColl(){

		int timing = System.DateTime.Now.Second;
			
		// No ball pickups are offered once BallCount reaches 30.
		if(helperscript.BallCount() < 30){

		// Pickups appear when the current second plus the stage index is a multiple of 3 (second
		// 10 on index 2 gives 12), or for a player with under 3 plays and under 15 balls.
		if ((timing + helperscript.currentStageIndex)%3 == 0 || (helperscript.PlayCount () < 3 && helperscript.BallCount()<15)) {
			float c = 0;

			float btm = 0f;
			List<CustomPos> coolls = staticdatascript.RoundColls [helperscript.currentStageIndex];

			if (coolls != null) {



				// Tiers: 10 for under 7 plays while fewer than 35 stages are available, else 7 for
				// under 12 plays, else 5 for under 20 balls, else 3.
				int extraBall = 3;
				if (helperscript.PlayCount () < 7 && helperscript.GetAvailableStage () < 35) {
					extraBall = 10;
				} else if (helperscript.PlayCount () < 12) {
					extraBall = 7;
				} else if (helperscript.BallCount () < 20) {
					extraBall = 5;
				}



				// Every pickup listed for the stage gets the same "x" label on its img/text child.
				foreach (CustomPos cool in coolls) {
				
					c = cool.x;
					btm = cool.y;

					GameObject cObj = Instantiate (roundColl, new Vector3 (c, btm , -1f), Quaternion.identity) as GameObject;

					Transform tr = cObj.transform.Find ("img").transform.Find ("text");

					if (tr != null) {
						tr.GetComponent<TextMesh> ().text = "x" + extraBall;
					} else {
						Debug.Log ("prob");
					}
				}
			}

		}

	}

	}

	public Vector3 enemySizeDifference(){
		return new Vector3 (0.5F, 0.5F, 0);
	}
		

	/// <summary>
	/// Destroying the object named cannonball first leaves only the new ball carrying that name.
	/// </summary>
	public void InitiateCannonBall(){

		GameObject existingBall = GameObject.Find ("cannonball");
		if (existingBall != null) {
			Destroy (existingBall);
		}


		// The fire feature wins over the ball type; types other than 2 and 3 use the default
		// prefab.
		GameObject bomb = canBall;
	
			if(helperscript.GetFeatures(false).IsFireB){
				bomb = canBallFire;
			}
		else if(helperscript.cannConn.ball == 2){
				bomb = canBall2;
			} 
		else if(helperscript.cannConn.ball == 3){
				bomb = canBall3;
			}

		StageInfo info = helperscript.GetStage (helperscript.currentStageIndex);

		GameObject cObj = Instantiate(bomb,
			new Vector3(info.cannon.x, info.cannon.y ,-1f), Quaternion.identity) as GameObject;
		cObj.name = "cannonball";

		// Each new shot resets the cannon's laserinitDirection to the zero vector.
		cannon.GetComponent<cannonscript> ().laserinitDirection = new Vector2 ();
	}

	public void InitiateMissile(){
		
		GameObject existingMissile = GameObject.Find ("missile");
		if (existingMissile != null) {
			Destroy (existingMissile);
		}


		StageInfo info = helperscript.GetStage (helperscript.currentStageIndex);

		GameObject cObj = Instantiate(missile,
			new Vector3(info.cannon.x, info.cannon.y ,-1f), Quaternion.identity) as GameObject;
		cObj.name = "missile";

		cannon.GetComponent<cannonscript> ().laserinitDirection = new Vector2 ();
	}

    /// <summary>
    /// Each call does one step and then increments stateId. With 2 hurdles and 1 reflector: steps
    /// 0-3 draw walls, 4 reads the lists, 5 and 6 place hurdles 0 and 1, 7 places reflector
    /// 7-2-5=0, and 8 finds nothing left and sets 999, which the final increment makes 1000.
    /// </summary>
    void MakeStage(){
		
		if (stateId < 4) {

			// A stage index of -1 becomes 55 before any stage data is read.
			if (helperscript.currentStageIndex == -1) {
				helperscript.currentStageIndex = 55;
			}


			StageInfo info = helperscript.GetStage (helperscript.currentStageIndex);

			// Four hole entries mean one gap per wall; any other length goes to CreateBoxMoreHole,
			// which reads two per wall from eight entries.
			if (info.boxPos.Length == 4) {
				CreateBox ((int)info.box.x, (int)info.box.y, info.boxPos);
			}
			else{
				CreateBoxMoreHole ((int)info.box.x, (int)info.box.y, info.boxPos);
			}

		}
		else if (stateId == 4) {
			
			StageInfo info = helperscript.GetStage (helperscript.currentStageIndex);

			hurdles = info.hurdles;
			reflector = info.reflector;

		} else if (stateId > 4 && hurdles.Count > 0 && hurdles.Count > stateId - 5) {
			CustomPos box = hurdles[stateId - 5];
			CreateBox (box.x, box.y);
		} else if (reflector.Count > 0 && (reflector.Count > stateId - hurdles.Count - 5)) {

			CustomPos cpoint = reflector[stateId - hurdles.Count - 5];

			CreateReflector (cpoint.x, cpoint.y, 0);
		} else {
			isLoading = false;
			stateId = 999;
		}
        stateId++;

    }

	void CreateBackGround(int len,int hei){
		float wid = 0.7f;
		int fv = (stateId - 7 - hurdles.Count - reflector.Count);
		float wd = fv * wid;

		if (helperscript.currentStageIndex > 29) {
			
			for (int ch = -2; ch < len; ch += 4) {
				CreateBack (wid * (ch), wd);
				CreateBack (wid * (ch + 2), wd);

			}
		}
		else{
			for (int ch = -2; ch < len; ch += 4) {
				CreateBack (wid * (ch), wd);
				CreateBack (wid * (ch + 1), wd);
				CreateBack (wid * (ch + 2), wd);
				CreateBack (wid * (ch + 3), wd);
			}
		}
		if (hei == (stateId - 4 - hurdles.Count)) {
			isLoading = false;
			stateId = 999;
		}
	}

	/// <summary>
	/// Like CreateBox, but hole[0..7] gives two gap indexes per side in bottom, left, top, right
	/// order; a vertical side is left out when its first entry is 100.
	/// </summary>
	void CreateBoxMoreHole(int len,int hei,int[] hole){
		float x = 0f;
		float w = 0.27f;
		float horizW = (len + 2) * w - 2;
		float verHei = (hei + 2) * w - 2;

		helperscript.Boundary = new CustomPos ();
		helperscript.Boundary.Fill (horizW, verHei);

		float sp = 0f; 

		if (stateId == 0) {
			CreateLineHorizontalMoreHole (len, x, w,hole[0],hole[1]);
		} else if (stateId == 1) {
			CreateLineVerticalMoreHole (sp, hei, w,hole[2],hole[3]);
		} else if (stateId == 2) {
			x = hei * w;
			CreateLineHorizontalMoreHole (len, x, w,hole[4],hole[5]);
		} else if (stateId == 3) {
			sp = (len - 1) * w;
			CreateLineVerticalMoreHole (sp, hei, 0.27f,hole[6],hole[7]);
		} 

	}

    /// <summary>
    /// Called once per wall step, it recomputes helperscript.Boundary each time: len 20 gives a
    /// width of 22*0.27-2 = 3.94. Step 0 is the bottom row at y 0, step 1 the left column at x 0,
    /// step 2 the top row at y hei*w, step 3 the right column at x (len-1)*w.
    /// </summary>
    void CreateBox(int len,int hei, int[] hole){
        float x = 0f;
        float w = 0.27f;
		float horizW =  (len+2) * w - 2;
		float verHei = (hei + 2) * w - 2;
		helperscript.Boundary = new CustomPos ();
		helperscript.Boundary.Fill (horizW, verHei);

		float sp = 0f;		//starting point

        if (stateId == 0)
        {
			CreateLineHorizontal(len, x, w,hole[0]);
		}
		else if (stateId == 1)
        {
			CreateLineVertical (sp, hei, w,hole[1]);
        }
        else if (stateId == 2)
        {
			x = hei*w;
			CreateLineHorizontal (len, x , w,hole[2]);
        }
        else if (stateId == 3)
        {
			sp = (len-1)*w;
			CreateLineVertical (sp, hei, 0.27f,hole[3]);
		}
				

    }


	/// <summary>
	/// Each pass adds 4 to ch (ch+=3, then ch++) and places cells ch to ch+3, so a hole only skips
	/// a group when it equals 0, 4, 8 and so on.
	/// </summary>
	void CreateLineHorizontalMoreHole(int len,float y, float width,int hole,int hole2){
		for (int ch = 0; ch < len; ch+=3, ch++) {
			if (ch != hole && ch != hole2) {
				CreateBox (width * ch, y);
				CreateBox (width * (ch + 1), y);
				CreateBox (width * (ch + 2), y);
				CreateBox (width * (ch + 3), y);

			}

		}
	}

	void CreateLineVerticalMoreHole(float startingPoint, int hei, float width, int hole,int hole2){
		if (hole != 100) {

			for (int ch = 0; ch < hei; ch+=3, ch++) {
				if (ch != hole && ch != hole2) {
					CreateBox (startingPoint, width * ch);
					CreateBox (startingPoint, width * (ch + 1));
					CreateBox (startingPoint, width * (ch + 2));
					CreateBox (startingPoint, width * (ch + 3));
				}
			}
		}
	}

	/// <summary>
	/// A hole of 100 leaves out the whole side. Above stage index 29 each group of four cells gets
	/// pieces only at ch and ch+2. Example: len 12 with hole 4 places cells 0-3 and 8-11.
	/// </summary>
	void CreateLineHorizontal(int len,float y, float width,int hole){
		if (hole != 100) {
			if (helperscript.currentStageIndex > 29) {
				for (int ch = 0; ch < len; ch+=3, ch++) {
					if (ch != hole) {

						CreateBox (width * ch, y);
						CreateBox (width * (ch + 2), y);
					}

				}
			}

			else{
				for (int ch = 0; ch < len; ch+=3, ch++) {
					if (ch != hole) {

						CreateBox (width * ch, y);
						CreateBox (width * (ch+1), y);
						CreateBox (width * (ch+2), y);
						CreateBox (width * (ch+3), y);
					}

				}
			}
		}
	}

	/// <summary>
	/// Same layout along y at x startingPoint, after resetting brickpreFab from the stage index.
	/// </summary>
	void CreateLineVertical(float startingPoint, int hei, float width, int hole){
		
			

		if (hole != 100) {
			if (helperscript.currentStageIndex > 29) {
				brickpreFab = tree;
				for (int ch = 0; ch < hei; ch+=3, ch++) {
					
					if (ch != hole) {
						CreateBox (startingPoint, width * ch);
						CreateBox (startingPoint, width * (ch + 2));
					}
				}
			}
			else{
				brickpreFab = brick;
				for (int ch = 0; ch < hei; ch+=3, ch++) {
					
					if (ch != hole) {
						CreateBox (startingPoint, width * ch);
						CreateBox (startingPoint, width * (ch + 1));
						CreateBox (startingPoint, width * (ch + 2));
						CreateBox (startingPoint, width * (ch + 3));
					}
				}
			}
		}
	}

    void CreateLineVerticalCopy(float x,float y)
    {
        GameObject gb = new GameObject("Line " + y.ToString() + x.ToString());
       LineRenderer ln = gb.AddComponent<LineRenderer>();
		ln.SetWidth (0.01F, 0.01F);
		ln.SetColors (Color.red, Color.green);
        ln.SetVertexCount(2);
		Vector3 fr = new Vector3 (x + 0.07f, 0);
		Vector3 fs = new Vector3 (x + 0.07f, y);
        ln.SetPosition(0, fr);
        ln.SetPosition(1, fs);
		gb.gameObject.AddComponent<BoxCollider2D> ();
		Vector2 fo = new Vector2 (0.37f, y);
		gb.gameObject.GetComponent<BoxCollider2D> ().size = fo;
    }

    void CreateLineHorizontalCopy(float x, float y)
    {
        GameObject gb = new GameObject("Line " + y.ToString() + x.ToString());
        LineRenderer ln = gb.AddComponent<LineRenderer>();
        ln.SetWidth(0.01F, 0.01F);
        ln.SetColors(Color.red, Color.green);
        ln.SetVertexCount(2);
        Vector3 fr = new Vector3(0,y + 0.1f);
		Vector3 fs = new Vector3(x , y + 0.1f);
        ln.SetPosition(0, fr);
        ln.SetPosition(1, fs);
        gb.gameObject.AddComponent<BoxCollider2D>();
        Vector2 fo = new Vector2( x, 0.37f);
        gb.gameObject.GetComponent<BoxCollider2D>().size = fo;
    }

    void CreateReflector(float x,float y, float angle)
    {
      GameObject gh=  Instantiate(reflectorL, new Vector3(x, y, 0f),
            Quaternion.Euler(0f, 0f, angle))as GameObject;

    }

    void CreateBack(float x,float y)
    {

		GameObject cObj = Instantiate (backG, new Vector3 (x, y, 2f), Quaternion.identity) as GameObject;

		cObj.name = "brick"+wallID;
		wallID++;
    }
    /// <summary>
    /// Clones whatever brickpreFab holds, so hurdles share the prefab chosen for the walls.
    /// </summary>
    void CreateBox(float x, float y)
    {

		GameObject cObj = Instantiate (brickpreFab, new Vector3 (x, y, 0f), Quaternion.identity) as GameObject;
		
        cObj.name = "brick"+wallID;
        wallID++;
    }
}
