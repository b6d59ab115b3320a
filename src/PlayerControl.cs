/*
 * Moves a 2D character that runs, jumps and dashes relative to a gravity direction sampled from
 * GravitySampler at its position on each physics step. Update only latches input flags and eases a
 * 0-to-1 dash blend into a global wobble shader value. FixedUpdate consumes the flags and then
 * sets buttonsDoReset so that the next Update clears the directions. Each FixedUpdate handles the
 * dash (freeze, aim, clearance checks, end), then gravity, turning myAngle toward local up,
 * grounding, jump, dash start, dash motion, running forces, animator flags and floor damping, in
 * that order. A dash swaps the layer, moves the transform directly and ends early on obstacles.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Unity layer indices: DEFAULT_LAYER and DASHABLE_LAYER become bit masks through 1 &lt;&lt; n
    /// for the raycasts and touch tests, while the two player layers are swapped onto the
    /// GameObject by ToggleDashColliders.
    /// </summary>
    public static int DASHABLE_LAYER = 8;
    public static int DEFAULT_LAYER = 0;
    public static int PLAYER_LAYER = 6;
    public static int PLAYER_DASHING_LAYER = 10;

    /// <summary>
    /// Multiplies the sampled gravity vector into a force; fallFaster scales it further whenever
    /// the velocity has a component along gravity.
    /// </summary>
    public float gravityFactor = 4;
    public float maxFloorDistance = 0.2f;
    /// <summary>
    /// Coyote window: a jump is still accepted this many seconds after the last grounded physics
    /// step.
    /// </summary>
    public float maxOverEdgeJumpTimeout = 0.3f;
    public float minTimeBetweenJumps = 0.4f;
    public float jumpForce = 30;
    public float fallFaster = 1.5f;
    /// <summary>
    /// Axis readings between minus and plus this value count as no press for Horizontal and
    /// Vertical.
    /// </summary>
    public float minAxisTrigger = 0.3f;

    /// <summary>
    /// Targets for CalculateMoveForceFactor: the running force fades to zero as the
    /// surface-relative speed reaches targetMoveVelocity, and the quick-start pair applies only as
    /// one impulse on a grounded reversal.
    /// </summary>
    public float targetMoveVelocity = 8; //will be fun if this goes to 50
    public float moveAcceleration = 4; //will be fun if this goes to 100
    public float targetMoveQuickStartVelocity = 6; //will be fun if this goes to 50
    public float moveQuickStartAcceleration = 10; //will be fun if this goes to 100
    public float moveAccelerationInAir = 2;

    //dash
    public float dashTime = 0.5f;
    /// <summary>
    /// Fraction of tangential velocity kept on each physics step while grounded, idle and not
    /// dashing; 0.5 halves it per step.
    /// </summary>
    public float dampingOnFloor = 0.5f;
    /// <summary>
    /// Sideways offset of the two extra gravity samples used to estimate gravityDerivative.
    /// </summary>
    public float sampleDistance = 1.0f;
    /// <summary>
    /// Units per second the transform moves while dashing; also sets the length of the one-step
    /// clearance raycast ahead.
    /// </summary>
    public float dashSpeed = 20;
    /// <summary>
    /// Speed handed to the rigidbody when a dash ends, multiplied by the current length of
    /// dashDirection.
    /// </summary>
    public float dashExitSpeed = 20;
    /// <summary>
    /// Scales dashDirection when up is held, so upward dashes move slower and exit slower.
    /// </summary>
    public float dashUpReduction = 0.7f;

    /// <summary>
    /// Timeline after dashStartTime in seconds: for the first preDashFreezeTime no dash logic runs,
    /// aiming repeats until dashCorrectTime, and the dash lasts dashTime unless dashable material
    /// extends it or an obstacle cuts it short.
    /// </summary>
    public float preDashFreezeTime = 0.03f;
    public float dashCorrectTime = 0.08f;
    /// <summary>
    /// While dashing with a clear path, the player is pushed so that the default-layer floor and
    /// roof along transform.up are at least these distances away.
    /// </summary>
    public float minFloorDistance = 1.0f;
    public float minRoofDistance = 1.0f;
    /// <summary>
    /// Per-second rates at which dashActive ramps up while dashing and down afterwards; at 1.0 a
    /// full swing takes one second.
    /// </summary>
    public float fluidifySpeedOn = 1.0f;
    public float fluidifySpeedOff = 1.0f;
    /// <summary>
    /// Speed above which an airborne player is flagged as falling fast, whatever the direction of
    /// motion.
    /// </summary>
    public float fallingFastTreshhold = 3.0f;

    /// <summary>
    /// Extra multiplier on the exit velocity of an upward dash that went through dashable material.
    /// </summary>
    public float exitThroughMaterialFactorUpDown = 1.7f;


    public Rigidbody2D rigidBody;
    /// <summary>
    /// Tested against the dashable layer on each dash step; an overlap either extends the dash or
    /// puts the player back at the last safe pose.
    /// </summary>
    public Collider2D dashExitCollider;
    /// <summary>
    /// Cast along gravity by maxFloorDistance to decide whether the player is grounded.
    /// </summary>
    public Collider2D groundCheckCollider;
    public PlayerAnimator animationMgr;

    public PhysicsMaterial2D frictionOnGround;
    public PhysicsMaterial2D frictionOnWall;

    /// <summary>
    /// Maps the 0..1 dashActive blend to the value written to the global shader float.
    /// </summary>
    public AnimationCurve wobbleCurve;

    /// <summary>
    /// When false, Update reads no input and never calls ResetInput, so flags set by AutoRunRight
    /// or AutoRunLeft stay set.
    /// </summary>
    public bool enableUserControl;


    public ISoundEffect soundDash;
    public ISoundEffect soundJump;
    
    /// <summary>
    /// Unit gravity direction from the last step whose gravity intensity was at least 0.2; weaker
    /// fields leave it unchanged, so the left, right and jump axes stay defined.
    /// </summary>
    private Vector3 normalizedGravityDir = Vector3.down;

    /// <summary>
    /// Z rotation in degrees that the transform is set to on each physics step; it is never
    /// wrapped, so it can pass plus or minus 180.
    /// </summary>
    private float myAngle;
    /// <summary>
    /// Latched inputs: Update ORs new readings in, FixedUpdate clears jump and dash as it consumes
    /// them, and ResetInput clears the four directions; the WasDown pair holds the previous step's
    /// value for press-edge detection.
    /// </summary>
    private bool buttonJump;
    private bool buttonRight;
    private bool buttonRightWasDown;
    private bool buttonLeft;
    private bool buttonLeftWasDown;
    private bool buttonDash;
    private bool buttonUp;
    private bool buttonDown;
    /// <summary>
    /// Dashing state at the end of the previous physics step; compared with the current state to
    /// detect the end of a dash, and drives the wobble ramp in Update.
    /// </summary>
    private bool wasDashing;

    /// <summary>
    /// Starts far in the past so no dash window is open at level load; it is set to dashTime + 1
    /// seconds ago to abort a dash.
    /// </summary>
    private float dashStartTime = -100;
    /// <summary>
    /// Set by FixedUpdate so that the next Update clears the latched directions before reading new
    /// input.
    /// </summary>
    private bool buttonsDoReset = false;
    /// <summary>
    /// A dash is allowed only while this is true; it is restored by grounded non-dash steps or by a
    /// dash that went through material.
    /// </summary>
    private bool readyToDash = true;

    private float lastTouchingGround;
    private bool isTouchingGround;
    private float lastJumpTime;

    private bool isLookRight = true;

    /// <summary>
    /// Mean signed angle in degrees between the gravity here and the two side samples, meaning how
    /// far gravity turns per sampleDistance sideways; it bends horizontal dashes and is drawn by
    /// OnDrawGizmos.
    /// </summary>
    private float gravityDerivative;
    /// <summary>
    /// Set when a dash overlapped dashable material with room ahead; it refunds the dash and
    /// enables the upward exit boost.
    /// </summary>
    private bool wentThroughMaterial;
    
    /// <summary>
    /// Last grounded, non-dashing pose; restored when the exit collider overlaps dashable material
    /// with no room ahead.
    /// </summary>
    private Vector3 lastSafePosition;
    private float lastSafeRotation;

    /// <summary>
    /// World-space dash step direction: unit length, or dashUpReduction long when up is held, and
    /// turned on each step by the dash curve.
    /// </summary>
    private Vector3 dashDirection;
    private bool dashStarted;
    /// <summary>
    /// Turn applied to dashDirection per step, scaled by dashSpeed times the step time: minus
    /// gravityDerivative for right and plus for left, so the two cancel when both are held.
    /// </summary>
    private float dashDerivateAngle;

    /// <summary>
    /// Eased, not switched: Update ramps it at the fluidify rates and clamps it to 0..1.
    /// </summary>
    private float dashActive; //0 = off; 1 = on

    /// <summary>
    /// Set only when the dash has an upward component (directionY above 0); it gates the exit
    /// boost.
    /// </summary>
    private bool isDashUpOrDown;


    /// <summary>
    /// One-slot buffer for the ground cast; only whether the hit count is above zero matters, so
    /// one slot is enough.
    /// </summary>
    private RaycastHit2D[] tmpCastResults;

    // Start is called before the first frame update
    void Start()
    {
        myAngle = 0.0f;

        tmpCastResults = new RaycastHit2D[1];

        // Seeds the safe pose so that a blocked dash before the first landing returns to the spawn
        // pose.
        lastSafePosition = transform.position;
        lastSafeRotation = myAngle;
    }

    // Update is called once per frame
    void Update()
    {
        //load input
        if (enableUserControl)
        {
            // Clearing waits for a FixedUpdate request, so a direction seen in any frame between
            // physics steps is still there when the step runs.
            if (buttonsDoReset)
            {
                ResetInput();
            }

            // GetButtonDown is true for one frame only; |= keeps that press until FixedUpdate
            // consumes it.
            buttonJump |= Input.GetButtonDown("Jump");
            buttonDash |= Input.GetButtonDown("Dash");
            buttonRight = buttonRight || Input.GetAxis("Horizontal") > minAxisTrigger;
            buttonLeft = buttonLeft || Input.GetAxis("Horizontal") < -minAxisTrigger;
            buttonUp = buttonUp || Input.GetAxis("Vertical") > minAxisTrigger;
            buttonDown = buttonDown || Input.GetAxis("Vertical") < -minAxisTrigger;
        }

        // At 60 frames per second with fluidifySpeedOn 1, each dashing frame adds about 0.0167, so
        // a default 0.5 s dash lifts the blend to about 0.5.
        if (wasDashing)
            dashActive += fluidifySpeedOn * Time.deltaTime;
        else
            dashActive -= fluidifySpeedOff * Time.deltaTime;

        dashActive = Mathf.Clamp01(dashActive);
        SetWobbleShader(dashActive);
    }

    /// <summary>
    /// Clears the four directions and the reset request; jump and dash are left for FixedUpdate to
    /// consume.
    /// </summary>
    public void ResetInput()
    {
        buttonsDoReset = false;
        buttonRight = false;
        buttonLeft = false;
        buttonUp = false;
        buttonDown = false;
    }

    /// <summary>
    /// Injects a held direction as if it came from input; it stays set until the next ResetInput,
    /// which Update calls only while enableUserControl is true.
    /// </summary>
    public void AutoRunRight()
    {
        buttonRight = true;
    }

    public void AutoRunLeft()
    {
        buttonLeft = true;
    }

    /// <summary>
    /// Changes facing only; FixedUpdate overwrites it as soon as a horizontal move or dash runs.
    /// </summary>
    public void AutoLookLeft()
    {
        isLookRight = false;
    }

    /// <summary>
    /// true restores PLAYER_LAYER, and false switches to PLAYER_DASHING_LAYER for the length of a
    /// dash.
    /// </summary>
    private void ToggleDashColliders(bool collisionsOn)
    {
        if (collisionsOn)
            gameObject.layer = PLAYER_LAYER;
        else
            gameObject.layer = PLAYER_DASHING_LAYER;
    }

    /// <summary>
    /// Linear fade from 1 at minus target through 0.5 at rest to 0 at plus target, clamped outside
    /// that range; for example, target 8 and velocity 4 give 1 - 12/8/2 = 0.25, and velocity -8 or
    /// lower gives the full force.
    /// </summary>
    private float CalculateMoveForceFactor(float currentVelocity, float targetVelocity)
    {
        return 1.0f - Mathf.Clamp01((currentVelocity + targetVelocity) / targetVelocity / 2);
    }

    /// <summary>
    /// A global float, so every shader reading _WobbleActive sees the curve value.
    /// </summary>
    private void SetWobbleShader(float percent)
    {
        Shader.SetGlobalFloat("_WobbleActive", wobbleCurve.Evaluate(percent));
    }

    void FixedUpdate()
    {
        // Surface-relative sideways axes: with gravity straight down, rotateRight is +x and
        // rotateLeft is -x.
        var rotateRight = (Vector3) ExtraMath.RotateRight(-normalizedGravityDir);
        var rotateLeft = (Vector3)ExtraMath.RotateRight(normalizedGravityDir);

        // With the defaults, a dash freezes for 0.03 s, re-aims until 0.08 s and ends at 0.5 s.
        var dashing = Time.timeSinceLevelLoad - dashStartTime < dashTime;
        var dashingStartFreeze = Time.timeSinceLevelLoad - dashStartTime < preDashFreezeTime;
        var dashingCorrecting = Time.timeSinceLevelLoad - dashStartTime < dashCorrectTime;

        // During the freeze nothing aims or moves; velocity was zeroed at dash start and gravity
        // is off while dashing.
        if (!dashingStartFreeze) //wait a little bit
        {

            // Aims on the first step after the freeze and again on each step until
            // dashCorrectTime, so a direction pressed just after the dash button still counts.
            if (dashing && (!dashStarted || dashingCorrecting)) //dash starts here or correct time
            {
                var dashDir = Vector3.zero;
                dashDerivateAngle = 0;

                bool lookUp = false;
                int directionY = 0;
                int directionX = 0;

                // Held directions add gravity-relative unit axes; opposite pairs cancel in both
                // the vector and the counters.
                if (buttonRight)
                {
                    dashDir += rotateRight;
                    dashDerivateAngle += -gravityDerivative;
                    directionX++;
                }
                if (buttonLeft)
                {
                    dashDir += rotateLeft;
                    dashDerivateAngle += gravityDerivative;
                    directionX--;
                }

                if (buttonDown)
                {
                    dashDir += normalizedGravityDir;
                    directionY--;
                }

                if (buttonUp)
                {
                    dashDir += -normalizedGravityDir;
                    lookUp = true;
                    directionY += 1;
                }

                // Below 0.5 means no net direction (none held, or opposites cancelled), so the
                // dash follows facing; for example, left plus right while facing right gives
                // directionX 1.
                if (dashDir.sqrMagnitude < 0.5f)
                {
                    if (isLookRight)
                    {
                        dashDir += rotateRight;
                        directionX++;
                    }
                    else
                    {
                        dashDir += rotateLeft;
                        directionX--;
                    }
                }

                // Right-named animations serve either horizontal side; facing is passed separately
                // through SetIsLookRight.
                if (directionY == 1 && directionX == 0)
                {
                    animationMgr.StartDashUp();
                }
                if (directionY == 1)
                {
                    if (directionX == 1 || directionX == -1)
                    {
                        animationMgr.StartDashUpRight();
                    }
                }
                if (directionY == 0)
                {
                    if (directionX == 1 || directionX == -1)
                    {
                        animationMgr.StartDashRight();
                    }
                }
                if (directionY == -1)
                {
                    if (directionX == 1 || directionX == -1)
                    {
                        animationMgr.StartDashDownRight();
                    }
                }
                if (directionY == -1 && directionX == 0)
                {
                    animationMgr.StartDashDown();
                }


                if (directionX > 0)
                {
                    isLookRight = true;
                }

                if (directionX < 0)
                {
                    isLookRight = false;
                }

                // Up plus right under downward gravity normalizes to about (0.71, 0.71), then
                // scales to length 0.7, so at dashSpeed 20 the dash covers 14 units per second.
                dashDirection = dashDir.normalized;
                isDashUpOrDown = directionY > 0;
                if (lookUp)
                    dashDirection *= dashUpReduction;


                // Ends aiming once past dashCorrectTime and lets the dash motion below run.
                dashStarted = true;
            }

            // Also runs on the step after a dash window closes (wasDashing), so the material test
            // can still extend it.
            if (wasDashing || dashing)
            {
                //check if there is enough space
                bool enoughSpace = false;
                // Looks one step ahead, 0.4 units at dashSpeed 20 with a 0.02 s step, on the
                // default layer only; a hit ends the dash.
                if (Physics2D.Raycast(transform.position,
                        dashDirection, dashSpeed * Time.fixedDeltaTime,
                        (1 << DEFAULT_LAYER)).collider == null)
                {
                    enoughSpace = true;

                    //if enough space check if we have space for the collider above and below
                    var hit = Physics2D.Raycast(transform.position,
                        -transform.up, 
                        minFloorDistance, 
                        (1 << DEFAULT_LAYER));
                    // Example: a floor hit 0.3 below with minFloorDistance 1 lifts the player by
                    // 0.7.
                    if (hit.collider != null)
                    {
                        transform.position += (minFloorDistance - hit.distance) * transform.up;
                    }

                    // Cast from the lifted position, so in a narrow gap the roof push can undo
                    // part of the floor push.
                    hit = Physics2D.Raycast(transform.position,
                        transform.up,
                        minRoofDistance,
                        (1 << DEFAULT_LAYER));
                    if (hit.collider != null)
                    {
                        transform.position -= (minRoofDistance - hit.distance) * transform.up;
                    }
                }

                // Dashable overlap with a clear path keeps the dash running past dashTime;
                // dashStartTime is not moved, so each further step depends on this test.
                if (dashExitCollider.IsTouchingLayers(1 << DASHABLE_LAYER))
                {
                    if (enoughSpace)
                    {
                        dashing = true;
                        if (!wentThroughMaterial)
                            wentThroughMaterial = true;
                    }
                    else
                    {

                        // Blocked inside material: snap back to the last grounded pose, and the
                        // dash then ends below because enoughSpace is false.
                        transform.position = lastSafePosition;
                        myAngle = lastSafeRotation;
                    }
                }

                if (!enoughSpace)
                {
                    dashing = false;
                    // Moving the start dashTime + 1 seconds into the past closes the dash, freeze
                    // and correction windows from the next step on.
                    dashStartTime = Time.timeSinceLevelLoad - (dashTime + 1.0f);
                }
            }


            if (wasDashing && !dashing)//end the dash
            {
                if (isDashUpOrDown && wentThroughMaterial)
                {
                    dashDirection *= exitThroughMaterialFactorUpDown;
                }

                // Hands dash momentum to physics: a sideways dash leaves at speed 20, and an
                // upward one through material at 0.7 × 1.7 × 20 ≈ 23.8.
                rigidBody.velocity = dashDirection * dashExitSpeed;
                ToggleDashColliders(true);
                animationMgr.ResetDashing();
            }
        }

        Vector2 gravitySample = GravitySampler.Sample(transform.position);
        
        // Clamped magnitude weights how far the player turns toward local up, and below 0.2 the
        // player counts as floating.
        float gravityIntensity = Mathf.Clamp01(gravitySample.magnitude);

        float gravityForce = 1;
        // With gravityFactor 4 and fallFaster 1.5, the force while moving with gravity is 6 times
        // the sample.
        if (Vector2.Dot(gravitySample, rigidBody.velocity) > 0)
        {
            //we are going down, so let's go faster!
            gravityForce = fallFaster;
        }
        //apply gravity
        if (!dashing)
            rigidBody.AddForce(gravitySample * gravityFactor * gravityForce);

        //correctly rotate
        transform.rotation = Quaternion.AngleAxis(myAngle, Vector3.forward);

        // In a weak field, grounding is cleared while normalizedGravityDir and gravityDerivative
        // keep their old values.
        if (gravityIntensity < 0.2f) //floating far away from the planet
        {
            isTouchingGround = false;
        }
        else //floating around a planet, calculate the direction of the jump (everywhere)
        {
            normalizedGravityDir = gravitySample.normalized;
            // Samples sampleDistance to each side and averages the turn from the right-hand sample
            // to here and from here to the left-hand sample.
            Vector2 other1 = GravitySampler.Sample((Vector2)transform.position 
                + ExtraMath.RotateRight(normalizedGravityDir) * sampleDistance).normalized;
            Vector2 other2 = GravitySampler.Sample((Vector2)transform.position 
                + -ExtraMath.RotateRight(normalizedGravityDir) * sampleDistance).normalized;
            gravityDerivative = (Vector3.SignedAngle(gravitySample, other1, Vector3.forward)
                + Vector3.SignedAngle(other2, gravitySample, Vector3.forward)) / 2;


            var castResults = groundCheckCollider.Cast(gravitySample.normalized, tmpCastResults, maxFloorDistance);
            isTouchingGround = castResults > 0;
        }

        if (isTouchingGround)
        {
            // Refreshes coyote time and, outside a dash, restores the dash and records the safe
            // pose.
            lastTouchingGround = Time.timeSinceLevelLoad;
            if (!dashing)
                readyToDash = true;
            if (!dashing)
            {
                lastSafePosition = transform.position;
                lastSafeRotation = myAngle;
            }
        }

        //calculating the shortest angle wise
        float angleDiff = ExtraMath.NormalizeAngle((Vector3.SignedAngle(Vector3.up,
            -normalizedGravityDir, Vector3.forward) - myAngle) * Mathf.Deg2Rad) * Mathf.Rad2Deg;

        // The wrap picks the shorter turn: target 170 with myAngle -170 gives 340°, which wraps to
        // -20°, and the step is weighted by intensity; the transform shows the result on the next
        // step.
        myAngle += angleDiff * gravityIntensity;

        // True for maxOverEdgeJumpTimeout seconds after the last grounded step, so edge jumps and
        // ground running both use it.
        bool inJumpRange = Time.timeSinceLevelLoad - lastTouchingGround < maxOverEdgeJumpTimeout;

        //rotation aka. jump

        if (buttonJump)
        {
            // The press is consumed even when the jump is refused, so it is never buffered for
            // later steps.
            buttonJump = false;
            if (!dashing && Time.timeSinceLevelLoad - lastJumpTime >= minTimeBetweenJumps)
                if (inJumpRange)
                {
                    lastJumpTime = Time.timeSinceLevelLoad;
                    // Impulse along local up, away from this step's gravity direction.
                    rigidBody.AddForce(jumpForce * -normalizedGravityDir, ForceMode2D.Impulse);
                    animationMgr.TriggerJump();
                    soundJump.Trigger();
                }
        }

        if (wasDashing && !dashing)
        {
            // Overrides the grounded refresh above for this step only; a grounded player regains
            // the dash on the next step.
            readyToDash = wentThroughMaterial;
        }


        // Recomputed because normalizedGravityDir may have changed above, so the running forces
        // use this step's axes.
        rotateRight = (Vector3) ExtraMath.RotateRight(-normalizedGravityDir);
        rotateLeft = (Vector3) ExtraMath.RotateRight(normalizedGravityDir);

        if (buttonDash)
        {
            buttonDash = false;
            if (!dashing && readyToDash)
            {
                // Setting the local flag makes the rest of this step skip running forces and floor
                // damping; dashStarted false defers aiming and motion until after the freeze.
                dashing = true;
                dashStartTime = Time.timeSinceLevelLoad;
                wentThroughMaterial = false;
                readyToDash = false;
                ToggleDashColliders(false);
                rigidBody.velocity = Vector3.zero;
                dashStarted = false;
                soundDash.Trigger();
            }
        }

        if (dashing && dashStarted)
        {
            var lastPos = transform.position;
            // Moves the transform directly rather than through forces; the debug line leaves a
            // 4-second trace in the Scene view.
            transform.position += dashDirection * dashSpeed * Time.fixedDeltaTime;
            Debug.DrawLine(lastPos, transform.position, Color.cyan, 4);

            // Example: a turn of 2 with a step length of 0.4 turns the dash by 0.8 degrees per
            // step, following the sampled field's bend.
            dashDirection = Quaternion.AngleAxis(dashDerivateAngle * dashSpeed * Time.fixedDeltaTime, Vector3.forward) * dashDirection;

        }

        //accelerate
        var rightVelocity = Vector3.Dot(rotateRight, rigidBody.velocity);
        // Signed speeds along each sideways axis; leftVelocity is always the negative of
        // rightVelocity.
        var leftVelocity = Vector3.Dot(rotateLeft, rigidBody.velocity);

        bool isMoving = false;
        bool isRunning = false;

        if (buttonRight) //move right
        {
            if (!dashing)
            {
                isMoving = true;

                isLookRight = true;

                if (inJumpRange)
                {
                    // Fires on a fresh press while moving the other way: moving left at 6 gives
                    // rightVelocity -6 and factor 1 - 0/6/2 = 1, so the full 10 impulse applies.
                    if (!buttonRightWasDown && rightVelocity < 0) //sudden change of direction
                    {
                        //apply quickstart force
                        rigidBody.AddForce(rotateRight * 
                            CalculateMoveForceFactor(rightVelocity, targetMoveQuickStartVelocity)
                             * moveQuickStartAcceleration, 
                        ForceMode2D.Impulse);
                    }

                    //apply normal move force (every frame)
                    rigidBody.AddForce(rotateRight *
                    CalculateMoveForceFactor(rightVelocity, targetMoveVelocity) 
                    * moveAcceleration);
                    // Set only within jump range, so airborne input never reports running.
                    isRunning = true;
                }


                else //apply slower air movement
                {
                    // In the air, the same fade pushes with moveAccelerationInAir, 2 by default
                    // instead of 4.
                    rigidBody.AddForce(rotateRight *
                    CalculateMoveForceFactor(rightVelocity, targetMoveVelocity) 
                    * moveAccelerationInAir);
                }


            }
        }
        // Stored after the branch; with several physics steps per frame the latched flag stays
        // true, so the impulse fires only once.
        buttonRightWasDown = buttonRight;

        // Mirrors the right branch; if both directions are held, both forces apply and facing ends
        // up left.
        if (buttonLeft) //move left
        {
            if (!dashing)
            {
                isMoving = true;

                isLookRight = false;

                if (inJumpRange) //on the floor
                {
                    if (!buttonLeftWasDown && leftVelocity < 0) //sudden change of direction
                    {
                        //apply quickstart force
                        rigidBody.AddForce(rotateLeft * 
                            CalculateMoveForceFactor(leftVelocity, targetMoveQuickStartVelocity) 
                            * moveQuickStartAcceleration, 
                            ForceMode2D.Impulse);
                    }

                    //apply normal move force (every frame)
                    rigidBody.AddForce(rotateLeft *
                    CalculateMoveForceFactor(leftVelocity, targetMoveVelocity) 
                    * moveAcceleration);
                    isRunning = true;

                }
                else //in the air
                {
                    rigidBody.AddForce(rotateLeft *
                        CalculateMoveForceFactor(leftVelocity, targetMoveVelocity)
                        * moveAccelerationInAir);
                }

            }
        }
        buttonLeftWasDown = buttonLeft;



        //animations
        animationMgr.SetCanDash(readyToDash);
        animationMgr.SetRunning(isRunning);
        animationMgr.SetInAir(!isTouchingGround);
        // Uses total speed, so fast sideways motion in the air also sets it.
        animationMgr.SetFallingFast(!isTouchingGround 
            && rigidBody.velocity.magnitude > fallingFastTreshhold);
        animationMgr.SetIsLookRight(isLookRight);

        
        // Saved before damping and the reset request; the next step compares it with its own
        // dashing to detect the end of the dash.
        wasDashing = dashing;

        if (isTouchingGround && !dashing && !isMoving)
        {
            Vector2 velocityDirGravity = Vector2.Dot(rigidBody.velocity, 
                normalizedGravityDir) * normalizedGravityDir;
            Vector2 velocityDirOrthogonal = rigidBody.velocity - velocityDirGravity;
            // Keeps the component along gravity and scales the rest: a tangential speed of 4
            // becomes 2, then 1, over idle grounded steps.
            rigidBody.velocity = velocityDirGravity + velocityDirOrthogonal * dampingOnFloor;
        }


        if (!dashingStartFreeze)
        {
            // Not requested during the pre-dash freeze, so direction presses made then survive
            // until the dash is aimed.
            buttonsDoReset = true;
        }
    }

    void OnDrawGizmos()
    {
        // Ten one-unit segments starting toward surface-left and turning by gravityDerivative
        // after each one preview how the sideways axis bends.
        var gravD = (Vector3) ExtraMath.RotateRight(normalizedGravityDir);

        var pos = transform.position;
        for(int i = 0; i < 10; i++)
        {
            var newPos = pos + gravD;
            Debug.DrawLine(pos, newPos, Color.green);
            pos = newPos;
            gravD = Quaternion.AngleAxis(gravityDerivative, Vector3.forward) * gravD;
        }
    }
}
