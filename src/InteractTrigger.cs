/*
 * Invokes its event when the player interacts. In one-shot mode it sets has_triggered, which
 * PlayerInteractor also reads to hide the prompt.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractTrigger : MonoBehaviour
{
    public bool trigger_only_once = false;
    public string textPrompt = "E to interact";

    [HideInInspector]
    public bool has_triggered = false;
    public UnityEvent onTriggered;


    public void Trigger(){
        if(has_triggered){
            return;
        }
        onTriggered.Invoke();

        if(trigger_only_once){
            has_triggered = true;
        }
    }
}
