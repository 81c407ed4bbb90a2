/*
 * Applies the screen-width zoom with the top-aligned vertical shift once, at Start, using the
 * camera-height reference.
 */
using UnityEngine;

public class ZoomRelativoAnchoConAjusteVerticalSuperior : MonoBehaviour {
	public float altoReferenciaPantallaCompletaSegunLaCamara;
	
	// Use this for initialization
	void Start () {
		AspectoPantalla.ZoomRelativoAnchoPantallaEditorConAjusteVerticalSuperior(transform, altoReferenciaPantallaCompletaSegunLaCamara);
	}
}
