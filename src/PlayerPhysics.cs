/*
 * Moves the object by a requested step. It shortens the vertical part with vertical raycasts from
 * the box's left edge, centre and right edge, so the object stops skin short of anything in
 * collisionMask. grounded reports whether a ray hit. Start must run before Move, because the box
 * size and offset are read there.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlayerPhysics : MonoBehaviour {

    float skin = .005f;
    BoxCollider2D collider;
    public LayerMask collisionMask;
    Vector3 s;

    Vector3 c;

    [HideInInspector]
    public bool grounded;


    Ray ray;
    RaycastHit2D hit;

    void Start()
    {
        collider = GetComponent<BoxCollider2D>();
        s = collider.size;
        c = collider.offset;
    }

    public void Move(Vector2 moveAmount)
    {
        float deltaY = moveAmount.y;

        float deltaX = moveAmount.x;

        Vector2 p = transform.position;
        // grounded is recomputed on every call and is set by a hit in either direction, so hitting
        // a ceiling while rising also sets it.
        grounded = false;

        // With box width 1, the three rays start at offsets -0.5, 0 and 0.5 from the box centre.
        for(int i = 0; i <= 2; i++)
        {
            float dir = Mathf.Sign(deltaY);
            float x = ( p.x + c.x - (s.x / 2f) + (s.x / 2f)*i );
            float y = p.y + c.y + s.y/2f*dir;

            ray = new Ray(new Vector2(x,y), new Vector2(0, dir));
            Debug.DrawRay(ray.origin, ray.direction);

            hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Abs(deltaY), collisionMask);
            if (hit)
            {
                float dst = Vector3.Distance(ray.origin, hit.point);

                if(dst > skin)
                {
                    // Example: deltaY -0.3 with a hit 0.1 away gives deltaY = (0.1 - 0.005) * -1 =
                    // -0.095.
                    deltaY = (dst - skin) * dir;

                }
                else
                {
                    deltaY = 0;
                }

                grounded = true;
                // The first ray that hits decides the step; later rays are not cast.
                break;
            }
        }
        Vector2 moveDir = new Vector2(deltaX, deltaY);

        transform.Translate(moveDir);


    }

    
}
