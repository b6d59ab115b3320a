/*
 * Each physics step, moves and turns the camera toward trackTarget with a damped spring. The
 * offset to the target adds to a velocity, which is damped and then integrated. The angle about
 * the z axis works the same way. Both velocities carry over between steps, so the camera
 * overshoots and settles rather than snapping.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour {
    public Transform trackTarget;

    public float positionAcceleration = 10f;
    public float positionVelocityDamping = 0.05f;
    public float rotationAcceleration = 10f;
    public float rotationVelocityDamping = 0.05f;

    Vector2 velocity = Vector2.zero;
    float angularVelocity = 0f;

    private void FixedUpdate() {
        // translational dynamics
        Vector2 target = trackTarget.position - transform.position;

        velocity += positionAcceleration * target;
        // Damping is applied once per step and is not scaled by deltaTime, so at 0.05 the velocity
        // keeps 95% each FixedUpdate.
        velocity *= (1f - positionVelocityDamping);

        transform.position += (Vector3)velocity * Time.deltaTime;


        // rotational dynamics
        float targetRot = Vector3.SignedAngle(Vector3.right, trackTarget.right, Vector3.forward);
        float rot = Vector3.SignedAngle(Vector3.right, transform.right, Vector3.forward);
        float deltaRot = ExtraMath.NormalizeAngle((targetRot - rot) * Mathf.Deg2Rad) * Mathf.Rad2Deg;
        float torque = rotationAcceleration * deltaRot;
        angularVelocity += torque;
        angularVelocity *= (1f - rotationVelocityDamping);

        rot += angularVelocity * Time.deltaTime;
        transform.localRotation = Quaternion.AngleAxis(rot, Vector3.forward);
    }
}
