/*
 * When the player first enters this trigger, stops the end timer and plays the ending. It takes
 * away input and camera follow, then walks the player until its x lies within
 * targetPositionThreshold of a point targetPositionRight to the right of this object. The player
 * is turned left and both end animations fire. The scoreboard appears ten seconds later, and
 * control and camera follow return five seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutroManager : MonoBehaviour {
    public CollectiblesTracker tracker;

    public PlayerControl player;
    public Transform targetPosition;
    public float targetPositionRight = 1f;
    public float targetPositionThreshold = 1f;

    public GameObject scoreBoard;

    public CameraHandler cameraHandler;

    public Animator playerAnimator;
    public Animator otherPlayerAnimator;

    private bool gameCompleted = false;

    void OnTriggerEnter2D(Collider2D other) {
        if (!gameCompleted) {
            if (other.tag == "Player") {
                gameCompleted = true;

                tracker.StopEndGameTimer();
                StartCoroutine(DoEndGameCinematic());
            }
        }
    }

    IEnumerator DoEndGameCinematic() {
        player.enableUserControl = false;
        cameraHandler.enabled = false;
        player.ResetInput();

        yield return new WaitForSeconds(0.5f);

        // target is the player's x minus the goal x; with this object at 0, targetPositionRight 1
        // and the player at 3, target is 2, above a threshold of 1, so the player runs left.
        float target = player.transform.position.x - transform.position.x - targetPositionRight;
        while (target > targetPositionThreshold || target < -targetPositionThreshold) {
            player.ResetInput();
            if (target > targetPositionThreshold) {
                player.AutoRunLeft();
            }
            if (target < - targetPositionThreshold) {
                player.AutoRunRight();
            }
            target = player.transform.position.x - transform.position.x - targetPositionRight;
            yield return null;
        }
        player.ResetInput();
        player.AutoLookLeft();
        playerAnimator.SetTrigger("PlayEndGame");
        otherPlayerAnimator.SetTrigger("PlayEndGame");

        yield return new WaitForSeconds(10f);
        scoreBoard.SetActive(true);

        yield return new WaitForSeconds(5f);
        player.enableUserControl = true;
        cameraHandler.enabled = true;
    }
}
