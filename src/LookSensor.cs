/*
 * Holds a set of offset points that a LookSensorController on the main camera tests each frame.
 * Once the points have stayed visible for ActivationDelay seconds it fires onVisionEnter, and
 * losing sight fires onVisionExit. The sensor registers itself with that controller while enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class LookSensor : MonoBehaviour
{
    public float ActivationDelay=0.5f;
    /// <summary>
    /// Offsets are added to the object's position without being rotated with it.
    /// </summary>
    public Vector3[] points = new Vector3[1]{Vector3.zero};
    public UnityEvent onVisionEnter;
    public UnityEvent onVisionExit;
    public bool isInView;
    public bool isCountingDown = false;

    /// <summary>
    /// The controller starts this by name, so the string StopCoroutine in VisionExited can cancel
    /// it. isCountingDown keeps a second countdown from starting meanwhile.
    /// </summary>
    public IEnumerator VisionCountdown() {
        isCountingDown = true;
        yield return new WaitForSeconds(ActivationDelay);
        isInView = true;
        isCountingDown = false;
        onVisionEnter.Invoke();
        Debug.Log("Called OnVisionEnter.");
    }

    public void VisionExited(){
        // Exit fires only after enter did. Looking away during the countdown just cancels it.
        if(isInView){
            onVisionExit.Invoke();
            Debug.Log("Called OnVisionExit.");
        }
        
        StopCoroutine("VisionCountdown");
        isInView = false;
        isCountingDown = false;
    }

    private void OnEnable() {
        Debug.Log("I am enabled!");
        // Moves the sensor onto the Ignore Raycast layer, so its own collider does not block the
        // controller's default-layer line-of-sight checks.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        LookSensorController controller = Camera.main == null ? null : Camera.main.GetComponent<LookSensorController>();
        if(controller == null){
            // Without a main camera or a controller on it, the sensor turns itself off and is
            // never polled.
            this.enabled = false;
            return;
        }
        controller.lookSensors.Add(this);
    }

    private void OnDisable() {
        Debug.Log("I am disabled!");
        if(Camera.main == null)
            return;
        LookSensorController controller = Camera.main.GetComponent<LookSensorController>();
        if(controller == null)
            return;
        controller.lookSensors.Remove(this);
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.white;
        foreach(Vector3 point in points){
            Gizmos.DrawSphere(transform.position + point, 0.05F);
        }
    }
}
