/*
 * Drives one play scene of a cannon game. It aims the cannon from touch, mouse or held buttons,
 * fires a cannonball or missile with a physics push, draws a bouncing aim line, moves dragon or
 * monk obstacles on certain stages, and runs the end-of-round, win, refill, ad, sharing and
 * name-entry flows. Update is the hub: it runs whatever delegate is in updateAction, or else touch
 * handling and the stage timer, and then redraws the laser and moves the obstacles. Most game
 * state lives in static members of helperscript (score, ball count, GameStatus, stage index,
 * doFollowBall), and this class persists it by calling UpdateToConfigValues, then GetConfig and
 * SaveConfig. GameStatus steers the flow: Activate sets it to -1, which Fire requires, and 3, 4, 5
 * and 6 route ad results, bonus unlocks and refills.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Attached to the cannon itself: transform.up is both the firing and the laser direction, and the
/// cannon is aimed by rotating this transform.
/// </summary>
public class cannonscript : MonoBehaviour {

	private GameObject cam;
    /// <summary>
    /// Pointer mode, set by MultiControl and GetNearestMovable: 0 classifies the next press, 2
    /// rotates the pressed turnable object toward the pointer, 3 drags a movable object and 4 spins
    /// one. It returns to 0 on any frame with no press and no Escape.
    /// </summary>
    private int cStatus;
    public GameObject msgBox;
    public GameObject popArrow;
    public GameObject dragonfab;
    public GameObject fireDragonfab;
    public GameObject dragon;
    public GameObject dragon2;
    public GameObject hand;
    public GameObject monkfab;
    public GameObject canfire;
    /// <summary>
    /// Object the pointer is acting on; MoveCannonToPointer and the mode 2, 3 and 4 branches rotate
    /// or move it, so it must be set before they run.
    /// </summary>
    private GameObject currentObj;
    /// <summary>
    /// Movable object picked by a tap; while it is selected it is drawn 0.5 larger and tinted, and
    /// ReleaseReflector undoes both before clearing it.
    /// </summary>
    private GameObject reflectorObj;
    private GameObject popBlow;
    /// <summary>
    /// Shot counter starting at 1; shoot2 increments it, so gameRound minus shotNumber is the
    /// number of shots still allowed this round.
    /// </summary>
    public int shotNumber = 1;
    /// <summary>
    /// Launch force taken from the selected cannon in Start; shoot2 uses it in full (times 1.5 with
    /// the fire feature) and mshoot2 uses half of it.
    /// </summary>
    public float panSpeed;
    /// <summary>
    /// Delegate that Update runs in place of input and the timer: RotateLeft, RotateRight,
    /// ScoreCountAdder, or emptyFunc to freeze input during pauses and animations.
    /// </summary>
    private Action updateAction;
    public bool isLaserOpen;
    /// <summary>
    /// Cannon direction at the last DrawLaser trace; DrawLaser retraces only when transform.up
    /// differs from it, so setting it to zero forces a redraw after a mirror moves or the features
    /// change.
    /// </summary>
    public Vector2 laserinitDirection;
    /// <summary>
    /// Coin bonus added on top of the stage score in Won and BonusWon and shown as the "+" line;
    /// Replay resets it.
    /// </summary>
    public int coinPoints;
    private GameObject mainCanv;
    private GameObject configCanv;
    private GameObject timer;
    private GameObject winCanv;
    private GameObject featCanv;
    private GameObject adOptionCanv;
    private GameObject nameCanv;
    private GameObject timerCanv;
    /// <summary>
    /// Shot budget for the round, seeded from staticdatascript.gameRounds(). Activate overrides it:
    /// 6 when GameStatus is 2, BallCount()+2 after a continue, and 999 on the bonus level.
    /// </summary>
    private int gameRound=staticdatascript.gameRounds();
    /// <summary>
    /// Position at the last turn; FlyDragon measures the distance from it to decide when to turn
    /// again. DragonCheck sets it to the origin, so the first leg is measured from there.
    /// </summary>
    private Vector3 dragonLast;
    /// <summary>
    /// Set once an obstacle exists; it stops DragonCheck from spawning a second one and makes
    /// Update call FlyDragon.
    /// </summary>
    public bool isDragon;
    /// <summary>
    /// Obstacle heading. FlyDragon maps 0, 1, 2 and 3 to z rotations 0, 270, 180 and 90, and
    /// because Translate moves along local up these headings move up, right, down and left.
    /// </summary>
    private int dragonDirec;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public GameObject enemyObject;
    private GameObject btnFire;
    private GameObject btnFire2;
    private GameObject refillBtn;
    private Text timerText;
    public LineRenderer laserRenderer;
    /// <summary>
    /// Score count-up coroutine started through CountTo; Replay and nextStage stop it before
    /// leaving.
    /// </summary>
    private Coroutine corout;
    /// <summary>
    /// Help-hand coroutine started by HelpBtn.
    /// </summary>
    private Coroutine coroutSec;
    
    /// <summary>
    /// Caches scene objects by name before hiding them, because GameObject.Find only returns active
    /// objects; after these SetActive(false) calls the canvases are reachable only through these
    /// fields.
    /// </summary>
    void Start () {
    	// Time.timeScale carries over between scene loads and several paths here set it to 0, so
    	// it is restored when the scene starts.
    	Time.timeScale =1;
        mainCanv =  GameObject.Find("Canvas");
        configCanv = GameObject.Find("configCanvas");
        winCanv = GameObject.Find("winCanvas");
        cam =  GameObject.Find("Main Camera");
        popArrow = GameObject.Find("popArrow");
        featCanv = GameObject.Find("featCanvas");
        adOptionCanv = GameObject.Find("adOptionCanvas");
        nameCanv = GameObject.Find("NameCanvas");
        timerCanv = GameObject.Find("timerCanvas");
        Star1 = GameObject.Find("st1");
        Star2 = GameObject.Find("st2");
        Star3 = GameObject.Find("st3");
        btnFire = GameObject.Find("ButtonFire");
        btnFire2 = GameObject.Find("ButtonFire2");
        refillBtn = GameObject.Find("refillBtn");
        popBlow = GameObject.Find("popBlow");
        updateAction = null;
        configCanv.SetActive(false);
        winCanv.SetActive(false);
        featCanv.SetActive(false);
        btnFire2.SetActive(false);
        // popBlow is the only object found here that is null-checked before use.
        if(popBlow != null){
            popBlow.SetActive(false);
        }
        adOptionCanv.SetActive(false);
        nameCanv.SetActive(false);
        timerCanv.SetActive(false);
        LastConfig cfg = helperscript.GetConfig();
        // The arrow that points to the features panel appears only when the saved config lists at
        // least one unlocked feature.
        if(cfg.features.Length>0){
            popArrow.SetActive(true);
        }else{
            popArrow.SetActive(false);
        }
        // Also called from Activate. enemyObject is looked up only in Activate, so this first call
        // spawns nothing unless enemyObject was assigned in the scene, and isDragon prevents a
        // second spawn.
        DragonCheck();
        // gameTime drives the fading stars, the score multiplier and the star count, so it starts
        // from zero in each scene.
        helperscript.gameTime =0;
        // Called for its side effect, which may force an ad to preload; the result is ignored.
        IsAdReady();
        // Falls back to cannon 1's defaults when no cannon is chosen, because turret speed, laser
        // limit and launch force are all read from cannConn.
        if(helperscript.cannConn==null){
            helperscript.cannConn = helperscript.DefaultCannon(1);
        }
        panSpeed =helperscript.cannConn.panSpeed;
    }

    void Update () {
        // While a rotate button is held, or a pause is active, updateAction replaces touch handling
        // and the timer.
        if(updateAction!=null){
            updateAction();
        }else{
            // While a shot is being followed, aiming input and the clock both stop.
            if(!helperscript.doFollowBall){
            MultiControl();
            Timer();
            }
        }
        // DrawLaser runs every frame but does nothing unless the aim has changed.
        if(isLaserOpen==true){
            DrawLaser();
        }
        if(isDragon){
            FlyDragon();
        }
    }


    /*Game progress*/
    private void Timer()
    {
        // Level 11 is the untimed bonus level; hiding the main canvas for the intro, pause or
        // menus also stops the clock.
        if (mainCanv.activeSelf && Application.loadedLevel!=11)
        {   
            helperscript.gameTime+=Time.deltaTime;
             HideStars(helperscript.gameTime);
            helperscript.SetButtonValue("timer",helperscript.toMMSS(helperscript.gameTime)); 
            
        }
    }
    /// <summary>
    /// Fades one star per time band, each from opaque to clear: star 3 over 0 to 10 s, star 2 over
    /// 10 to 30 s, star 1 over 30 to 120 s. At 15 s, star 2's alpha is 1 - 5/20 = 0.75. After 120 s
    /// no star changes.
    /// </summary>
    private void HideStars(float time){
    if(time<10){
        Color newCol = Star3.GetComponent<Image>().color;
        newCol.a=1-(time)/10;
        Star3.GetComponent<Image>().color = newCol;
    }else if(time<30){
        Color newCol = Star2.GetComponent<Image>().color;
        newCol.a=1-(time-10)/(20);
        Star2.GetComponent<Image>().color = newCol;
    }else if(time<120){
        Color newCol = Star1.GetComponent<Image>().color;
        newCol.a=1-(time-30)/(90);
        Star1.GetComponent<Image>().color = newCol;
    }
    }
    /// <summary>
    /// Prepares the stage for shooting when a round starts or resumes, ending with GameStatus -1 so
    /// Fire is allowed; level 11 is sent to BonusActivate instead.
    /// </summary>
    public void Activate(){
        // Looked up here rather than in Start; DragonCheck below places the obstacles relative to
        // it.
        enemyObject = GameObject.Find("enemy");
         if(Application.loadedLevel==11){
            BonusActivate();
                 helperscript.SetButtonValue("scorer",helperscript.score.ToString());
            return;
        }
        if(helperscript.GetFeatures(false).Laser){
            OpenLaser();
        }
        // GameStatus 2 and 3 start with a fresh shot budget, and the replay control is hidden for
        // the continued round.
        if(helperscript.GameStatus==2){
            gameRound=6;
            helperscript.SActive("replay",false);
        }
        if(helperscript.GameStatus ==3){
            // After a continue the budget is the remaining balls plus two; for example, 4 balls
            // give gameRound 6.
            if(staticdatascript.isAdFree){
            gameRound=helperscript.BallCount()+2;
            helperscript.SActive("replay",false);
            }else{
            helperscript.LogScreen("Ad for continue play");    
            gameRound=helperscript.BallCount()+2;
            helperscript.SActive("replay",false);
            }
        }
        // With no balls left, the time is stamped into the saved config and the refill screen
        // opens instead of the shot counter being updated.
        if(helperscript.BallCount()<1){
            helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
            cfg.lastDt=DateTime.Now;
            helperscript.SaveConfig(cfg);
            NoFireLeft();
        }else{
            Features feat =helperscript.GetFeatures(false);
            ReflectShotCount(feat);
        }
            // -1 is the ready state that Fire checks.
            helperscript.GameStatus =-1;
        GameObject loade = GameObject.Find("loading");
        if(loade != null){
            loade.SetActive(false);
        }
        helperscript.SetButtonValue("scorer",helperscript.score.ToString());
        DragonCheck();
        // On the first stage the intro stays up and the game is paused until HideIntro resumes it.
        if(helperscript.currentStageIndex==0){
            mainCanv.SetActive(false);
            Time.timeScale=0;
        }else{
        helperscript.SActive("introCanvas",false);
        }
    }
    /// <summary>
    /// Bonus setup: a 999-shot budget with the laser always on, and the intro text is replaced when
    /// the level has no coins.
    /// </summary>
    private void BonusActivate()
    {
        // Makes HelpBtn and HideIntro show the features hint on the bonus level.
        helperscript.featuresNotice = true;
        gameRound = 999;
        OpenLaser();
        Features feat = helperscript.GetFeatures(false);
        ReflectShotCount(feat);
        helperscript.GameStatus = -1;
        GameObject loade = GameObject.Find("loading");
        if (loade != null)
        {
            loade.SetActive(false);
        }
       DragonCheck();
        GameObject[] gos = GameObject.FindGameObjectsWithTag("coin");
        if (gos.Length == 0)
        {
            helperscript.SetText("Text1Intro", "Practice as much as you want.\n\nYou have :\n-Unlimited fire rounds\n-Unlimited power ups\n\nDestroy enemy in the last");
        }
        // The same pause as stage 0 in Activate, waiting for HideIntro.
        mainCanv.SetActive(false);
        Time.timeScale = 0;

    }
    public void OpenLaser(){
        isLaserOpen=true;
    }
    /// <summary>
    /// Hides the aim line by emptying the shared LineRenderer; with isLaserOpen false, Update stops
    /// redrawing it.
    /// </summary>
    public void CloseLaser(){
        isLaserOpen=false;
        laserRenderer = GetLaserRenderer();
        laserRenderer.SetVertexCount(0);
    }
    /*Game progress*/

    /* Helpers*/
    //general control
    void MultiControl(){
        // Handles one frame of pointer input. A press is a touch in its Began phase, or any frame
        // in which the left mouse button is down. In mode 0 it raycasts at the pointer and decides
        // by tag what the press means; in modes 2 to 4 it keeps acting on the chosen object while
        // the press lasts.
        Vector2 pointerPos;
		if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
		|| Input.GetMouseButton(0))
		{
            // Converts the screen position to world space; the first touch takes priority over the
            // mouse.
            pointerPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);
            if(cStatus==0){
                // A zero-length ray returns only the collider under the point.
                RaycastHit2D hit = Physics2D.Raycast(pointerPos, Vector2.zero);
                if(hit.collider != null){
                currentObj = hit.collider.gameObject;
                    // Pressing a movable picks the nearest one within 1 unit, which also sets mode
                    // 3 or 4. If another object is already selected it is deselected instead, and
                    // if nothing is selected the pick becomes the selection.
                    if(currentObj.tag =="movable"){
                        currentObj = GetNearestMovable(pointerPos); 
                       if(reflectorObj!=null && reflectorObj!=currentObj){
                            DoUndoReflector(false);
                      }else if(reflectorObj==null){
                            DoUndoReflector(true);
                      }
                        
                    }else if(currentObj.tag =="turnable"){
                        // A turnable press enters mode 2, which keeps rotating that object toward
                        // the pointer until release, and drops any selection.
                        cStatus=2;
                      if(reflectorObj!=null){
                            DoUndoReflector(false);
                      }
                    }else if(currentObj.tag =="msg"){
                        // Tapping a message box dismisses it.
                        Destroy(currentObj);
                    }
                    else if(EventSystem.current.IsPointerOverGameObject()){
                         if(IsButtonBeneath()==false){
                        cStatus=0;
                        currentObj = this.gameObject;
                        MoveCannonToPointer(pointerPos);
                        }
                        currentObj=null;
                    }
                } else{
                    // Pressing empty space aims the cannon only when nothing is selected; with a
                    // selection, the press only deselects.
                    if(reflectorObj==null){
                        if(EventSystem.current.IsPointerOverGameObject()){
                            if(IsButtonBeneath()==false){
                                cStatus=0;
                                currentObj = this.gameObject;
                                MoveCannonToPointer(pointerPos);
                            }
                            currentObj=null;
                        }else if(IsButtonBeneath()==false){
                            currentObj = this.gameObject;
                            MoveCannonToPointer(pointerPos);
                            currentObj=null;
                        }
                    }else{
                           DoUndoReflector(false);
                        }
                    }
            // Any mode-0 press clears help messages and help hands.
            DestroyMsgs();
            }
            else if(cStatus ==4){
            		// Mode 4 sets the movable's rotation to the angle from the pointer to the
            		// object; zeroing laserinitDirection makes DrawLaser retrace the bounce.
            		float angle =AngleBetweenTwoPoints(currentObj.transform.position, pointerPos);
					 currentObj.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, angle));
                     laserinitDirection = new Vector2(0,0);
            }else if(cStatus ==3){
                // Mode 3 moves the movable's centre to the pointer on the z = 0 plane.
                currentObj.transform.position = new Vector3(pointerPos.x,pointerPos.y,0);
                laserinitDirection = new Vector2(0,0);
            }else if(cStatus ==2){
                    MoveCannonToPointer(pointerPos);
            }
		}
        else if(  Input.GetKeyDown( KeyCode.Escape ) ){
            // The Android back key reports as Escape in Unity, so it leaves the stage through
            // Back.
            Back();
        }else{
							// On release the mode returns to 0, so the next press is classified
							// again.
							cStatus=0;
                            currentObj=null;
                            
                }
    
       
    }
    /// <summary>
    /// Selects currentObj when asked to and when it exists; otherwise it starts releasing the
    /// current selection. The 0.5 scale added here is removed by ReleaseReflector in five 0.1
    /// steps.
    /// </summary>
    void DoUndoReflector(bool doSelect){
        if(doSelect==true && currentObj !=null){
           musicscript.Play("click",1);
            reflectorObj = currentObj;
            reflectorObj.transform.localScale+=new Vector3(0.5f,0.5f,0f);
                     reflectorObj.GetComponent<SpriteRenderer>().color = new Color(1f,0.5f,0.5f);
        }else if(reflectorObj!=null){
             musicscript.Play("click",1);
            StartCoroutine(ReleaseReflector());
            }
    }
    /// <summary>
    /// True only for a touch that is over UI while the EventSystem's selected object has a Button;
    /// mouse input always gives false.
    /// </summary>
    private bool IsButtonBeneath(){
        if(Input.touchCount>0){
            if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)){
                if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponent<Button>() != null){
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Turns currentObj so its local up points at the pointer. AngleBetweenTwoPoints gives the
    /// direction from the pointer to the object, and adding 90 converts it to the z rotation of up.
    /// Example: object at (0,0), pointer at (1,0): atan2(0,-1) is 180, plus 90 is 270, and a 270
    /// rotation turns up (0,1) into (1,0).
    /// </summary>
    private void MoveCannonToPointer(Vector2 pointer){
        
                    float angle =AngleBetweenTwoPoints(currentObj.transform.position,pointer)+90;
					 currentObj.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, angle));

                        
    }
    /// <summary>
    /// Finds the "movable" object nearest the pointer and sets the mode as well. Within 0.5 units
    /// the object is dragged (mode 3), within 1.0 it is spun (mode 4), and farther away the result
    /// is null and cStatus is left unchanged.
    /// </summary>
    private  GameObject GetNearestMovable(Vector2 pointer){
        GameObject[] gos= GameObject.FindGameObjectsWithTag("movable");
        float nearestDistance=100f;
        GameObject nearest = null;
        foreach(GameObject go in gos){
            float distance = Vector2.Distance(pointer ,go.transform.position);
            if(distance<nearestDistance){
                nearestDistance=distance;
                nearest= go;
            }
        }
        if(nearestDistance<0.5){
        cStatus=3;
        return nearest;
        }else{
            if(nearestDistance<1.0f){
        cStatus=4;
        return nearest;
        }
        }
        return null;
        
    } 
    /// <summary>
    /// Destroying the "hands" objects also ends HandMove, which stops once its hand is gone.
    /// </summary>
    void DestroyMsgs(){
         GameObject[] gos= GameObject.FindGameObjectsWithTag("msg");
        foreach(GameObject go in gos){
             Destroy(go);
        }
         gos= GameObject.FindGameObjectsWithTag("hands");
        foreach(GameObject go in gos){
             Destroy(go);
        }
    }
    /* Helpers*/

    /* Buttons*/
    public void HelpBtn(){
        // Shows one help hint. That is the features hand when featuresNotice is set, otherwise a
        // drag hint beside the first movable, otherwise a rotate hint above the cannon. Earlier
        // hints are cleared first so repeated presses do not stack.
        GameObject[] gos= GameObject.FindGameObjectsWithTag("movable");
        DestroyMsgs();
        if(helperscript.featuresNotice){
            // The hand points at a fixed spot near the features control, one unit higher on the
            // bonus level.
            float handY =6.5f;
            if(Application.loadedLevel==11){
                handY=7.5f;
            }
            GameObject h = Instantiate(hand,new Vector3(3.5f,handY,-5),Quaternion.identity) as GameObject;
                h.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,220));
                        // HandMove offsets are relative to the hand's start, so this hand slides
                        // 0.2 units right and snaps back, over and over.
                        coroutSec=StartCoroutine(HandMove(0.2f,0,h,10));
        }else if(gos.Length>0){
            // Only the first movable returned by the tag search gets the hint.
            GameObject mirror = gos[0];
                GameObject msgo =  Instantiate(msgBox,new Vector3(mirror.transform.position.x+0.2f , mirror.transform.position.y+1f ,0 ),Quaternion.identity) as GameObject;
                TextMesh msg = (TextMesh)msgo.GetComponentInChildren(typeof(TextMesh));
                msg.text ="Drag from centre\nto move , drag from\n corners to turn";
                GameObject h = Instantiate(hand,new Vector3(mirror.transform.position.x+0.6f , mirror.transform.position.y-0.4f ,-5),Quaternion.identity) as GameObject;
                        // The hand moves one unit on each axis, a diagonal drag motion.
                        coroutSec=StartCoroutine(HandMove(1,1,h,2));
        }else{
            GameObject msgo =  Instantiate(msgBox,new Vector3(transform.position.x , transform.position.y+2f ,0 ),Quaternion.identity) as GameObject;
                TextMesh msg = (TextMesh)msgo.GetComponentInChildren(typeof(TextMesh));
                msg.text="Touch or drag to rotate \ncannon or use arrow \nkeys";
                 GameObject h = Instantiate(hand,new Vector3(transform.position.x+0.6f , transform.position.y+0.7f ,-5),Quaternion.identity) as GameObject;
                 coroutSec=StartCoroutine(HandMove(1,0,h,2));
        }
    }
    /// <summary>
    /// Places the bonus explanation at a fixed world point, not relative to the cannon.
    /// </summary>
    void BonusHelpBtn(){
                    GameObject msgo =  Instantiate(msgBox,new Vector3(2.5f , 1.5f ,-5 ),Quaternion.identity) as GameObject;
                TextMesh msg = (TextMesh)msgo.GetComponentInChildren(typeof(TextMesh));
                        msg.text ="Unlimited fires and powerups \nplay and get hold of it.\nPress Done to continue";
                

    }
	/// <summary>
	/// Called when a rotate button is released; clearing updateAction gives control back to
	/// MultiControl and the timer.
	/// </summary>
	public void PointerUp(){
        updateAction = null;
    }
    /// <summary>
    /// While the button is held, RotateRight replaces MultiControl and Timer each frame, so the
    /// clock does not advance during button rotation.
    /// </summary>
    public void Right(){
        updateAction = RotateRight;
         DestroyMsgs();
    }
	public void Left(){
        updateAction = RotateLeft;
         DestroyMsgs();
    }
	/// <summary>
	/// Turns the cannon counter-clockwise by turretSpeed degrees per frame, not per second; the
	/// time-scale check stops turning while paused.
	/// </summary>
	public void RotateLeft ()
	{
		if(Time.timeScale >0){
            transform.Rotate (0.0f, 0.0f,helperscript.cannConn.turretSpeed);
		}
	}

	/// <summary>
	/// Same as RotateLeft with a negative angle, so it turns clockwise.
	/// </summary>
	public void RotateRight ()
	{
		if(Time.timeScale >0){
			transform.Rotate (0.0f, 0.0f, -helperscript.cannConn.turretSpeed);}
	}
    /// <summary>
    /// Fires the missile instead of a cannonball. The path is recorded first, wallscript creates
    /// the missile and it is found by name, then it is launched and the IsMissile feature is used
    /// up so the normal fire button returns.
    /// </summary>
    public void MissileFire(){
        DrawBackLaser();
        cam.GetComponent<wallscript>().InitiateMissile();
        GameObject missile = GameObject.Find("missile");
        // doFollowBall is set before launching, so input and the timer stop while the missile
        // flies.
        if(!helperscript.doFollowBall && missile!=null){
            helperscript.doFollowBall=true;

            GameObject[] gos= GameObject.FindGameObjectsWithTag("msg");
            foreach(GameObject go in gos){
                Destroy(go);
            }

            // The missile is placed on the cannon before mshoot2 pushes it.
            missile.transform.position = new Vector3 (transform.position.x, transform.position.y , 0f);
			mshoot2 ();
            btnFire2.SetActive(false);
            btnFire.SetActive(true);
            Features feat = helperscript.GetFeatures(false);
            // Using up the feature makes the missile one-shot; ReflectFeatures shows btnFire2 only
            // while IsMissile is set.
            feat.IsMissile = false;
            helperscript.SetFeatures(feat);
        }
    }
    /// <summary>
    /// Pushes the missile along the cannon's up with half of panSpeed (panSpeed 400 gives 200);
    /// nothing happens while paused.
    /// </summary>
    public void mshoot2()
    {
        GameObject missile = GameObject.Find("missile");
        
        if (Time.timeScale > 0)
		{ 

			musicscript.Play("missileSound", 1f);
			float force = panSpeed/2;
			missile.transform.rotation = transform.rotation;
				
				missile.GetComponent<Rigidbody2D>().AddForce (transform.up * force);
                     
		}
    }
	/// <summary>
	/// Fires only when no shot is being followed and GameStatus is -1, as set by Activate.
	/// wallscript creates the ball, which is found by the name "cannonball" and placed on the
	/// cannon before shoot2 pushes it.
	/// </summary>
	public void Fire(){
        if(!helperscript.doFollowBall && helperscript.GameStatus==-1){
        cam.GetComponent<wallscript>().InitiateCannonBall();
        GameObject ball = GameObject.Find("cannonball");
        if(ball!=null){
                GameObject[] gos= GameObject.FindGameObjectsWithTag("msg");
                foreach(GameObject go in gos){
                    Destroy(go);
                }
                ball.transform.position = new Vector3 (transform.position.x, transform.position.y , 0f);
				shoot2 ();
                // popBlow appears once a ball is in play; BlowSelf hides it again.
                if(popBlow!=null){
                        popBlow.SetActive(true);
                }
            }
        }
	}
    
    /* Cannoooooon balllllll*/
	public void shoot2()
	{
        // Does the shot bookkeeping and the launch. It plays the muzzle effect and sound and runs
        // the hidden path trace, then spends one ball, advances the shot counter and saves the
        // config before applying the force.
        GameObject bll = GameObject.Find("cannonball");
		if (Time.timeScale > 0 && bll != null)
		{ 
            ShowCanFire();
			musicscript.Play("fireSound", 1f);
			float force = panSpeed;
        // DrawBackLaser runs before the ball moves, so helperscript.wayPointList holds the bounce
        // points for this exact aim. It shares the aim LineRenderer and leaves it at zero width.
        DrawBackLaser();
		// Incrementing before ReflectShotCount makes the counter show the shots left after this
		// one.
		shotNumber+=1;
        helperscript.BallCountChange(-1);
        helperscript.lastDT = DateTime.Now;
        helperscript.UpdateToConfigValues();
        Features feat = helperscript.GetFeatures(false);
         ReflectShotCount(feat);
				// The launch direction is passed to the ball's playerscript.
				bll.GetComponent<playerscript>().lastDirec=transform.up;

				// The fire-ball feature multiplies the push by 1.5, so panSpeed 400 becomes 600.
				if(helperscript.GetFeatures(false).IsFireB){
					force*=1.5f;
                        musicscript.Play("fireEff", 1f);
				}
            
				bll.GetComponent<Rigidbody2D>().AddForce (transform.up * force);
                     
		}
	}

    /// <summary>
    /// Shows the ball count, and shows the refill button only at 6 balls or fewer.
    /// </summary>
    public void FirePowerReflect(){
        int ballnum =helperscript.BallCount();
        helperscript.SetText("firePLeftTxt",ballnum.ToString());
        if(helperscript.BallCount()>6){
            refillBtn.SetActive(false);
        }else{
            refillBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns the muzzle effect a little beyond the laser start, 1.6 or 1.35 units along up
    /// depending on the cannon, using the cannon's rotation.
    /// </summary>
    private void ShowCanFire(){
        Vector2 ray = GetCannonInitialPosForCanFire();
         Instantiate(canfire,new Vector3(ray.x , ray.y,-5),transform.rotation);   
    }
    /* Cannoooooon balllllll*/
/*Lasers*/
 public void DrawBackLaser(){
        Vector2 direction = transform.up;
        // A new list is made for each shot, so waypoints from earlier shots are dropped.
        helperscript.wayPointList = new List<wayPoint>();
        int maximumPoints = 500;
        float laserLength = 0.1f;
        int count =1;
        int indexPosition=1;
        bool loop = true;
        Vector2 ray = GetCannonInitialPosForLaser();
        Vector2 ray2 = ray;
        LineRenderer lrender = gameObject.GetComponent<LineRenderer>();
            if (lrender != null) 
                laserRenderer = lrender;
            else 
                laserRenderer = gameObject.AddComponent<LineRenderer>();
        // Clearing the line and then setting one vertex restarts it at the muzzle.
        laserRenderer.SetVertexCount(0);
        laserRenderer.SetVertexCount(1);
        laserRenderer.SetPosition(0, (Vector3) ray);
        laserRenderer.sortingLayerName = "OnTop";
        laserRenderer.sortingOrder = 5;
        laserRenderer.SetColors(Color.red, Color.red);
        // Zero width keeps this trace invisible while it uses the same renderer as the aim line.
        laserRenderer.SetWidth(0f,0f);
        laserRenderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));

        while(loop){
            RaycastHit2D hit = Physics2D.Raycast(ray2, direction , laserLength);
            // The cannon (matched by name) and colliders with these tags are ignored, so the ray
            // steps straight through them.
            if(hit && hit.transform.name != transform.name && hit.transform.tag !="msg" && hit.transform.tag !="coin" && hit.transform.tag !="dragon" && hit.transform.tag !="monk" && hit.transform.tag !="ballBlaster"&& hit.transform.tag !="rounds"){
                count++;
                indexPosition++;
                laserRenderer.useWorldSpace = true;
                laserRenderer.SetVertexCount(indexPosition);
                Vector2 nrml = new Vector2();
                // Brick normals are rounded to whole numbers per axis, so bounces come off a clean
                // horizontal or vertical face; (0.98, 0.17) becomes (1, 0). Convert.ToInt32 rounds
                // halves to the even neighbour.
                if (hit.transform.tag=="brick"){
                    nrml.x = System.Convert.ToInt32 (hit.normal.x);
                    nrml.y = System.Convert.ToInt32 (hit.normal.y);
                }else{
                nrml.x= hit.normal.x;
                nrml.y = hit.normal.y;
                }
                ray2 = hit.point;
                // Vector3.Reflect mirrors the heading about the normal; (1,-1) off a floor with
                // normal (0,1) leaves as (1,1).
                direction = Vector3.Reflect(direction,nrml);
                    
                // The next ray starts 0.01 units along the new heading, so it does not begin on
                // the surface just hit and report that surface again.
                Vector2 pt = new Vector2(){x = hit.point.x,y = hit.point.y} + direction * 0.01f;
                wayPoint wPoint = new wayPoint(direction,hit.point);
                helperscript.wayPointList.Add(wPoint);
                    laserRenderer.SetPosition(indexPosition-1,(Vector3)pt);
                ray2 = pt;
            }else{
                // With no hit within 0.1 units, the path simply advances one step.
                count++;
                indexPosition++;
                laserRenderer.SetVertexCount(indexPosition);
                Vector2 pt = ray2 + direction.normalized * laserLength;
                laserRenderer.SetPosition(indexPosition-1,(Vector3)pt);
                ray2 = pt;
            }
            if(count>maximumPoints){
                loop = false;
            }
        }
    }
    /// <summary>
    /// Draws the visible aim line with the same stepping and reflection as DrawBackLaser. It is
    /// limited to laserLimit steps of 0.1 units (a limit of 20 reaches 2 units on a straight run)
    /// and fades from half-transparent red to clear. It redraws only when the aim changed since the
    /// last trace, no shot is being followed and the limit is positive.
    /// </summary>
    public void DrawLaser()
    {
        Vector2 direction = transform.up;
        if(!helperscript.doFollowBall && laserinitDirection!=direction && helperscript.cannConn.laserLimit>0){
            int weight = helperscript.cannConn.laserLimit;
        float laserLength = 0.1f;
        int count =1;
        int indexPosition=1;
        bool loop = true;
        // Remembering the traced direction is what lets later frames skip the work.
        laserinitDirection = new Vector2(direction.x,direction.y);
        Vector2 ray = GetCannonInitialPosForLaser();
        Vector2 ray2 = ray;
        
        laserRenderer = GetLaserRenderer();
        laserRenderer.SetVertexCount(1);
        laserRenderer.SetPosition(0, (Vector3) ray);
        laserRenderer.sortingLayerName = "OnTop";
        laserRenderer.sortingOrder = 5;
        Color c1 = Color.red;
        c1 = new Color(1f,0f,0f,0.5f);
        laserRenderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
        Color c2 = new Color(1,0,0,0);
        laserRenderer.sortingOrder=0;
        laserRenderer.SetColors(c1, c2);
        laserRenderer.SetWidth(0.1f,0.1f);

        while(loop){
            RaycastHit2D hit = Physics2D.Raycast(ray2, direction, laserLength);
            laserRenderer.SetWidth(0.1f,0.1f);
            if(hit && hit.transform.name != transform.name && hit.transform.tag !="msg" && hit.transform.tag !="coin" && hit.transform.tag !="dragon" && hit.transform.tag !="monk" && hit.transform.tag !="ballBlaster"&& hit.transform.tag !="rounds"){
                count++;
                indexPosition++;
                laserRenderer.useWorldSpace = true;
                laserRenderer.SetVertexCount(indexPosition);
                Vector2 nrml =new Vector2();
                if (hit.transform.tag=="brick"){
                    nrml.x = System.Convert.ToInt32 (hit.normal.x);
                    nrml.y = System.Convert.ToInt32 (hit.normal.y);
                }else{
                nrml.x= hit.normal.x;
                nrml.y = hit.normal.y;
                }
                ray2 = hit.point;
                direction = Vector3.Reflect(direction,nrml);
                
                Vector2 pt = new Vector2(){x = hit.point.x,y = hit.point.y} + direction * 0.01f;
                    laserRenderer.SetPosition(indexPosition-1,(Vector3)pt);
                ray2 = pt;
            }else{
                count++;
                indexPosition++;
                laserRenderer.SetVertexCount(indexPosition);
                Vector2 pt = ray2 + direction.normalized * laserLength;
                laserRenderer.SetPosition(indexPosition-1,(Vector3)pt);
                ray2 = pt;
            }
            // Stops once count passes the limit; count starts at 1, so a limit of n gives n steps.
            if(count>weight){
                loop = false;
            }
        }
        }
    }
    
    /*Lasers*/

    /*Dragon*/
    public void DragonCheck(){
        // Spawns the moving obstacle for certain stage ranges: one dragon for stage indexes 20 to
        // 29 (the fire dragon from 24), two monks for 50 to 54, and one monk for 55 to 59. Each is
        // created at the initial camera point and then placed relative to the enemy with a
        // starting rotation and heading.
        if(!isDragon && helperscript.currentStageIndex>19 && helperscript.currentStageIndex<30){
            GameObject enemy = enemyObject;
            // Nothing spawns without an enemy, and isDragon stays false, so a later call can try
            // again.
            if(enemy!=null){
                if(helperscript.currentStageIndex>23){
                    dragon = Instantiate(fireDragonfab,new Vector3(helperscript.initCam.x , helperscript.initCam.y ,-5 ),Quaternion.identity) as GameObject;
                }else{
            dragon = Instantiate(dragonfab,new Vector3(helperscript.initCam.x , helperscript.initCam.y ,-5 ),Quaternion.identity) as GameObject;
                }
            isDragon=true;
            Vector3 enemyPos = enemy.transform.position;
            Vector3 pos;
            // Start offsets and headings are set per stage; for example, stage 23 starts 1.5 units
            // right of and 1.5 units above the enemy, heading up.
            if(helperscript.currentStageIndex ==20){
                pos = new Vector3(enemyPos.x-1.5f , enemyPos.y+1.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=3;
            }else if(helperscript.currentStageIndex ==21){
                pos = new Vector3(enemyPos.x-1.5f , enemyPos.y+1.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=3;
            }
            else if(helperscript.currentStageIndex ==22){
                pos = new Vector3(enemyPos.x-1.5f , enemyPos.y+1.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=0;
            }
            else if(helperscript.currentStageIndex ==23){
                pos = new Vector3(enemyPos.x+1.5f , enemyPos.y+1.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=0;
            }
            else if(helperscript.currentStageIndex ==24){
                 pos = new Vector3(enemyPos.x +1f , enemyPos.y+1f ,dragon.transform.position.z );
                // From stage 24, FlyDragon sweeps the dragon in arcs, so this rotation is where
                // the arc begins.
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270f));
                dragonDirec =2;
            }
            else if(helperscript.currentStageIndex ==25){
                pos = new Vector3(enemyPos.x -1f , enemyPos.y-0.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180f));
                dragonDirec =2;
            }
            else if(helperscript.currentStageIndex ==26 || helperscript.currentStageIndex==29){
                pos = new Vector3(enemyPos.x +1f , enemyPos.y-0.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0f));
                dragonDirec=1;
            }
            else if(helperscript.currentStageIndex ==27){
                pos = new Vector3(enemyPos.x +1f , enemyPos.y-0.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180f));
                dragonDirec=2;
            }
            else if(helperscript.currentStageIndex ==28){
                pos = new Vector3(enemyPos.x -1f , enemyPos.y+1f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0f));
                dragonDirec=1;
                
            }
            else{
            pos = new Vector3(enemyPos.x -1.5f , enemyPos.y-1.5f ,dragon.transform.position.z );
            dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
            dragonDirec=3;
            }
            dragon.transform.position =pos;
            dragonLast = new Vector3(0f,0f);
            }
        }else if(!isDragon && helperscript.currentStageIndex>49 && helperscript.currentStageIndex<55){
            GameObject enemy = enemyObject;
            if(enemy!=null){
            // Both monks start at the camera point; in FlyDragon the second one is given an
            // opposite or crossing heading.
            dragon = Instantiate(monkfab,new Vector3(helperscript.initCam.x , helperscript.initCam.y ,-5 ),Quaternion.identity) as GameObject;
            dragon2 = Instantiate(monkfab,new Vector3(helperscript.initCam.x , helperscript.initCam.y ,-5 ),Quaternion.identity) as GameObject;
            isDragon=true;
            Vector3 enemyPos = enemy.transform.position;
            Vector3 pos;
            Vector3 pos2;
            if(helperscript.currentStageIndex ==50){
                pos = new Vector3(enemyPos.x - 1.5f , enemyPos.y - 1.2f ,dragon.transform.position.z );
                pos2 = new Vector3(enemyPos.x + 1.5f , enemyPos.y + 1.1f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180f));
                dragonDirec=2;
            }else if(helperscript.currentStageIndex ==52){
                pos = new Vector3(enemyPos.x - 1.5f , enemyPos.y + 3.2f ,dragon.transform.position.z );
                pos2 = new Vector3(enemyPos.x + 0.8f , enemyPos.y + 2f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=3;
            }
            else if(helperscript.currentStageIndex ==53){
                pos = new Vector3(enemyPos.x - 0.5f , enemyPos.y + 1.5f ,dragon.transform.position.z );
                pos2 = new Vector3(enemyPos.x + 1.5f , enemyPos.y + 1.5f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=3;
            }else if(helperscript.currentStageIndex ==54){
                pos = new Vector3(enemyPos.x - 1.5f , enemyPos.y - 1f ,dragon.transform.position.z );
                pos2 = new Vector3(enemyPos.x  + 1.5f , enemyPos.y + 1f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=2;
            }
            else{
            pos = new Vector3(enemyPos.x -1.5f , enemyPos.y-1.5f ,dragon.transform.position.z );
            pos2 = new Vector3(enemyPos.x +1.5f , enemyPos.y+1.2f ,dragon.transform.position.z );
            dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
            dragonDirec=3;
            }
            dragon.transform.position =pos;
            dragon2.transform.position =pos2;
            dragonLast = new Vector3(0f,0f);
            }
        }else if(!isDragon && helperscript.currentStageIndex>54 && helperscript.currentStageIndex<60){
            GameObject enemy = enemyObject;
            if(enemy!=null){
            dragon = Instantiate(monkfab,new Vector3(helperscript.initCam.x , helperscript.initCam.y ,-5 ),Quaternion.identity) as GameObject;
            isDragon=true;
            Vector3 enemyPos = enemy.transform.position;
            Vector3 pos;
            if(helperscript.currentStageIndex ==55){
                pos = new Vector3(enemyPos.x + 2f , enemyPos.y + 1.8f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=2;
            }else if(helperscript.currentStageIndex ==57){
                pos = new Vector3(enemyPos.x + 2f , enemyPos.y - 1f ,dragon.transform.position.z );
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
                dragonDirec=2;
            }
            else{
                Debug.Log("here");
            pos = new Vector3(enemyPos.x -1.5f , enemyPos.y-1.5f ,dragon.transform.position.z );
            dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90f));
            dragonDirec=3;
            }
            dragon.transform.position =pos;
            dragonLast = new Vector3(0f,0f);
            }
        }
    }

    /// <summary>
    /// Chooses the next heading at a turn and records the turn point in dragonLast. Some stages
    /// shuttle between two headings (20, 51 and 52: right and left; 23, 24, 50 and 54: up and down;
    /// 25 and 27: left and down). Stage 21 loops right, down, up, left, and every other stage
    /// cycles left, up, right, down. A heading not listed for a stage is kept.
    /// </summary>
    public void GetDragonNextDirection(){
        Vector3 dPos = dragon.transform.position;
        if(helperscript.currentStageIndex==20){
            if(dragonDirec==1){
                dragonDirec =3;
            }else if(dragonDirec==3){
                dragonDirec =1;
            }
        }else if(helperscript.currentStageIndex==21){
            if(dragonDirec==1){
                dragonDirec =2;
            }else if(dragonDirec ==2){
                dragonDirec =0;
            }else if(dragonDirec ==0){
                dragonDirec =3;
            }else if(dragonDirec==3){
                dragonDirec =1;
            }
        }
        else if(helperscript.currentStageIndex==23){
            if(dragonDirec ==0){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 0;
            }
        }
        else if(helperscript.currentStageIndex==24){
            if(dragonDirec ==0){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 0;
            }
        }
        else if(helperscript.currentStageIndex==25){
            if(dragonDirec ==3){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 3;
            }
        }
        else if(helperscript.currentStageIndex==27){
            if(dragonDirec ==3){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 3;
            }
        }
        else if(helperscript.currentStageIndex==50){
            if(dragonDirec ==0){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 0;
            }
        }else if(helperscript.currentStageIndex==51 || helperscript.currentStageIndex==52){
            if(dragonDirec == 1){
                dragonDirec = 3;
            }else if(dragonDirec==3){
                dragonDirec = 1;
            }
        }else if(helperscript.currentStageIndex==53){
            if(dragonDirec ==0){
                dragonDirec =2;
            }else if(dragonDirec==2){
                dragonDirec= 0;
            }
            // Stage 53 applies both toggles in turn, so up and down swap and right and left swap.
            if(dragonDirec == 1){
                dragonDirec = 3;
            }else if(dragonDirec==3){
                dragonDirec = 1;
            }
        }else if(helperscript.currentStageIndex==54){
            if(dragonDirec==2){
                dragonDirec = 0;
            }else if(dragonDirec==0){
                dragonDirec =2;
            }
        }
        else if(dragonDirec ==3){
            dragonDirec =0;
        }else if(dragonDirec ==0){
            dragonDirec =1;
        }
        else if(dragonDirec ==1){
            dragonDirec =2;
        }
        else if(dragonDirec ==2){
            dragonDirec =3;
        }
        dragonLast = dPos;
    }
    /// <summary>
    /// Moves the obstacle for one frame. On stages 24 to 29 the dragon's rotation sweeps at 20
    /// degrees per second and turns back when the angle leaves its band. Stages 20 to 23 fly
    /// straight legs about 3 units long, 50 to 54 move both monks in 1.8-unit legs at 1.5 times the
    /// speed, and 55 and up steer toward a point ahead of the cannon.
    /// </summary>
    public void FlyDragon(){
        Vector3 dPos = dragon.transform.position;
        if(helperscript.currentStageIndex>23 && helperscript.currentStageIndex<31){
            if(helperscript.currentStageIndex == 24){
                // eulerAngles.z is reported between 0 and 360, so this keeps stage 24's dragon
                // between 180 and 270 degrees, facing between down and right.
                if(dragon.transform.eulerAngles.z >270 || dragon.transform.eulerAngles.z<180){
                    GetDragonNextDirection();
                }
                if(dragonDirec==2){
                    // Heading 2 rotates clockwise and heading 0 counter-clockwise, both at 20
                    // degrees per second.
                    dragon.transform.Rotate(0.0f, 0.0f, -20*Time.smoothDeltaTime);
                }else if(dragonDirec==0){
                    dragon.transform.Rotate(0.0f, 0.0f, 20*Time.smoothDeltaTime);
                }
            }else if(helperscript.currentStageIndex == 25){
                if(dragon.transform.eulerAngles.z <90||dragon.transform.eulerAngles.z>180){
                    GetDragonNextDirection();
                }
                if(dragonDirec==3){
                    dragon.transform.Rotate(0.0f, 0.0f, -20*Time.smoothDeltaTime);
                }else if(dragonDirec==2){
                    dragon.transform.Rotate(0.0f, 0.0f, 20*Time.smoothDeltaTime);
                }
            }
            else if(helperscript.currentStageIndex == 26|| helperscript.currentStageIndex==29){
                if(dragon.transform.eulerAngles.z >0){
                    if(dragon.transform.eulerAngles.z<270){
                        GetDragonNextDirection();
                    }
                }
                if(dragonDirec==1){
                    dragon.transform.Rotate(0.0f, 0.0f, -20*Time.smoothDeltaTime);
                }else if(dragonDirec==0){
                    dragon.transform.Rotate(0.0f, 0.0f, 20*Time.smoothDeltaTime);
                }
            }else if(helperscript.currentStageIndex == 27){
                if(dragon.transform.eulerAngles.z <90||dragon.transform.eulerAngles.z>180){
                    GetDragonNextDirection();
                }
                if(dragonDirec==3){
                    dragon.transform.Rotate(0.0f, 0.0f, -20*Time.smoothDeltaTime);
                }else if(dragonDirec==2){
                    dragon.transform.Rotate(0.0f, 0.0f, 20*Time.smoothDeltaTime);
                }
            }
            else if(helperscript.currentStageIndex == 28){
                if(dragon.transform.eulerAngles.z >0){
                    if(dragon.transform.eulerAngles.z<270){
                        GetDragonNextDirection();
                    }
                }
                if(dragonDirec==1){
                    dragon.transform.Rotate(0.0f, 0.0f, -20*Time.smoothDeltaTime);
                }else if(dragonDirec==0){
                    dragon.transform.Rotate(0.0f, 0.0f, 20*Time.smoothDeltaTime);
                }
            }
        }else{
        // Distance from the last turn point; Vector2.Distance ignores z.
        float dstce = Vector2.Distance(dPos,dragonLast);
        float tm = Time.smoothDeltaTime;
        if(helperscript.currentStageIndex>19 && helperscript.currentStageIndex<30){
        // Beyond 3 units the dragon turns and its animation resumes. Between 2.5 and 3 units it
        // moves at half speed with the animation frozen, for example 0.5 units per second at 2.7
        // units.
        if(dstce > 3){
        GetDragonNextDirection();
        dragon.GetComponent<Animator>().speed=1f;
        }else if(dstce >2.5){
            tm*=0.5f;
            dragon.GetComponent<Animator>().speed=0f;
        }
            if(dragonDirec==0){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0));
            }else if(dragonDirec==1){
                 dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270));
            }else if(dragonDirec==2){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180));
            }else if(dragonDirec==3){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90));
            }
            // Translate moves along local up by default, so the rotation just set decides the
            // direction.
            dragon.transform.Translate(0.0f, tm, 0.0f);
        }else if(helperscript.currentStageIndex<55){
            // Monk legs end beyond 1.8 units, with no slow-down zone.
            if(dstce>1.8){
            GetDragonNextDirection();
            dragon.GetComponent<Animator>().speed=1f;}
            tm*=1.5f;
            // On stage 53 only the right and left headings re-aim the monks, and the second monk
            // then goes down or up.
            if(helperscript.currentStageIndex==53){
                if(dragonDirec==1){
                    dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270));
                    dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180));
                }else if(dragonDirec==3){
                    dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90));
                    dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0));
                }
            }else if(dragonDirec==0){
                // On the other monk stages the second monk always faces the opposite way, so it
                // moves opposite to the first.
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0));
                dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180));
            }else if(dragonDirec==1){
                 dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270));
                dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90));
            }else if(dragonDirec==2){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180));
                dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0));
            }else if(dragonDirec==3){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90));
                dragon2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270));
            }
            dragon2.transform.Translate(0.0f, tm, 0.0f);
            dragon.transform.Translate(0.0f, tm, 0.0f);
        }
        else{
            //trace plr
            if(dstce>1){
            GetDragonNextDirection();
            dragon.GetComponent<Animator>().speed=1f;}
            // Target offset of 3 units along the cannon's aim, relative to the cannon.
            Vector3 up =transform.up*3;
            if(dragon.transform.position == up){
                tm*=1.5f;
            if(dragonDirec==0){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 0));
            }else if(dragonDirec==1){
                 dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 270));
            }else if(dragonDirec==2){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 180));
            }else if(dragonDirec==3){
                dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, 90));
            }
            dragon.transform.Translate(0.0f, tm, 0.0f);
            }else{
                Vector3 drPos = new Vector3(up.x+transform.position.x,up.y+transform.position.y,dragon.transform.position.z);
            // The monk re-aims only when it is more than 0.5 units off on either axis, so it keeps
            // its heading once it is close on both. The +90 makes its up face the target, as in
            // MoveCannonToPointer.
            if((Math.Abs(drPos.x-dragon.transform.position.x))>0.5 || (Math.Abs(drPos.y-dragon.transform.position.y))>0.5){
                float angle =AngleBetweenTwoPoints(dragon.transform.position,drPos)+90;
                 dragon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f, angle));
                
            }
            dragon.transform.Translate(0.0f, tm, 0.0f);
            }
        }
        
        }
        
    }
    /*Dragon*/

