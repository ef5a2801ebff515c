using UnityEngine;

public class PlayerBehaviour : MonoBehaviour {
	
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
		body.AddForce( getPlayerInput() * addImpulse , ForceMode2D.Force);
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
