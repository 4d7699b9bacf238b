/*
 * Exercises the components that sense the player: a raycast interactor that reads layer, distance
 * and a one-shot flag, trigger zones that react only to the tagged player, and look sensors that a
 * camera controller drives. Each test moves objects or presses keys frame by frame and counts the
 * listener calls each component makes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6 to 8: interaction, trigger zones, look sensors.
public class SensingTests : EngineTest
{
    static GameObject Box(string name, Vector3 position, bool isTrigger = false)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = isTrigger;
        return go;
    }

    [Fact]
    public void InteractorPromptsAndTriggersWhatItLooksAtOnceWhenOneShot()
    {
        var interactor = Inactive("Camera").AddComponent<PlayerInteractor>();
        var prompt = interactor.textprompt = new GameObject("Prompt").AddComponent<Text>();
        interactor.interact_distance = 2f;
        // The mask keeps only layer 8, the layer the door is moved to.
        interactor.interactableLayers = 1 << 8;
        interactor.gameObject.SetActive(true);
        var door = Box("Door", new Vector3(0f, 0f, 1.5f)).AddComponent<InteractTrigger>();
        door.gameObject.layer = 8;
        int used = 0;
        door.onTriggered.AddListener(() => used++);
        Engine.Frame();
        Assert.Equal("E to interact", prompt.text);
        Input.Press("Interact");
        Engine.Frame();
        // Counted so far: one use. With the flag set, only the first of the next three presses
        // fires, giving two.
        door.trigger_only_once = true;
        for (int i = 0; i < 3; i++) {
            Input.Press("Interact");
            Engine.Frame();
        }
        Assert.Equal(2, used);
        // A one-shot trigger that has fired no longer shows a prompt.
        Assert.Equal("", prompt.text);

        door.trigger_only_once = door.has_triggered = false;
        // At 3 the door is beyond the interact distance of 2.
        door.transform.position = new Vector3(0f, 0f, 3f);
        Engine.Frame();
        Assert.Equal("", prompt.text);
        door.transform.position = new Vector3(0f, 0f, 1.5f);
        // On layer 0 the door falls outside the mask even though it is back in range.
        door.gameObject.layer = 0;
        Engine.Frame();
        Assert.Equal("", prompt.text);
    }

    [Fact]
    public void ZoneRunsEnterAndExitForThePlayerOnly()
    {
        var zoneObject = Box("Zone", Vector3.zero, true);
        var renderer = zoneObject.AddComponent<Renderer>();
        var zone = zoneObject.AddComponent<ZoneTrigger>();
        zone.triggerOnlyOnce = false;
        var oneShot = Box("OneShot", new Vector3(10f, 0f, 0f), true).AddComponent<ZoneTrigger>();
        int entered = 0, exited = 0;
        foreach (var z in new[] { zone, oneShot }) {
            z.OnEnter.AddListener(() => entered++);
            z.OnExit.AddListener(() => exited++);
        }
        Box("Other", Vector3.zero);
        var player = Box("Player", new Vector3(5f, 0f, 0f));
        player.tag = "Player";
        // The player enters the zone, leaves it, enters the one-shot zone and leaves again; the
        // untagged box at the origin counts for nothing.
        foreach (float x in new[] { 0f, 5f, 10f, 5f }) {
            player.transform.position = new Vector3(x, 0f, 0f);
            Engine.Frame();
        }
        Assert.Equal(2, entered);
        // Only one exit counts, because the one-shot zone switches itself off once entered and
        // misses the last move.
        Assert.Equal(1, exited);
        Assert.False(oneShot.gameObject.activeSelf);
        // The zone's own renderer is turned off.
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void LookSensorFiresAfterItsDelayAndWhenSightIsLost()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<LookSensorController>();
        var sensor = new GameObject("Sensor").AddComponent<LookSensor>();
        sensor.transform.position = new Vector3(0f, 0f, 5f);
        int entered = 0, exited = 0;
        sensor.onVisionEnter.AddListener(() => entered++);
        sensor.onVisionExit.AddListener(() => exited++);
        // Two frames are 0.5 s, not yet enough; the third frame fires the enter.
        Engine.Frame(2);
        Assert.Equal(0, entered);
        Engine.Frame();
        Assert.Equal(1, entered);

        var wall = Box("Wall", new Vector3(0f, 0f, 2.5f));
        // The wall between camera and sensor blocks the sight line and fires the exit.
        Engine.Frame();
        Assert.Equal(1, exited);
        wall.SetActive(false);
        Engine.Frame(2);
        sensor.transform.position = new Vector3(0f, 0f, -5f);
        // Sight came back for only two frames, too short for a new enter, so leaving the view
        // again fires no exit.
        Engine.Frame(4);
        Assert.Equal(1, entered);
        Assert.Equal(1, exited);

        Object.Destroy(camera.GetComponent<LookSensorController>());
        Engine.Frame();
        // With the controller gone, a new sensor turns itself off.
        Assert.False(new GameObject("Unwatched").AddComponent<LookSensor>().enabled);
    }
}
