/*
 * Turns player states into Animator parameters and visuals. Running, air, falling, jump, dash and
 * intro look-up become booleans and triggers. Dash availability switches the material between the
 * dark and light palettes through ColorMgr. Facing is set by flipping mirrorTransform's x scale.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour {
    public ColorMgr playerColorMgr;

    public Animator animator;
    public Transform mirrorTransform;

    public void SetRunning(bool isRunning) {
        animator.SetBool("Running", isRunning);
    }

    public void SetCanDash(bool canDash) {
        if (canDash) {
            playerColorMgr.SetDark();
        }
        else {
            playerColorMgr.SetLight();
        }
    }

    public void SetInAir(bool inAir) {
        animator.SetBool("InAir", inAir);
    }

    public void SetFallingFast(bool fallingFast) {
        animator.SetBool("FallingFast", fallingFast);
    }

    public void TriggerJump() {
        animator.SetTrigger("Jump");
    }

    /// <summary>
    /// Clears both dash booleans; StartDashUp and StartDashUpRight both set the same DashUpRight
    /// flag.
    /// </summary>
    public void ResetDashing() {
        animator.SetBool("DashRight", false);
        animator.SetBool("DashUpRight", false);
    }

    public void StartDashUp() {
        animator.SetBool("DashUpRight", true);
    }

    public void StartDashRight() {
        animator.SetBool("DashRight", true);
    }

    public void StartDashUpRight() {
        animator.SetBool("DashUpRight", true);
    }

    public void StartDashDown() {

    }

    public void StartDashDownRight() {

    }

    public void SetIsLookRight(bool lookRight) {
        // A negative x scale mirrors everything under mirrorTransform horizontally, so passing
        // false faces left.
        mirrorTransform.localScale = new Vector3(lookRight ? 1 : -1, 1, 1);
    }

    public void TriggerIntroLookUp() {
        animator.SetTrigger("IntroLookUp");
    }
}
