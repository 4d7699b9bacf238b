/*
 * Runs a list of UnityEvents on timers. After an initial delay, every entry's own wait starts at
 * the same moment, so each delay is an offset from that point rather than a gap after the previous
 * entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class EventSequenceEvent
{
    public float activationDelaySeconds;
    public UnityEvent onActivate;
}

public class EventSequence : MonoBehaviour
{
    public float delayBeforeActivating;
    public bool triggerOnAwake;
    public EventSequenceEvent[] sequenceEvents;
    public bool triggerOnlyOnce = true;
    bool hasTriggered = false;
    private void Awake() {
        if(triggerOnAwake)
            StartSequence();
    }

    public void StartSequence(){
        // With triggerOnlyOnce off, each call starts another independent run alongside any earlier
        // one.
        if(triggerOnlyOnce && hasTriggered)
            return;
        
        hasTriggered = true;
        StartCoroutine(BeginSequence());
    }

    public IEnumerator BeginSequence(){
        yield return new WaitForSeconds(delayBeforeActivating);

        // With a 2 s initial delay, entries set to 1 s and 3 s fire 3 s and 5 s after
        // StartSequence.
        foreach(EventSequenceEvent event_ in sequenceEvents) {
            StartCoroutine(InvokeEventAfterSeconds(event_));
        }

        yield return null;
    }

    public IEnumerator InvokeEventAfterSeconds(EventSequenceEvent sequenceEvent){
        yield return new WaitForSeconds(sequenceEvent.activationDelaySeconds);
        sequenceEvent.onActivate.Invoke();
        yield return null; 
    }
}