/*Ending */
        
        public void ManageEnd(){
            // Decides what follows a finished shot: another shot this round, an offer to continue
            // by watching an ad, or leaving through level 2. The config is saved first, and
            // AdOfferCount grows on every call, so the ad offer needs more than three shot ends.
            helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
            helperscript.SaveConfig(cfg);
            helperscript.AdOfferCount++;
            Features feat = helperscript.GetFeatures(false);
            // Shots remain while gameRound exceeds shotNumber. With gameRound 3 this passes after
            // the first shot (shotNumber 2) and fails after the second (3).
            if(gameRound>shotNumber){
                helperscript.doFollowBall = false;
                helperscript.GameStatus =-1;
                Coroutine crt = null;
                crt = StartCoroutine(blinkZoomMessage("Next hit",crt));
                singeltonscript.MusicIfAllowed();
            }else if(feat!=null && feat.IsShots2 && ((shotNumber-1)<gameRound)){
                      helperscript.doFollowBall = false;
                     helperscript.GameStatus =-1;
                     Coroutine crt = null;
                     crt = StartCoroutine(blinkZoomMessage("Next hit",crt));
                singeltonscript.MusicIfAllowed();
            }else if((!staticdatascript.isAdFree && helperscript.BallCount()>10 && (helperscript.GetBonusLevel()>0 || helperscript.PlayCount()>1)) || (helperscript.BallCount()>6 && helperscript.GetBonusLevel()>0)){ //Ad
                // The continue offer also needs a ready ad, movables on the stage (or stage index
                // 7 or 8), more than 3 balls and more than 4 minutes since the last ad; every
                // other case loads level 2.
                if(IsAdReady() && helperscript.AdOfferCount >3){
                    GameObject[] gos= GameObject.FindGameObjectsWithTag("movable");
                    if(gos.Length>0 || helperscript.currentStageIndex==7 || helperscript.currentStageIndex==8 ){
                        if(helperscript.BallCount()>3){
                            if(DateTime.Now.Subtract(helperscript.lastAdDT).TotalMinutes>4){
                                mainCanv.SetActive(false);
                                adOptionCanv.SetActive(true);
                                Coroutine crt = null;
                                // adCounter runs the countdown on the offer screen; ShowAds and
                                // RejectShowAd end it early by changing GameStatus.
                                crt =StartCoroutine(adCounter(crt));

                            }else{
                                    helperscript.LoadLevelCustom(2);
                                }
                            
                        }else{
                            helperscript.LoadLevelCustom(2);
                        }
                    }else{
                        helperscript.LoadLevelCustom(2);
                    }
                    
                }else{
                    helperscript.LoadLevelCustom(2);
                }
                }else{
                helperscript.LoadLevelCustom(2);
                    }
        }
        /* Ending */

		private Vector2 GetCannonInitialPosForLaser(){
			// Start point of the laser, at the muzzle: 1 unit along up for cannon 1 or 0.8 for
			// cannon 2, shifted 0.05 in x. Any other cannon id leaves the result at the origin.
			// Example: cannon 1 at (2,0) aiming straight up starts at (2.05, 1).
			Vector2 res= new Vector2();
			if(helperscript.cannConn.cannon == 1){
				res.y = transform.position.y+transform.up.y*1;
				res.x = transform.position.x +0.05f+transform.up.x*1;
			}else if(helperscript.cannConn.cannon == 2){
				res.y = transform.position.y+transform.up.y*0.8f;
				res.x = transform.position.x +0.05f+transform.up.x*0.8f;}
			return res;
		}
        private Vector2 GetCannonInitialPosForCanFire(){
			// Built the same way but farther out (1.6 or 1.35 units) for the muzzle effect.
			Vector2 res= new Vector2();
			if(helperscript.cannConn.cannon == 1){
				res.y = transform.position.y+transform.up.y*1.6f;
				res.x = transform.position.x +0.05f+transform.up.x*1.6f;
			}else if(helperscript.cannConn.cannon == 2){
				res.y = transform.position.y+transform.up.y*1.35f;
				res.x = transform.position.x +0.05f+transform.up.x*1.35f;}
			return res;
		}

		/// <summary>
		/// Returns the cannon's LineRenderer, adding one the first time, and caches it in
		/// laserRenderer; DrawLaser, DrawBackLaser and CloseLaser all use this one component.
		/// </summary>
		public LineRenderer GetLaserRenderer(){
			LineRenderer lrender = gameObject.GetComponent<LineRenderer>();
			if (lrender != null) 
                laserRenderer = lrender;
	            else 
	                laserRenderer = gameObject.AddComponent<LineRenderer>();
                return laserRenderer;
		}

		/// <summary>
		/// Angle of (x, y) from the x axis, computed as asin(|y| / length) in degrees, so it lies
		/// between 0 and 90; for negative x it becomes 360 minus that. (1, 1) gives 45 and (-1, 1)
		/// gives 315; a zero vector divides 0 by 0 and gives NaN.
		/// </summary>
		public double GetAngleDifference(float x,float y){
            double hypot = Math.Sqrt(x*x+y*y);
            double sinSquared = (y*y)/(hypot*hypot);
            double res =Math.Sqrt(sinSquared);
            res = Math.Asin(res);
             res = helperscript.RadianToDegree(res);
             if(x<0){
                res =360-res;
             }
             return res;
        }
		/// <summary>
		/// Finds the x leg that goes with height y at angle ang. It converts ang to 90 - ang, or
		/// for ang above 200 to 270 - ang with the result negated, takes the hypotenuse as y / sin,
		/// and returns sqrt(h² - y²). ang 45 with y 1 gives 1; ang 315 with y 1 gives -1.
		/// </summary>
		public float CalculateXAxis(double ang,float y){
            double cangle =ang;
            float res = y;
             bool negative=false;
            if(cangle>200){
                cangle-=270;
                cangle = -cangle;
                        negative=true;
            }else{
            cangle = 90-cangle;}
            
            double rad = helperscript.DegreeToRadian(cangle);
            double hypotenuse = res/Math.Sin(rad);
            double hypotenuseSquared = hypotenuse * hypotenuse;
            double ySquared = res*res;
            double toSqrt = hypotenuseSquared - ySquared;
            double toRes = Math.Sqrt(toSqrt);
            if(negative){
                toRes = -toRes;
            }
            return (float)toRes;
        }

