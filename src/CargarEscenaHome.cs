/*
 * Loads the scene named "2-home" as soon as this object starts.
 */
using UnityEngine;

public class CargarEscenaHome : MonoBehaviour {

	void Start () {
		Application.LoadLevel ("2-home");
	}
}
