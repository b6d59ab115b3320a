using UnityEngine;

public class ScreenShake : MonoBehaviour {
    Transform transform;

    public float shakeMagnitude = 0.7f;
    private float shakeDuration = 0f;

    private Vector3 initialPosition;

    /// <summary>
    /// The rest position is captured on enable. Shake offsets are relative to it, and it is
    /// restored when the time runs out.
    /// </summary>
    void OnEnable() {
        initialPosition = transform.localPosition;
    }

    private void Awake() {
        if (this.transform == null) {
            transform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void Update() {
        if (shakeDuration > 0) {
            // A new random offset inside a circle of radius shakeMagnitude is chosen every frame.
            transform.localPosition = initialPosition + (Vector3)(Random.insideUnitCircle * shakeMagnitude);
            shakeDuration -= Time.deltaTime;
        }
        else {
            shakeDuration = 0f;
            transform.localPosition = initialPosition;
        }
    }

    /// <summary>
    /// Replaces the remaining shake time rather than adding to it.
    /// </summary>
    public void TriggerShake(float forDuration = 2f) {
        shakeDuration = forDuration;
    }
}
