/*
 * Hides its renderer unless isVisible is set. It fires OnEnter and OnExit when a Player-tagged
 * collider enters or leaves its trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class ZoneTrigger : MonoBehaviour
{
    public bool triggerOnlyOnce = true;
    public bool isVisible=false;
    public UnityEvent OnEnter;
    public UnityEvent OnExit;

    void Awake(){
        if(!isVisible){
            var renderer_ = GetComponent<Renderer>();
            if(renderer_){
                renderer_.enabled = false;
            }
        }
    }

    void OnTriggerEnter(Collider other){
        if(other.CompareTag("Player")){
            OnEnter.Invoke();
            
            
            if(triggerOnlyOnce){
                // In one-shot mode the whole object is deactivated after the first entry, so it
                // cannot fire again.
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerExit(Collider other){
        if(other.CompareTag("Player")){
            OnExit.Invoke();
        }
    }
}
