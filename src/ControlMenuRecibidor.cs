/*
 * Drives the lobby screen with its three rooms. Each room has its own assemble and disassemble
 * buttons, and two arrows move the 3D camera. A single tap handler is shared by all buttons and
 * tells them apart by comparing the sender's GameObject with each field. Room buttons write the
 * game mode, room and level into GestorPartida's static fields before changing scene. Those fields
 * are how the next scene knows what to show. Every scene change goes through ProgramarIrEscena,
 * which fades the picture and the general music together.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class ControlMenuRecibidor : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;

	public ControlMoverCamaraRecibidor3D controlMoverCamaraRecibidor3D;


	public GameObject irDer;
	public GameObject irIzq;
	public GameObject irDesmontarHabitacion;
	public GameObject irMontarHabitacion;
	public GameObject irDesmontarCocina;
	public GameObject irMontarCocina;
	public GameObject irDesmontarComedor;
	public GameObject irMontarComedor;





	/// <summary>
	/// All eight buttons must carry a TapGesture component; one handler serves them all.
	/// </summary>
	void Start () {

		irDer.GetComponent<TapGesture>().Tapped += TappedHandler;
		irIzq.GetComponent<TapGesture>().Tapped += TappedHandler;

		irDesmontarHabitacion.GetComponent<TapGesture>().Tapped += TappedHandler;
		irMontarHabitacion.GetComponent<TapGesture>().Tapped += TappedHandler;
		irDesmontarCocina.GetComponent<TapGesture>().Tapped += TappedHandler;
		irMontarCocina.GetComponent<TapGesture>().Tapped += TappedHandler;
		irDesmontarComedor.GetComponent<TapGesture>().Tapped += TappedHandler;
		irMontarComedor.GetComponent<TapGesture>().Tapped += TappedHandler;
	}



	/// <summary>
	/// The checks are separate ifs rather than else-ifs, so every comparison runs on each tap, but
	/// only the tapped object can match.
	/// </summary>
	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == irDer ){
			controlMoverCamaraRecibidor3D.PulsadoIrDer();
		}
		if( gesture.gameObject == irIzq ){
			controlMoverCamaraRecibidor3D.PulsadoIrIzq();
		}

		if( gesture.gameObject == irDesmontarHabitacion ){
			IrJuegoDesmontarEnEscenario (0);
		}
		if( gesture.gameObject == irMontarHabitacion ){
			GestorPartida.tipoJuegoSel = 1;	// montar
			GestorPartida.escenarioSel = 0;
			// Level -1 marks that no monster is chosen yet; the assemble selection scene is
			// expected to fill it in, together with the user monster index.
			GestorPartida.nivelSel = -1;	// al monstruo aun no lo hemos elegido
			GestorPartida.indiceMonstruoUsuarioSel = -1;	// no hay ninguno elegido

			StartCoroutine( ProgramarIrEscena("5-1-seleccion_monstruo-montar") );
		}


		if( gesture.gameObject == irDesmontarCocina ){
			IrJuegoDesmontarEnEscenario (1);
		}
		if( gesture.gameObject == irMontarCocina ){
			GestorPartida.tipoJuegoSel = 1;	// montar
			GestorPartida.escenarioSel = 1;
			GestorPartida.nivelSel = -1;	// al monstruo aun no lo hemos elegido
			GestorPartida.indiceMonstruoUsuarioSel = -1;	// no hay ninguno elegido

			StartCoroutine( ProgramarIrEscena("5-1-seleccion_monstruo-montar") );
		}


		if( gesture.gameObject == irDesmontarComedor ){
			IrJuegoDesmontarEnEscenario (2);
		}
		if( gesture.gameObject == irMontarComedor ){
			GestorPartida.tipoJuegoSel = 1;	// montar
			GestorPartida.escenarioSel = 2;
			GestorPartida.nivelSel = -1;	// al monstruo aun no lo hemos elegido
			GestorPartida.indiceMonstruoUsuarioSel = -1;	// no hay ninguno elegido

			StartCoroutine( ProgramarIrEscena("5-1-seleccion_monstruo-montar") );
		}
	}




	/// <summary>
	/// Sets up a disassemble game in room numEscenario, starting from GestorPartida's first level
	/// without a score. It is public, so other scripts can also call it to jump straight into a
	/// room.
	/// </summary>
	public void IrJuegoDesmontarEnEscenario( int numEscenario ){

		GestorPartida.tipoJuegoSel = 0;	// desmontar
		GestorPartida.escenarioSel = numEscenario;
		GestorPartida.nivelSel = GameObject.Find("/GestorPartida").GetComponent<GestorPartida>().PrimerNivelSinPuntuar();	// coger el nivel que está por hacer
		GestorPartida.animacionEntradaEscenarioPorEstarFuera = true;

		IrDesmontarEnEscenarioSel ();
	}

	/// <summary>
	/// Guards against a level index past the end of the room's list. For example, if the room has 5
	/// levels and nivelSel is 5, the level resets to 0, the entry animation flag is cleared and the
	/// player lands on the monster selection screen. Otherwise the game scene name is built as
	/// "6-", then the room number, "-" and the room name, e.g. "6-2-" followed by room 2's name.
	/// </summary>
	private void IrDesmontarEnEscenarioSel(){

		if(
			GestorPartida.nivelSel >= GestorPartida.NumNivelesEscenarioSel ()
		){	// control para no salirnos de la lista
			GestorPartida.nivelSel = 0; // hemos pasado del ultimo
			GestorPartida.animacionEntradaEscenarioPorEstarFuera = false;
			StartCoroutine( ProgramarIrEscena("5-0-seleccion_monstruo-desmontar") );	// ir a la pantalla de seleccion de monstruos directamente
		}else{
			StartCoroutine( ProgramarIrEscena("6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel() ) );		// a la escena/escenario/juego correspondiente
		}
	}




	/// <summary>
	/// Fades the picture and the general music out over 0.5 s, then starts the in-game music just
	/// before loading the scene.
	/// </summary>
	IEnumerator ProgramarIrEscena(string nombreEscena)
	{
		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn (-150, 0, duracionFade, true, 1f);

		// The music object is looked up by path each time and skipped if absent, so the scene also
		// works without the sound hierarchy.
		if(nombreEscena!= string.Empty) {
			GameObject objMusica = null;
			objMusica = GameObject.Find("/Sonidos/MusicaGeneral");
			if ( objMusica!= null ){
				objMusica.GetComponent<ControlMusicaGeneral>().FadeOut( duracionFade );
			}
		}

		yield return new WaitForSeconds( duracionFade );

		if(nombreEscena!= string.Empty) {
			GameObject objMusica = null;
			objMusica = GameObject.Find("/Sonidos/MusicaGeneral");
			if ( objMusica!= null ){
				objMusica. GetComponent<ControlMusicaGeneral>().PlayMusicaJuego();
			}
		}

		Application.LoadLevel(nombreEscena);
	}

}
