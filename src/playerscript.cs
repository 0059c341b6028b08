/*
 * Runs a launched ball. FixedUpdate saves the ball's velocity, position and angular velocity on
 * every physics step. OnCollisionEnter2D uses those saved values in two ways: it restores them so
 * the ball passes through coin and round pickups, and it uses them to work out each bounce off
 * other surfaces. A bounce is snapped to the next planned direction in helperscript.wayPointList
 * when the real reflection and contact point are close to the plan, with collisionCount as the
 * index. Touching the enemy blows up the enemy and removes the ball. A ballBlaster hit, or the
 * ball slowing down after it has moved, blows up the ball instead.
 */
using UnityEngine;
using System.Collections;
using System;

public class playerscript : MonoBehaviour {
	
	public GameObject blastExp;
	public GameObject blastEnemy;
	/// <summary>
	/// Unit direction of the ball after the last bounce that was handled; written only in the
	/// bounce branch.
	/// </summary>
	public Vector3 lastDirec = new Vector3();
	public Vector3 tPos;
	/// <summary>
	/// Contact point of the last handled bounce, used to drop repeated contacts at almost the same
	/// spot.
	/// </summary>
	private Vector2 lastHitPoint = new Vector2();
	private bool isPressed;
	private Action updateAction;
	private GameObject cannon;
	/// <summary>
	/// The three old* fields hold the latest FixedUpdate snapshot, which is the motion from just
	/// before the current contact.
	/// </summary>
	private Vector3 oldVelocity;
	private float oldAngVelocity;
	private Vector3 oldPos;
	private GameObject cam;
	/// <summary>
	/// Index into helperscript.wayPointList for the next planned bounce.
	/// </summary>
	public int collisionCount;

