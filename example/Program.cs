// The program's start: a short host that does the engine's part for the scripts in src/. It builds
// the scene, then plays a physics frame for each line of standard input (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds one scene from the src/ scripts and keeps handles to the objects that input and output
/// touch. Run feeds each line to Read, which turns its words into held axes, one-frame keys, button
/// clicks or direct trigger and move calls. Run then calls Step, which messages every scene object
/// and formats the frame as text. Scene objects, input and the frame count all live in static
/// engine classes. A scene load therefore clears the object list, and Run answers it with a fresh
/// Build while held axes and the frame count carry on.
/// </summary>
public class Host
{
    public GameObject[] screens;
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public Rigidbody2D[] balls;
    public CanonAimBehaviour[] cannons;
    public GameObject bumper;
    public PlayerPhysics body;
    public GameObject ground;
    public WaveManager pool;
    public GameObject poolBox;
    public Rigidbody2D drop;

    static void Main() => Run(Console.In, Console.Out);

    public static void Run(TextReader input, TextWriter output)
    {
        var host = Build();
        for (string line; (line = input.ReadLine()) != null;)
        {
            host.Read(line);
            // The request is checked after Read, so a click that loads a scene gets a fresh Build
            // before this line's frame is played. In the tests, after Restart, frame 4 still shows
            // ball 0 and cannon 1 moving because their axes are still held.
            if (SceneManager.requested != null)
            {
                output.WriteLine("load scene " + SceneManager.requested);
                SceneManager.requested = null;
                host = Build();
            }
            output.WriteLine(host.Step());
        }
    }

    public static Host Build()
    {
        var h = new Host();
        h.screens = new[] { "MainMenu", "Credits", "Options", "Gameplay", "P1Win", "P2Win" }.Select(name => new GameObject(name)).ToArray();
        h.screens[4].SetActive(false);
        h.screens[5].SetActive(false);
        var gui = new GameObject("GUI").AddComponent<GUIManager>();
        gui.scrMainMenu = h.screens[0];
        gui.scrCredits = h.screens[1];
        gui.scrOptions = h.screens[2];
        gui.scrGameplay = h.screens[3];
        gui.scrP1Win = h.screens[4];
        gui.scrP2Win = h.screens[5];
        // Button names are also the words Read clicks. Play gets no listener here because its
        // button goes to Loader below, and the tests show that a click on it asks for the scene
        // named scene.
        var clicks = new Dictionary<string, Action>
        {
            ["Start"] = gui.OnStart, ["Options"] = gui.OnOptions, ["Credits"] = gui.OnCredits, ["Restart"] = gui.OnRestart,
            ["Exit"] = gui.Exit, ["P1Win"] = gui.OnP1Win, ["P2Win"] = gui.OnP2Win, ["Play"] = null
        };
        foreach (var click in clicks)
        {
            h.buttons[click.Key] = new GameObject(click.Key).AddComponent<Button>();
            if (click.Value != null) h.buttons[click.Key].onClick.AddListener(click.Value);
        }
        new GameObject("Loader").AddComponent<Loader>().butt = h.buttons["Play"];

        h.pool = new GameObject("Pool").AddComponent<WaveManager>();
        h.pool.protoMaterial = new Material();

        // Order matters to Read and Step: balls[0] is the P1 ball that bump hits. Each ball gets a
        // BoxCollider2D so it has a collider to hand to a trigger.
        h.balls = new[] { "P1", "P2", "Horizontal" }.Select(axis =>
        {
            var ball = new GameObject("Ball " + axis);
            ball.AddComponent<BoxCollider2D>();
            if (axis == "Horizontal") ball.AddComponent<PlayerBehaviour>();
            else ball.AddComponent<genericPlayerBehaviour>().controlSchema = axis;
            return ball.AddComponent<Rigidbody2D>();
        }).ToArray();

        var cannonball = new GameObject("Cannonball");
        h.cannons = new[] { ("Cannon1", "space"), ("Cannon2", "return") }.Select(keys =>
        {
            var cannon = new GameObject(keys.Item1);
            cannon.AddComponent<AudioSource>();
            var aim = cannon.AddComponent<CanonAimBehaviour>();
            aim.controlSchema = keys.Item1;
            aim.fireSchema = keys.Item2;
            aim.prototypeCannonball = cannonball;
            aim.fireClip = new AudioClip();
            return aim;
        }).ToArray();

        // The trigger sits on a child and the Rigidbody2D on its parent. Because they are linked
        // through Transform.parent, attachedRigidbody on the trigger walks up to that body.
        var bumperBody = new GameObject("Bumper");
        bumperBody.AddComponent<Rigidbody2D>();
        h.bumper = new GameObject("Bumper trigger");
        h.bumper.AddComponent<BoxCollider2D>().isTrigger = true;
        h.bumper.AddComponent<BounceCollider>();
        h.bumper.transform.parent = bumperBody.transform;

        // Layer 8 matches the body's mask of 1 << 8 (256). At y -0.5 with scale 4 the box spans x
        // -2 to 2 and y -1 to 0, so its top is at 0.
        h.ground = new GameObject("Ground") { layer = 8 };
        h.ground.AddComponent<BoxCollider2D>();
        h.ground.transform.position = new Vector3(0, -0.5f, 0);
        h.ground.transform.localScale = new Vector3(4, 1, 1);
        h.body = new GameObject("Landing body").AddComponent<PlayerPhysics>();
        h.body.collisionMask = 1 << 8;
        h.body.transform.position = new Vector3(0, 1, 0);

        h.drop = new GameObject("Drop").AddComponent<Rigidbody2D>();
        h.drop.gameObject.AddComponent<BoxCollider2D>();

        // Awake reaches every object before any Start, each from a fresh snapshot. Objects made
        // during Awake still get Start, but objects made during Start get neither here, though
        // Step messages them.
        foreach (var message in new[] { "Awake", "Start" })
            foreach (var o in SceneManager.objects.ToArray()) o.SendMessage(message);
        // The pool child centred at x 0.5, the box from x 0 to 1, receives every splash.
        h.poolBox = SceneManager.objects.Find(o => o.transform.parent == h.pool.transform && o.transform.position.x == 0.5f);
        return h;
    }

