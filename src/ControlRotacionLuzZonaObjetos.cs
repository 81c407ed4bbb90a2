/*
 * Each frame, turns this object to follow the Sombras object's local position: its x sets the yaw
 * and its y sets the pitch.
 */
using UnityEngine;

public class ControlRotacionLuzZonaObjetos : MonoBehaviour {

	private Transform linterna, sombras;
	private float rotacionHoriz, rotacionVert;

	void Start() {
		linterna = transform;

		InicializarSombras();
	}

	public void InicializarSombras() {
		sombras = GameObject.Find("/ZonaObjetos/Puzzle/Sombras").transform;
	}
	
	void Update() {
		rotacionHoriz = -30 + (sombras.localPosition.x + 0.3f) * 60f / 0.24f;
		// Raising y lowers the pitch: y = -0.409 gives 340 degrees, and each 0.24 higher subtracts
		// 38.
		rotacionVert = 340 - (sombras.localPosition.y + 0.409f) * 38 / 0.24f;
		linterna.localRotation = Quaternion.Euler(rotacionVert, rotacionHoriz, 0);
	}
}
