/*
 * Drives the first-person player, its NavMesh variant, the camera rotator and the NPC follower at
 * 0.02 s per frame, so 50 frames make one second. Each test builds objects, holds axes or presses
 * buttons for a number of frames, and checks positions, angles, scale and saved settings. A wide
 * box whose top face is at height 0 serves as the ground for every test.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Jobs 1 to 5 and 15: players, size, camera look, NPC.
public class PlayerTests : EngineTest
{
    public PlayerTests()
    {
        // 0.02 s frames give the controller small steps, so it settles on the ground.
        Time.deltaTime = 0.02f;
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0f, -5f, 0f);
        // Centred at -5 with a height of 10, the box puts its top face at 0.
        ground.size = new Vector3(100f, 10f, 100f);
    }

    static PlayerNavMeshScript NavMeshPlayer()
    {
        var body = Inactive("Player");
        body.AddComponent<NavMeshAgent>();
        // The camera is a child, as in the Player helper, but untagged.
        new GameObject("Camera").AddComponent<Camera>().transform.parent = body.transform;
        var player = body.AddComponent<PlayerNavMeshScript>();
        body.SetActive(true);
        return player;
    }

    [Fact]
    public void PlayerFallsLandsWalksAndJumpsOnlyFromTheGround()
    {
        var player = Player(new Vector3(0f, 3f, 0f));
        var body = player.transform;
        Input.Press("Jump");
        // Jump is pressed while the player is still in the air, and the test expects it to be
        // ignored, so height only falls.
        Engine.Frame();
        Assert.True(body.position.y < 3f);
        Engine.Frame(60);
        // The body comes to rest with its centre 1 above the ground.
        Assert.Equal(1f, body.position.y, 4);

        Input.SetAxis("Vertical", 1f);
        // One second forward gives z 4, so walking is 4 units per second; half a second sideways
        // then gives x 2.
        Engine.Frame(50);
        Input.SetAxis("Vertical", 0f);
        Input.SetAxis("Horizontal", 1f);
        Engine.Frame(25);
        Assert.Equal(4f, body.position.z, 3);
        Assert.Equal(2f, body.position.x, 3);

        player.can_move = false;
        Input.Press("Jump");
        Engine.Frame();
        Assert.Equal(2f, body.position.x, 3);
        // With movement off, the held sideways axis no longer moves the player, but the jump still
        // lifts it.
        Assert.True(body.position.y > 1f);

        body.position = new Vector3(5f, -150f, 0f);
        Engine.Frame();
        // Falling as low as -150 sends the body back to the origin within one frame.
        Assert.Equal(0f, body.position.magnitude);
    }

    [Fact]
    public void MouseTurnsBodyAndPitchesCameraAndSensitivityIsSaved()
    {
        var player = Player(new Vector3(0f, 1f, 0f));
        var camera = player.GetComponentInChildren<Camera>().transform;
        Input.SetAxis("Mouse X", 1f);
        Input.SetAxis("Mouse Y", 1f);
        Engine.Frame(50);
        // 100 degrees over 50 frames is 2 degrees per frame at an axis of 1, while the pitch stops
        // at -80.
        Assert.Equal(100f, player.transform.localEulerAngles.y, 3);
        Assert.Equal(-80f, camera.localEulerAngles.x, 3);

        Input.Press(KeyCode.Equals);
        Engine.Frame();
        // Equals raises the sensitivity by 0.1.
        Assert.Equal(2.1f, player.sensitivity, 4);
        player.sensitivity = 0.15f;
        Input.Press(KeyCode.Minus);
        Engine.Frame();
        // A NavMesh player made afterwards starts at 0.1, so the value set by Minus is stored and
        // read back by another player script.
        Assert.Equal(0.1f, NavMeshPlayer().sensitivity);
    }

    [Fact]
    public void Fire1TogglesSizeWhichScalesWalking()
    {
        var player = Player(new Vector3(0f, 1f, 0f));
        Input.Press("Fire1");
        Engine.Frame(50);
        // After shrinking to half scale the body rests at height 0.5, half its full-size height.
        Assert.Equal(0.5f, player.transform.localScale.y, 3);
        Assert.Equal(0.5f, player.transform.position.y, 3);
        Input.SetAxis("Vertical", 1f);
        Engine.Frame(50);
        // One second of walking at half size covers 2 units, half of the full-size 4.
        Assert.Equal(2f, player.transform.position.z, 2);
        Input.Press("Fire1");
        Engine.Frame(50);
        Assert.Equal(1f, player.transform.localScale.y, 3);
    }

    [Fact]
    public void NoGrowZoneAndSetCanChangeSizeKeepTheSize()
    {
        var player = Player(new Vector3(0f, 1f, 0f));
        var zone = new GameObject("NoGrow");
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<NoGrowZone>();
        // This frame lets the player register that it overlaps the zone before Fire1 is pressed.
        Engine.Frame();
        Input.Press("Fire1");
        Engine.Frame(10);
        Assert.Equal(1f, player.transform.localScale.y);

        zone.transform.position = new Vector3(10f, 0f, 0f);
        Engine.Frame();
        player.SetCanChangeSize(false);
        Input.Press("Fire1");
        Engine.Frame(10);
        Assert.Equal(1f, player.transform.localScale.y);
    }

    [Fact]
    public void NavMeshPlayerWalksAlongItsFacingAndStops()
    {
        var player = NavMeshPlayer();
        player.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        Input.SetAxis("Vertical", 1f);
        Engine.Frame(10);
        // Ten frames are 0.2 s, and x 0.8 means 4 units per second along the 90 degree facing.
        Assert.Equal(0.8f, player.transform.position.x, 4);
        Input.SetAxis("Vertical", 0f);
        Engine.Frame(10);
        Assert.Equal(0.8f, player.transform.position.x, 4);
        Assert.Equal(0f, player.transform.position.z, 4);
    }

    [Fact]
    public void CameraRotatorPitchesWithinItsLimitsAndEscapeFreesTheCursor()
    {
        var go = new GameObject("Camera");
        go.transform.localEulerAngles = new Vector3(0f, 30f, 0f);
        go.AddComponent<CameraRotator>().axes = CameraRotator.Axis.MouseY;
        Input.SetAxis("Mouse Y", 1f);
        Engine.Frame(10);
        // Ten frames of Mouse Y pitch the camera to -40, and the 30 degree yaw is left as it was.
        Assert.Equal(new Vector3(-40f, 30f, 0f), go.transform.localEulerAngles);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void NPCHeadsForItsTargetEveryFrame()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10f, 0f, 0f);
        var go = Inactive("NPC");
        go.AddComponent<NPCFollow>().target = target;
        go.SetActive(true);
        Engine.Frame(10);
        // 0.7 over 0.2 s is 3.5 units per second toward the target.
        Assert.Equal(0.7f, go.transform.position.x, 4);
        target.position = new Vector3(0.7f, 0f, 10f);
        Engine.Frame(10);
        Assert.Equal(0.7f, go.transform.position.z, 4);
        // The test never adds an agent, so having one shows that the follower ends up with one.
        Assert.NotNull(go.GetComponent<NavMeshAgent>());
    }
}
