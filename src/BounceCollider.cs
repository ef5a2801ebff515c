/*
 * Pushes any rigidbody that enters this trigger to the left with a fixed impulse of 4, and ignores
 * colliders that have no rigidbody.
 */
using UnityEngine;

public class BounceCollider : MonoBehaviour {

    public bool test;
    Rigidbody2D target;
    public float resist = 40f;

    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.attachedRigidbody != null)
        {
            target = transform.parent.GetComponent<Rigidbody2D>();
            c.attachedRigidbody.AddForce(Vector2.left * 4f, ForceMode2D.Impulse);
        }
    }
}
