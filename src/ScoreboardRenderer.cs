/*
 * Rewrites the scoreboard text every frame from the tracker: found/total per difficulty, the two
 * completion times, and an overall percentage.
 */
using TMPro;
using UnityEngine;

public class ScoreboardRenderer : MonoBehaviour {
    public CollectiblesTracker tracker;
    public TextMeshPro displayPercent;
    public TextMeshPro displayEasy;
    public TextMeshPro displayNormal;
    public TextMeshPro displayHard;
    public TextMeshPro displayTimes;
    
    private void Update() {
        displayEasy.text = tracker.foundEasy.ToString() + "/" + tracker.totalEasy.ToString();
        displayNormal.text = tracker.foundMedium.ToString() + "/" + tracker.totalMedium.ToString();
        displayHard.text = tracker.foundHard.ToString() + "/" + tracker.totalHard.ToString();
        displayTimes.text = "Time to first complete: " + tracker.GetCompleteTime() + "\nTime to 100%  complete: " + tracker.GetFullCompleteTime();

        // The float cast keeps the division fractional before flooring; 7 of 9 found gives 77.7,
        // shown as 77%.
        int total = Mathf.FloorToInt(((float)tracker.foundEasy + tracker.foundMedium + tracker.foundHard) / (tracker.totalEasy + tracker.totalMedium + tracker.totalHard) * 100);
        displayPercent.text = "Total: " + total + "%";
    }
}
