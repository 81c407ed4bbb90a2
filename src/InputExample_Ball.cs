/*
 * Moves the object forward along its local z axis every frame and destroys it once it passes z
 * 100.
 */
using UnityEngine;

public class InputExample_Ball : MonoBehaviour {

    public float Speed = 1f;

    void Update() {
        // Time.deltaTime makes Speed a rate per second.
        transform.localPosition += Vector3.forward*Speed*Time.deltaTime;
        if (transform.localPosition.z > 100) Destroy(gameObject);
    }
}
