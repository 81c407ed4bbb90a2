using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

/*
	Esto hace este script:
	- Programa un salto automatico del intro
	- Al tocar una imagen salta tambien pero hace primero el fade in
*/

public class ControlMenuIntro : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;

	public GameObject saltarIntro;

	void Start () {

		Debug.Log ("TouchScript.TouchManager.VERSION = " + TouchScript.TouchManager.VERSION);
		Debug.Log ("En realidad si pone 6.2 es la 6.4 (falta actualizar en el package del touchscript");

		// Only the saltarIntro object's tap skips; the timer below skips anyway after 5 seconds.
		saltarIntro.GetComponent<TapGesture>().Tapped += TappedHandler;

		StartCoroutine( ProgramarSaltoAlMenuPartidas() );
	}



	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == saltarIntro ){
			StartCoroutine( ProgramarIrEscena("1-inicializaciones") );
		}

	}



	private IEnumerator ProgramarSaltoAlMenuPartidas() {
		// A tap before this fires starts a second fade and load of the same scene.
		yield return new WaitForSeconds ( 5 );		// los segundos que quieras

		StartCoroutine( ProgramarIrEscena("1-inicializaciones") );
	}






	/// <summary>
	/// Fades to opaque over 0.5 seconds and loads the scene only once the fade ends, so the cut is
	/// hidden.
	/// </summary>
	IEnumerator ProgramarIrEscena(string nombreEscena)
	{
		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn (-150, 0, duracionFade, true, 1f);

		yield return new WaitForSeconds( duracionFade );
		Application.LoadLevel(nombreEscena);
	}

}
