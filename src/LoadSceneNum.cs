/*
 * Loads a scene by its build index whenever LoadSceneNumber is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneNum : MonoBehaviour {
    void LoadSceneNumber(int num) {
        SceneManager.LoadScene(num);
    }
}
