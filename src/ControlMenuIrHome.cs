/*
 * Sends the player to the "2-home" scene: Start hooks the tap handler onto the home object, and
 * the handler starts a coroutine that runs the screen fade, waits its 0.5 s and loads the scene.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class ControlMenuIrHome : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;

	public GameObject home;

	void Start () {

		home.GetComponent<TapGesture>().Tapped += TappedHandler;
	}



	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == home ){
			StartCoroutine( ProgramarIrEscena("2-home") );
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
