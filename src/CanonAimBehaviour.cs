/*
 * Turns the object about its z axis from a named input axis. When the named fire key goes down, it
 * plays a sound and spawns a copy of the cannonball prefab at the object's current position and
 * rotation.
 */
using UnityEngine;

public class CanonAimBehaviour : MonoBehaviour {

	public string controlSchema;
	public string fireSchema;
	public float rotationSpeed = 180f;

	public AudioClip fireClip;
	private AudioSource fireSource;

	public Vector3 firingArc;
	private Quaternion myRotation;

	public GameObject prototypeCannonball;
	private GameObject projectile;
	private LineRenderer aim;

	void Awake () {
    	fireSource = GetComponent<AudioSource>();
		myRotation = Quaternion.Euler(firingArc);
	}

	void Update () {
		// For keys the raw axis is -1, 0 or 1, so rotationSpeed is in degrees per second: 180
		// gives half a turn each second.
		transform.Rotate(
			0f,0f,
			Input.GetAxisRaw(controlSchema) * rotationSpeed * Time.deltaTime
			);
		if(Input.GetKeyDown (fireSchema)) {
			fireSource.PlayOneShot(fireClip);
			projectile = Instantiate(
				prototypeCannonball,
				this.transform.position,
				this.transform.rotation);
		}
	}
}
