/*
 * First-person control for a NavMeshAgent player. Input sets the agent's velocity directly, mouse
 * motion yaws the body and pitches the child camera, and look sensitivity is saved in PlayerPrefs
 * under the same key PlayerScript uses. Update reads input before moving, so Move always uses this
 * frame's input.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerNavMeshScript : MonoBehaviour
{
    public bool can_move = true;
    public bool can_look = true;

    [Header("Movement")]
    public float speed = 4.0f;
    [Header("Looking")]
    public float sensitivity = 2f;
    public float maxVerticalLookAngle = 80.0f;


    float rotationY;

    
    
    NavMeshAgent agent;
    private Vector3 movement;
    Camera cam;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        cam = GetComponentInChildren<Camera>();
        if (PlayerPrefs.HasKey("player_looksensitivity")) {
            sensitivity = PlayerPrefs.GetFloat("player_looksensitivity");
        }
        Cursor.lockState = CursorLockMode.Locked;
        // agent.speed is set only here. Move scales the velocity by the speed field each frame.
        agent.speed = speed;
    }

    // Update is called once per frame
    void Update()
    {
        TakeInput();
        Move();
        if(can_look){
            RotateCamera();
        }
    }
    void TakeInput(){
        movement = Vector3.zero;
        if(!can_move)
            return;
            

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        // Vertical input goes in x and horizontal in z, and Move maps x to forward and z to right.
        // Normalizing caps diagonals, so (1,0,1) becomes about (0.71,0,0.71).
        movement = new Vector3(vertical, 0, horizontal);
        if (movement.magnitude > 1.0f) movement.Normalize();

        if(Input.GetKeyDown(KeyCode.Minus)){
            // Minus and Equals step sensitivity by 0.1 within 0.1 to 10 and save it at once.
            sensitivity = Mathf.Clamp(sensitivity - 0.1f, 0.1f,10f);
            PlayerPrefs.SetFloat("player_looksensitivity", sensitivity);
        }
        if(Input.GetKeyDown(KeyCode.Equals)){
            sensitivity = Mathf.Clamp(sensitivity + 0.1f, 0.1f,10f);
            PlayerPrefs.SetFloat("player_looksensitivity", sensitivity);
        }
    }
    void Move(){
        movement *= speed;
        agent.velocity = transform.forward * movement.x + transform.right * movement.z;
    }

    void RotateCamera(){
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        transform.Rotate(0,mouseX*sensitivity,0);  
        // Pitch is accumulated and clamped to ±maxVerticalLookAngle and applied only to the
        // camera, while yaw turns the whole body.
        rotationY -= mouseY*sensitivity;  
        rotationY = Mathf.Clamp(rotationY, -maxVerticalLookAngle, maxVerticalLookAngle);
        cam.transform.localEulerAngles = new Vector3(rotationY, 0, 0);
    }
}
