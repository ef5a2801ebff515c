using UnityEngine;

public class genericPlayerBehaviour : MonoBehaviour {

	public string controlSchema;
	Rigidbody2D body;
	public float addImpulse = 10.0f;
	public float maxVelocity = 8.0f;
	private float sqrMaxVelocity;
    public float v;

	void Start () {
		body = GetComponent<Rigidbody2D>();
		sqrMaxVelocity = maxVelocity * maxVelocity;
	}

	/* Fixed update is what it sounds like - fixed interval updates.
	   This is used in the most consistent scenario - udpating physcis, such as the force on our ball.

	*/
	void FixedUpdate () {
		// In Impulse mode this changes velocity directly by 10 * 0.02 / mass each step with the
		// defaults.
		body.AddForce( getPlayerInput() * addImpulse * Time.deltaTime , ForceMode2D.Impulse);
		Vector2 velocity = body.velocity;
		// Speed is capped after input is applied, and its direction is kept.
		if(velocity.sqrMagnitude > sqrMaxVelocity) {
			body.velocity = body.velocity.normalized * maxVelocity;
		}

	}
	Vector2 getPlayerInput() {
        // controlSchema must name an input axis; raw key input is -1, 0 or 1.
        v = Input.GetAxisRaw(controlSchema);
		return new Vector2(v, 0f);
	}
}
