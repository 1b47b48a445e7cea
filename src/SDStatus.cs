/*
 * Each fixed step returns early while the game is disconnected and otherwise does nothing.
 */
using UnityEngine;

public class SDStatus : MonoBehaviour {
    // Use this for initialization
    void Start() {
    }

    void FixedUpdate() {
        if (!Singleton<Game>.Instance.isConnected) {
            return;
        }
    }
}
