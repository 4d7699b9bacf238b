/*
 * Casts a ray forward each frame, up to interact_distance on the chosen layers. It shows the hit
 * InteractTrigger's prompt in a UI Text and calls Trigger when Interact is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInteractor : MonoBehaviour
{
    public LayerMask interactableLayers;
    public Text textprompt;
    public float interact_distance = 1f;
    public bool debug_drawray = true;
    // Start is called before the first frame update
    void Start()
    {
        textprompt.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        if (debug_drawray)
        {
            Debug.DrawRay(transform.position, transform.forward * interact_distance, Color.white);
        }

        Ray r = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        InteractTrigger interactable = null;

        if(Physics.Raycast(r, out hit, interact_distance, interactableLayers))
        {
            interactable = hit.transform.gameObject.GetComponent<InteractTrigger>();
        }

        if(interactable == null)
        {
            // Clears the text only when needed, so an empty prompt is not reassigned every frame.
            if(textprompt.text != "")
            {
                textprompt.text = "";
            }
            
            return;
        }

        // Spent one-shot triggers show no prompt and cannot be used.
        if (interactable.trigger_only_once && interactable.has_triggered)
        {
            textprompt.text = "";
            return;
        }

        textprompt.text = interactable.textPrompt;

        // GetButtonDown is true only on the press frame, so holding the button triggers once.
        if (Input.GetButtonDown("Interact"))
        {
            interactable.Trigger();
        }
    }
}
