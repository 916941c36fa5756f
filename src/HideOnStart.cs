/*
 * Turns off this object's renderer in Awake, before the first frame draws.
 */
using UnityEngine;

public class HideOnStart : MonoBehaviour {
    void Awake() {
        GetComponent<Renderer>().enabled = false;
    }
}
