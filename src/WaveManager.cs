/*
 * Simulates a water surface as a row of nodes, each a damped spring pulled back toward the rest
 * height, and draws it with a LineRenderer. Start creates the line and calls Spawn, which sizes
 * the shared X, Y, V and A arrays and adds one trigger box per edge. Each fixed step integrates
 * the springs, spreads height differences to neighbours numUpdates times and drives both end nodes
 * with sine waves. Ripple adds velocity to the node nearest a given x, and this is how the trigger
 * boxes feed splashes in.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour
{

    float[] V;
    float[] A;

    float[] X;
    float[] Y;

    LineRenderer surface;
    GameObject[] meshObjects;
    Mesh[] meshes;
    GameObject[] colliders;
    public Material protoMaterial;

    public const float springC = .02f;
    public const float damp = .04f;
    public const float spread = .05f;
    public const float mass = 1;
    public const int zOrder = -1;

    float t;
    float l;
    float w;

    int edges;
    int nodes;

    public uint numUpdates = 8;
    public GameObject primaryMesh;

    public int surfaceRes = 5;

    Vector2 bottomLeft;
    Vector2 topRight;

    public float x0 = -9;
    public float y0 = -6;

    public float x1 = 9;
    public float y1 = -2;
    // Use this for initialization
    void Start()
    {
        surface = gameObject.AddComponent<LineRenderer>();


        surface.startWidth = .1f;
        surface.endWidth = .1f;

        surface.startColor = Color.blue;
        surface.endColor = Color.blue;

        surface.material = protoMaterial;

        bottomLeft = new Vector2(x0, y0);

        topRight = new Vector2(x1, y1);


        Spawn(bottomLeft, topRight);

    }

    void FixedUpdate()
    {
        for (int i = 0; i < X.Length; i++)
        {
            // Example: a node 1 above t with no velocity gives f = 0.02, so A = -0.02. Y moves by
            // the old V before V takes on the new A.
            float f = springC * (Y[i] - t) + V[i] * damp;
            A[i] = -f / mass;
            Y[i] += V[i];
            V[i] += A[i];

            // The line is drawn here, before the spreading and the end driving, so it shows
            // heights from before those changes.
            surface.SetPosition(i, new Vector3(X[i], Y[i], zOrder));

        }

        float[] leftDeltas = new float[X.Length];
        float[] rightDeltas = new float[X.Length];

        for (int j = 0; j < numUpdates; j++)
        {
            for (int i = 0; i < X.Length - 1; i++)
            {
                rightDeltas[i] = spread * (Y[i] - Y[i + 1]);
                // Every delta in a pass comes from heights that have not changed yet, because
                // heights move only in the next loop.
                V[i + 1] += rightDeltas[i];

                leftDeltas[i + 1] = spread * (Y[i + 1] - Y[i]);
                V[i] += leftDeltas[i + 1];
            }

            for (int i = 0; i < X.Length - 1; i++)
            {
                // Example: Y[i] = 1 and Y[i+1] = 0 give +0.05 to Y[i+1] and -0.05 to Y[i].
                Y[i + 1] += rightDeltas[i];
                Y[i] += leftDeltas[i + 1];
            }
        }

        // With int arguments Random.Range(1, 2) always returns 1. Both ends swing about t, with
        // amplitudes 1 and 2.
        Y[0] = t + Mathf.Sin(Time.frameCount * .1f * Random.Range(1, 2));
        Y[Y.Length - 1] = t + 2 * Mathf.Sin(Time.frameCount * .1f + Random.Range(1, 2));

    }
    public void Spawn(Vector2 bottomLeft, Vector2 topRight)
    {

        // The defaults x0 -9 and x1 9 give 18 edges and 19 nodes. The width must round to at least
        // 1 for the per-edge divisions below.
        edges = Mathf.RoundToInt((topRight.x - bottomLeft.x));// length of the pool
        nodes = edges + 1;
        surface.numPositions = nodes;
        X = new float[nodes];
        Y = new float[nodes];
        V = new float[nodes];
        A = new float[nodes];


        t = topRight.y;
        l = bottomLeft.x;
        w = topRight.x - bottomLeft.x;

        meshObjects = new GameObject[edges];
        meshes = new Mesh[edges];
        colliders = new GameObject[edges];


        for (int i = 0; i < nodes; i++)
        {
            // With l = -9, w = 18 and 18 edges, X[i] = -9 + i.
            X[i] = l + w * i / edges;
            Y[i] = t;
            V[i] = 0;
            A[i] = 0;
            surface.SetPosition(i, new Vector3(X[i], Y[i], zOrder));
        }

        for (int i = 0; i < edges; i++)
        {
            meshes[i] = new Mesh();

            Vector3[] vertices = new Vector3[4]
            {
                new Vector3(X[i], Y[i], zOrder),
                new Vector3(X[i+1], Y[i+1], zOrder),
                new Vector3(X[i], bottomLeft.y, zOrder),
                new Vector3(X[i+1], bottomLeft.y, zOrder)
            };

            Vector2[] uvs = new Vector2[4]
            {
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(1,0)
            };

            int[] triangles = new int[6]
            {
              0, 1, 3, 3, 2, 0
            };

            meshes[i].uv = uvs;
            meshes[i].triangles = triangles;


            // Each trigger is made a child of this object, which is how WaterCollider finds this
            // WaveManager through transform.parent.
            colliders[i] = new GameObject();
            colliders[i].AddComponent<BoxCollider2D>();
            colliders[i].AddComponent<WaterCollider>();
            colliders[i].transform.parent = transform;

            // The box sits under the midpoint of its edge, half a unit below t, and is scaled to
            // the edge width. For edge 0 with the defaults it lands at x -8.5, y -2.5.
            colliders[i].transform.position = new Vector3(l + w * (i + .5f) / edges, t - .5f, 0f);
            colliders[i].transform.localScale = new Vector3(w / edges, 1, 1);
            colliders[i].GetComponent<BoxCollider2D>().isTrigger = true;

        }

    }

    void UpdateMeshes()
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            Vector3[] vertices = new Vector3[4];
        }
    }

    public void Ripple(float x, float v)
    {
        float right = X[X.Length - 1];
        // Positions outside the surface, and positions exactly on either end, add nothing.
        if (!(X[0] < x && x < right))
        {
            return;
        }
        x -= X[0];
        // Maps x to the nearest node. With X running from -9 to 9, x = 0.4 gives 18 * 9.4 / 18 =
        // 9.4, which rounds to node 9 at X 0.
        int i = Mathf.RoundToInt((X.Length - 1) * (x / (right - X[0])));
        V[i] += v;//update velocity based on collision 
    }
}
