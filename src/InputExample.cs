/*
 * Spawns a copy of Prefab under each new touch. It subscribes to the touch manager's TouchesBegan
 * event while enabled and unsubscribes when disabled. Each touch's screen position becomes a world
 * point 10 units in front of the main camera.
 */
using UnityEngine;
using TouchScript;

public class InputExample : MonoBehaviour
{
    public GameObject Prefab;

    #region MonoBehaviour

    private void OnEnable()
    {
        // The check stops a null touch manager from throwing; in that case no touches are heard
        // until the component is enabled again.
        if (TouchManager.Instance != null) TouchManager.Instance.TouchesBegan += touchBeganHandler;
    }

    private void OnDisable()
    {
        if (TouchManager.Instance != null) TouchManager.Instance.TouchesBegan -= touchBeganHandler;
    }

    #endregion

    #region Private functions

    private void spawnPrefabAt(Vector2 position)
    {
        var go = (GameObject)Instantiate(Prefab);
        // The z value of 10 is the distance from the camera at which the screen point is turned
        // into a world point.
        go.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 10));
    }

    #endregion

    #region Event handlers

    private void touchBeganHandler(object sender, TouchEventArgs e)
    {
        foreach (var touch in e.Touches) spawnPrefabAt(touch.Position);
    }

    #endregion
}
