/*
 * Plays the engine's part for the host's scene under xUnit, through Host.Read, Host.Step or direct
 * SendMessage calls, and checks the objects or the host's output. The constructor first clears
 * every piece of static engine state: scene objects, a pending scene request, held axes, pressed
 * keys and the frame count. Only then does it build, so each test starts right after Awake and
 * Start of one fresh scene. Screens and Drawn read the two outputs most tests check: the active
 * screens and a pool node's height.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state in the stand-in is shared, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of ../shared/jobs.md, through the host's scene in example/, the tests acting as the engine.</summary>
public class GameTests
{
    readonly Host host;

    public GameTests()
    {
        // Without these resets, the last test's objects would still get messages and be hit by
        // raycasts, and its axes would still be held.
        SceneManager.objects.Clear();
        SceneManager.requested = null;
        Input.axes.Clear();
        Input.keysDown.Clear();
        Time.frameCount = 0;
        host = Host.Build();
    }

    string Screens() => string.Join(",", host.screens.Where(s => s.activeSelf).Select(s => s.name));

    float Drawn(int node) => host.pool.GetComponent<LineRenderer>().GetPosition(node).y;

    // The start

    [Fact]
    public void TheStartPlaysAFrameALineAndBuildsALoadedSceneAnew()
    {
        // Run builds its own host, so the constructor's scene is dropped first; otherwise both
        // scenes would be messaged each frame.
        SceneManager.objects.Clear();
        var output = new StringWriter();
        // The first three input lines play frames 1 to 3. Restart asks for build index 0, so the
        // host is rebuilt, and the held P1 and Cannon1 axes and the frame count carry into frame
        // 4.
        Host.Run(new StringReader("Start\nP1=1 Cannon1=1\nspace splash=-10 move=-3\nRestart\n"), output);
        var lines = output.ToString().Split(Environment.NewLine);
        // Two frames of P1=1 give 0.4 and two of Cannon1=1 give 7.2 degrees, while space fires one
        // shot in frame 3.
        Assert.Equal("frame 3: screens Gameplay | balls (0.4,0) (0,0) (0,0) | cannons 7.2deg,1 shot 0deg,0 shot"
            + " | body 0.505 grounded | pool -1.9 -2 -2 -2 -2 -2 -2 -2 -2 -2 -2.25 -2 -2 -2 -1.999 -1.985 -1.857 -1.185 -0.739", lines[2]);
        Assert.Equal("load scene 0", lines[3]);
        Assert.StartsWith("frame 4: screens MainMenu | balls (0.2,0) (0,0) (0,0) | cannons 3.6deg,0 shot 0deg,0 shot | body 1 |", lines[4]);
    }

    // Menu and loader

    [Fact]
    public void MenuButtonsSwitchTheScreens()
    {
        Assert.Equal("MainMenu", Screens());
        var clicks = new[]
        {
            ("Start", "Gameplay"), ("Options", "Options,Gameplay"), ("Credits", "Credits"), ("Exit", ""),
            ("Start", "Gameplay"), ("P1Win", "P1Win"), ("Start", "Gameplay,P1Win"), ("P2Win", "P1Win,P2Win")
        };
        // Each click starts from the screens the previous one left, so the pairs hold only in this
        // order.
        foreach (var (button, screens) in clicks)
        {
            host.Read(button);
            Assert.Equal(screens, Screens());
        }
    }

    [Fact]
    public void LoaderClickLoadsTheSceneNamedScene()
    {
        host.Read("Play");
        Assert.Equal("scene", SceneManager.requested);
    }

    // Balls

    [Fact]
    public void HorizontalPushesTheBallAsAForce()
    {
        host.Read("Horizontal=1");
        host.Step();
        Assert.Equal(0.2f, host.balls[2].velocity.x, 5);
    }

    [Fact]
    public void EachBallIsPushedByImpulsesOnItsOwnAxisOnly()
    {
        host.balls[0].mass = 2;
        host.Read("P1=1");
        host.Step();
        // At mass 1 one frame gives 0.2, as the run test shows, so mass 2 halves it.
        Assert.Equal(0.1f, host.balls[0].velocity.x, 5);
        Assert.Equal(0f, host.balls[1].velocity.x);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void SpeedIsCappedAtMaxVelocityWithItsDirectionKept(int ball)
    {
        // (6, 8) has speed 10. Kept in direction (0.6, 0.8) and cut to speed 8, it becomes (4.8,
        // 6.4).
        host.balls[ball].velocity = new Vector2(6, 8);
        host.Step();
        Assert.Equal(4.8f, host.balls[ball].velocity.x, 4);
        Assert.Equal(6.4f, host.balls[ball].velocity.y, 4);
    }

    // Cannon

    [Fact]
    public void CannonTurnsOnItsAxisAndFiresACopyOnItsKey()
    {
        var cannon = host.cannons[0];
        cannon.transform.position = new Vector3(3, 1, 0);
        host.Read("Cannon1=1");
        host.Step();
        Assert.Equal(3.6f, Host.Angle(cannon.transform.rotation), 3);
        Assert.Equal(1, SceneManager.objects.Count(o => o.name.StartsWith("Cannonball")));

        host.Read("space");
        // Only the cannon is messaged, so keysDown still holds space and nothing else moves.
        cannon.gameObject.SendMessage("Update");
        var shot = SceneManager.objects.Single(o => o.name == "Cannonball(Clone)");
        Assert.Equal(3f, shot.transform.position.x);
        Assert.Equal(1f, shot.transform.position.y);
        Assert.Equal(cannon.transform.rotation, shot.transform.rotation);
        Assert.Same(cannon.fireClip, Assert.Single(cannon.GetComponent<AudioSource>().played));
    }

    // Bumper

    [Fact]
    public void BumperKnocksABodyLeftAndLeavesAColliderWithNoBodyAlone()
    {
        host.balls[0].mass = 2;
        host.Read("bump");
        Assert.Equal(-2f, host.balls[0].velocity.x);

        // The ground's collider has no Rigidbody2D on its object or above it, so ball 0 keeps its
        // -2.
        host.bumper.SendMessage("OnTriggerEnter2D", host.ground.GetComponent<Collider2D>());
        Assert.Equal(-2f, host.balls[0].velocity.x);
    }

    // Landing body

    [Fact]
    public void LandingBodyStopsASkinAboveTheGroundAndIsGrounded()
    {
        host.Read("move=-3");
        // The ground's top is at y 0, so the body stops 0.505 above it.
        Assert.Equal(0.505f, host.body.transform.position.y, 4);
        Assert.True(host.body.grounded);
        host.Read("move=1");
        Assert.False(host.body.grounded);
    }

    [Theory]
    [InlineData(10f)]
    [InlineData(1.25f)] // beside the box: the ground starts at x 0.75, the box ends at 0.5
    public void LandingBodyWithNoGroundUnderItsBoxMovesTheWholeAmount(float groundX)
    {
        host.ground.transform.position = new Vector3(groundX, -0.5f, 0);
        host.ground.transform.localScale = Vector3.one;
        host.body.Move(new Vector2(0, -1));
        Assert.Equal(0f, host.body.transform.position.y, 4);
        Assert.False(host.body.grounded);
    }

    // Pool and splash

    [Fact]
    public void PoolStartLaysTheSurfaceAndATriggerBoxUnderEachEdge()
    {
        Assert.Equal(19, host.pool.GetComponent<LineRenderer>().numPositions);
        // 19 nodes a unit apart make 18 edges, and the test expects as many trigger boxes.
        for (int i = 0; i < 19; i++)
        {
            Assert.Equal(i - 9f, host.pool.GetComponent<LineRenderer>().GetPosition(i).x);
            Assert.Equal(-2f, Drawn(i));
        }
        var boxes = SceneManager.objects.Where(o => o.transform.parent == host.pool.transform).ToArray();
        Assert.Equal(18, boxes.Length);
        Assert.All(boxes, box => Assert.True(box.GetComponent<BoxCollider2D>().isTrigger));
    }

    [Fact]
    public void RippleMovesTheNearestNodeIgnoresTheEndsAndSpreads()
    {
        // The end nodes at x -9 and 9 and a point past the end at 12 leave every node at -2.
        foreach (float x in new[] { -9f, 9f, 12f }) host.pool.Ripple(x, 1);
        host.Step();
        Assert.All(Enumerable.Range(0, 19), i => Assert.Equal(-2f, Drawn(i)));

        host.pool.Ripple(0, 1);
        host.Step();
        // One step lifts node 9 by the full 1 while node 8 is still untouched; the spread shows on
        // the next step.
        Assert.Equal(-1f, Drawn(9), 4);
        Assert.Equal(-2f, Drawn(8));
        host.Step();
        Assert.True(Drawn(8) > -2 && Drawn(10) > -2);
        Assert.InRange(Drawn(0), -3f, -1f);
    }

    [Fact]
    public void SplashRipplesThePoolBySpeedTimesMassOverResist()
    {
        host.drop.mass = 2;
        host.Read("splash=-10");
        // The run test's splash at mass 1 leaves node 10 at -2.25, so mass 2 doubles the dip to
        // 0.5.
        host.Step();
        // The box from x 0 to 1 is centred at 0.5, between nodes 9 and 10; the half rounds to even.
        Assert.Equal(-2.5f, Drawn(10), 4);
    }
}
