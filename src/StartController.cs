/*
 * Loads the scene at build index 1 as soon as any key or mouse button is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartController : MonoBehaviour {
    void Update () {
        if (Input.anyKey) {
            SceneManager.LoadScene(1);
        }
    }
}
