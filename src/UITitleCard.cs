/*
 * Shows a full-screen canvas when the scene starts and freezes the player's movement and looking.
 * After displayTime seconds it hides the canvas, unfreezes the player and fires onClose.
 * EnableCanvas and EnableBlackout show it again, with or without the title text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITitleCard : MonoBehaviour
{
    [Range(1.0f,15.0f)]
    public float displayTime = 8.0f;
    public UnityEvent onClose;
    public GameObject titleText;
    public Image blackoutImage;
    Canvas canvas;

    PlayerScript player;
    private void Awake() {
        canvas = GetComponent<Canvas>();
        canvas.enabled = true;
        // The hide is timed from Awake only. Later calls to EnableCanvas or EnableBlackout keep
        // the canvas up until DisableCanvas is called again.
        Invoke("DisableCanvas", displayTime);
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
        if(player != null) { 
            player.can_look = player.can_move = false;
        }
    }

    public void DisableCanvas(){
        if(player != null) { 
            player.can_look = player.can_move = true;
        }
        onClose.Invoke();
        canvas.enabled = false;
    }

    public void EnableCanvas(){
        if(player != null) { 
            player.can_look = player.can_move = false;
        }
        canvas.enabled = true;
        titleText.SetActive(true);
    }

    public void EnableBlackout(){
        if(player != null) { 
            player.can_look = player.can_move = false;
        }
        canvas.enabled = true;
        titleText.SetActive(false);
    }
}