	void Start () {
		cannon = GameObject.Find("cannon");
		cam = GameObject.Find("Main Camera");
		// tPos keeps its default when no object named cannon exists.
		if(cannon != null)
		{
			tPos = cannon.transform.position;
		}
	}
	void OnBecameInvisible()
	{
		// A zero velocity trips the slow-ball check in FixedUpdate on the next step, once
		// following has started, so the ball is then destroyed.
		rigidbody2D.velocity = new Vector2(0, 0);
	}
	void OnCollisionEnter2D(Collision2D collision)
	{

		if(collision.collider.gameObject.name == "enemy")
		{
			collision.collider.gameObject.GetComponent<SpriteRenderer>().sprite = null;
			DestoryAndBLastEnemy(collision.collider.gameObject.transform.position);
		}
		else if(collision.collider.gameObject.transform.parent != null && collision.collider.gameObject.transform.parent.name == "enemy")
		{
			// A hit on a child of the object named enemy destroys every child except the first,
			// clears the sprite of the part that was hit, and blasts.
			GameObject enemyParent = GameObject.Find("enemy");
			
			// Destroy takes effect at the end of the frame, so childCount stays the same while
			// this loop runs.
			for(int j=1; j < enemyParent.transform.childCount; j++)
			{
				GameObject child = enemyParent.transform.GetChild(j).gameObject;
				Destroy(child);
			}			
			GameObject firstChild = enemyParent.transform.GetChild(0).gameObject;
			enemyParent = firstChild;
			collision.collider.gameObject.GetComponent<SpriteRenderer>().sprite = null;
			DestoryAndBLastEnemy(collision.collider.gameObject.transform.position);
		}
		else if(collision.collider.gameObject.transform.tag == "coin")
		{
			// Stops further contacts with the pickup before it is destroyed.
			Physics2D.IgnoreCollision( collision.collider , transform.collider2D ); // MAin BALL!!
			musicscript.Play("coinSound", 1.0F);
			Destroy(collision.collider.gameObject);
			// Putting back the saved motion cancels the bounce the physics engine already applied,
			// so the pickup does not deflect the ball.
			rigidbody2D.velocity = oldVelocity;
			transform.position = oldPos;
			rigidbody2D.angularVelocity = oldAngVelocity;
			// A coin is worth half the points of the stage at index currentStageIndex + 1.
			// Convert.ToInt32 rounds halves to even, so 25 points gives 12.5 and then 12.
			int coin = System.Convert.ToInt32(helperscript.StagePoints(helperscript.currentStageIndex + 1) / 2f);
			
			cannon.GetComponent<cannonscript>().coinPoints += coin;
		}
		else if(collision.collider.gameObject.transform.tag == "rounds")
		{
			Physics2D.IgnoreCollision( collision.collider , transform.collider2D ); // MAin BALL!!
			musicscript.Play("itemSound", 1.0F);
			GameObject[] rounds = { collision.collider.gameObject };
			foreach (GameObject go in rounds) {
				Transform innerText = go.transform.Find("text");
				// A rounds object with no child named text is destroyed and adds nothing.
				if(innerText == null)
				{
					Destroy(go);
					continue;
				}

				// The first character of the label is dropped and the rest is parsed, so a label
				// of one prefix character followed by 12 adds 12 balls. Non-digit text makes
				// Convert.ToInt32 throw.
				string labelDigits = innerText.GetComponent<TextMesh>().text.Substring(1);
				int roundCount = System.Convert.ToInt32(labelDigits);
				helperscript.BallCountChange(roundCount);
				cannon.GetComponent<cannonscript>().FirePowerReflect();
			}
			Destroy(collision.collider.gameObject);
			rigidbody2D.velocity = oldVelocity;
			transform.position = oldPos;
			rigidbody2D.angularVelocity = oldAngVelocity;
		
		}
		else if(collision.collider.gameObject.transform.tag == "ballBlaster")
		{
			helperscript.doFollowBall = false;
			helperscript.GameStatus = 0;
			helperscript.lostStageCount++;
			DestoryAndBLast();
		}
		else if(collision.collider.gameObject.transform.tag != "monk")
		{
			ContactPoint2D contact = collision.contacts[0];
			
			float hitDistance = Vector2.Distance(lastHitPoint, contact.point);
			// A contact within 0.1 units of the last handled point is skipped as a repeat, but it
			// still plays the bounce sound.
			if(lastHitPoint != contact.point && hitDistance > 0.1)
			{
				lastHitPoint = contact.point;
				// A hit between 0.1 and 0.3 units away steps the index back one. With the
				// increment below, the waypoint index then stays where it was.
				if(hitDistance < 0.3 && collisionCount > 0)
				{
					collisionCount--;
				}

				StartCoroutine(BrickColorTrans(collision.collider.gameObject));
				// Both branches keep this pre-collision speed: one scales the planned unit
				// direction by it, and reflection preserves length.
				float magnitude = new Vector2(oldVelocity.x, oldVelocity.y).magnitude;
				Vector2 nV2Test = new Vector2();
				nV2Test.x = lastDirec.x * magnitude;
				nV2Test.y = lastDirec.y * magnitude;
				Vector2 nextDirec = new Vector2();
				if(helperscript.wayPointList != null && helperscript.wayPointList.Count > collisionCount)
				{
					hitDistance = Vector2.Distance(contact.point, helperscript.wayPointList[collisionCount].hitPoint);
					Vector3 reflected = Vector3.Reflect(oldVelocity, contact.normal);
					Vector3 plannedDirection = helperscript.wayPointList[collisionCount].direction;
					// Two unit vectors are between 0 and 2 apart, so a limit of 1.9 rejects only
					// directions more than about 144 degrees apart.
					float directionGap = Vector2.Distance(reflected.normalized, plannedDirection.normalized);

					// Snapping also needs the contact to be within 1 unit of the planned hit
					// point.
					if(directionGap < 1.9 && hitDistance < 1.0)
					{
						nextDirec = helperscript.wayPointList[collisionCount].direction.normalized;
						Vector2 nextVelocity = new Vector2();
						nextVelocity.x = nextDirec.x * magnitude;
						nextVelocity.y = nextDirec.y * magnitude;
						rigidbody2D.velocity = nextVelocity;
					}
					else 
					{
						rigidbody2D.velocity = Vector3.Reflect(oldVelocity, contact.normal);
					}
				} 
				else
				{
					rigidbody2D.velocity = Vector3.Reflect(oldVelocity, contact.normal);
				}
				lastDirec = rigidbody2D.velocity.normalized;
				collisionCount++;
			}
			else
			{
			}
			musicscript.Play("bounce", 1.0F);
		}
	}
	IEnumerator BrickColorTrans(GameObject g)
	{
		// Sets alpha to 0.5, then raises it by 0.01 each frame for about 50 frames until it
		// reaches 1.
		Color orig = g.renderer.material.color;
		float change = 0.5f;
		orig.a = change;
		g.renderer.material.color = orig;
			while(change < 1)
			{
				change+=0.01f;
				orig.a = change;
				g.renderer.material.color = orig;
				yield return null;
			}
		g.renderer.material.color = orig;
	}
	/// <summary>
	/// Grows the ball by 1.1, then multiplies its scale by 1.09, 1.08 and so on down to 1.00 over
	/// ten frames, then restores the original scale.
	/// </summary>
	IEnumerator BounceEffect()
	{
		
		Vector3 originalSize = transform.localScale;
		float elapsed = 0.0f;
		float change = 1.1f;
		
		transform.localScale = transform.localScale * change;
		
		while( elapsed < 10.0f )
		{
			
			elapsed+=1.0f;
			change-=0.01f;
			transform.localScale = transform.localScale * change;
			yield return null;
		}
		
		transform.localScale = originalSize;
	}
	void FixedUpdate()
	{
		// Saved before collision callbacks run, so OnCollisionEnter2D sees the motion from before
		// the contact.
		oldVelocity = rigidbody2D.velocity;
		oldPos = transform.position;
		oldAngVelocity = rigidbody2D.angularVelocity;


		// Following starts once either velocity component goes above 1.
		if(!helperscript.doFollowBall && (Math.Abs(oldVelocity.x) > 1 || Math.Abs(oldVelocity.y) > 1))
		{
			helperscript.doFollowBall = true;
		}
		// The ball ends when both components fall below 0.5, but only after following has started,
		// so a ball that has not yet moved is left alone.
		if(Math.Abs(oldVelocity.x) < 0.5 && Math.Abs(oldVelocity.y) < 0.5 && helperscript.doFollowBall)
		{
			helperscript.doFollowBall = false;
			helperscript.GameStatus = 0;
			DestoryAndBLast();
		}

	}
	void DestoryAndBLastEnemy(Vector3 enemyPos)
	{
		singeltonscript.MuteMusic ();
		musicscript.Play("blastSound", 1.0F);
	
		// The blast is spawned at z -1, turned 45 degrees, and grown by the size difference that
		// wallscript reports.
		GameObject blast = Instantiate(blastEnemy, new Vector3(enemyPos.x, enemyPos.y, -1), Quaternion.Euler(0, 0, 45)) as GameObject;
		blast.name = "winningBlast";
		Vector3 enemySizeDifference = GetEnemySize();
		Vector3 resizedVector = new Vector3(blast.transform.localScale.x + enemySizeDifference.x, blast.transform.localScale.y + enemySizeDifference.y);
		blast.transform.localScale = resizedVector;
		Destroy(gameObject);
	}

