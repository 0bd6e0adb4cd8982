/*
 * Menu button handlers that quit the application or load a named scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
    public void Exit() {
        Application.Quit();
    }

    public void ChangeScene(string name) {
        SceneManager.LoadScene(name);
    }
}
