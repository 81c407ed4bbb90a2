/*
 * Applies the screen-width zoom and the optional vertical shift once, at Start.
 */
using UnityEngine;

public class ZoomRelativoAncho : MonoBehaviour {
	public float altoReposicionarArriba = 0;

	// Use this for initialization
	void Start () {
		AspectoPantalla.ZoomRelativoAnchoPantallaEditor(transform, altoReposicionarArriba);
	}
}
