/*
 * Registers itself with the scene's CollectiblesTracker in Start. When a Player-tagged collider
 * enters its trigger, it reports the pickup, disables its collider, and for duration seconds
 * scales along scaleCurve while drifting toward the player. It then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collectible : MonoBehaviour {
    CollectiblesTracker tracker;
    Transform player;
    public Collider2D myCollider;
    public AnimationCurve scaleCurve;
    public float duration = 0.5f;
    public float smoothTime = 0.3f;
    public string type = "Easy";

    void Start() {
        tracker = GameObject.FindGameObjectWithTag("CollectiblesTracker").GetComponent<CollectiblesTracker>();
        tracker.OnCollectibleAwakes(type);
    }

    bool collected = false;
    void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Player" && !collected) {
            // The flag and the disabled collider together keep a second trigger event from
            // counting the same item twice.
            collected = true;
            tracker.OnCollectibleCollected(type);
            player = other.transform;
            myCollider.enabled = false;

            StartCoroutine(CollectProcedure());
        }
    }

    Vector3 currentVelocity;
    IEnumerator CollectProcedure() {
        float time = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - time < duration) {
            float GetT() {
                // t runs from 0 toward 1 over duration; with duration 0.5, a frame 0.25 seconds in
                // evaluates the curve at 0.5.
                return (Time.timeSinceLevelLoad - time) / duration;
            }

            float t = GetT();
            float s = scaleCurve.Evaluate(t);
            transform.localScale = Vector3.one * s;

            transform.position = Vector3.SmoothDamp(transform.position, player.position, ref currentVelocity, smoothTime);

            yield return null;
        }

        Destroy(gameObject);
    }
}
