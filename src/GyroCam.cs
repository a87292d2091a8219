/*
 * Sways the object's local position with device tilt. A coroutine samples the accelerometer every
 * 0.1 s to set a goal offset from the rest position, and Update eases toward that goal each frame.
 * runGeneration works as a cancel token: each enable, disable or Enabled = false increments it,
 * which ends the running sampler.
 */
using UnityEngine;
using System.Collections;

public class GyroCam : MonoBehaviour
{

    Vector3 position;
    Vector3 goalPoint;
    float smoothing = 8.0f;
    int runGeneration = 0;

    void Awake()
    {
        position  = goalPoint = transform.localPosition;
    }

    void OnEnable()
    {
        runGeneration++;
        StartCoroutine(Run());
    }

    void OnDisable()
    {
        runGeneration++;
    }

    public bool Enabled
    {
        get { return enabled; }
        set
        {
            if (value)
                enabled = value;
            else
            {
                runGeneration++;
                // Coroutines keep running on a disabled component, so Stop can ease back to rest
                // and snap into place once within 0.05.
                StartCoroutine(Stop());
                enabled = false;
            }
        } 
    }

    IEnumerator Run()
    {
        int run = runGeneration;
        while (run == runGeneration)
        {
            Vector3 dir = Vector3.zero;
            // Each axis is clamped to ±0.3 and then scaled. For example, an x acceleration of 0.5
            // clamps to 0.3 and gives 1.5, so the offset stays within 1.5 on x and 0.6 on y.
            dir.y = (Input.acceleration.y > 0.3f ? 0.3f : Input.acceleration.y > -0.3f ? Input.acceleration.y : -0.3f) * 2;
            dir.x = (Input.acceleration.x > 0.3f ? 0.3f : Input.acceleration.x > -0.3f ? Input.acceleration.x : -0.3f) * 5;

            goalPoint = new Vector3(position.x + dir.x, position.y + dir.y, position.z);
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator Stop()
    {
        while (Vector3.Distance(transform.localPosition, position) > 0.05f)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, position, smoothing * Time.deltaTime);
            yield return null;
        }
        transform.localPosition = position;
    }


	void Update () 
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, goalPoint, smoothing * Time.deltaTime);	
	}
}
