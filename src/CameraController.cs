/*
 * Shakes the camera by adding a random offset of up to shakeAmount each frame while the timer
 * lasts, then snaps it back to (0, 0, -10).
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    private float shakeTimer;
    private float shakeAmount;

    void Update()
    {
        if (shakeTimer >= 0)
        {
            Vector2 shakePosition = Random.insideUnitCircle * shakeAmount;

            // Each offset builds on last frame's position, so the camera wanders until the reset.
            transform.position = new Vector3(transform.position.x + shakePosition.x, transform.position.y + shakePosition.y, transform.position.z);
            shakeTimer -= Time.deltaTime;
        }
        else
        {
            transform.position = new Vector3(0,0, -10f);
        }
    }

    public void ShakeCamera(float shakePwr, float shakeDur)
    {
        shakeAmount = shakePwr;
        shakeTimer = shakeDur;
    }
}
