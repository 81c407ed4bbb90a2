/*
 * Each frame, sets this object's rotation from the local position of the Sombras object found at
 * start: its x drives the z angle and its y drives the x angle.
 */
using UnityEngine;

public class ControlRotacionLinterna : MonoBehaviour {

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
		// At x = -0.3 this gives 160 degrees, and each 0.24 added to x adds 40 degrees.
		rotacionHoriz = (sombras.localPosition.x + 0.3f) * 40f / 0.24f + 160f;
		rotacionVert = (sombras.localPosition.y + 0.409f) * 50f / 0.24f + 275f;
		linterna.localRotation = Quaternion.Euler(rotacionVert, 180, rotacionHoriz);
	}
}
