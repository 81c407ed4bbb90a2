/*
 * Configuration menu that shows the screen height in centimetres and wires three tap targets. Home
 * fades back to "2-home". Reset and unlock first call GestorPartida to reset the game or unlock
 * every level, then go home the same way.
 */
using UnityEngine;
using System.Collections;
using System;

public class ControlMenuConfig : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;
	public GameObject home;
	public GameObject reset;
	public GameObject desbloquear;
	
	void Start () {
		GameObject.Find("AltoCm").GetComponent<GUIText>().text= AspectoPantalla.CmAltoPantalla()+" cm";
		
		home.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
		reset.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
		desbloquear.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
	}
	
	/// <summary>
	/// One handler serves all three buttons; it tells them apart by the sender's GameObject.
	/// </summary>
	void TappedHandler(object sender, System.EventArgs e)
	{
		TouchScript.Gestures.TapGesture tapGesture= ((TouchScript.Gestures.TapGesture)sender);
		
		if (tapGesture.gameObject==home) {
			StartCoroutine(ProgramarIrEscena("2-home"));
		}
		
		if (tapGesture.gameObject==reset) {
			GameObject.Find("/GestorPartida").GetComponent<GestorPartida>().ResetPartida();
			StartCoroutine(ProgramarIrEscena("2-home"));
		}
		
		if (tapGesture.gameObject==desbloquear) {
			GameObject.Find("/GestorPartida").GetComponent<GestorPartida>().DesbloquearTodosLosNiveles();
			StartCoroutine(ProgramarIrEscena("2-home"));
		}
	}

	/// <summary>
	/// Starts a 0.5 s fade and loads the scene once that time has passed.
	/// </summary>
	private IEnumerator ProgramarIrEscena(string nombreEscena) {
		float duracionFade= 0.5f;

		controlFadeInOut.RealizarFadeIn(-150.0f,0.0f,duracionFade, true, 1.0f);
		
		yield return new WaitForSeconds(duracionFade);
		
		Application.LoadLevel(nombreEscena);
	}
}
