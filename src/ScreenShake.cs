/*
 * While a countdown set by TriggerShake runs, jitters this transform's local position each frame
 * by a random offset within shakeMagnitude. Afterward it returns to the position captured when the
 * component was enabled.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {
    Transform shakeTransform;

    public float shakeMagnitude = 0.7f;
    private float shakeDuration = 0f;

    private Vector3 initialPosition;

    void OnEnable() {
        initialPosition = shakeTransform.localPosition;
    }

    private void Awake() {
        if (shakeTransform == null) {
            shakeTransform = GetComponent<Transform>();
        }
    }

    /// <summary>
    /// Magnitude is read every frame, so callers can change it while a shake is running.
    /// </summary>
    void Update() {
        if (shakeDuration > 0) {
            shakeTransform.localPosition = initialPosition + (Vector3)(Random.insideUnitCircle * shakeMagnitude);
            shakeDuration -= Time.deltaTime;
        }
        else {
            shakeDuration = 0f;
            shakeTransform.localPosition = initialPosition;
        }
    }

    public void TriggerShake(float forDuration = 2f) {
        shakeDuration = forDuration;
    }
}
