using UnityEngine;

/// <summary>
/// Squashes the reflector to height 0.5 on every hit and regrows it by 0.01 per frame to the height
/// it had before it was squashed.
/// </summary>
public class reflectorscript : MonoBehaviour {
	private bool pinched;
	private Vector3 orignialSize;
	// Update is called once per frame
	void Update () {
		if(pinched)
		{
			transform.localScale = new Vector3(orignialSize.x,transform.localScale.y+0.01f,0);
			if(transform.localScale.y >= orignialSize.y)
			{
				pinched = false;
			}
		}
	}
	void OnCollisionEnter2D (Collision2D coll) {
		// A hit during regrowth keeps the height it had before the first hit as the target.
		if (!pinched) orignialSize = transform.localScale;
		transform.localScale = new Vector3(orignialSize.x,0.5f,0);
		pinched = true;
	}
}
