/*
 * Game-type menu: it sets localised labels and wires three tap targets. Home returns to "2-home".
 * The two play buttons store GestorPartida.tipoJuegoSel before fading to scenario selection, 0 for
 * playDesmonta and 1 for playMonta.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;

public class ControlMenuDistribuidorTipoJuego : MonoBehaviour {
	
	public ControlFadeInOut controlFadeInOut;
	public GameObject home;
	public GameObject playDesmonta;
	public TextMesh literalDesmonta;
	public GameObject playMonta;
	public TextMesh literalMonta;
	
	void Start () {
		// Labels come from Idioma lookup keys, so the shown text follows the current language.
		literalDesmonta.text= Idioma.Texto("DESMONTAR");
		literalMonta.text= Idioma.Texto("MONTAR");

		home.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
		playDesmonta.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
		playMonta.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
	}
	
	void TappedHandler(object sender, System.EventArgs e)
	{
		TouchScript.Gestures.TapGesture tapGesture= ((TouchScript.Gestures.TapGesture)sender);
		
		
		if (tapGesture.gameObject==home) {
			StartCoroutine(ProgramarIrEscena("2-home"));
		}

		if (tapGesture.gameObject==playDesmonta) {
			GestorPartida.tipoJuegoSel=0;
			StartCoroutine(ProgramarIrEscena("4-seleccion_escenario"));
		}

		if (tapGesture.gameObject==playMonta) {
			// Value 1 later makes ControlCargarPuzzle load the user's monster pieces into the
			// puzzle.
			GestorPartida.tipoJuegoSel=1;
			StartCoroutine(ProgramarIrEscena("4-seleccion_escenario"));
		}

	}
	
	/// <summary>
	/// Waits the same 0.5 s as the fade before loading, so the switch happens once the screen is
	/// covered.
	/// </summary>
	private IEnumerator ProgramarIrEscena(string nombreEscena) {
		float duracionFade= 0.5f;
		
		controlFadeInOut.RealizarFadeIn(-150.0f,0.0f,duracionFade, true, 1.0f);
		
		yield return new WaitForSeconds(duracionFade);
		
		Application.LoadLevel(nombreEscena);
	}
}
