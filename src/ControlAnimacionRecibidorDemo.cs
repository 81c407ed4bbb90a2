/*
 * FinAnimacion builds the scene name "6-" + escenarioSel + "-" + NombreEscenarioSel() from
 * GestorPartida and fades the cover in over 0.5 s. It then sets the flag that makes the next scene
 * play its entry sequence, and loads that scene.
 */
using UnityEngine;
using System.Collections;

public class ControlAnimacionRecibidorDemo : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;

	public void FinAnimacion() {
		StartCoroutine(ProgramarIrEscena("6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel()));
	}

	IEnumerator ProgramarIrEscena(string nombreEscena) {
		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn(-150, 0, duracionFade, true);
		yield return new WaitForSeconds (duracionFade);
		
		// This is set before LoadLevel so the entry-sequence Start in the new scene finds it true.
		GestorPartida.animacionEntradaEscenarioPorEstarFuera = true;
		
		Application.LoadLevel (nombreEscena);
	}
}
