/*
 * Counts collectibles per difficulty: each one adds to a total when it starts and to a found count
 * when picked up, and a type other than Easy, Medium or Hard changes no counter. It also stamps
 * times relative to level load. StartGameTimer marks the start and StopEndGameTimer marks reaching
 * the end. Completion is stamped the first time the end has been reached with every found count
 * equal to its total. Both getters return the span from the start stamp, formatted as hours,
 * minutes, seconds and milliseconds.
 */
using System;
using TMPro;
using UnityEngine;

public class CollectiblesTracker : MonoBehaviour {
    public int foundEasy = 0;
    public int totalEasy = 0;
    public int foundMedium = 0;
    public int totalMedium = 0;
    public int foundHard = 0;
    public int totalHard = 0;

    public void OnCollectibleAwakes(string type) {
        if (type == "Easy") {
            totalEasy++;
        }
        if (type == "Medium") {
            totalMedium++;
        }
        if (type == "Hard") {
            totalHard++;
        }
    }

    public void OnCollectibleCollected(string type) {
        if (type == "Easy") {
            foundEasy++;
        }
        if (type == "Medium") {
            foundMedium++;
        }
        if (type == "Hard") {
            foundHard++;
        }
        soundCoin.Trigger();
        CheckForCompletion();
    }

    public ISoundEffect soundCoin;

    float gameStartTimeStamp;
    public void StartGameTimer() {
        gameStartTimeStamp = Time.timeSinceLevelLoad;
    }
    bool gameEnd = false;
    float gameEndTimeStamp;
    /// <summary>
    /// Only the first call records the end time; later calls do nothing.
    /// </summary>
    public void StopEndGameTimer() {
        if (!gameEnd) {
            gameEnd = true;
            gameEndTimeStamp = Time.timeSinceLevelLoad;

            CheckForCompletion();
        }
    }

    bool gameCompletion = false;
    float gameCompletionTimeStamp;
    /// <summary>
    /// Completion is checked only after the end is reached, but a later pickup still reaches this
    /// through OnCollectibleCollected; once set, the completion stamp is never overwritten.
    /// </summary>
    void CheckForCompletion() {
        if (gameCompletion) {
            return;
        }

        if (!gameEnd) {
            return;
        }

        if (foundEasy == totalEasy && foundMedium == totalMedium && foundHard == totalHard) {
            gameCompletion = true;
            gameCompletionTimeStamp = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// For example, 75.25 seconds becomes 00:01:15.250; days are not printed, so the hours field
    /// wraps after 24.
    /// </summary>
    string FormatTime(float secs) {
        TimeSpan time = TimeSpan.FromSeconds(secs);
        return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
            time.Hours,
            time.Minutes,
            time.Seconds,
            time.Milliseconds);
    }

    public string GetCompleteTime() {
        if (gameEnd) {
            float time = gameEndTimeStamp - gameStartTimeStamp;
            return FormatTime(time);
        }
        else {
            return "N.A.";
        }
    }

    public string GetFullCompleteTime() {
        if (gameCompletion) {
            float time = gameCompletionTimeStamp - gameStartTimeStamp;
            return FormatTime(time);
        }
        else {
            return "N.A.";
        }
    }
}