/*general*/
        public void Back()
        {
            // Leaves for the stage menu. It saves, goes through Config (which toggles the pause),
            // then forces normal time and clears doFollowBall and gameTime before loading level 7
            // for stage indexes above 29, or level 3 otherwise.
            helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
            helperscript.SaveConfig(cfg);
            Config();
            helperscript.doFollowBall =false;
            helperscript.gameTime =0;
            Time.timeScale=1;
            if(helperscript.currentStageIndex>29){
                helperscript.LoadLevelCustom(7);
            }else{
            helperscript.LoadLevelCustom(3);}
        }
    /// <summary>
    /// Restarts the stage by loading level 1. If paused, it first closes settings through Config.
    /// From the win screen it resets the time and coins, stops the score animation, and may go to a
    /// reward scene through CheckForGiftFeatures instead.
    /// </summary>
    public void Replay(){
        bool hasFeature =false;
        musicscript.Play("click",1);
        if(Time.timeScale==0){
            Config();
        }else{
            if(winCanv.activeSelf){
                helperscript.gameTime =0;
                coinPoints =0;
                if(corout!=null){
                    StopCoroutine(corout);
                }
                hasFeature = CheckForGiftFeatures();
            }
        }
       if(!hasFeature){
           helperscript.AdOfferCount++;
            helperscript.doFollowBall =false;
            if(helperscript.currentStageIndex>29){
                helperscript.LoadLevelCustom(1);
            }else{
        helperscript.LoadLevelCustom(1);}
       }
        
    }
    /// <summary>
    /// Opens the out-of-balls screen: pauses, mutes, freezes input through emptyFunc and offers
    /// rounds for coins. The ad-free build refills at once instead.
    /// </summary>
    public void NoFireLeft(){
        if(!staticdatascript.isAdFree){
            Time.timeScale=0;
            singeltonscript.MuteMusic();
             updateAction = emptyFunc;
            helperscript.SActive("loading",false);
            timerCanv.SetActive(true);
            mainCanv.SetActive(false);
            if(helperscript.BallCount()<1){
                helperscript.LogEvent("Gameplay","Refill","NoFire");
            }else{
                helperscript.LogEvent("Gameplay","Refill","Balls-"+helperscript.BallCount());
                // When balls are still left, the menu button reads Resume.
                helperscript.SetText("timerMenuBtn","Resume");
            }
            
            // Prices a refill to 30 balls at 60 coins each. If the score cannot pay for it but is
            // at least 60, the offer shrinks to what the score covers. Examples: 0 balls and 500
            // coins offer 8 rounds for 480; 0 balls and 2000 coins offer 30 for 1800; under 60
            // coins the full price is shown.
            int cost = 30-helperscript.BallCount();
            string toSet = String.Empty;
            int costV = cost * 60;
                if(helperscript.score >costV || helperscript.score <60){
                toSet = "Get " + cost + " fire rounds for " + costV + " coins";
                }else{
                    int costRounds=helperscript.score/60;
                    costV = costRounds * 60;
                toSet ="Get "+ costRounds + " fire rounds for "+ costV +" coins";
                }
            helperscript.SetText("fireBuyText",toSet);
        }else{
            RefillFullForAd();
        }
    }
    /// <summary>
    /// Closes the out-of-balls screen, restores time and music, and re-runs Activate with
    /// GameStatus -1, so the shot counter and ball check are redone; if there are still no balls,
    /// Activate reopens the screen.
    /// </summary>
    public void ConitnueFromTimer()
    {
        Time.timeScale=1;
        singeltonscript.MusicIfAllowed();
        updateAction = null;
        timerCanv.SetActive(false);
        mainCanv.SetActive(true);
        helperscript.GameStatus =-1;
        Activate();
    }
    /// <summary>
    /// Spends 60 coins per round: a full refill to 30 when the score exceeds that price, otherwise
    /// as many rounds as the score covers. Example: 0 balls and 500 coins buy 8 rounds for 480,
    /// leaving 20. Under 60 coins nothing is bought and a message is shown.
    /// </summary>
    public void BuyFromTimer()
    {
        helperscript.LogScreen("Buying rounds");
        int cost = helperscript.score/60;
        if(cost>0){
            int needed = 30-helperscript.BallCount();
            int costV = needed * 60;
            if(helperscript.score >costV){
                cost = needed;
            }else{
                cost = helperscript.score/60;
            }
            costV = cost * 60;
            helperscript.score -= costV;
            helperscript.BallCountChange(cost);
            helperscript.lastDT = DateTime.Now;
            helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
            helperscript.SaveConfig(cfg);
            ConitnueFromTimer();
        }else{
            helperscript.SetText("adexception", "You don't have enough score");
            helperscript.SetTextColor("adexception",Color.red);
        }
    }
    /// <summary>
    /// Needs an internet connection and a ready ad; GameStatus 6 tells AdWatched to give the full
    /// refill when the ad ends.
    /// </summary>
    public void AdForFullRefill()
    {
        helperscript.SetText("adexception","Wait few seconds...");
        helperscript.SetTextColor("adexception",Color.white);
         if(!helperscript.CheckForInternetConnection()){
            helperscript.SetText("adexception","Please Connect to internet");
            helperscript.SetTextColor("adexception",Color.red);
        return;
        }
        if(IsAdReady()){
            helperscript.GameStatus=6;
            ShowAds();
        }else{
            helperscript.SetText("adexception","Sorry, no video available");
            helperscript.SetTextColor("adexception",Color.white);
        }
        }

    /// <summary>
    /// Toggles the settings pause. Pausing stops time, mutes, freezes input through emptyFunc and
    /// shows configCanv with the current settings. Resuming restores time, music and input and
    /// saves the config.
    /// </summary>
    public void Config()
    {
        musicscript.Play("click",1);
        if(Time.timeScale>0){
            Time.timeScale=0;
            singeltonscript.MuteMusic();
        updateAction = emptyFunc;
        configCanv.SetActive(true);
                mainCanv.SetActive(false);
                cam.GetComponent<configscript>().SetSoundStatus();
        cam.GetComponent<configscript>().SetTurretSpeedAndOthers();
        }else{
        Time.timeScale=1;
        musicscript.MusicIfAllowed();
        updateAction = null;
            configCanv.SetActive(false);
                mainCanv.SetActive(true);
                        helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
            helperscript.SaveConfig(cfg);
        }

    }

    /// <summary>
    /// Stops the cannonball's movement and spin and hides popBlow.
    /// </summary>
    public void BlowSelf(){
        GameObject ball = GameObject.Find("cannonball");
        if(ball!=null){
                ball.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                ball.GetComponent<Rigidbody2D>().angularVelocity = 0;
        }
        if(popBlow!=null){
            popBlow.SetActive(false);}
    }
    /// <summary>
    /// Win screen for a normal stage. It chooses which offers and prompts appear, marks bonus
    /// unlocks with GameStatus 5, saves the best stars and the score, and starts counting the shown
    /// score up to the new total.
    /// </summary>
    public void Won()
    {
        // Freezes input; ScoreCountAdder takes over updateAction at the end.
        updateAction = emptyFunc;
        if(Application.loadedLevel==11){
            BonusWon();
            return;
        }
        mainCanv.SetActive(false);
        configCanv.SetActive(false);
        musicscript.Play("wmusic",0.4f);
        winCanv.SetActive(true);
        helperscript.wonStageCount++;
        // With fewer than six stages available both offers are hidden; the rating prompt is hidden
        // on the first five stages, and from stage index 5 AskForRate decides on even win counts.
        if(helperscript.GetAvailableStage()<6){
            helperscript.SActive("offerStuff",false);
            helperscript.SActive("offerStuff2",false);
            if(helperscript.currentStageIndex<5){
                helperscript.SActive("offerRating",false);
            }else if(helperscript.wonStageCount%2 ==0 ){
                AskForRate();
            }
        }else{
            // GameStatus 5 marks a bonus unlock that CheckForGiftFeatures announces: bonus 0 from
            // stage index 6, and bonus 1 from index 16 if each of the three previous stages has a
            // star.
            if(helperscript.currentStageIndex >= 6 && helperscript.GetBonusLevel()==0){
                helperscript.GameStatus = 5;
                helperscript.CurrentBonusIndex =0;
        }else if(helperscript.currentStageIndex >= 16 && helperscript.GetBonusLevel()==1){
            LastConfig cfg = helperscript.GetConfig();
            // The length check makes stars[index - 1] valid; with the index at 16 or more, index -
            // 2 and index - 3 are valid too.
            if(cfg.stars.Length>= helperscript.currentStageIndex && cfg.stars[helperscript.currentStageIndex -1]>0 && cfg.stars[helperscript.currentStageIndex-2]>0 && cfg.stars[helperscript.currentStageIndex -3]>0){
                helperscript.GameStatus = 5;
                helperscript.CurrentBonusIndex =1;
            }
        }
            // With an ad ready on the ad-supported build, fewer than 6 balls brings a refill
            // offer. Otherwise two of every three wins ask for a rating, or for a name on every
            // fifth win with enough progress and no user id. The third win shows the coin offer
            // only if the bonus and ball conditions hold and no ad was shown in the last 4
            // minutes.
            if(IsAdReady() && !staticdatascript.isAdFree){
                if(helperscript.BallCount()<6){
                            helperscript.SActive("offerRating",false);
                                helperscript.SActive("offerStuff",false);
                    if(helperscript.BallCount()==0 ){
                            helperscript.SetText("offerProblemTxt","No fire left! watch video to refill");
                    }else{
                    helperscript.SetText("offerProblemTxt","Only " +helperscript.BallCount() +" left, watch video to refill");}
                    }
                else if(helperscript.wonStageCount%3 !=0){
                    helperscript.SActive("offerStuff",false);
                    helperscript.SActive("offerStuff2",false);
                    if(helperscript.GetAvailableStage()>7 && helperscript.score > 300 && helperscript.GetUId()==0 && helperscript.wonStageCount%5==0 && !helperscript.isNameAsked){
                            helperscript.SActive("offerRating",false);
                        helperscript.LogEvent("Gameplay","NameAsk","Asking");
                        nameCanv.SetActive(true);}else{
                    AskForRate();}



                }else
                {
                            helperscript.SActive("offerRating",false);
                            helperscript.SActive("offerStuff2",false);
                            if(helperscript.GetBonusLevel()>0 && (helperscript.BallCount()>10 ||helperscript.PlayCount()>1)){
                            }else{
                                helperscript.SActive("offerStuff",false);
                            }
                            if(DateTime.Now.Subtract(helperscript.lastAdDT).TotalMinutes <4){
                                    helperscript.SActive("offerStuff",false);
                                }
                }
            }else{
                    // Without a ready ad, or on the ad-free build, no offers appear, and the
                    // rating and name prompts follow the same rules.
                    helperscript.SActive("offerStuff",false);
                    helperscript.SActive("offerStuff2",false);
                    AskForRate();
                    if(helperscript.GetAvailableStage()>7 && helperscript.score > 300 && helperscript.GetUId()==0 && helperscript.wonStageCount%5==0 && !helperscript.isNameAsked){
                        helperscript.LogEvent("Gameplay","NameAsk","Asking");
                        nameCanv.SetActive(true);}
            }
            }
        helperscript.UpdateNextAvailableStage();

        //Extra Scores
        helperscript.SetText("doneTime",helperscript.toMMSS(helperscript.gameTime));
        helperscript.SetText("doneLevel","Level : "+ (helperscript.currentStageIndex+1) );
        helperscript.SetText("doneLeft","Fires Left : "+ helperscript.BallCount());
        
        // The star icons are found by name while winCanv is active and hidden from the top down: 2
        // stars hides star3, 0 hides all three.
        int stars = CalculateStarNumber();
        if(stars<3){
            GameObject.Find("star3").SetActive(false);
            if(stars<2){
                GameObject.Find("star2").SetActive(false);
                if(stars<1){
                    GameObject.Find("star1").SetActive(false);
                }
            }
        }
        
        helperscript.SetText("starCounter","Stars : "+ stars);
        float dscore = GetScore();
        int iDScore = (int)dscore;
        string dstr = " "+ iDScore +Environment.NewLine +"+"+ coinPoints ;
        helperscript.SetText("doneScore",dstr);
        
        // The new total adds the time-scaled stage score and the coin bonus, for example 1000 +
        // 100 + 20 = 1120. SaveConfig stores it, while the label starts at 1000 and
        // ScoreCountAdder raises it by one each frame.
        int initScore = Convert.ToInt32(helperscript.score);
        int score = initScore +iDScore + coinPoints;
        SaveConfig(score);
        helperscript.SetText("scoreCounter",initScore.ToString());
            updateAction = ScoreCountAdder;
    }

        /// <summary>
        /// Hides the rating offer unless the stored rating state is 0 or 3, the win count is even
        /// and the stage index is at least 5.
        /// </summary>
        public void AskForRate(){
             int rt = helperscript.GetRated();
            if(!(rt==0 || rt== 3) || !(helperscript.wonStageCount%2 ==0&& helperscript.currentStageIndex >= 5)){
            helperscript.SActive("offerRating",false);
                }
        }
        public void StoreLink(){
            cam.GetComponent<configscript>().StoreLinkManage();
        }
        /// <summary>
        /// Opens the store page and records the rating state: 3 becomes 4 and anything else becomes
        /// 1.
        /// </summary>
        public void Rate(){
                    if(helperscript.CheckForInternetConnection()){
                    StoreLink();
                    int needRate = helperscript.GetRated();
                    if(needRate==3){
                        helperscript.SetRated(4);
                    }else{
                    helperscript.SetRated(1);}
                    helperscript.LogEvent("Gameplay","Rating","Rated");
        }else{
            helperscript.SetText("offerRateTxt","Please Connect to internet");
            helperscript.SetTextColor("offerRateTxt",Color.white);
        }}
        /// <summary>
        /// Waits about 30 steps of 0.05 s, roughly 1.5 s, then adds 300 coins, animates the label
        /// with CountTo and saves.
        /// </summary>
        IEnumerator WaitingForAddingBalls(){
            float initTime =0;
            while(initTime<3){
                initTime +=0.1f;
                yield return new WaitForSeconds(0.05f);
            }
            helperscript.SActive("offerRating",false);
            int init = helperscript.score;
            corout = StartCoroutine(CountTo(helperscript.score +300,init));
            helperscript.score+=300;
        helperscript.UpdateToConfigValues();
        LastConfig cfg = helperscript.GetConfig();
        helperscript.SaveConfig(cfg);
            
        }

        /// <summary>
        /// Bonus-level win. It advances the bonus level only when the bonus just played is the next
        /// one to earn, shows that bonus's medal, and sets helperscript.score directly with a
        /// CountTo animation; stars and time are not recorded.
        /// </summary>
        void BonusWon(){
        mainCanv.SetActive(false);
        configCanv.SetActive(false);
        musicscript.Play("wmusic",0.4f);
        winCanv.SetActive(true);
        helperscript.wonStageCount++;
        // Progress moves one step at a time: playing bonus 0 again at bonus level 1 changes
        // nothing.
        if(helperscript.GetBonusLevel()==0 && helperscript.CurrentBonusIndex==0){
            helperscript.SetBonusLevel(1);
        }else if(helperscript.GetBonusLevel()==1 && helperscript.CurrentBonusIndex==1){
            helperscript.SetBonusLevel(2);
        }
      if((helperscript.CurrentBonusIndex == 0 ) ){
                   helperscript.SetText("starCounter","Bronze Medal Achieved");
                helperscript.SetMedal("medal",1);
            }else  if((helperscript.CurrentBonusIndex == 1 )){
                   helperscript.SetText("starCounter","Gold Medal Achieved");
                helperscript.SetMedal("medal",2);
            }else{
                helperscript.SetText("starCounter",string.Empty);
            }
            helperscript.SActive("offerStuff",false);
            helperscript.SActive("offerStuff2",false);
        


        helperscript.SetText("doneTime","--:--");
        helperscript.SetText("doneLevel","Level : Bonus");
        helperscript.SetText("doneLeft",string.Empty);
        
        float dscore = GetScore();
        int iDScore = (int)dscore;
        string dstr = " "+ iDScore +Environment.NewLine +"+"+ coinPoints ;
        helperscript.SetText("doneScore",dstr);
        
        int initScore = Convert.ToInt32(helperscript.score);
        int score = initScore +iDScore + coinPoints;
            helperscript.score = score;
            corout = StartCoroutine(CountTo(score,initScore));
        }

    //More
    void SaveConfig(int score){
        helperscript.UpdateToConfigValues();
        LastConfig cfg = helperscript.GetConfig();
        int starCount = CalculateStarNumber();
        helperscript.score =score;
        cfg.cannon = helperscript.cannConn;
        cfg.score = score;
        int [] stars = helperscript.GetConfig().stars;
        // Example: with 3 entries, stage index 3 is one short and takes the append branch, and
        // stage index 5 is three short.
        if((helperscript.currentStageIndex+1 - stars.Length)>=2 ){
            Debug.Log("1");
            stars = helperscript.UpdateArrayIntAtIndex(stars,starCount,helperscript.currentStageIndex+1);

        }else if(stars.Length<(helperscript.currentStageIndex+1) ){
            Debug.Log("2");
            stars = helperscript.UpdateArrayInt(stars,starCount);
        }
        if(stars[helperscript.currentStageIndex]<starCount){
            stars[helperscript.currentStageIndex]=starCount;
        }
        cfg.stars = stars;
        helperscript.SaveConfig(cfg);
        
    }
        /// <summary>
        /// Stage points plus a quarter (by integer division), scaled by the time multiplier: 100
        /// points give 125, and after 25 s that becomes 125 × 0.8 = 100.
        /// </summary>
        float GetScore(){
        int pts =  helperscript.StagePoints(helperscript.currentStageIndex+1);
        int extra = pts/4;
        float scoreToAdd = pts + extra;
        float starBonus = CalculateTimeMultiplier();
        scoreToAdd*=starBonus;
        return scoreToAdd;

        }
    /// <summary>
    /// Multiplier by elapsed gameTime: 1 up to 10 s, then 0.9, 0.8, 0.7 and 0.6 for the bands
    /// ending at 20, 30, 50 and 120 s, and 0.5 beyond 120 s.
    /// </summary>
    float CalculateTimeMultiplier()
    {
        if (helperscript.gameTime > 10 && helperscript.gameTime < 20)
        {
            return 0.9f;
        }
        else if (helperscript.gameTime > 20 && helperscript.gameTime < 30)
        {
            return 0.8f;
        }
        else if (helperscript.gameTime > 30 && helperscript.gameTime < 50)
        {
            return 0.7f;
        }
        else if (helperscript.gameTime > 50 && helperscript.gameTime < 120)
        {
            return 0.6f;
        }
        else if (helperscript.gameTime > 120)
        {
            return 0.5f;
        }
        return 1;
    }
        /// <summary>
        /// Converts the multiplier to stars: 1 gives 3, 0.9 and 0.8 give 2, 0.7 and 0.6 give 1, and
        /// 0.5 gives 0. Three stars therefore need 10 s or less, which matches Star3's fade in
        /// HideStars.
        /// </summary>
        int CalculateStarNumber(){
            float c = CalculateTimeMultiplier();
            if(c>0.9){
                return 3;
            }else if(c>0.7){
                return 2;
            }else if(c>0.5){
                return 1;
            }
            return 0;
        }
        void OtherCouRote(){
        }
        /// <summary>
        /// Animates the score label from initialScore to target in 50 equal steps, then shows
        /// target exactly. Each step waits 0.06 s (about 3 s in all), cut to 0.01 s for gains under
        /// 30 and 0.02 s for gains under 40. Example: 1000 to 1300 shows 1000, 1006, ... 1294, then
        /// 1300.
        /// </summary>
        IEnumerator CountTo(int target,int initialScore) {
            helperscript.SetText("scoreCounter","0");
            float factor = (target - initialScore)/50f;
			float waitTime = 0.06f;
                        if((target - initialScore)<30){
                            waitTime = 0.01f;
                        }else if((target - initialScore)<40){
                            waitTime = 0.02f;
                            }
            float toShow = initialScore;
            for (int i=0; i <50; i++) { 
				float toAdd = factor*i;
				toShow = initialScore+toAdd; 
                toShow = (float)Math.Round(toShow,0);
                helperscript.SetText("scoreCounter",toShow.ToString());
                yield return new WaitForSeconds(waitTime);
            }

			initialScore = target;
			helperscript.SetText("scoreCounter",target.ToString());

			StopCoroutine(corout);
        }

    /// <summary>
    /// Runs as updateAction after Won. It reads the label text back with int.Parse, so the label
    /// must hold a plain integer.
    /// </summary>
    private void ScoreCountAdder(){
            int target = helperscript.score;
            string shownScore = GameObject.Find("scoreCounter").GetComponent<Text>().text;
            int intScore = int.Parse(shownScore);
            // Counts up by one per frame until the label reaches helperscript.score. If the label
            // is already above the target, this never clears updateAction and the adder runs every
            // frame.
            if(intScore ==target){
                updateAction = null;
            }else if(intScore <target){
                intScore+=1;
                 helperscript.SetText("scoreCounter",intScore.ToString());
            }
        }

    /// <summary>
    /// Moves a hand sprite from its start toward start + (targetX, targetY), adding three times
    /// Time.deltaTime to each axis that has not arrived, with 0.08 s between passes. On arrival it
    /// jumps back and repeats. An axis at or past its target does not move, so only positive
    /// offsets animate. It ends when the hand is destroyed, for example by DestroyMsgs.
    /// </summary>
    private IEnumerator HandMove(float targetX,float targetY,GameObject hnd,int mCounter)
    {
            int mTime =0 ;
            float initX = hnd.gameObject.transform.position.x;
            float initY = hnd.gameObject.transform.position.y;
            float movX = hnd.gameObject.transform.position.x;
            float movY = hnd.gameObject.transform.position.y;
            float targX = initX+targetX;
            float targY = initY + targetY;
      while (true)
	  {
          // Unity's null comparison also treats a destroyed hand as null.
          if(hnd!=null && (movX<targX || movY<targY)){
                if(movX<targX){
					movX+=Time.deltaTime*3;
				}
				if(movY<targY){
					movY+=Time.deltaTime*3;
				}
				Vector3 temp = new Vector3(movX,movY,hnd.gameObject.transform.position.z);
                hnd.transform.position = temp;
            }else if(hnd!=null){
                        mTime++;
                            movX = initX;
                            movY = initY;
            }else{
                        StopCoroutine(coroutSec);
                        yield break;
            }
            yield return new WaitForSeconds(.08f);
		}
	}
