/*
 * Pitches the object up and down from vertical mouse motion when set to the MouseY axis, clamping
 * the angle. It locks the cursor until Escape frees it.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
    public float sensitivityX = 6.0f;
    public float sensitivityY = 6.0f;
    public float maxRot=40.0f;
    public float minRot=-40.0f;
    float MouseX;
    float MouseY;
    float rotationY = 0f;
    
    public enum Axis
    {
        MouseX,
        MouseY
    }

    public Axis axes = Axis.MouseX;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {
        if(axes == Axis.MouseY){
            MouseY = Input.GetAxis("Mouse Y");
            MouseY *= sensitivityY;
            // Accumulating the pitch in a field and clamping it, rather than reading the current
            // euler angle, avoids the 0–360 wrap. With the defaults the pitch stays within -40 to
            // 40 degrees while the existing yaw is kept.
            rotationY -= MouseY;
            rotationY = Mathf.Clamp(rotationY, minRot, maxRot);
            float rotationX = transform.localEulerAngles.y;
            transform.localEulerAngles = new Vector3(rotationY, rotationX, 0f);
        }
        if(Input.GetKey(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
