/*
 * Runs the home screen. A tap on play writes the starting scenario and level into GestorPartida's
 * static fields and loads the tutorial or the scenario-selection scene, and taps on the info and
 * parents buttons pop up instruction text for five seconds. Long presses on config, info and
 * parents open the config scene, a URL read from PlayerPrefs, or a parents scene chosen by
 * physical screen width. Each scene change goes through ProgramarIrEscena, which fades the screen
 * before loading.
 */
using UnityEngine;
using TouchScript.Gestures;
using System.Collections;
using Holoville.HOTween;

public class ControlMenuHome : MonoBehaviour {
	public ControlFadeInOut controlFadeInOut;
	
	//Botones tocables
	public GameObject play;
	public GameObject config;
	
	public GameObject infoMasApps;
	public Transform infoMasAppsInstrucciones;
	public TextMesh infoMasAppsLiteralInstrucciones;
	private Sequence sequenceInfoMasAppsInstrucciones;
	
	public GameObject forParents;
	public TextMesh forParentsLiteralTitulo;
	public Transform forParentsInstrucciones;
	public TextMesh forParentsLiteralInstrucciones;
	private Sequence sequenceForParentsInstrucciones;
	
	//*****************
	// Script inicial
	//*****************
	void Start () {
		
		// Fills the on-screen texts from Idioma with keys for the current language.
		forParentsLiteralTitulo.text = Idioma.Texto("ControlMenuHome-ForParentsTitulo");
		forParentsLiteralInstrucciones.text = Idioma.Texto("ControlMenuHome-ForParentsInstrucciones");
		
		infoMasAppsLiteralInstrucciones.text = Idioma.Texto("ControlMenuHome-InfoMasAppsInstrucciones");
		
		
		play.GetComponent<TapGesture>().Tapped	+= TappedHandler;
		infoMasApps.GetComponent<TapGesture>().Tapped	+= TappedHandler;
		forParents.GetComponent<TapGesture>().Tapped	+= TappedHandler;
		
		// Long presses are handled separately from taps, so info and parents react to both
		// gestures.
		config.GetComponent<LongPressGesture>().StateChanged+=LongPressHandleStateChanged;
		infoMasApps.GetComponent<LongPressGesture>().StateChanged+=LongPressHandleStateChanged;
		forParents.GetComponent<LongPressGesture>().StateChanged+=LongPressHandleStateChanged;
	}
	
