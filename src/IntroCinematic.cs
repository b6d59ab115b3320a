/*
 * Waits for the first Jump press, then runs the opening as one coroutine. It hides the menu,
 * starts the intro animations, fades the music out over one second, and drives a seven-second
 * screen shake whose magnitude follows introRumble. During the shake the player looks up and is
 * auto-run right for 0.8 seconds. The music then restarts and fades in. Halfway through that fade,
 * controls, camera follow and the game timer start, and the tutorial appears once the fade ends.
 * The started flag keeps a later press from launching another run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroCinematic : MonoBehaviour {
    public PlayerControl player;
    public PlayerAnimator playerAnim;
    public CameraHandler cameraHandler;

    public GameObject mainMenuContainer;

    public ISoundEffect soundPop;
    public ScreenShake shake;
    public AnimationCurve introRumble;
    public Animator femaleAnimator;
    public Animator meteoriteAnimator;

    public float standardShakeMagnitude = 0.1f;

    public GameObject tutorial;

    public float musicVolume = 0.2f;
    public AudioSource music;

    public CollectiblesTracker collectiblesTracker;

    private void Update() {
        if (!started && Input.GetButtonDown("Jump")) {
            started = true;
            StartCoroutine(RunIntro());
        }
    }

    bool started = false;
    IEnumerator RunIntro() {
        soundPop.Trigger();
        mainMenuContainer.SetActive(false);
        femaleAnimator.SetTrigger("FemaleIntro");
        meteoriteAnimator.SetTrigger("Meteorite");

        yield return null;

        float musicTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - musicTime < 1f) {
            float GetT() {
                return (Time.timeSinceLevelLoad - musicTime) / 1f;
            }

            float t = GetT();
            music.volume = (1f - t) * musicVolume;

            yield return null;
        }
        music.Stop();

        float totalRumbleTime = 7f;
        // Magnitude is zeroed before the shake begins, so nothing jitters at the old value; each
        // loop below overwrites it from the curve.
        shake.shakeMagnitude = 0f;
        shake.TriggerShake(totalRumbleTime);
        float rumbleTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - rumbleTime < 0.5f) {
            // Every rumble phase measures t from the same rumbleTime against totalRumbleTime, so
            // the curve is sampled continuously from 0 to 1 across phases; 0.5 seconds in gives t
            // of about 0.07.
            float GetT() {
                return (Time.timeSinceLevelLoad - rumbleTime) / totalRumbleTime;
            }

            shake.shakeMagnitude = introRumble.Evaluate(GetT());
            yield return null;
        }
        playerAnim.TriggerIntroLookUp();
        while (Time.timeSinceLevelLoad - rumbleTime < 1f) {
            float GetT() {
                return (Time.timeSinceLevelLoad - rumbleTime) / totalRumbleTime;
            }

            shake.shakeMagnitude = introRumble.Evaluate(GetT());
            yield return null;
        }

        float time = Time.timeSinceLevelLoad;
        // This phase times its own 0.8 seconds but still samples the curve from rumbleTime. Input
        // is cleared and the run reapplied every frame, then cleared once more afterward so the
        // player stops.
        while (Time.timeSinceLevelLoad - time < 0.8f) {
            player.ResetInput();
            player.AutoRunRight();

            float GetT() {
                return (Time.timeSinceLevelLoad - rumbleTime) / totalRumbleTime;
            }

            shake.shakeMagnitude = introRumble.Evaluate(GetT());
            yield return null;
        }
        player.ResetInput();

        while (Time.timeSinceLevelLoad - rumbleTime < totalRumbleTime) {
            float GetT() {
                return (Time.timeSinceLevelLoad - rumbleTime) / totalRumbleTime;
            }

            shake.shakeMagnitude = introRumble.Evaluate(GetT());
            yield return null;
        }

        music.Play();
        musicTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - musicTime < 0.5f) {
            float GetT() {
                // The divisor stays 1 second while this loop ends at 0.5, so volume reaches only
                // half of musicVolume here; the next loop continues from the same musicTime up to
                // full volume.
                return (Time.timeSinceLevelLoad - musicTime) / 1f;
            }

            float t = GetT();
            music.volume = t * musicVolume;

            yield return null;
        }

        EnableControls();
        collectiblesTracker.StartGameTimer();
        while (Time.timeSinceLevelLoad - musicTime < 1f) {
            float GetT() {
                return (Time.timeSinceLevelLoad - musicTime) / 1f;
            }

            float t = GetT();
            music.volume = t * musicVolume;

            yield return null;
        }

        tutorial.SetActive(true);
    }

    /// <summary>
    /// Sets the shake strength used from here on, hands input to the player and turns camera follow
    /// back on.
    /// </summary>
    void EnableControls() {
        shake.shakeMagnitude = standardShakeMagnitude;
        player.enableUserControl = true;
        cameraHandler.enabled = true;
    }
}
