using UnityEngine;

public class playerBehaviour : MonoBehaviour {
	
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
		// Time.deltaTime here is the fixed step, so the defaults of 10 and 0.02 push with 0.2.
		body.AddForce( getPlayerInput() * addImpulse * Time.deltaTime , ForceMode2D.Force);
		Vector2 velocity = body.velocity;
		// sqrMaxVelocity is computed once in Start, so maxVelocity must be set before then.
		// Squared speeds avoid a square root.
		if(velocity.sqrMagnitude > sqrMaxVelocity) {
			body.velocity = body.velocity.normalized * maxVelocity;
		}
	
	}
	Vector2 getPlayerInput() {
    // v mirrors the raw horizontal input for inspection.
    v = Input.GetAxisRaw("Horizontal");
		return new Vector2(Input.GetAxisRaw("Horizontal"), 0f);
	}
}
