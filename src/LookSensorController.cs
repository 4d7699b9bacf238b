/*
 * Each frame, checks every registered LookSensor for any point that is inside the main camera's
 * view with no collider between this object and the point. It then starts the sensor's countdown
 * or calls its exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class LookSensorController : MonoBehaviour
{
    public List<LookSensor> lookSensors;

    Camera cam;

    private void Awake() {
        cam = Camera.main;
    }
    // Update is called once per frame
    void Update()
    {
        // Iterates a copy, as an onVisionExit handler may enable or disable a sensor.
        foreach(LookSensor s in lookSensors.ToArray()){
            bool anyViewPoints = false;
            foreach(Vector3 point in s.points){
                Vector3 wPoint = s.transform.position + point;
                // The linecast starts at this transform, not at the cached camera. Any hit on the
                // default raycast layers counts as blocked.
                if(IsPointInView(wPoint) && !Physics.Linecast(this.transform.position,wPoint)){
                    anyViewPoints = true;
                    Debug.DrawLine(cam.transform.position, s.transform.position + point);
                }

                
            }
            if(anyViewPoints){
                // Starts the countdown only from idle, so a sensor that is already counting or in
                // view is left alone.
                if(!s.isInView && !s.isCountingDown)
                    s.StartCoroutine("VisionCountdown");
            } else if(s.isCountingDown || s.isInView) { 
                s.VisionExited();
            }
        }
    }

    bool IsPointInView(Vector3 point){
        // Viewport x and y run 0 to 1 across the screen, and negative z means behind the camera. A
        // point at (0.5, 1.2, 3) is above the frame and is rejected.
        Vector3 vpoint = cam.WorldToViewportPoint(point);
        if(vpoint.x < 0f || vpoint.x > 1f){
            return false;
        }
        if(vpoint.y < 0f || vpoint.y > 1f){
            return false;
        }
        if(vpoint.z < 0f){
            return false;
        }

        return true;
    }
}
