using UnityEngine;

public class DebugTeleport : MonoBehaviour {
    public Transform player;

    // Update is called once per frame
    void Update() {

    }
}