/*Twitter*/
        public void TwitterShare(){
            // Shares the current score text through twitterscript.ShareToTW.
            StartCoroutine(AddCoins());
            twitterscript.ShareToTW("Leveled Up - new score : "+ helperscript.score, "Beat me at #BounceNBang");  
        }
        private IEnumerator AddCoins()
        {
            float initTime =0;
            while(initTime<2){
                initTime +=0.1f;
                yield return new WaitForSeconds(0.05f);
            }
        }

/*Twitter*/

/*Ad*/
public void ShowAds(){
    // Resets wonStageCount, which spaces out the rating and name prompts in Won. The ad-free build
    // skips the video and calls AdWatched at once, charging 50 coins when GameStatus is 0.
    // Otherwise AdWatched becomes adscript's callback and the ad is shown. In both paths
    // GameStatus 0 becomes 3 with one more round, which ends adCounter's wait and makes AdWatched
    // resume play.
    helperscript.wonStageCount=0;
              if(staticdatascript.isAdFree){
                   if(helperscript.GameStatus==0){
                        helperscript.GameStatus=3;
                        gameRound++;
                            string s = (helperscript.currentStageIndex+1).ToString();
                            helperscript.LogEvent("ContinuousPlay","50coins",s);
                            helperscript.score-=50;
                            helperscript.UpdateToConfigValues();
                            helperscript.SaveFeatures();
                            helperscript.SetButtonValue("scorer",helperscript.score.ToString());
                    }
                   AdWatched();
               }else{
            helperscript.LogScreen("Watching Ad");
                cam.GetComponent<unityanalytics>().Analytics(helperscript.GetAvailableStage(), helperscript.currentStageIndex ,helperscript.score ,"Watching Ad");
        cam.GetComponent<adscript>().IsReady();
            if(helperscript.GameStatus==0){
            helperscript.GameStatus=3;
                    gameRound++;
                     }
            cam.GetComponent<adscript>().callback = AdWatched;
        cam.GetComponent<adscript>().ShowAd();
            }
}
            /// <summary>
            /// Does ShowAds' continue bookkeeping and calls AdWatched, with no ad and no coin
            /// charge.
            /// </summary>
            public void ShowAdsFake(){
    helperscript.wonStageCount=0;
            if(helperscript.GameStatus==0){
            helperscript.GameStatus=3;
                    gameRound++;
                     }
                     AdWatched();
            }
            /// <summary>
            /// Declines the continue offer: status 4 makes adCounter stop and load level 2, and
            /// resetting AdOfferCount makes ManageEnd wait for more than three shot ends before
            /// offering again.
            /// </summary>
            public void RejectShowAd(){
                helperscript.AdOfferCount =0;
                helperscript.GameStatus=4;
                cam.GetComponent<adscript>().IsForcedAdReady();
            }
            /// <summary>
            /// Routes the reward by GameStatus: 3 resumes the round through Activate, 6 gives a
            /// full refill, and otherwise fewer than 6 balls get a refill and anything more gets
            /// 300 coins.
            /// </summary>
            public void AdWatched(){
                if(helperscript.GameStatus==3){
                    mainCanv.SetActive(true);
                    adOptionCanv.SetActive(false);
                    Activate();
                }else if(helperscript.GameStatus==6){
                    RefillFullForAd();
                }else if(helperscript.BallCount()<6){
                    RefillForAd();
                }else{
                    CoinsForAd();   
                }

            }
        /// <summary>
        /// Returns whether adscript has an ad ready. First, for a player not marked as an ad
        /// watcher with more than 15 balls, more than 5 minutes after helperscript.gameStart and
        /// past stage 9, it calls IsForcedAdReady.
        /// </summary>
        public bool IsAdReady(){
            if(!helperscript.GetAdWatcher() && helperscript.BallCount()>15){
                if(DateTime.Now.Subtract(helperscript.gameStart).TotalMinutes>5 && helperscript.GetAvailableStage()>9){
                     cam.GetComponent<adscript>().IsForcedAdReady();
                }
            }
            return cam.GetComponent<adscript>().IsReady();
        }
