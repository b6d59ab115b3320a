/*
 * Sums a pull vector from every collider on layer 3 that overlaps a point, each pulling along its
 * object's negative up axis.
 */
using UnityEngine;

public class GravitySampler {
    const int GRAVITYPOINTER_LAYERMASK = (1 << 0) | (1 << 1);
    public static Vector2 Sample(Vector2 position) {
        Collider2D[] results = Physics2D.OverlapPointAll(position, 1 << 3);

        Vector2 gravityVector = Vector2.zero;
        foreach (Collider2D col in results) {
            // Distance is measured in units of the object's x scale: with scale 4 and the point 2
            // units away, intensity is 0.5.
            float distance = Vector3.Distance(col.transform.position, position) / col.transform.localScale.x;
            float gravityIntensity = Mathf.Clamp01(1f - distance);
            Vector3 gravityDir = -col.transform.up;
            gravityVector += gravityIntensity * (Vector2)gravityDir;
        }

        return gravityVector;
    }
}