	//-----------------------------
	// Controlar gestos dedo
	//-----------------------------
	private void TappedHandler ( object sender, System.EventArgs e)
	{
		TapGesture gesture = (TapGesture)sender;
		
		if ( gesture.gameObject == play ) {
			GestorPartida.tipoJuegoSel = 0;
			int siguienteNivel = GameObject.Find ("/GestorPartida").GetComponent<GestorPartida>().PrimerNivelSinPuntuarHabitacion();
			// A first unscored level below 2 sends the player to the tutorial at that level.
			if (siguienteNivel < 2){
				//tutorial
				GestorPartida.escenarioSel = 0;
				GestorPartida.nivelSel = siguienteNivel;
				StartCoroutine(ProgramarIrEscena("3-Recibidor (ir demo)"));
			}
			else{
				GestorPartida.escenarioSel = 0;
				// Stores the level before the first unscored one and asks SiguienteEscenarioNivel
				// for the next; when it returns true, its scenario and level replace the
				// selection.
				GestorPartida.nivelSel = siguienteNivel-1;
				int escenario, nivel;
				if (GameObject.Find ("/GestorPartida").GetComponent<GestorPartida>().SiguienteEscenarioNivel(out escenario, out nivel)){
					//guardar
					GestorPartida.escenarioSel = escenario;
					GestorPartida.nivelSel = nivel;
				}
				StartCoroutine(ProgramarIrEscena("4-Recibidor (seleccion escenario y tipo juego)"));
			}
		}
		if ( gesture.gameObject == infoMasApps ) {
			// Killing the old sequence lets a repeated tap restart the pop-up instead of running
			// two at once.
			if (sequenceInfoMasAppsInstrucciones != null) {sequenceInfoMasAppsInstrucciones.Kill();}
			sequenceInfoMasAppsInstrucciones = new Sequence(new SequenceParms().Loops(1));
			// Grows the instructions to full size with a bounce in 0.6 s, holds 5 s, then shrinks
			// them to zero in 0.3 s.
			sequenceInfoMasAppsInstrucciones.Append(HOTween.To(infoMasAppsInstrucciones, 0.6f, new TweenParms().Prop("localPosition", new Vector3(0.0f, -245.0f, -9.0f)).Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBounce).Loops(1)));
			
			sequenceInfoMasAppsInstrucciones.AppendInterval(5.0f);
			
			sequenceInfoMasAppsInstrucciones.Append(HOTween.To(infoMasAppsInstrucciones, 0.3f, new TweenParms().Prop("localPosition", new Vector3(11.0f, -290.0f, -9.0f)).Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutQuad).Loops(1)));
			sequenceInfoMasAppsInstrucciones.Play();
		}
		if ( gesture.gameObject == forParents ) {
			if (sequenceForParentsInstrucciones != null) {sequenceForParentsInstrucciones.Kill();}
			sequenceForParentsInstrucciones = new Sequence(new SequenceParms().Loops(1));
			sequenceForParentsInstrucciones.Append(HOTween.To(forParentsInstrucciones, 0.6f, new TweenParms().Prop("localPosition", new Vector3(0.0f, 370.0f, -9.0f)).Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBounce).Loops(1)));
			
			sequenceForParentsInstrucciones.AppendInterval(5.0f);
			
			sequenceForParentsInstrucciones.Append(HOTween.To(forParentsInstrucciones, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-11.0f, 420.0f, -9.0f)).Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutQuad).Loops(1)));
			sequenceForParentsInstrucciones.Play();
			
		}
		
	}
	private void LongPressHandleStateChanged(object sender, GestureStateChangeEventArgs e) {
		LongPressGesture gesture = (LongPressGesture) sender;
		// Acts only once the long press is recognized, not on its other state changes.
		if(e.State == Gesture.GestureState.Recognized) {
			if ( gesture.gameObject == config ) {
				StartCoroutine(ProgramarIrEscena("99-config"));
			}
			if ( gesture.gameObject == infoMasApps ) {
				Application.OpenURL(PlayerPrefs.GetString("InfoMasAppsUrl"));
			}
			if ( gesture.gameObject == forParents ) {
				float anchoPantallaCm = 0.0f;
				//seleccionar segun iPhone o iPad
				if (Screen.dpi > 1.0f){
					anchoPantallaCm = Screen.width/Screen.dpi*2.54f;
				}
				
				if (anchoPantallaCm >= 11.0f) {
					//foto de la familia en Recibidor
					StartCoroutine(ProgramarIrEscena("98-0-pares-iPad"));
				}
				else{
					//foto de la familia en Sofá
					StartCoroutine(ProgramarIrEscena("98-1-pares-iPhone"));
				}
			}
		}
	}
	
	//------------------------
	// Ir a otra escena
	//------------------------
	
	IEnumerator ProgramarIrEscena(string nombreEscena){
		float duracionFade = 0.5f;
		//FadeIn y apagar música
		controlFadeInOut.RealizarFadeIn(-150,0,duracionFade,true,1.0f);
		// Only the tutorial scene fades the general music out and, after the wait, starts the demo
		// music.
		if (nombreEscena == "3-Recibidor (ir demo)"){
			GameObject musicaGeneral = null; 
			musicaGeneral = GameObject.Find ("/Sonidos/MusicaGeneral");
			if (musicaGeneral != null)
			{
				musicaGeneral.GetComponent<ControlMusicaGeneral>().FadeOut(duracionFade);
			}
		}
		// Wait until fade's corutine is over and lauch the function
		yield return new WaitForSeconds(duracionFade);
		if (nombreEscena == "3-Recibidor (ir demo)"){
			GameObject musicaGeneral = null; 
			musicaGeneral = GameObject.Find ("/Sonidos/MusicaGeneral");
			if (musicaGeneral != null)
			{
				musicaGeneral.GetComponent<ControlMusicaGeneral>().PlayMusicaDemo();
			}
		}
		// Loads the scene by name only after the fade has covered the screen.
		Application.LoadLevel(nombreEscena);
	}
	
}