/*Ad*/
    



/*Facebook */
    public void FaceBookShare(){
        // Starts the friend-invite flow with the FB SDK: initialize if needed (with FBInit as the
        // callback), log in if needed, then InviteFrian sends the app request and onFeed handles
        // the result. The share control is hidden as soon as this starts.
        helperscript.LogScreen("FB Invitation process");
        helperscript.SActive("fbShare",false);
        if(!FB.IsInitialized){
			FB.Init(FBInit);
		}else{
			FB.ActivateApp();
			if(FB.IsLoggedIn){
				InviteFrian(null);
			}else{
			FBInit();
			}
		}
    }
    void FBInit(){
            FB.Login(string.Empty,InviteFrian);
    }
    /// <summary>
    /// Sends the request only when logged in; a failed login ends the flow here.
    /// </summary>
    void InviteFrian(FBResult res){
        if(FB.IsLoggedIn){
            Facebook.FacebookDelegate dele = onFeed;
			FB.AppRequest("Play This Addictive Game!", null, null, null, null, string.Empty,string.Empty, dele);
		}
    }
    void InviteCallback(FBResult result) {
    if(result != null) {
        Debug.Log(result.Text);
     }
 }
 void onInv(FBResult res){
	 if(res!=null){
			nextStage();
	 }
 }
