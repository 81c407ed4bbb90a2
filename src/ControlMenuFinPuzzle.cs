/*
 * Shows the end-of-puzzle panel. ActivarMenuFinPuzzle raises a gesture-blocking cover, reads the
 * final energy and pickup counts from ControlMenuEnergia, then either shows the panel with stars
 * revealed one by one (success) or fades the cover in, hides the next-level button and lets the
 * puzzle pieces drop (failure). Taps on the two buttons run coroutines that fade the screen,
 * reload or advance the level through controlCargarPuzzle, hide the panel and fade back. Moving
 * forward past a set scenario and level first needs a premium account.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using TouchScript.Gestures;

public class ControlMenuFinPuzzle : MonoBehaviour {
	public ControlFadeInOut controlFadeInOut;
	public ControlCargarPuzzle controlCargarPuzzle;
	public ControlMenuEnergia controlMenuEnergia;
	
	//Alpha de fondo al pasar a FinPuzzle
	public GameObject taparGestosCapasInferiores;
	//cambiar color de fondo con el animate de hotween -> alphaTaparGestosCapasInferiores
	[HideInInspector]public float alphaTaparGestosCapasInferiores;
	
	//Componentes FinPuzzle
	public GameObject contenido;
	public GameObject rehacerNivel;
	public GameObject siguienteNivel;
	
	/// <summary>
	/// Star objects; index i appears (i + 1) * 0.5 s after success, and NumEstrellasPorEnergia can
	/// ask for up to three.
	/// </summary>
	public GameObject[] estrellasLlenas;
	
	public GameObject energiasFinales;
	public TextMesh literalEnergiasFinales;
	
	public GameObject energiasRecogidas;
	public TextMesh literalEnergiasRecogidas;
	
	//*****************
	// Script inicial
	//*****************
	void Start () {
		// Start records the layout positions that ActivarMenuFinPuzzle later restores or
		// re-centres, so it must run before that menu is shown.
		posInicialEnergiasFinales = energiasFinales.transform.position;
		posInicialRehacerNivel = rehacerNivel.transform.position;
		taparGestosCapasInferiores.SetActive(false);
		contenido.SetActive(false);
		
		//para Android
		rehacerNivel.GetComponent<TapGesture>().Tapped	+= TappedHandler;
		siguienteNivel.GetComponent<TapGesture>().Tapped	+= TappedHandler;
	}
	
	//-----------------------------
	// Controlar gestos dedo
	//-----------------------------
	private void TappedHandler ( object sender, System.EventArgs e)
	{
		// One handler serves both buttons and tells them apart by the gesture's game object.
		TapGesture gesture = (TapGesture)sender;
		
		if ( gesture.gameObject == rehacerNivel ) {
			StartCoroutine(ProgramarRepetirNivelActual());
		}
		
		if ( gesture.gameObject == siguienteNivel ) {
			int escenarioSiguiente;
			int nivelSiguiente;
			GameObject.Find ("/GestorPartida").GetComponent<GestorPartida>().SiguienteEscenarioNivel(out escenarioSiguiente, out nivelSiguiente);
			
			// From scenario 1 on, or from level 3 on, a non-premium account triggers an auth
			// request, and the level advances only if the callback reports premium. Scenario 0
			// level 2 goes straight on.
			if ((escenarioSiguiente >= 1 || nivelSiguiente >= 3) && !BugoSDK.BugoHelper.IsPremiumAccount){
				BugoSDK.BugoHelper.RegisterAuthCallBack(
					(isPremium) => 
					{
						if (isPremium){
							StartCoroutine(ProgramarIrNivelSiguiente());
						}
					}
				);
				BugoSDK.BugoHelper.Auth();
			}
			else{
				StartCoroutine(ProgramarIrNivelSiguiente());
			}
		}
	}
	
	//-----------------------------
	// Repetir nivel
	//-----------------------------
	IEnumerator ProgramarRepetirNivelActual(){
		float duracionFade = 0.5f;
		//FadeIn y apagar música
		controlFadeInOut.RealizarFadeIn(-150,0,duracionFade,true,1.0f);
		GameObject musicaGeneral = null;
		musicaGeneral = GameObject.Find ("/Sonidos/MusicaGeneral");
		if (musicaGeneral != null){
			musicaGeneral.GetComponent<ControlMusicaGeneral>().RevisarCambioMusicaJuego();
		}
		
		// Wait until fade's corutine is over and lauch the function
		yield return new WaitForSeconds(duracionFade);
		// Loads only once the fade has covered the screen, then hides the panel and cover before
		// fading back in.
		controlCargarPuzzle.CargarNivelActual();
		taparGestosCapasInferiores.SetActive(false);
		contenido.SetActive(false);
		//Fade Out y cargar música
		controlFadeInOut.RealizarFadeOut(0.0F,duracionFade,true);
	}
		
	//-----------------------------
	// Siguiente Nivel
	//-----------------------------
	IEnumerator ProgramarIrNivelSiguiente(){
		float duracionFade = 0.5f;
		//FadeIn y apagar música
		controlFadeInOut.RealizarFadeIn(-150,0,duracionFade,true,1.0f);
		GameObject musicaGeneral = null;
		musicaGeneral = GameObject.Find ("/Sonidos/MusicaGeneral");
		if (musicaGeneral != null){
			musicaGeneral.GetComponent<ControlMusicaGeneral>().RevisarCambioMusicaJuego();
		}
		
		// Wait until fade's corutine is over and lauch the function
		yield return new WaitForSeconds(duracionFade);
		// Saved so a scenario change caused by CargarSiguienteNivel can be detected.
		int escenarioPrevio = GestorPartida.escenarioSel;
		bool hayNivelSiguiente = controlCargarPuzzle.CargarSiguienteNivel();
		// Only a next level in the same scenario fades back here; otherwise the panel and the
		// faded screen are left as they are.
		if (hayNivelSiguiente && escenarioPrevio == GestorPartida.escenarioSel)
		{
			contenido.SetActive (false);
			taparGestosCapasInferiores.SetActive(false);
			//Fade Out y cargar música
			controlFadeInOut.RealizarFadeOut(0.0F,duracionFade,true);
		}
	}
	
	
	//-------------------------------
	// Mostrar la Información en Fin del Puzzle
	//-------------------------------
	public void ActivarMenuFinPuzzle (bool puzzleOk) {
		// The cover goes up first so taps cannot reach the puzzle underneath while the panel is
		// built.
		taparGestosCapasInferiores.SetActive(true);
		
		//ocultar todas las estrellas
		for (int i=0; i<estrellasLlenas.Length; i++) {
			estrellasLlenas[i].SetActive(false);
		}
		
		//Mostrar literal de Energias
		literalEnergiasFinales.text = GameObject.Find ("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNivelEnergia().ToString();
				//mostrar info segun si se recibieron extras o no
		if (GameObject.Find ("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNumTotalEnergiasExtraDelNivel() > 0){
			literalEnergiasRecogidas.text = GameObject.Find ("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNumEnergiasExtraRecogidas().ToString () + "/" + GameObject.Find ("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNumTotalEnergiasExtraDelNivel().ToString ();
			energiasRecogidas.SetActive(true);
			energiasFinales.transform.position = posInicialEnergiasFinales;
		}
		else{
			energiasRecogidas.SetActive(false);
			energiasFinales.transform.position = new Vector3 (0.0f, posInicialEnergiasFinales.y, posInicialEnergiasFinales.z);
		}
		
		if (puzzleOk){
			siguienteNivel.SetActive(true);
			rehacerNivel.transform.position = posInicialRehacerNivel;
			// On success the cover is transparent and the content shows at once, without the
			// one-second fade used on failure.
			AsignarAlphaTaparGestosCapasInferiores(0.0f);
			MostrarContenidoMenuFinPuzzle();
		
			//Activar las estrellas
			int numEstrellasPositivas = GameObject.Find ("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().NumEstrellasPorEnergia();
			for (int i=0; i<numEstrellasPositivas; i++) {
				StartCoroutine(ProgramarMostrarEstrella(i));
			}
		}else{
			//no ha acabado
			//Fin menos brusco y las piezas caen por su propio peso
			//ocultar mano
			GameObject.Find ("/ZonaObjetos").transform.Find("Mano").GetComponent<ControlMano>().OcultarMano();
			siguienteNivel.SetActive(false);
			rehacerNivel.transform.position = new Vector3 (0.0f, posInicialRehacerNivel.y, posInicialRehacerNivel.z);
			FadeAlphaTaparGestosCapasInferiores(); //al terminar de realizar fade mostrará el contenido
			//desactivar colliders piezas puzzle volteadas y que caigan solas
			ControlPiezaPuzzle[] piezasPuzzle = GameObject.Find ("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D").GetComponentsInChildren<ControlPiezaPuzzle>();
			foreach (ControlPiezaPuzzle miPieza in piezasPuzzle){
				miPieza.DesactivarPiezaPorFinKoPuzzle();
			}
		}
	}
	
	//Mostrar Contenido
	private void MostrarContenidoMenuFinPuzzle(){
		contenido.SetActive(true);
	}
		
	//Mostrar estrellas
	IEnumerator ProgramarMostrarEstrella(int indiceEstrella)
	{
		// Delays are 0.5, 1.0 and 1.5 s for indices 0, 1 and 2; each star plays the sound object
		// named with its index.
		yield return new WaitForSeconds((indiceEstrella+1)*0.5f);
		estrellasLlenas[indiceEstrella].SetActive(true);
		
		//sonido estrella positiva
		GameObject.Find ("Sonidos/Estrella" + indiceEstrella).GetComponent<AudioSource>().Play();
	}
	
	//****************
	// Fade 
	//****************
	private Vector3 posInicialEnergiasFinales;
	private Vector3 posInicialRehacerNivel;
	private void FadeAlphaTaparGestosCapasInferiores(){
		alphaTaparGestosCapasInferiores = 0.0f;
		MostrarAlphaTaparGestosCapasInferiores();
		
		// Tweens the cover's alpha from 0 to 1 over one second, writing it to the material each
		// frame and showing the content at the end.
		HOTween.To(this, 1.0f, new TweenParms().Prop("alphaTaparGestosCapasInferiores", 1.0f).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarAlphaTaparGestosCapasInferiores).OnComplete(MostrarContenidoMenuFinPuzzle));
	}

	private void MostrarAlphaTaparGestosCapasInferiores(){
		// Uses the renderer's material instance, and keeps the colour's RGB while setting only its
		// alpha.
		Color cambioColor = taparGestosCapasInferiores.GetComponent<Renderer>().material.color;
		cambioColor.a = alphaTaparGestosCapasInferiores;
		taparGestosCapasInferiores.GetComponent<Renderer>().material.color = cambioColor;
	}
	
	//*****************
	// Asignar variables Fade
	//*****************
	private void AsignarAlphaTaparGestosCapasInferiores(float nuevoAlpha) {
		alphaTaparGestosCapasInferiores = nuevoAlpha;
		MostrarAlphaTaparGestosCapasInferiores();
	}
	
	
	//Activar TaparGestosCapasInferiores
	public void BloquearGestosCapasInferiores(){
		// Activates a fully transparent cover, blocking gestures below without any visible
		// dimming.
		AsignarAlphaTaparGestosCapasInferiores(0.0f);
		taparGestosCapasInferiores.SetActive(true);
	}
}
