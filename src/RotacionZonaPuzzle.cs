using UnityEngine;

public class RotacionZonaPuzzle : MonoBehaviour {
	public float velocidadRotacion = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// velocidadRotacion is in degrees per second; Vector3.back makes positive values turn
		// clockwise as seen from the camera.
		transform.Rotate(Vector3.back, Time.deltaTime * velocidadRotacion);
	}
}
