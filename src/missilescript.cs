/*
 * Drives a fired projectile. While helperscript.doFollowBall is set, each physics step saves the
 * velocity and blows the projectile up once it strays more than 4 units past the play area. On
 * collision it acts on what it hit. An enemy, found by name or by a parent named "enemy", loses
 * its sprite and gets a blast sized by wallscript, and the projectile is destroyed. A coin is
 * collected, and the saved velocity is restored so the flight carries on. A brick destroys nearby
 * numbered bricks. All outcomes except the coin clear doFollowBall.
 */
using System;
using System.Collections;
using UnityEngine;

public class missilescript : MonoBehaviour
{
	private GameObject ball;
	private GameObject cannon;
	public GameObject blastExp;
	public GameObject blastEnemy;
    /// <summary>
    /// Velocity from the last physics step, before a collision changes it. It is put back after a
    /// coin hit so the coin does not deflect the shot.
    /// </summary>
    private Vector3 oldVelocity;
    // Use this for initialization
    void Start()
    {
		ball = GameObject.Find("cannonball");
		cannon = GameObject.Find("cannon");

    }
	
	void FixedUpdate(){
		if (helperscript.doFollowBall) {
			oldVelocity = rigidbody2D.velocity;
			// The accepted x range is -4 to Boundary.x + 4. With Boundary.x at 10, x = 14.1
			// triggers the blast.
			if (transform.position.x > helperscript.Boundary.x + 4 || transform.position.x < -4) {
				
				DestoryAndBLast ();
				helperscript.doFollowBall = false;
			} else if (transform.position.y > helperscript.Boundary.y + 4 || transform.position.y < -4) {
				
				DestoryAndBLast ();
				helperscript.doFollowBall = false;
			} 
		}
	}
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.gameObject.name == "enemy") {
			collision.collider.gameObject.GetComponent<SpriteRenderer>().sprite = null;
			DestoryAndBLastEnemy (collision.collider.gameObject.transform.position);
			helperscript.doFollowBall = false;
        } 
		else if(collision.collider.gameObject.transform.parent!=null && collision.collider.gameObject.transform.parent.name == "enemy"){
			GameObject enemyParent = GameObject.Find("enemy");
			for(int i=1;i<enemyParent.transform.childCount;i++){					
				GameObject del = enemyParent.transform.GetChild(i).gameObject;
				Destroy (del);
			}
			GameObject firstChild = enemyParent.transform.GetChild(0).gameObject;
			enemyParent = firstChild;
			collision.collider.gameObject.GetComponent<SpriteRenderer>().sprite = null;
			DestoryAndBLastEnemy (collision.collider.gameObject.transform.position);
			helperscript.doFollowBall = false;
		}
		else if(collision.collider.gameObject.transform.tag == "coin") {
			
			musicscript.Play ("coinSound",1);
			// The collision is ignored before the coin is destroyed and the old velocity restored,
			// so the projectile passes through.
			Physics2D.IgnoreCollision(collision.collider, transform.collider2D);
			Destroy (collision.collider.gameObject);
			rigidbody2D.velocity = oldVelocity;
			// Half the points of the next stage number, rounded to nearest even by
			// Convert.ToInt32. StagePoints 5 gives 2.5, which rounds to 2. StagePoints 7 gives
			// 3.5, which rounds to 4.
			int inc = Convert.ToInt32(helperscript.StagePoints (helperscript.currentStageIndex + 1) / 2f);
			if(cannon == null){
				Debug.Log("nul");
			}
			cannon.GetComponent<cannonscript> ().coinPoints +=inc; 
		}
		
		else if(collision.collider.gameObject.transform.tag == "brick") {
			DestroyNearBricks(collision.collider.gameObject);
			helperscript.doFollowBall = false;
		}
	}
	private void DestoryAndBLastEnemy(Vector3 enemyPos){	
		singeltonscript.MuteMusic();
		musicscript.Play ("blastSound",1);
		GameObject blast = Instantiate (blastEnemy, new Vector3 (enemyPos.x, enemyPos.y, -1), Quaternion.Euler(new Vector3(0,0,45))) as GameObject;
		Vector3 size = GetEnemySize ();
		// Enlarges the blast prefab's scale by the enemy size difference from wallscript on the
		// "Main Camera" object.
		Vector3 blastSize = new Vector3 (blast.transform.localScale.x + size.x , blast.transform.localScale.y + size.y);
		blast.transform.localScale  =blastSize;
		Destroy (gameObject);
	}
	private void DestoryAndBLast(){	
		float x = transform.position.x;
		float y = transform.position.y;
		singeltonscript.MuteMusic();
		musicscript.Play ("smBlastSound",1);
		Instantiate (blastExp,new Vector3(x,y,0), Quaternion.identity);

		SelfDestroy ();
	
	}
	private void DestroyNearBricks(GameObject hitBrick){
		// The blast appears midway between the brick and the projectile.
		float x = (hitBrick.transform.position.x + transform.position.x)/2;
		float y = (hitBrick.transform.position.y + transform.position.y)/2;
		singeltonscript.MuteMusic();
		musicscript.Play ("smBlastSound",1);
		Instantiate (blastExp,new Vector3(x,y,0), Quaternion.identity);	
		// Brick names must be "brick" followed by an integer, or Convert throws. Hitting brick7
		// checks brick5, brick6, brick8 and brick9.
		int brickNumber = Convert.ToInt32(hitBrick.name.Replace ("brick", string.Empty));
		var bricks = new System.Collections.Generic.List<GameObject>();
		GameObject brickMinus2 = GameObject.Find ("brick" + (brickNumber - 2));
		if (brickMinus2 != null) {
			
			bricks.Add (brickMinus2);
		}
		GameObject brickMinus1 = GameObject.Find ("brick" + (brickNumber-1));
		
		if (brickMinus1 != null) {
			
			bricks.Add (brickMinus1);
		}
		GameObject brickPlus1 = GameObject.Find ("brick" + (brickNumber+1));
		if (brickPlus1 != null) {
			
			bricks.Add (brickPlus1);
		}
		GameObject brickPlus2 = GameObject.Find ("brick" + (brickNumber+2));
		if (brickPlus2 != null) {
			
			bricks.Add (brickPlus2);
		}
		for (int i = 0; i < bricks.Count; i++) {
			GameObject br = bricks [i];
			float dist = Vector2.Distance (br.transform.position, hitBrick.transform.position);
			// A neighbouring number is destroyed only if it lies within 0.5 units, so numbered
			// bricks that are far apart survive.
			if (dist < 0.5) {
				Destroy (br);
			}
		}
		Destroy (hitBrick);

		SelfDestroy ();
		
	}
	public void  SelfDestroy()
	{		
		
		// Stops the projectile and scales it to zero so it vanishes at once. The object itself is
		// removed one second later by Wait.
		rigidbody2D.velocity=new Vector2(0,0);
		Vector3 v3;	
		v3=new Vector3();
		v3.x=0.0f;
		v3.y=0.0f;	
		transform.localScale=v3;
		StartCoroutine(Wait(1f));
	}
	private IEnumerator Wait (float seconds)
	{
		yield return new WaitForSeconds (seconds);
		Destroy (gameObject);
	}
	private Vector3 GetEnemySize (){
		GameObject go = GameObject.Find ("Main Camera");
		return go.GetComponent<wallscript> ().enemySizeDifference ();
	}
}