/// <summary>
/// On success, takes the text starting four characters after the first "to", removes brackets and
/// braces, and splits it on commas; exactly 7 parts on stage index 2 trigger ExtraCheat.
/// </summary>
void onFeed(FBResult res){
        if(res.Error == null){
            string i = res.Text.Substring(res.Text.IndexOf("to")+4);
            string all = i.Replace("[",string.Empty).Replace("]",string.Empty).Replace("}",string.Empty);
            string [] all2 = all.Split(',');
if(all2.Length==7 && helperscript.currentStageIndex==2 ){
                        ExtraCheat();
}
        }
}

        /// <summary>
        /// Ad reward when there are enough balls: hides the offer, adds 300 coins, animates the
        /// label and saves.
        /// </summary>
        public void CoinsForAd(){
            helperscript.SActive("offerStuff",false);
            int init = helperscript.score;
            corout = StartCoroutine(CountTo(helperscript.score +300,init));
            helperscript.score+=300;
        helperscript.UpdateToConfigValues();
        LastConfig cfg = helperscript.GetConfig();
        helperscript.SaveConfig(cfg);
        helperscript.LogEvent("Ads","Rewarded","Get-Coins");
        }
/// <summary>
/// Fills up to 30 balls (4 balls get 26 more), saves, logs the event for the paid or ad-supported
/// build, and resumes through ConitnueFromTimer.
/// </summary>
public void RefillFullForAd(){
        int needed = 30-helperscript.BallCount();
            helperscript.BallCountChange(needed);
        helperscript.UpdateToConfigValues();
        LastConfig cfg = helperscript.GetConfig();
        helperscript.SaveConfig(cfg);
       if(!staticdatascript.isAdFree){
        helperscript.LogEvent("Ads","Rewarded","Refill-Full");
       }else{
       helperscript.LogEvent("PaidVersion","FireRound","Refill-Full");
       }
        ConitnueFromTimer();
}
/// <summary>
/// Win-screen refill to 30 balls; the "Fires Left" line is updated in green instead of resuming
/// play.
/// </summary>
public void RefillForAd(){
        helperscript.SActive("offerStuff2",false);
            int needed = 30-helperscript.BallCount();
            helperscript.BallCountChange(needed);
        helperscript.UpdateToConfigValues();
        LastConfig cfg = helperscript.GetConfig();
        helperscript.SaveConfig(cfg);
        helperscript.SetText("doneLeft","Fires Left : "+ helperscript.BallCount());
        helperscript.SetTextColor("doneLeft",Color.green);
        helperscript.LogEvent("Ads","Rewarded","Refill");
}
/*Facebook */

