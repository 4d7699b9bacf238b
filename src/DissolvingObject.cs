/*
 * Swaps the object's material to a dissolve shader, raises its threshold from 0 to 1 over a set
 * time, then destroys the object.
 */
using System.Collections;
using UnityEngine;

public class DissolvingObject : MonoBehaviour
{
    public Shader dissolveShader;
    public Texture noiseTexture;
    public float dissolveSpeed = 2.0f;
    public float noiseScale=1.0f;

    private bool isDissolving=false;

    public void DissolveObject()
    {
        // Repeat calls return here, so they never start a second coroutine or swap the shader
        // again.
        if(isDissolving)
            return;

        isDissolving=true;

        Material mat = GetComponent<Renderer>().material;
        mat.shader = dissolveShader;
        mat.SetFloat("_NoiseScale", noiseScale);
        mat.SetTexture ("_NoiseTex",  noiseTexture);
        // The coroutine is started by name and receives dissolveSpeed as its duration in seconds,
        // not as a rate.
        StartCoroutine("DissolveOverTime", dissolveSpeed);
    }

    public IEnumerator DissolveOverTime(float timeToDissolve) {
        Material mat = GetComponent<Renderer> ().material;
        float startTime = Time.time;
        float endTime = startTime + timeToDissolve;
        float dissolveAmount = 0;

        while (Time.time < endTime) {
            // With a 2 second duration, the threshold is 0.5 one second in.
            dissolveAmount =((Time.time - startTime)/timeToDissolve);
            mat.SetFloat ("_Threshold", dissolveAmount);
            yield return null;
        }
       Destroy(gameObject);
    }
}
