using UnityEngine;

/// <summary>
/// Shakes the camera's rotation about z. Setting testRotation starts a shake of duration seconds:
/// the angle follows Perlin noise at speed, up to magnitude degrees, easing out to nothing; then the
/// rotation is put back and testRotation cleared.
/// </summary>
public class PerlinShake : MonoBehaviour {

	public float duration = 0.5f;
	public float speed = 1.0f;
	public float magnitude = 0.1f;
	public bool testRotation = false;

	private bool shaking = false;
	private float elapsed = 0.0f;
	private float seed = 0.0f;
	private Quaternion originalRotation;

	void Update () {
		if (testRotation && !shaking) {
			shaking = true;
			elapsed = 0.0f;
			seed = Random.Range (0.0f, 100.0f);
			originalRotation = transform.rotation;
		}
		if (!shaking) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= duration) {
			transform.rotation = originalRotation;
			shaking = false;
			testRotation = false;
			return;
		}
		float damper = 1.0f - elapsed / duration;
		damper = damper * damper;
		float noise = Mathf.PerlinNoise (seed + elapsed * speed, 0.5f) * 2.0f - 1.0f;
		transform.rotation = originalRotation * Quaternion.Euler (0, 0, noise * magnitude * damper);
	}
}
