/*
 * Keeps one persistent object that steps through the built scenes in order, with a "Next >>"
 * button in the top-right corner.
 */
using UnityEngine;

public class Examples : MonoBehaviour {
    static Examples instance;

    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        // When started from the scene named "_Examples" and there is another scene, it moves
        // straight on and removes its own Example text box.
        if (Application.loadedLevelName == "_Examples" &&
            Application.levelCount > 1) {
            loadNextLevel();
            Destroy(GetComponent<Example>());
        }
    }

    void OnGUI() {
        if (GUI.Button(new Rect(Screen.width - 120, 20, 100, 30), "Next >>")) {
            loadNextLevel();
        }
    }

    void loadNextLevel() {
        // The modulo wraps around: with 3 scenes, pressing the button in scene 2 loads scene 0.
        Application.LoadLevel((Application.loadedLevel + 1) % Application.levelCount);
    }
}
