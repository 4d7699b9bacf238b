// The host's part: builds the game's two levels in code, as their scenes would, and runs the
// engine stand-in's frames with scripted input until the game quits.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each level builder leaves a status closure behind. Main polls it after every frame and prints it
/// only when its text changes. The level and levelStart fields let Script count frames from the
/// start of the current level.
/// </summary>
static class Program
{
    static int level, frame, levelStart;
    static Func<string> status = () => "";
    static Transform securityCamera;

    /// <summary>
    /// Creates the object inactive so that components added afterwards wait to run Awake and
    /// OnEnable until the caller has set their fields and calls SetActive(true). The parent is set
    /// before the local position, so the position counts from that parent: the camera at (0, 0.5,
    /// 0) under the player at y 1 sits at world y 1.5.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Box<T>(GameObject go, float x, float y, float z, bool isTrigger = false) where T : Component
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = isTrigger;
        // Trigger volumes sit on Ignore Raycast, so they block no line of sight.
        if (isTrigger)
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
        // When T is BoxCollider the collider itself is returned; any other T is added as a second
        // component beside it, as InteractTrigger is on the door.
        return box as T ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A 100 by 10 by 100 box centered 5 below the origin, so its top face is at y 0 and a 2-high
    /// player placed at y 1 stands exactly on it.
    /// </summary>
    static void Ground() => Box<BoxCollider>(Make("Ground", 0f, -5f, 0f), 100f, 10f, 100f).gameObject.SetActive(true);

    static void Say(string line) => Console.WriteLine($"[{Time.time:F2}s] {line}");

    static void Loaded(int index)
    {
        level = index;
        // Script gets frames counted from here, so each level's timeline starts again at zero.
        // Example: level 1 is built inside Engine.Frame during the loop pass with frame N, so
        // levelStart is N and the next pass calls Script(N + 1 - N), which is Script(1).
        levelStart = frame;
        Say($"level {index} loaded");
    }

    static EventSequenceEvent Step(float delay, UnityAction action)
    {
        // Each step gets its own UnityEvent, so AddListener has an event to add to and no two
        // steps share listeners.
        var step = new EventSequenceEvent { activationDelaySeconds = delay, onActivate = new UnityEvent() };
        step.onActivate.AddListener(action);
        return step;
    }

    static void Level0()
    {
        Ground();
        var body = Make("Player", 0f, 1f, 0f);
        body.tag = "Player";
        body.AddComponent<CharacterController>();
        var player = body.AddComponent<PlayerScript>();
        var eye = Make("Main Camera", 0f, 0.5f, 0f, body.transform);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        var interactor = eye.AddComponent<PlayerInteractor>();
        interactor.textprompt = new GameObject("Prompt").AddComponent<Text>();
        // The mask holds only bit 8, the layer the door is put on below.
        interactor.interactableLayers = 1 << 8;
        interactor.interact_distance = 2f;
        eye.AddComponent<LookSensorController>();
        body.SetActive(true);
        eye.SetActive(true);

        var title = Make("Title card", 0f, 0f, 0f);
        title.AddComponent<Canvas>();
        var card = title.AddComponent<UITitleCard>();
        card.displayTime = 1f;
        card.titleText = new GameObject("Title");
        card.blackoutImage = new GameObject("Blackout").AddComponent<Image>();
        card.onClose.AddListener(() => Say("title card closed"));
        title.SetActive(true);

        var musicObject = Make("Music", 0f, 0f, 0f);
        var source = musicObject.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = "Theme" };
        var music = musicObject.AddComponent<BGMFade>();
        music.playAutomatically = true;
        musicObject.SetActive(true);

        var doorObject = Make("Door", 0f, 1f, 3f);
        doorObject.layer = 8;
        var door = Box<InteractTrigger>(doorObject, 2f, 2f, 0.2f);
        door.trigger_only_once = true;
        doorObject.AddComponent<Renderer>();
        var dissolving = doorObject.AddComponent<DissolvingObject>();
        dissolving.dissolveShader = new Shader { name = "Dissolve" };
        dissolving.dissolveSpeed = 1f;
        door.onTriggered.AddListener(() => Say("door used: it dissolves"));
        // Listeners run in the order added: the log line, then the dissolve, then the music
        // change.
        door.onTriggered.AddListener(dissolving.DissolveObject);
        door.onTriggered.AddListener(() => music.TransitionToClip(new AudioClip { name = "Door theme" }));
        doorObject.SetActive(true);

        Make("Pickup", -2f, 1f, 2f).AddComponent<PickupRotate>().gameObject.SetActive(true);
        var npc = Make("NPC", -3f, 1f, -3f);
        npc.AddComponent<NPCFollow>().target = body.transform;
        npc.SetActive(true);
        var statue = Make("Statue", 2f, 1.5f, 8f).AddComponent<LookSensor>();
        statue.onVisionEnter.AddListener(() => Say("sensor: the statue is seen"));
        statue.onVisionExit.AddListener(() => Say("sensor: the statue is out of sight"));
        statue.gameObject.SetActive(true);
        // The trigger spans z 3.5 to 5.5, just past the door at z 3; Box puts it on Ignore Raycast
        // because it is a trigger.
        Box<NoGrowZone>(Make("No-grow zone", 0f, 1f, 4.5f), 2f, 2f, 2f, true).gameObject.SetActive(true);
        var security = Make("Security camera", 5f, 3f, 0f);
        security.AddComponent<Camera>();
        security.AddComponent<CameraRotator>().axes = CameraRotator.Axis.MouseY;
        security.SetActive(true);
        // Kept so that Script can print the pitch after the Mouse Y input of frames 110 to 119.
        securityCamera = security.transform;

