/*
 * Hides its own renderer. While a Player-tagged collider is inside its trigger, it clears
 * PlayerScript.canChangeSize so the player cannot toggle size there.
 */
using UnityEngine;

public class NoGrowZone : MonoBehaviour
{
    void Awake()
    {
        var renderer_ = GetComponent<Renderer>();
        if(renderer_){
            renderer_.enabled = false;
        }

        
    }

    void OnTriggerEnter(Collider other){
        if(other.CompareTag("Player")){
            other.gameObject.GetComponent<PlayerScript>().canChangeSize = false;
        }
    }

    void OnTriggerExit(Collider other){
        if(other.CompareTag("Player")){
            other.gameObject.GetComponent<PlayerScript>().canChangeSize = true;
        }
    }
}