/*Name ask*/
public void CloseNameCanvas(){
    // Won checks isNameAsked before asking for a name again.
    helperscript.LogEvent("Gameplay","NameAsk","Closed");
    nameCanv.SetActive(false);
    helperscript.isNameAsked = true;
}
/// <summary>
/// Requires an internet connection and a non-empty name; the send button is hidden before
/// WholeEntry posts the entry.
/// </summary>
public void EnterName(){
if(helperscript.CheckForInternetConnection()){
    string name = helperscript.GetInputText("InputField");
    if(name.Length>0){
        helperscript.SActive("nameYesBtn",false);
        helperscript.LogEvent("Gameplay","NameAsk","Sending");
        helperscript.SetText("extMsg","Please wait a while");
        helperscript.SetTextColor("extMsg",Color.white);
        WholeEntry(name);
    }else{
        helperscript.SetText("extMsg","Please Enter Your Name!");
        helperscript.SetTextColor("extMsg",Color.red);
    }
        
    }else{
        helperscript.SetText("extMsg","Please connect to internet!");
        helperscript.SetTextColor("extMsg",Color.red);
        }
}
     /// <summary>
     /// Posts the player's profile as a form to GameServerAPI + "WholeEntry" and returns the
     /// request; WholeEntryCallback handles the reply.
     /// </summary>
     public WWW WholeEntry(string name)
   {
       helperscript.LogEvent("Gameplay","NameAsk","PreparingObj");
       WWW server;

       WWWForm form = new WWWForm();
       // Without a stored client id, the literal text "null" is sent.
       string guid = PlayerPrefs.GetString("clientID","null");
       int stars =0;
       LastConfig cfg = helperscript.GetConfig();
       // Stages counts the leading run of stages with stars and Stars sums all entries, so [3, 2,
       // 0, 1] gives 2 and 6.
       int stageNo = 0;
       bool started =false;
       if(cfg!=null && cfg.stars!=null && cfg.stars.Length>0){
           foreach(int s in cfg.stars){
               if(s>0 && !started){
                   stageNo++;
               }else if(!started){
                   started=true;
               }
               stars+=s;
           }
       }
       string url = helperscript.GameServerAPI;
       string url2 = url+"WholeEntry";
       form.AddField( "Guid", guid );
       form.AddField( "Name", name );
       form.AddField( "Score", helperscript.score);
       form.AddField( "BallCount", helperscript.BallCount());
       CannonConfig cannonSelected = helperscript.cannConn;
       // The laser limit and turret speed are sent only when a cannon is set.
       if(cannonSelected!=null){
       form.AddField( "LLimit", helperscript.cannConn.laserLimit.ToString());
       form.AddField( "TSpeed", helperscript.cannConn.turretSpeed.ToString());
       }
       form.AddField( "Version", helperscript.GetVersion());
       form.AddField( "Stages", stageNo);
       form.AddField( "Stars", stars);
       GeoData geoData = helperscript.GetGeoData();
       if(geoData!=null){
       form.AddField( "Location", helperscript.GetGeoData().CountryCode);
       }
       server= new WWW(url2, form);
   helperscript.LogEvent("Gameplay","NameAsk","APICalled");
       StartCoroutine(WholeEntryCallback(server,true));
       return server;
   }
   /// <summary>
   /// Waits for the request to finish, then shows the error in extMsg or passes the response body
   /// to FillingBoard.
   /// </summary>
   IEnumerator WholeEntryCallback(WWW data,bool firstTimeEntry){
yield return data;
	if(data.error!=null){
		helperscript.LogEvent("Gameplay","NameAsk",data.error);
                   helperscript.SetText("extMsg",data.error);
            helperscript.SetTextColor("extMsg",Color.red);
	}else{
        helperscript.LogEvent("Gameplay","NameAsk","Given");
        FillingBoard(data.text,firstTimeEntry);
	}
   }
    /// <summary>
    /// Turns the reply into a DataTransfer&lt;WorldScore&gt; through helperscript.ObjectToXML. A
    /// non-empty Msg is shown as an error; otherwise, on a first entry, a positive UId is stored
    /// and the name canvas closes.
    /// </summary>
    public void FillingBoard(string text,bool firstTimeEntry){
       DataTransfer<WorldScore>wsData = new DataTransfer<WorldScore>();
       DataTransfer<WorldScore>dataTransfer = (DataTransfer<WorldScore>)
				helperscript.ObjectToXML(text,wsData.GetType());
            if(dataTransfer.Data.Msg != null && dataTransfer.Data.Msg.Length>0){
                helperscript.SetText("extMsg",dataTransfer.Data.Msg);
            helperscript.SetTextColor("extMsg",Color.red);
            }else if(firstTimeEntry == true && dataTransfer.Data.UId>0){
                        helperscript.SetUId(dataTransfer.Data.UId);
                      CloseNameCanvas();
            }
   }
