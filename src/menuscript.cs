/*
 * Builds and drives a scrollable level-select grid. Start reads the total and unlocked stage
 * counts and, by scene name, picks PutStage for stages 1 to 30 or PutStage2 for later stages,
 * shown renumbered from 1. Update places one row of three buttons per frame under the ParentList
 * object until every stage, plus a "??" slot, exists; after that it runs a held scroll action or
 * reads touch and mouse input. Pressing a stage button enlarges it and releasing opens that stage,
 * while pressing empty space drags the list vertically within limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class menuscript : MonoBehaviour
{
    public GameObject btnFab;
    public GameObject btnFab1;
    public GameObject btnFab2;
    public GameObject btnFab3;
    public GameObject btnFabDrk;
    /// <summary>
    /// The ParentList object; every stage button is parented to it, so moving it scrolls the whole
    /// grid.
    /// </summary>
    GameObject prnt;

    private bool clicked;
    private bool isPressed;

    private Vector3 lastPos;

    private bool isMenuPressed=false;


    /// <summary>
    /// tCount is the number of stages shown on this menu; frameCount is the next stage number to
    /// place and advances as rows are built.
    /// </summary>
    int tCount = 1;
    int frameCount = 1;
    int avaiableStage = 1;
    /// <summary>
    /// minMaxVals.x holds the first row's y and minMaxVals.y the latest row's y; initPrntVals holds
    /// ParentList's starting position. MoveFrame uses both as scroll limits.
    /// </summary>
    CustomPos minMaxVals = new CustomPos();
    CustomPos initPrntVals = new CustomPos();

    /// <summary>
    /// Set when the first menu has more than 30 stages; it suppresses the extra "??" slot after the
    /// last stage.
    /// </summary>
    bool stagesFull = false;

    private System.Action PutStageAct;
    private System.Action updateAction;

    /// <summary>
    /// 1 on the "menu" scene and 2 elsewhere; StageClick uses it to add the 30-stage offset.
    /// </summary>
    int menu = 1;

    /// <summary>
    /// The stage button currently highlighted by a press; an empty RaycastHit2D means none.
    /// </summary>
    RaycastHit2D lastHit = new RaycastHit2D();

    // Use this for initialization
    void Start()
    {
        helperscript.RemoveBonusItems();
        isMenuPressed = false;


        musicscript.Play("click", 1f);


        tCount = helperscript.GetTotalStageCount();

        avaiableStage = helperscript.GetAvailableStage();


        prnt = GameObject.Find("ParentList");
        initPrntVals.Fill(prnt.transform.position.x, prnt.transform.position.y);

        lastPos = new Vector3(0f, 0f, 0f);
        minMaxVals.Fill(0f, 0f);
        if (Application.loadedLevelName == "menu")
        {
            PutStageAct = PutStage;
            if (tCount > 30)
            {
                tCount = 30;
                stagesFull = true;
            }
        }
        else
        {
            // On the second menu, 42 total and 35 unlocked become 12 and 5, so the buttons read 1
            // to 12.
            menu = 2;
            PutStageAct = PutStage2;
            if (tCount > 30)
            {
                tCount = tCount - 30;
                avaiableStage = avaiableStage - 30;
            }
        }
        singeltonscript.MusicIfAllowed();
    }

    // Update is called once per frame
    void Update()
    {
        // Placing rows wins over all input. With tCount 7 and stagesFull false, rows place stages
        // 1-3, 4-6 and 7-8 (8 being "??"); frameCount then reaches 9, which is past 8, and input
        // handling starts.
        if (this.PutStageAct != null && (((tCount + 1) >= frameCount && !stagesFull) || tCount >= frameCount))
            this.PutStageAct.Invoke();
        else if (this.updateAction!=null)
        {
            this.updateAction.Invoke();
        }
        else if(!this.clicked)
            MultiControl();
    }
    /// <summary>
    /// Ends the scroll started by PressDown or PressUp.
    /// </summary>
    public void PointerUp()
    {
        Debug.Log("pup");
        this.updateAction = null;
    }
    /// <summary>
    /// Places one row of up to three buttons from frameCount onward, like PutStage, but reads star
    /// ratings 30 entries further into config.stars, so label 1 uses stars[30].
    /// </summary>
    void PutStage2()
    {
        int st_index = frameCount;
        // Integer division keeps a row's y fixed: frameCount 1 gives 3.5 * 0.7 = 2.45, 4 gives
        // 1.75 and 7 gives 1.05.
        float y_calc = (3.5f - (frameCount / 3)) * 0.7f;
        int x_calc = 1;
        // The first row sets both limits; later rows only update the lowest y.
        if (frameCount == 1)
            minMaxVals.Fill(y_calc, y_calc);
        else
            minMaxVals.y = y_calc;

        LastConfig config = helperscript.GetConfig();
        while (x_calc < 4)
        {
            if ((st_index <= tCount + 1 && !stagesFull) || (st_index <= tCount))
            {


                // Columns 1 to 3 sit at x = 1.9, 2.6 and 3.3.
                float x = (x_calc * 0.7f) + 1.2f;
                if (avaiableStage >= st_index)
                {

                    var instance = new GameObject();
                    // A rating of 1, 2 or 3 stars picks the matching prefab; any other value, or a
                    // stars array too short for this stage, gives the plain button.
                    if (config != null && config.stars != null && config.stars.Length >= (st_index + 30))
                    {
                        if (config.stars[(st_index - 1) + 30] == 1)
                        {
                            instance = Instantiate(btnFab1, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else if (config.stars[(st_index - 1) + 30] == 2)
                        {
                            instance = Instantiate(btnFab2, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else if (config.stars[(st_index - 1) + 30] == 3)
                        {
                            instance = Instantiate(btnFab3, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else
                            instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    }
                    else
                        instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;

                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = st_index.ToString();
                }
                else if (st_index == tCount + 1)
                {
                    var instance = new GameObject();

                    instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = "??";
                }
                else
                {
                    // Stages beyond the unlocked count get the dark prefab but keep their number.
                    var instance = Instantiate(btnFabDrk, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = st_index.ToString();
                }
            }
            else
            {
                break;
            }

            st_index++;
            x_calc++;
            // Once st_index passes the limit the loop breaks, and Update's matching test stops
            // calling this method.
            frameCount = st_index;
        }
    }

    /// <summary>
    /// First-menu version with the same layout; stars are read at st_index - 1, so stage 1 uses
    /// stars[0].
    /// </summary>
    void PutStage()
    {
        int st_index = frameCount;
        float y_calc = (3.5f - (frameCount / 3)) * 0.7f;
        int x_calc = 1;
        if (frameCount == 1)
            minMaxVals.Fill(y_calc, y_calc);
        else
            minMaxVals.y = y_calc;

        LastConfig config = helperscript.GetConfig();
        while (x_calc < 4)
        {
            if ((st_index <= tCount + 1 && !stagesFull) || (st_index <= tCount))
            {


                float x = (x_calc * 0.7f) + 1.2f;
                if (avaiableStage >= st_index)
                {

                    var instance = new GameObject();
                    if (config != null && config.stars != null && config.stars.Length >= (st_index))
                    {
                        if (config.stars[st_index - 1] == 1)
                        {
                            instance = Instantiate(btnFab1, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else if (config.stars[st_index - 1] == 2)
                        {
                            instance = Instantiate(btnFab2, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else if (config.stars[st_index - 1] == 3)
                        {
                            instance = Instantiate(btnFab3, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                        }
                        else
                            instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    }
                    else
                        instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;

                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = st_index.ToString();
                }
                else if (st_index == tCount + 1)
                {
                    var instance = new GameObject();

                    instance = Instantiate(btnFab, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = "??";
                }
                else
                {
                    var instance = Instantiate(btnFabDrk, new Vector3(x, y_calc, -1), Quaternion.identity) as GameObject;
                    instance.name = "pre" + st_index;
                    instance.transform.SetParent(prnt.transform);
                    TextMesh ts = instance.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
                    ts.text = st_index.ToString();
                }
            }
            else
            {
                break;
            }

            st_index++;
            x_calc++;
            frameCount = st_index;
        }
    }



    /// <summary>
    /// Tells taps from drags: a press on a "stBtn" collider highlights it and the release opens it,
    /// while a press on empty space starts a drag that moves the list on each later frame.
    /// </summary>
    void MultiControl()
    {

        if ((Input.GetMouseButtonUp(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            // Release
            isPressed = false;

            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);


            // On release the highlighted button shrinks back to 0.5 scale and its stage opens.
            if (lastHit.collider != null)
            {
                lastHit.collider.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                RaycastHit2D lasthit1 = lastHit;
                Coroutine c = StartCoroutine(wait());
                StopCoroutine(c);
                StageClick(lasthit1);
            }

            lastPos = new Vector3(0f, 0f, 0f);


        }
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began ||
                 (Input.GetMouseButton(0)))
        {

            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);

            if (!isPressed)
            {
                // A zero-direction raycast tests only the collider under the point.
                RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);

                if (hit.collider != null)
                {
                    // Presses over UI elements, or after Menu was pressed, are ignored.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || isMenuPressed)
                    { }
                    else if (hit.collider.tag == "stBtn" )
                    {
                        lastHit = hit;
                        hit.collider.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    }

                }
                else
                {
                    // Touch
                    isPressed = true;
                    lastPos = touchPos;
                }
            }
            else
            {

                CustomPos dist = GetDistances(touchPos, lastPos);

                // dist.y is lastPos.y - touchPos.y, so negating it gives the finger's movement:
                // moving from y 1.0 to 1.3 moves the list up 0.3.
                float _y = -dist.y;

                MoveFrame(_y, touchPos);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            Menu();
        }
    }

    public void PressDown()
    {
        Debug.Log("d1");
        updateAction = Down;

    }
    public void PressUp()
    {
        updateAction=Up;
    }
    /// <summary>
    /// Called each frame while held; it raises the parent by 0.05, and Up lowers it by 0.05.
    /// </summary>
    public void Down()
    {
        Debug.Log("d2");
        MoveFrame(0.05f,default(Vector2));
    }
    public void Up()
    {
        Debug.Log("u2");
        MoveFrame(-0.05f, default(Vector2));
    }

    private void MoveFrame(float deltaY,Vector2 touchPos)
    {
        // Any movement drops the current highlight, so a highlighted button is not opened after
        // scrolling.
        Vector3 tempVec = new Vector3(prnt.transform.position.x, prnt.transform.position.y + deltaY, 0);

        if(lastHit.collider!=null)
        {
            lastHit.collider.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            lastHit = new RaycastHit2D();
        }


        // Moves more than 1 unit below the starting y are ignored, as are moves above the
        // first-row y minus the last-row y; for rows at 2.45 and 1.05 the parent can rise to 1.4.
        if (tempVec.y < (initPrntVals.y - 1f))
        {
        }
        else if (tempVec.y > (minMaxVals.x  - minMaxVals.y))
            return;
        else
        {
            prnt.transform.position = tempVec;
            // lastPos takes the touch point so the next drag delta is measured from here; Up and
            // Down pass a zero vector.
            lastPos = touchPos;
        }
    }

    private IEnumerator wait()
    {
         yield return new WaitForSeconds(0.5f);

    }

    /// <summary>
    /// Sets isMenuPressed so stage presses are ignored while scene 6 loads.
    /// </summary>
    public void Menu()
    {
        isMenuPressed = true;
        
        helperscript.LoadLevelCustom(6);
    }

    /// <summary>
    /// Returns old minus new on each axis.
    /// </summary>
    public CustomPos GetDistances(Vector3 vec, Vector3 oPos)
    {
        CustomPos pos = new CustomPos();
        pos.Fill(oPos.x - vec.x, oPos.y - vec.y);
        return pos;

    }


    public void StageClick(RaycastHit2D hit)
    {
        TextMesh txt = hit.collider.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
        musicscript.Play("click", 1f);

        // Labels are stage numbers except "??"; label 5 becomes index 4 on the first menu and
        // index 34 on the second.
        if (txt.text != "??")
        {
            int clickedStage = int.Parse(txt.text);
            if (menu == 1)
            {
                helperscript.currentStageIndex = clickedStage - 1;
            }
            else if (menu == 2)
            {
                helperscript.currentStageIndex = (clickedStage - 1) + 30;
            }

            // Setting clicked stops MultiControl for the rest of the scene.
            clicked = true;
            OpenStageConditioned();

            helperscript.SetText("moreStageText", string.Empty);
        }
        else
        {
            helperscript.SetText("moreStageText", "More stages coming soon");
        }
    }

    /// <summary>
    /// Resets the loss counter, then loads scene 5 for indices 0, 6, 10, 20, 30 and 50 and scene 1
    /// for every other index; label 7 on the first menu is index 6 and loads scene 5.
    /// </summary>
    void OpenStageConditioned()
    {
        helperscript.lostStageCount = 0;

        if (helperscript.currentStageIndex == 0)
        {
            helperscript.LoadLevelCustom(5);
        }
        else if (helperscript.currentStageIndex == 30)
        {
            helperscript.LoadLevelCustom(5);
        }
        else if (helperscript.currentStageIndex == 10 || helperscript.currentStageIndex == 20
            || helperscript.currentStageIndex == 50 || helperscript.currentStageIndex == 6)
        {
            helperscript.LoadLevelCustom(5);
        }
        else if (helperscript.currentStageIndex > 30)
        {
            helperscript.LoadLevelCustom(1);
        }
        else
        {
            helperscript.LoadLevelCustom(1);
        }

    }
}
