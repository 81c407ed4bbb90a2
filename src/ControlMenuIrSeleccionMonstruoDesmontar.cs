/*
 * Handles the back button of the disassembly monster-selection screen. Start hooks the tap handler
 * onto atras. The handler reads the static GestorPartida.tipoJuegoSel to choose which selection
 * scene to return to. ProgramarIrEscena then fades the screen, waits 0.5 s and loads that scene.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class ControlMenuIrSeleccionMonstruoDesmontar : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;

	public GameObject atras;

	void Start () {

		atras.GetComponent<TapGesture>().Tapped += TappedHandler;
	}



	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == atras ){
			if( GestorPartida.tipoJuegoSel == 0 ){	// si venimos de desmontar desde Recibidor
				StartCoroutine( ProgramarIrEscena("5-0-seleccion_monstruo-desmontar") );
			}else{	// si venimos de Desmontar Al Recibir volvemos a Montar
				// The user's selected monster is stored through the scene's GestorPartida
				// component before leaving; this requires a root-level object named GestorPartida,
				// or GetComponent is called on null.
				GameObject.Find ("/GestorPartida").GetComponent<GestorPartida> ().GuardarMonstruoUsuarioSel ();
				StartCoroutine( ProgramarIrEscena("5-1-seleccion_monstruo-montar") );
			}
		}
	}



	IEnumerator ProgramarIrEscena(string nombreEscena)
	{
		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn (-150, 0, duracionFade, true, 1f);

		// Waits the same 0.5 s passed to the fade, so the scene loads only after the fade has had
		// that time to run.
		yield return new WaitForSeconds( duracionFade );
		Application.LoadLevel(nombreEscena);
	}

}