/*Ad Cheats*/
    public void ExtraCheat(){
        // Adds 5000 coins with the animated count, saves 40 as the available stage, then saves the
        // config.
        helperscript.SActive("offerStuff",false);
            int init = helperscript.score;
            helperscript.SaveAvailableStage(40);
            corout = StartCoroutine(CountTo(init +5000,init));
            helperscript.score = init+5000;
            helperscript.UpdateToConfigValues();
            LastConfig cfg = helperscript.GetConfig();
        helperscript.SaveConfig(cfg);
            helperscript.LogScreen("FB Cheat");
    }
    /*Ad cheats*/
public void nextStage(){
        // Leaves the win screen: stops the count animation and win music, resets the time and
        // closes the features. Unless CheckForGiftFeatures has loaded a reward scene, it advances
        // the stage and loads the next scene.
        if(corout!=null){
                StopCoroutine(corout);
                }
                musicscript.Stop("wmusic");
                helperscript.gameTime =0;
                bool hasFeature =false;
                helperscript.CloseAllFeatures();
                if(Application.loadedLevel!=11){
                hasFeature = CheckForGiftFeatures();
                }
                if(!hasFeature){
            // The bonus level and GameStatus 5 do not advance the stage index.
            if(Application.loadedLevel!=11 && helperscript.GameStatus != 5){
                helperscript.MarkNextStage();
                }
                    // The index read here is the one left after MarkNextStage; at 6, 10, 20 and 50
                    // level 5 loads instead of level 1.
                    if(helperscript.currentStageIndex == 10 || helperscript.currentStageIndex == 20 || helperscript.currentStageIndex == 50 ||helperscript.currentStageIndex == 6){
                        helperscript.LoadLevelCustom(5);
                    }else{
                    helperscript.LoadLevelCustom(1);}
                }
}
    /// <summary>
    /// Toggles the features panel with a pause; closing it applies the choices through
    /// ReflectFeatures. In both directions featuresNotice is cleared, so the hint hand stops
    /// appearing.
    /// </summary>
    public void ShowFeatures(){
        helperscript.SetText("featTxt",string.Empty);
        if(featCanv.activeSelf){
            featCanv.SetActive(false);
            mainCanv.SetActive(true);
            Time.timeScale=1;
            ReflectFeatures();
        }else{
        mainCanv.SetActive(false);
        featCanv.SetActive(true);
        Time.timeScale=0;
        cam.GetComponent<configscript>().SetFeatures();}
        helperscript.featuresNotice = false;
    }
    /// <summary>
    /// Applies the active features: laser on or off, the shot count, double laser range from the
    /// current cannon's default limit (for example 20 becomes 40), and the missile button. It then
    /// stores and saves the features.
    /// </summary>
    public void ReflectFeatures(){
        Features cur = helperscript.GetFeatures(false);
        if(cur.Laser){
            OpenLaser();
        }else{
            CloseLaser();
        }
        ReflectShotCount(cur);
        // Zeroing the stored direction makes DrawLaser retrace with the new settings.
        laserinitDirection = new Vector2();
        if(cur.IsLaser2){
                cur.CountLaser2=cur.CountLaser2;
                int cannonId = helperscript.cannConn.cannon;
                helperscript.cannConn.laserLimit =helperscript.DefaultCannon(cannonId).laserLimit*2;
        }
        if(cur.IsMissile){
            btnFire.SetActive(false);
            btnFire2.SetActive(true);
        }
        helperscript.SetFeatures(cur);
        helperscript.SaveFeatures();
    }

    /// <summary>
    /// Shows and returns the shots left, gameRound minus shotNumber, plus one with the two-shots
    /// feature; gameRound 3 before any shot shows 2, or 3 with the feature. The bonus level returns
    /// 0 and shows nothing.
    /// </summary>
    public int ReflectShotCount(Features feat){
        if(Application.loadedLevel != 11){
        int gameRounds = gameRound;
        if(feat.IsShots2){
            gameRounds = gameRound+1;
            helperscript.SActive("replay",false);
        }
        string leftShots = (gameRounds-shotNumber).ToString();
        FirePowerReflect();
        helperscript.SetButtonValue("shotCounter",leftShots);
        return (gameRounds-shotNumber);
    }
    return 0;
    }

    /// <summary>
    /// Looks for one reward to announce, checked in this order: the last desert stage, a bonus
    /// unlock (GameStatus 5), stage-range unlocks, then features by score. The first match sets
    /// winMessage, loads level 4 and returns true, so the caller skips its own scene load.
    /// </summary>
    private bool CheckForGiftFeatures(){
        bool hasAward = false;
        helperscript.UpdateToConfigValues();
        if(helperscript.currentStageIndex == (29)){
            hasAward=true;
            helperscript.winMessage = "Congratzz! You have Cleared\n Desert Area stages!";
            helperscript.LoadLevelCustom(4);
        }
        else if(helperscript.GameStatus ==5){
            //  bonus
            if(helperscript.GetBonusLevel()==0){
            helperscript.winMessage = "Great work! You have unlocked\n upto 20 stages!";
            if(helperscript.GetAvailableStage()>19){
                helperscript.winMessage = "Great work! You have unlocked\n Bonus level 1";
            }
            hasAward=true;
            helperscript.LoadLevelCustom(4);
        }else if(helperscript.GetBonusLevel()==1 ){
            helperscript.winMessage = "Awesome! You have unlocked jungle stages!\n (upto 35 stages)";
            if(helperscript.GetAvailableStage()>34){
                helperscript.winMessage = "Great work! You have unlocked\n Bonus level 2";
            }
            hasAward=true;
            helperscript.LoadLevelCustom(4);
        }
                }
        else if(helperscript.currentStageIndex > 6 && helperscript.GetAvailableStage()<19){
            helperscript.winMessage = "Great work! You have unlocked\n upto 20 stages!";
            hasAward=true;
            helperscript.LoadLevelCustom(4);
        }else if(helperscript.currentStageIndex > 16 && helperscript.GetAvailableStage()<34){
            helperscript.winMessage = "Awesome! You have unlocked jungle stages!\n (upto 35 stages)";
            hasAward=true;
            helperscript.LoadLevelCustom(4);
        }
        else if(helperscript.score>75){
            // Features unlock one per win as the score grows: laser above 75 (with a laser limit
            // of 20), two shots above 150, double laser above 250 and missiles above 400. Each is
            // added only if not already present.
            LastConfig cfg = helperscript.GetConfig();
            string laser = helperscript.FindValueInArray(cfg.features,"laser");
            if(laser==null){
                cfg.features = helperscript.UpdateArrayString(cfg.features,"laser");
                cfg.cannon.laserLimit=20;
                helperscript.SaveConfig(cfg);
                hasAward=true;
                helperscript.winMessage = " You have Unlocked\n Target Laser";
            helperscript.LoadLevelCustom(4);
            }else{
                if(helperscript.score>150){
                    string shots2 = helperscript.FindValueInArray(cfg.features,"shots2");
                    if(shots2==null){
                        helperscript.featuresNotice= true;
                        cfg.features = helperscript.UpdateArrayString(cfg.features,"shots2:2");
                        helperscript.SaveConfig(cfg);
                        hasAward=true;
                helperscript.winMessage = "You have Unlocked\n 2 Fire Rounds";
                    helperscript.LoadLevelCustom(4);
                }
                else{
                    if(helperscript.score>250){
                        helperscript.featuresNotice=false;
                            string laser2 = helperscript.FindValueInArray(cfg.features,"laser2");
                            if(laser2==null){
                                cfg.features = helperscript.UpdateArrayString(cfg.features,"laser2:2");
                                helperscript.SaveConfig(cfg);
                                hasAward=true;
                                helperscript.winMessage = " You have Unlocked\n Double Range Laser";
                            helperscript.LoadLevelCustom(4);
                            }else{
                                if(helperscript.score>400){
                     string missiles = helperscript.FindValueInArray(cfg.features,"missile");
                    if(missiles==null){
                        cfg.features = helperscript.UpdateArrayString(cfg.features,"missile:2");
                        helperscript.SaveConfig(cfg);
                        hasAward=true;
                helperscript.winMessage = " You have Unlocked\n Missiles";
                    helperscript.LoadLevelCustom(4);
                }
                                }

                            }
                        }
                }
                }
            }
        }
        return hasAward;
    }
    /// <summary>
    /// Flashes a message on "zoomMessage". Every 0.01 s step darkens each colour channel by 0.01
    /// and grows the scale by 0.01 until red drops below zero, about 100 steps; then it fades the
    /// text out and sets its height to zero.
    /// </summary>
    public IEnumerator blinkZoomMessage(string msg, Coroutine crt){
        GameObject item = GameObject.Find("zoomMessage");
            helperscript.SetText("zoomMessage",msg);
            Text txt = item.GetComponent<Text>();
            txt.color = new Color(1f,1f,1f);
            float val = -0.01f;
            bool light = true;
        while(true){
            Color c = txt.color;
            c.r += val;
            c.g += val;
            c.b += val;
            Vector3 vct = new Vector3(txt.transform.localScale.x +0.01f,txt.transform.localScale.y +0.01f,txt.transform.localScale.z);
            txt.transform.localScale= vct;
            // Red, green and blue fall together, so red reaching zero ends the darkening phase.
            if(light == true && c.r <0){
                    break;
                }
            txt.color = c; 
            yield return new WaitForSeconds(0.01f);
        }
        Color newColor = new Color(0,0,0,0);
        // Lerp toward alpha 0 only gets closer with each step, so the fade ends once it is
        // almost clear.
        while (txt.color.a >0.01f){
            txt.color = Color.Lerp(txt.color, newColor, 2*Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
        }
        Vector3 vct2 = new Vector3(item.transform.localScale.x,0,item.transform.localScale.z);
        item.transform.localScale = vct2;
        if(crt!=null){
        StopCoroutine(crt);
        }
    }

    /// <summary>
    /// Counts down from 5 to 0 on "adTime", one number per second, stopping early when GameStatus
    /// becomes 3 or 4. Afterwards, status 0 or 4 resets to 0, loads level 2 and asks adscript to
    /// get a forced ad ready.
    /// </summary>
    public IEnumerator adCounter(Coroutine crt){
        int counter = 5;
        while(counter>-1){
            helperscript.SetText("adTime",counter.ToString());
            counter--;
            if(helperscript.GameStatus==3){
                break;
            }else if(helperscript.GameStatus ==4){
                break;
            }
            yield return new WaitForSeconds(1);
        }
        if(helperscript.GameStatus==0 || helperscript.GameStatus ==4){
            helperscript.GameStatus=0;
            helperscript.LoadLevelCustom(2);
            cam.GetComponent<adscript>().IsForcedAdReady();
        }
    }


    /* Generic*/
	public IEnumerator ReleaseReflector(){
		// Blocks input while the selected movable loses its tint and shrinks by 0.5 in five 0.1
		// steps, undoing DoUndoReflector's growth; it then clears the selection and restores
		// input.
		double initTime =0;
        updateAction = emptyFunc;
        reflectorObj.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f);
            while(initTime<5){
                initTime+=1;
                reflectorObj.transform.localScale-=new Vector3(0.1f,0.1f,0);
                yield return new WaitForSeconds(0.01f);
            }
        reflectorObj = null;
        updateAction =null;
	}

    /// <summary>
    /// Closes the intro and resumes time; stage indexes 0 and 6, or a pending features notice, also
    /// show the help hint.
    /// </summary>
    public void HideIntro()
    {
        helperscript.SActive("introCanvas",false);
        Time.timeScale=1;
        mainCanv.SetActive(true);
        if(helperscript.currentStageIndex  ==0 || helperscript.currentStageIndex==6 || helperscript.featuresNotice){
            HelpBtn();
        }
    }
	/// <summary>
	/// No-op for updateAction; while assigned it blocks touch input and the timer.
	/// </summary>
	void emptyFunc(){
        
    }
    /// <summary>
    /// Wraps the per-axis offset from vec to oPos in a CustomPos.
    /// </summary>
    public CustomPos GetDistances(Vector3 vec,Vector3 oPos){
                CustomPos cpos = new CustomPos();
                cpos.Fill(oPos.x - vec.x,oPos.y-vec.y);
                return cpos;
        }
        /// <summary>
        /// Angle in degrees, between -180 and 180, of the vector from b to a, where 57.29578 is
        /// 180/π; a (0,0) and b (0,1) give atan2(-1, 0) = -90.
        /// </summary>
        float AngleBetweenTwoPoints(Vector3 a, Vector3 b) {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * 57.29578f;
    }
    /* Generic*/
}