        var ender = Make("Level ender", 0f, 0f, 0f).AddComponent<LevelEnder>();
        ender.mode = LevelEnder.Mode.LoadLevel;
        ender.levelID_to_load = 1;
        var sequence = Make("Sequence", 0f, 0f, 0f).AddComponent<EventSequence>();
        sequence.delayBeforeActivating = 0.5f;
        sequence.sequenceEvents = new[] {
            Step(0f, () => Say("sequence step 1: the lights go out")),
            Step(0.5f, () => { Say("sequence step 2: leaving the level"); ender.Trigger(0.5f); })
        };
        // The ender and the sequence are activated only after their fields and steps are set, so
        // their Awake and OnEnable already see them.
        ender.gameObject.SetActive(true);
        sequence.gameObject.SetActive(true);
        // The exit zone spans z 6 to 8; entering it starts the sequence, whose second step asks
        // the ender to load level 1.
        var zone = Box<ZoneTrigger>(Make("Exit zone", 0f, 1f, 7f), 2f, 2f, 2f, true);
        zone.OnEnter.AddListener(() => Say("zone entered"));
        zone.OnEnter.AddListener(sequence.StartSequence);
        zone.gameObject.SetActive(true);

        // (bool)doorObject uses the object-to-bool conversion, which turns false once the door
        // object has been destroyed, so the status line changes at that moment.
        status = () => $"prompt \"{interactor.textprompt.text}\", music {source.clip} playing {source.isPlaying} "
            + $"at {source.volume:F1}, door there {(bool)doorObject}, size {body.transform.localScale.y:F1}, sensitivity {player.sensitivity:F1}";
        Loaded(0);
    }

    static void Level1()
    {
        Ground();
        var body = Make("Player", 0f, 1f, 0f);
        body.tag = "Player";
        body.AddComponent<NavMeshAgent>();
        // The NavMeshAgent is added before the player script. Box gives the body a 1 by 2 by 1
        // collider spanning z -0.5 to 0.5, so it meets the end zone (z 2 to 4) once the player
        // passes z 1.5.
        var player = Box<PlayerNavMeshScript>(body, 1f, 2f, 1f);
        Make("Main Camera", 0f, 0.5f, 0f, body.transform).AddComponent<Camera>().gameObject.SetActive(true);
        body.SetActive(true);
        var ender = Make("Game ender", 0f, 0f, 0f).AddComponent<LevelEnder>();
        ender.mode = LevelEnder.Mode.CloseGame;
        ender.gameObject.SetActive(true);
        var zone = Box<ZoneTrigger>(Make("End zone", 0f, 1f, 3f), 2f, 2f, 2f, true);
        zone.OnEnter.AddListener(() => { Say("zone entered: the game ends"); ender.Trigger(0.5f); });
        zone.gameObject.SetActive(true);
        status = () => $"player at z {body.transform.position.z:F0}, saved sensitivity {player.sensitivity:F1}";
        Loaded(1);
    }

    // The scripted input of frame f of the current level.
    static void Script(int f)
    {
        // Level 1 holds forward on every frame until the end zone stops the game.
        if (level == 1) {
            Input.SetAxis("Vertical", 1f);
            return;
        }
        // Level 0's timeline: walk forward for frames 60 to 79, then press Interact at 80, Fire1
        // at 90 and Minus at 100. Mouse Y goes up for frames 110 to 119 and down for 120 to 129.
        // From 140 on the player walks forward into the no-grow and exit zones. A pressed button
        // counts only for the next Engine.Frame, which releases it at its end.
        Input.SetAxis("Vertical", f >= 60 && f < 80 || f >= 140 ? 1f : 0f);
        Input.SetAxis("Mouse Y", f >= 110 && f < 120 ? 0.5f : f >= 120 && f < 130 ? -0.5f : 0f);
        if (f == 80)
            Input.Press("Interact");
        if (f == 90 || f == 215)
            Input.Press("Fire1");
        if (f == 120)
            Say($"mouse moved: security camera pitch {securityCamera.localEulerAngles.x:F0}");
        if (f == 215)
            Say("Fire1 in the no-grow zone");
        if (f == 100)
            Input.Press(KeyCode.Minus);
    }

    static int Main()
    {
        SceneManager.scenes.Add(Level0);
        SceneManager.scenes.Add(Level1);
        // 0.02 s per frame, so the 3000-frame cap is 60 s of game time.
        Time.deltaTime = 0.02f;
        // LoadScene only queues the index; this first Engine.Frame builds level 0 at its end.
        SceneManager.LoadScene(0);
        Engine.Frame();
        string last = "";
        for (; frame < 3000 && !Application.isQuitting; frame++) {
            Script(frame - levelStart);
            Engine.Frame();
            // status() is called again to store the printed text, so the next comparison is
            // against exactly what was shown.
            if (status() != last)
                Say(last = status());
        }
        Say(Application.isQuitting ? "the game quit" : "the game did not quit");
        // The exit code is 0 only when the game quit within the frame cap.
        return Application.isQuitting ? 0 : 1;
    }
}
