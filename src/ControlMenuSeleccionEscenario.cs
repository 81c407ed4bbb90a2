/*
 * Lets the player pick a room once the game mode is chosen. Start hooks one tap handler onto the
 * back button and onto every room button. The handler turns a tapped room's array position into
 * GestorPartida.escenarioSel and branches on the mode stored in GestorPartida.tipoJuegoSel. It
 * then fades for 0.5 s and loads the next scene.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

/*
	Ajustar en los prefabs de cada uno de los XX escenarios
*/

public class ControlMenuSeleccionEscenario : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;


	public GameObject atras;

	public GameObject[] escenarios;

	void Start () {

		atras.GetComponent<TapGesture>().Tapped += TappedHandler;
		foreach( GameObject escenario in escenarios ){
			escenario.GetComponent<TapGesture>().Tapped += TappedHandler;
		}
	}



	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == atras ){
			StartCoroutine( ProgramarIrEscena("3-distribuidor_tipo_juego") );
		}

		// A room's number is its index in escenarios, so the order set in the inspector decides
		// which room each button opens.
		for( int i=0; i<escenarios.Length; ++i ){
			if( gesture.gameObject == escenarios [i] ){
				if(GestorPartida.tipoJuegoSel == 0 ){	// jugando a desmontar
					GestorPartida.escenarioSel = i;
					GestorPartida.nivelSel = 0;	// jugando desde el ppio
					Debug.Log (GestorPartida.escenarioSel + "," + GestorPartida.nivelSel );
					StartCoroutine( ProgramarIrEscena("5-0-seleccion_monstruo-desmontar") );
				}

				// In assemble mode the level stays at -1 and the player goes straight to the
				// room's game scene, bypassing any monster selection screen.
				if(GestorPartida.tipoJuegoSel == 1 ){	// jugando a montar
					GestorPartida.escenarioSel = i;
					GestorPartida.nivelSel = -1;	// nivel aun no elegido
					Debug.LogWarning ("..$$.. Falta pantalla de seleccion de mostruos creados por el usuario para 'Montar' monstruos en el escenario " + GestorPartida.escenarioSel );
					StartCoroutine( ProgramarIrEscena("6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel() ) );
				}

			}
		}		
	}



	IEnumerator ProgramarIrEscena(string nombreEscena)
	{
		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn (-150, 0, duracionFade, true, 1f);

		yield return new WaitForSeconds( duracionFade );
		Application.LoadLevel(nombreEscena);
	}

}
