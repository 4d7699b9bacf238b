/*
 * Bobs the object around its starting position and spins it about its local z axis.
 */
using UnityEngine;

public class PickupRotate : MonoBehaviour
{
    public float spinSpeed = 30f;
    public float bobheight = 0.1f;

    public float bobcycletime=1.25f;

    Vector3 startPos;
    void Awake()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // The sine of time / bobcycletime repeats about every 2π × 1.25 ≈ 7.9 s and moves the
        // object up to bobheight above or below its start.
        transform.position = startPos + Vector3.up*Mathf.Sin(Time.time/bobcycletime)*bobheight;
        transform.Rotate(new Vector3(0,0,spinSpeed*Time.deltaTime));
    }
}
