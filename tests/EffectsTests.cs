/*
 * Checks the timed effect components by stepping the engine in frames of 0.25 s, set by
 * EngineTest, so that each frame count maps to a known number of seconds. Components whose fields
 * must be set before they wake are built on an inactive object and switched on after setup. Each
 * test drives input, timers or listeners, then reads back the transforms, canvas state, scene,
 * material values or audio state that the components should have changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 9 to 14: event sequence, title card, end of level, dissolve, music, pickup.
public class EffectsTests : EngineTest
{
    static EventSequenceEvent Step(float delay, UnityAction action)
    {
        // The event starts empty, so a listener can be added without a null check.
        var step = new EventSequenceEvent { activationDelaySeconds = delay, onActivate = new UnityEvent() };
        step.onActivate.AddListener(action);
        return step;
    }

    static EventSequence Sequence(List<string> fired, bool onlyOnce, bool onAwake)
    {
        var go = Inactive("Sequence");
        var sequence = go.AddComponent<EventSequence>();
        sequence.delayBeforeActivating = 1f;
        sequence.triggerOnlyOnce = onlyOnce;
        sequence.triggerOnAwake = onAwake;
        // The steps are listed late first, so the test also shows that they fire by delay and not
        // by list order.
        sequence.sequenceEvents = new[] { Step(1f, () => fired.Add("late")), Step(0.5f, () => fired.Add("early")) };
        go.SetActive(true);
        return sequence;
    }

    [Fact]
    public void SequenceRunsEachStepAtItsDelayAfterTheSharedDelay()
    {
        var fired = new List<string>();
        Sequence(fired, true, false).StartSequence();
        // Five frames are 1.25 s, before the 1 s shared delay plus the 0.5 s step delay.
        Engine.Frame(5);
        Assert.Empty(fired);
        // The sixth frame reaches 1.5 s, so only the early step fires; the late one comes at 2.0
        // s, two frames on.
        Engine.Frame(1);
        Assert.Equal(new[] { "early" }, fired);
        Engine.Frame(2);
        Assert.Equal(new[] { "early", "late" }, fired);
    }

    [Fact]
    public void SequenceStartsOnAwakeAndRepeatsOnlyWhenAllowed()
    {
        var once = new List<string>();
        var again = new List<string>();
        Sequence(once, true, true).StartSequence();
        var repeating = Sequence(again, false, false);
        repeating.StartSequence();
        repeating.StartSequence();
        // Eight frames are 2 s, enough for both steps of every started run.
        Engine.Frame(8);
        // Two entries show one run even though the sequence woke started and was then started
        // again by hand.
        Assert.Equal(2, once.Count);
        // Four entries show that both manual starts of the repeating sequence ran.
        Assert.Equal(4, again.Count);
    }

    [Fact]
    public void TitleCardHoldsThePlayerUntilItCloses()
    {
        var player = Player(Vector3.zero);
        var go = Inactive("Title");
        var canvas = go.AddComponent<Canvas>();
        var card = go.AddComponent<UITitleCard>();
        card.displayTime = 2f;
        card.titleText = new GameObject("TitleText");
        bool closed = false;
        card.onClose.AddListener(() => closed = true);
        go.SetActive(true);
        // The input is held from the start, so any move or turn before the card closes would show.
        Input.SetAxis("Vertical", 1f);
        Input.SetAxis("Mouse X", 1f);

        // Seven frames are 1.75 s, still inside the 2 s display time.
        Engine.Frame(7);
        Assert.True(canvas.enabled);
        Assert.False(closed);
        Assert.Equal(0f, player.transform.position.z);
        Assert.Equal(0f, player.transform.localEulerAngles.y);
        // Two more frames reach 2.25 s, past the display time, so the card closes and the held
        // input takes effect.
        Engine.Frame(2);
        Assert.True(closed);
        Assert.False(canvas.enabled);
        Assert.True(player.transform.position.z > 0f);
        Assert.True(player.transform.localEulerAngles.y > 0f);

        card.EnableBlackout();
        Assert.True(canvas.enabled);
        Assert.False(card.titleText.activeSelf);
        // The blackout shows the canvas without the title text and stops the player from moving
        // and looking.
        Assert.False(player.can_move || player.can_look);
        card.EnableCanvas();
        Assert.True(card.titleText.activeSelf);
    }

    [Fact]
    public void LevelEnderLoadsTheLevelOrQuitsAfterTheDelay()
    {
        // Scene 0 builds nothing and scene 1 builds the object named Level 1.
        SceneManager.scenes.Add(() => { });
        SceneManager.scenes.Add(() => new GameObject("Level 1"));
        var ender = new GameObject("Ender").AddComponent<LevelEnder>();
        ender.mode = LevelEnder.Mode.LoadLevel;
        ender.levelID_to_load = 1;
        ender.Trigger(1f);
        // Three frames are 0.75 s, short of the 1 s delay.
        Engine.Frame(3);
        Assert.True(ender);
        Engine.Frame(1);
        Assert.False(ender);
        // After the load the only untagged object the lookup finds is the one the new scene built.
        Assert.Equal("Level 1", GameObject.FindGameObjectWithTag("Untagged").name);

        var quitter = new GameObject("Quitter").AddComponent<LevelEnder>();
        // No mode is set, so the default mode is the one that quits.
        quitter.Trigger(0.5f);
        Engine.Frame(1);
        Assert.False(Application.isQuitting);
        Engine.Frame(1);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void DissolveRaisesTheThresholdOnItsOwnMaterialThenDestroysTheObject()
    {
        var go = new GameObject("Door");
        var renderer = go.AddComponent<Renderer>();
        var dissolving = go.AddComponent<DissolvingObject>();
        dissolving.dissolveShader = new Shader();
        dissolving.noiseScale = 3f;
        dissolving.dissolveSpeed = 1f;
        dissolving.DissolveObject();
        Assert.Same(dissolving.dissolveShader, renderer.material.shader);
        Assert.Equal(3f, renderer.material.GetFloat("_NoiseScale"));

        // At a speed of 1 and 0.25 s per frame, two frames raise the threshold to 0.5.
        Engine.Frame(2);
        Assert.Equal(0.5f, renderer.material.GetFloat("_Threshold"));
        // A second call does not reset the threshold, which goes on from 0.5 to 0.75.
        dissolving.DissolveObject();
        Engine.Frame(1);
        Assert.Equal(0.75f, renderer.material.GetFloat("_Threshold"));
        // The threshold reaches 1 on this frame and the object is destroyed.
        Engine.Frame(1);
        Assert.False(go);
    }

    [Fact]
    public void MusicFadesInOutAndOverToANewClip()
    {
        var go = Inactive("Music");
        var source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip();
        var music = go.AddComponent<BGMFade>();
        music.playAutomatically = true;
        go.SetActive(true);
        Assert.True(source.isPlaying);
        // The fade rises by 0.8 per second: 0.4 after 0.5 s and 0.8 after 1 s.
        Engine.Frame(2);
        Assert.Equal(0.4f, source.volume, 3);
        Engine.Frame(2);
        Assert.Equal(0.8f, source.volume, 3);

        music.Pause();
        Engine.Frame(4);
        Assert.Equal(0f, source.volume);
        Assert.False(source.isPlaying);

        var next = new AudioClip();
        // Four frames swap in the new clip and keep it playing, and four more bring the volume
        // back to 0.8.
        music.TransitionToClip(next);
        Engine.Frame(4);
        Assert.Same(next, source.clip);
        Assert.True(source.isPlaying);
        Engine.Frame(4);
        Assert.Equal(0.8f, source.volume, 3);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void PickupSpinsAndBobsAboutItsStart()
    {
        var go = new GameObject("Pickup");
        go.transform.position = new Vector3(1f, 2f, 3f);
        go.AddComponent<PickupRotate>();
        Engine.Frame(4);
        // Four frames are 1 s, so the bob is sin(1 / 1.25) × 0.1 above the start height, and the
        // spin is 30 degrees.
        Assert.Equal(2f + Mathf.Sin(1f / 1.25f) * 0.1f, go.transform.position.y, 4);
        Assert.Equal(1f, go.transform.position.x);
        Assert.Equal(30f, go.transform.localEulerAngles.z, 3);
    }
}