    /// <summary>
    /// Words are handled left to right. splash=v sets the drop's vertical speed and enters it into
    /// the pool box, move=v moves the body by v vertically, and bump enters ball 0's collider into
    /// the bumper trigger. Any other name=value holds that axis until set again, a button name
    /// clicks it, and anything else is a key down for one Step. For example, "P1=1 space" holds P1
    /// at 1 and presses space once.
    /// </summary>
    public void Read(string line)
    {
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var pair = word.Split('=');
            if (pair[0] == "splash")
            {
                drop.velocity = new Vector2(0, float.Parse(pair[1]));
                poolBox.SendMessage("OnTriggerEnter2D", drop.GetComponent<Collider2D>());
            }
            else if (pair[0] == "move") body.Move(new Vector2(0, float.Parse(pair[1])));
            else if (word == "bump") bumper.SendMessage("OnTriggerEnter2D", balls[0].GetComponent<Collider2D>());
            else if (pair.Length == 2) Input.axes[pair[0]] = float.Parse(pair[1]);
            else if (buttons.ContainsKey(word)) buttons[word].onClick.Invoke();
            else Input.keysDown.Add(word);
        }
    }

    public string Step()
    {
        foreach (var message in new[] { "FixedUpdate", "Update" })
            foreach (var o in SceneManager.objects.ToArray()) o.SendMessage(message);
        // Keys are cleared only after both messages, so a key read before this Step is seen once
        // by FixedUpdate and once by Update.
        Time.frameCount++;
        Input.keysDown.Clear();
        var surface = pool.GetComponent<LineRenderer>();
        return $"frame {Time.frameCount}: screens {string.Join(",", screens.Where(s => s.activeSelf).Select(s => s.name))}"
            + $" | balls {string.Join(" ", balls.Select(b => $"({Show(b.velocity.x)},{Show(b.velocity.y)})"))}"
            + $" | cannons {string.Join(" ", cannons.Select(c => $"{Show(Angle(c.transform.rotation))}deg,{c.GetComponent<AudioSource>().played.Count} shot"))}"
            + $" | body {Show(body.transform.position.y)}{(body.grounded ? " grounded" : "")}"
            + $" | pool {string.Join(" ", Enumerable.Range(0, surface.numPositions).Select(i => Show(surface.GetPosition(i).y)))}";
    }

    /// <summary>
    /// For a turn about z alone the quaternion is (0, 0, sin θ/2, cos θ/2), so twice atan2(z, w)
    /// gives θ in degrees. For example, two frames of 3.6 give 7.2. The x and y parts are ignored.
    /// </summary>
    public static float Angle(Quaternion rotation) => (float)(2 * Math.Atan2(rotation.z, rotation.w) * 180 / Math.PI);

    static string Show(float value) => value.ToString("0.###");
}
