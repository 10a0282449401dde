/*
 * Shakes the object by setting its local position to a random offset from the position captured in
 * Start, each frame for two seconds, and then restores that position.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    private Vector3 myLocalPosition = Vector3.zero;

    void Start()
    {
        myLocalPosition = transform.localPosition;
    }

    public void PlayCameraShake()
    {  
        // Resetting the position and stopping any running shake first makes a repeat call restart
        // cleanly instead of stacking offsets.
        transform.localPosition = myLocalPosition;
        StopAllCoroutines();
        StartCoroutine(CameraShakeProcess(2.0f, 2.0f));
    }

    IEnumerator CameraShakeProcess(float shakeTime, float shakeSense)
    {
        float deltaTime = 0.0f;
        while (deltaTime < shakeTime)
        {
            // The duration is summed from scaled deltaTime, so it counts game time; while
            // Time.timeScale is 0 the loop does not end.
            deltaTime += Time.deltaTime;
            Vector3 pos = Vector3.zero;
            pos.x = Random.Range(-shakeSense, shakeSense);
            pos.y = Random.Range(-shakeSense, shakeSense);
            pos.z = Random.Range(-shakeSense, shakeSense);
            transform.localPosition = myLocalPosition + pos;
            yield return new WaitForEndOfFrame();
        }
        transform.localPosition = myLocalPosition;
    }
}
