using UnityEngine;

public class PosicionRelativaAncho : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Runs once at start, so later screen size changes are not applied.
		AspectoPantalla.ReposicionarRelativoAnchoPantallaEditor(transform);
	}
}