	Vector3 GetEnemySize()
	{
		GameObject cpt = GameObject.Find("Main Camera");
		return cpt.GetComponent<wallscript>().enemySizeDifference();
				
	}
	void DestoryAndBLast()
	{
		singeltonscript.MuteMusic ();

		musicscript.Play("smBlastSound", 1.0F);
		Instantiate(blastExp, new Vector3(transform.position.x, transform.position.y, 0.0f), Quaternion.identity);
		// Checked before Destroy, while this transform's position can still be read.
		WetherToBlastOther();
		Destroy(gameObject);
	}

	void WetherToBlastOther()
	{
		GameObject enemy = GameObject.Find("enemy");
		if(enemy != null)
		{
			float distance = Vector2.Distance(transform.position, enemy.transform.position);
			// A ball that ends within 1.3 units of the enemy also destroys the enemy, in the same
			// way as a hit on an enemy part.
			if(distance < 1.3)
			{
				GameObject enemyParent = GameObject.Find("enemy");
				
				for(int j=1; j < enemyParent.transform.childCount; j++)
				{
					GameObject child = enemyParent.transform.GetChild(j).gameObject;
					Destroy(child);
				}			
				GameObject firstChild = enemyParent.transform.GetChild(0).gameObject;
				enemyParent = firstChild;
				enemyParent.gameObject.GetComponent<SpriteRenderer>().sprite = null;
				DestoryAndBLastEnemy(enemy.transform.position);
			}
			Debug.Log(distance);
		}
	}
	void FollowBall()
	{
	// Keeps the camera's own z, so only x and y follow the ball.
	helperscript.CameraSet(new Vector3(transform.position.x, transform.position.y, cam.transform.position.z));
	}
}
