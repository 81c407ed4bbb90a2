/*
 * Moves local x toward its screen-factor position. The move is reduced in proportion to
 * porcionPantallaOcupadaPorLaLinterna.
 */
using UnityEngine;

public class PosicionRelativaAnchoPantallaYLinterna : MonoBehaviour {
	float porcionPantallaOcupadaPorLaLinterna;
	
	// Use this for initialization
	void Start () {
		Vector3 posicionLocalMientrasSeProcesaLaEscena = transform.localPosition;
		float locPosXTrasRelativoAncho = posicionLocalMientrasSeProcesaLaEscena.x * AspectoPantalla.FactorConversionEscala();
		// With x = 100, factor 0.75 and a portion of 0.5: 100 - 25 * 0.5 = 87.5. A portion of 0
		// gives the full 75.
		float posXTrasDesplazamientoPorLinterna = posicionLocalMientrasSeProcesaLaEscena.x - (posicionLocalMientrasSeProcesaLaEscena.x - locPosXTrasRelativoAncho) * (1f - porcionPantallaOcupadaPorLaLinterna);
		
		transform.localPosition = new Vector3(posXTrasDesplazamientoPorLinterna, posicionLocalMientrasSeProcesaLaEscena.y, posicionLocalMientrasSeProcesaLaEscena.z);
	}
}
