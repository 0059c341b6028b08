/*
 * When a cannonball hits this object, it plays a sound, clears the cannon's isDragon flag, counts
 * a loss and spawns a monk prefab at (4, -4, -6). Update then moves that monk upward each frame.
 * Once it has stayed above y = 3 for more than three seconds, it is destroyed, this object is
 * triggered to walk, isDragon is set and the cannon's ManageEnd runs.
 */
using System;
using UnityEngine;

public class monkscript : MonoBehaviour
{
	private GameObject bigMonk;
	private GameObject prefabInstanceMonk;
	public GameObject monkFab;
	/// <summary>
	/// Time of the first frame the spawned monk was above y = 3. It stays null until then and is
	/// reset after the timeout.
	/// </summary>
	private DateTime? reachedTopAt;
    // Use this for initialization
    void Start()
    {
		prefabInstanceMonk = null;
		reachedTopAt = null;
    }
	
	// Update is called once per frame
	void Update(){
		if (prefabInstanceMonk != null) {		
			if (prefabInstanceMonk.transform.position.y > 3) {
				if (reachedTopAt == null) {					
					reachedTopAt = DateTime.Now;
				} else if (DateTime.Now.Subtract (reachedTopAt.Value).TotalSeconds > 3) {
					reachedTopAt = null;
					transform.gameObject.GetComponent<Animator> ().SetTrigger ("walk");
					Destroy(prefabInstanceMonk.gameObject);	
					cannonscript cannon = GameObject.Find ("cannon").GetComponent<cannonscript> ();
					cannon.isDragon = true;
					singeltonscript.MuteMusic ();
					cannon.ManageEnd ();
				}
			} else {
				//speed
				prefabInstanceMonk.gameObject.GetComponent<Animator> ().SetTrigger ("stand");
				// About 50 units per second, so the climb from -4 to 3 takes well under a second.
				float speed = Time.smoothDeltaTime * 50;
				prefabInstanceMonk.transform.Translate (0, speed, 0);
			}
		}
	}
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.name == "cannonball") {
            musicscript.Play("gorrilaSound", 1);
			Destroy (collision.collider.gameObject);
			GameObject.Find ("cannon").GetComponent<cannonscript>().isDragon=false;
			transform.rotation = Quaternion.Euler (new Vector3(0,0,0));
			gameObject.GetComponent<Animator>().SetTrigger("stand");
			prefabInstanceMonk = Instantiate (monkFab, new Vector3(4,-4,-6), Quaternion.identity) as GameObject;			
			helperscript.doFollowBall = false;
			helperscript.GameStatus = 0;
			helperscript.lostStageCount++;
			prefabInstanceMonk.transform.localScale =new Vector3(3.5f,3.5f,1);
		}
	}
}
