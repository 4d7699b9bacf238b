/*
 * First-person controller on a CharacterController with a size toggle. Each frame it eases the
 * scale toward normal or shrunken size, reads input, moves with gravity and jumping, turns the
 * view, and returns the player to the origin after falling below YResetHeight. size_fraction links
 * these steps by scaling walk speed, gravity and jump power to the current size. Other scripts
 * gate it through can_move, can_look and canChangeSize.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public bool size_toggled = false;
    public bool can_move = true;
    public bool can_look = true;
    public bool can_jump = true;

    [Header("Movement")]
    public float speed = 4.0f;
    public float gravity = 9.81f;
    public float jumpStrength = 5f;
    public float maxFallSpeed = 30.0f;
    public float YResetHeight = -100f;
    [Header("Looking")]
    public float sensitivity = 2f;
    public float maxVerticalLookAngle = 80.0f;

    [Header("Size Changing")]
    public bool canChangeSize = true;
    public float sizeMultiplier = 0.5f;
    public float sizeSmoothing = 45f;


    bool isJumping = false;
    float ORIGINAL_SIZE;
    float size_fraction;
    float fallingSpeed;
    float rotationY;

    private Vector3 movement;
    CharacterController controller;
    Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<CharacterController>();
        cam = GetComponentInChildren<Camera>();
        ORIGINAL_SIZE = transform.localScale.y;

        if (PlayerPrefs.HasKey("player_looksensitivity")) {
            sensitivity = PlayerPrefs.GetFloat("player_looksensitivity");
        }
    }

    private void Awake() {
        Cursor.lockState = CursorLockMode.Locked;
        // Starts at full size. Start then records ORIGINAL_SIZE before the first Update needs it.
        size_fraction = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSize();
        TakeInput();
        Move();
        if(can_look){
            RotateCamera();
        }
        CheckYHeight();
    }

    void UpdateSize(){
        if(canChangeSize && Input.GetButtonDown("Fire1")){
            size_toggled = !size_toggled;
        }

        float target = size_toggled? ORIGINAL_SIZE * sizeMultiplier: ORIGINAL_SIZE;
        float current = transform.localScale.y;

        if(current == target)
            return;

        // The whole scale is multiplied by next height / current height, so all axes shrink
        // together. At sizeSmoothing 45 and 0.016 s per frame, t is 0.72, so going from 1 to 0.5
        // gives 1 + (0.5 - 1) × 0.72 = 0.64 on the first frame. Lerp clamps t to 1, so slow frames
        // jump straight to the target.
        transform.localScale *= Mathf.Lerp(current,target,sizeSmoothing*Time.deltaTime)/current;
        size_fraction = transform.localScale.y / ORIGINAL_SIZE;
    }

    void TakeInput(){
        movement = Vector3.zero;
        // Jump and movement are cleared every frame, so a disabled flag leaves no stale input
        // behind.
        isJumping = false;
        if(can_jump)
            isJumping = Input.GetButtonDown("Jump");
        if(!can_move)
            return;
            

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        movement = new Vector3(vertical, 0, horizontal);
        if (movement.magnitude > 1.0f) movement.Normalize();

        if(Input.GetKeyDown(KeyCode.Minus)){
            sensitivity = Mathf.Clamp(sensitivity - 0.1f, 0.1f,10f);
            PlayerPrefs.SetFloat("player_looksensitivity", sensitivity);
        }
        if(Input.GetKeyDown(KeyCode.Equals)){
            sensitivity = Mathf.Clamp(sensitivity + 0.1f, 0.1f,10f);
            PlayerPrefs.SetFloat("player_looksensitivity", sensitivity);
        }
    }
    void Move(){
        // Turns movement into this frame's displacement, smaller when the player is shrunk.
        movement *= speed * Time.deltaTime * size_fraction;
        if(!controller.isGrounded){
            // move to this with gravity
            fallingSpeed -= gravity * Time.deltaTime * size_fraction;
            // Caps vertical speed at maxFallSpeed in both directions.
            fallingSpeed = Mathf.Clamp(fallingSpeed, -maxFallSpeed, maxFallSpeed);
        } else {
            // A small constant downward speed keeps the controller pressed against the ground, so
            // isGrounded stays true on the next frame.
            fallingSpeed = -1.0F;
        }

        if(isJumping && controller.isGrounded){
            // The jump is added to the grounded -1. A full-size jump starts at 4 units per second
            // upward, and at half size it starts at -1 + 5 × √0.5 ≈ 2.5.
            fallingSpeed += jumpStrength * Mathf.Sqrt(size_fraction);
        }

        // A single Move call combines the horizontal step and the vertical speed for this frame.
        controller.Move(transform.forward * movement.x + transform.right * movement.z + transform.up * (fallingSpeed*Time.deltaTime));
    }

    void RotateCamera(){
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        transform.Rotate(0,mouseX*sensitivity,0);  
        rotationY -= mouseY*sensitivity;  
        rotationY = Mathf.Clamp(rotationY, -maxVerticalLookAngle, maxVerticalLookAngle);
        cam.transform.localEulerAngles = new Vector3(rotationY, 0, 0);
    }

    void CheckYHeight(){
        if (transform.position.y < YResetHeight){
            transform.position = Vector3.zero;
        }
    }
    /// <summary>
    /// A public setter with one bool argument, usable as an event target to set canChangeSize.
    /// </summary>
    public void SetCanChangeSize(bool state){
        canChangeSize = state;
    }
}
