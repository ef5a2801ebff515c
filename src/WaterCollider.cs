/*
 * Passes each rigidbody that enters this trigger to the parent's WaveManager as a ripple at this
 * trigger's x, with strength equal to vertical velocity times mass divided by resist.
 */
using UnityEngine;

public class WaterCollider : MonoBehaviour {

    WaveManager target;
    public float resist = 40f;

    void OnTriggerEnter2D(Collider2D c)
    {
        
        if(c.attachedRigidbody != null)
        {
            target = transform.parent.GetComponent<WaveManager>();
            target.Ripple( transform.position.x, c.attachedRigidbody.velocity.y * c.attachedRigidbody.mass/resist );
        }
    }
}
