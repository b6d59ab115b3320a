/*
 * Editor gizmo that outlines a square whose half-width is the object's x scale. Inside it, the
 * gizmo draws the sampled gravity vector as a ray at each point of a detail-by-detail grid.
 */
using UnityEngine;

public class GravityVizField : MonoBehaviour {
    public int detail = 60;

    private void OnDrawGizmos() {
        Vector3 center = transform.position;
        Vector3 extent = new Vector3(transform.localScale.x, transform.localScale.x, 0f);
        Vector3 shift_x = new Vector3(extent.x, 0f, 0f);
        Vector3 shift_y = new Vector3(0f, extent.y, 0f);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(center - shift_x - shift_y, center + shift_x - shift_y);
        Gizmos.DrawLine(center - shift_x + shift_y, center + shift_x + shift_y);
        Gizmos.DrawLine(center - shift_x - shift_y, center - shift_x + shift_y);
        Gizmos.DrawLine(center + shift_x - shift_y, center + shift_x + shift_y);
        Gizmos.color = Color.magenta;

        for (int w = 0; w < detail; w++) {
            for (int h = 0; h < detail; h++) {
                // Points sit at (w+1)/(detail+1) across the full width, so none lies on the
                // border; with detail 1 the single sample is at the center.
                var pos = center - extent + (w + 1f) / (detail + 1) * shift_x * 2f + (h+1f)/(detail+1) * shift_y * 2f;
                var gravityVal = GravitySampler.Sample(pos);
                Gizmos.DrawRay(pos, gravityVal);
            }
        }
    }
}
