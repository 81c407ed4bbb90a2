/*
 * Builds the monster (level) selection grid for the room chosen in GestorPartida. Start sizes the
 * pagination and loads the room's background. It hides buttons beyond the room's level count and
 * marks each level as scored, next to play or locked. It also copies each level's shadow
 * silhouette onto its button, then hooks a shared tap handler. Tapping a level may first require a
 * premium account through BugoHelper. Scene changes stop running tweens and fade the screen, and
 * the music changes only when returning to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using System;
using BugoSDK;

/*
	Ajustar en los prefabs de cada uno de los XX escenarios
*/

public class ControlMenuSeleccionMonstruo : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;


	public GameObject fondo;
	public GameObject atras;


	public PaginacionFondoPaginas paginacionFondoPaginas;


	public GameObject[] monstruos;
	/// <summary>
	/// Buttons per page; used both to count the pages and to work out which page opens first.
	/// </summary>
	public int numMonstruosPorPagina = 6;

	/// <summary>
	/// Transform values applied to the shadows moved onto a button, replacing those they had in the
	/// puzzle prefab.
	/// </summary>
	private Vector3 escalaSombrasEnBoton = new Vector3(750f, 750f, 1f );
	private Vector3 sombrasOkLocalPosition = new Vector3(0f, -0.02f, 0f );
	private Vector3 sombrasOkLocalScale = new Vector3(1.5f, 1.5f, 1.5f );

	void Start () {
		if ( monstruos.Length < GestorPartida.NumNivelesEscenarioSel() ) {
			Debug.LogWarning("*** ERROR *** hay mas niveles que botones de monstruos");
		}
		// Only buttons that have a level are counted. For example, with 8 levels and 6 per page,
		// ceil(8/6) = 2 pages, and if nivelSel is 7 the grid opens on page floor(7/6) = 1.
		int numMonstruos = Mathf.Min(monstruos.Length, GestorPartida.NumNivelesEscenarioSel() );
		int numPaginasNecesarias = (int)Mathf.Ceil ( (float)numMonstruos / numMonstruosPorPagina  );
		paginacionFondoPaginas.InicializarPaginacion (numPaginasNecesarias, Mathf.FloorToInt ( (float)GestorPartida.nivelSel / numMonstruosPorPagina ) );

		// The texture path is "FondosEscenarioSelMonstruo/" plus the room number, a dash and the
		// room name, relative to a Resources folder.
		fondo.GetComponent<Renderer> ().material.mainTexture = Resources.Load ("FondosEscenarioSelMonstruo/" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel()) as Texture;	// al estar dentro de una carpeta Resources/ no hace falta poner la ruta relativa sino a partir de Resources/

		// One entry per scored level, in level order; its length decides which levels are unlocked
		// below.
		List<GestorPartida.PuntuacionNivel> puntuacionesNivelEscenarioSel = GameObject.Find ("/GestorPartida").GetComponent<GestorPartida> ().PuntuacionesNivelesEscenarioSel ();

		// The premium lock overlay is only used for the room named "Habitacion", and only while
		// the account is not premium.
		if (GestorPartida.NombreEscenarioSel () == "Habitacion") {
			ShowBugoLock (!BugoHelper.IsPremiumAccount);
		} else{
			ShowBugoLock (false);
		}

		for (int i=0; i<monstruos.Length; ++i) {
			if (i < GestorPartida.NumNivelesEscenarioSel ()) {
				InicializarLasSombrasDelMonstruo (i);
				// With 2 scores, levels 0 and 1 show their stars, level 2 is the next to play and
				// is unlocked with no stars, and levels 3 and up show the padlock. Their colliders
				// are also disabled, so they cannot be tapped.
				if (i > puntuacionesNivelEscenarioSel.Count) {
					MostrarNivelBloqueado (i, true);
					MostrarEstrellasNivel (i, -1);
				} else if (i == puntuacionesNivelEscenarioSel.Count) {
					MostrarNivelBloqueado (i, false);
					MostrarEstrellasNivel (i, -1);
				} else {
					MostrarNivelBloqueado (i, false);
					MostrarEstrellasNivel (i, puntuacionesNivelEscenarioSel [i].numEstrellas);
				}
			} else {
				// Buttons beyond the room's level count are hidden rather than destroyed; they
				// still get the tap handler below.
				monstruos [i].SetActive (false);
			}
		}

		atras.GetComponent<TapGesture>().Tapped += TappedHandler;
		foreach( GameObject monstruo in monstruos ){
			monstruo.GetComponent<TapGesture>().Tapped += TappedHandler;
		}

	}



	/// <summary>
	/// Locking turns off the button's collider, so the tap gesture cannot fire, and shows its
	/// "Candado" child.
	/// </summary>
	private void MostrarNivelBloqueado( int numNivel, bool bloqueado ){
		if (bloqueado) {
			monstruos [numNivel].GetComponent<Collider>().enabled = false;
			monstruos [numNivel].transform.Find ("Candado").gameObject.SetActive (true);
		} else {
			monstruos [numNivel].GetComponent<Collider>().enabled = true;
			monstruos [numNivel].transform.Find ("Candado").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The overlay always lives on the fourth button (index 3), the first level that TappedHandler
	/// sends to premium authentication.
	/// </summary>
	private void ShowBugoLock( bool bShow ){
		if (bShow) {
			monstruos [3].transform.Find ("BugoLock").gameObject.SetActive (true);
		} else {
			monstruos [3].transform.Find ("BugoLock").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the filled and empty star children for 0 to 3 stars. Any other value, such as the -1
	/// used for unscored or locked levels, hides all six stars.
	/// </summary>
	private void MostrarEstrellasNivel(int numNivel, int numEstrellas ){
		switch (numEstrellas) {
		case 0:		// en el caso 0 no hay nada, hemos dejado estrellas vacias en el prefab por comodidad
			monstruos [numNivel].transform.Find ("EstrellaLlenaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaLlenaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaLlenaDer").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaIzq").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaVaciaCentro").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaVaciaDer").gameObject.SetActive (true);
			break;
		case 1:		// sabemos que siempre hay una
			monstruos [numNivel].transform.Find ("EstrellaLlenaIzq").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaLlenaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaLlenaDer").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaCentro").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaVaciaDer").gameObject.SetActive (true);
			break;
		case 2:		// sabemos que siempre hay dos
			monstruos [numNivel].transform.Find ("EstrellaLlenaIzq").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaLlenaCentro").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaLlenaDer").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaDer").gameObject.SetActive (true);
			break;
		case 3:		// si hay 3 encendemos todas
			monstruos [numNivel].transform.Find ("EstrellaLlenaIzq").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaLlenaCentro").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaLlenaDer").gameObject.SetActive (true);
			monstruos [numNivel].transform.Find ("EstrellaVaciaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaDer").gameObject.SetActive (false);
			break;
		default:	// ponemos todo apagado
			monstruos [numNivel].transform.Find ("EstrellaLlenaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaLlenaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaLlenaDer").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaIzq").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaCentro").gameObject.SetActive (false);
			monstruos [numNivel].transform.Find ("EstrellaVaciaDer").gameObject.SetActive (false);
			break;
		}
	}



	/// <summary>
	/// Loads the level's puzzle prefab from "PuzzlesSoloSombras/&lt;room
	/// name&gt;/Puzzle&lt;level&gt;". It moves the prefab's "Sombras" child under the button and
	/// rescales it, then destroys the rest of the prefab. The reparenting must come before Destroy,
	/// or the shadows would be destroyed with it.
	/// </summary>
	private void InicializarLasSombrasDelMonstruo( int numNivel ){

		GameObject prefabMontado = Instantiate( Resources.Load ("PuzzlesSoloSombras/" + GestorPartida.NombreEscenarioSel() + "/Puzzle" + numNivel ) as GameObject );

		Transform sombras = prefabMontado.transform.Find ("Sombras");
		sombras.parent = monstruos [ numNivel ].transform;
		sombras.localPosition = Vector3.zero;
		sombras.localScale = escalaSombrasEnBoton;

		Transform sombraOk = sombras.Find ("SombrasOk");
		sombraOk.localPosition = sombrasOkLocalPosition;
		sombraOk.localScale = sombrasOkLocalScale;

		Destroy (prefabMontado);
	}



	void TappedHandler(object sender, EventArgs e) {
		TapGesture gesture = (TapGesture)sender;

		if( gesture.gameObject == atras ){
			StartCoroutine( ProgramarIrEscena("4-Recibidor (seleccion escenario y tipo juego)") );
		}

		for( int i=0; i<monstruos.Length; ++i ){
			if( gesture.gameObject == monstruos [i] ){
				// The index is copied because the lambda captures a variable, and the loop's i
				// would have moved on by the time an asynchronous auth callback runs.
				int nivel = i;
				Action<bool> onAuthenticated =
					(bool isPremium) => {
						if (isPremium) {
							GestorPartida.nivelSel = nivel;
							StartCoroutine (ProgramarIrEscena ( "6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel () ));
						}
					};

				// Levels from index 3 onward need a premium account. A non-premium player gets an
				// auth request, and the callback loads the level only if it reports premium. Other
				// taps call the callback directly with true.
				if (!BugoHelper.IsPremiumAccount && i >= 3){
					BugoHelper.RegisterAuthCallBack (onAuthenticated);
					BugoHelper.Auth ();
				} else {
					onAuthenticated (true);
				}
			}
		}		
	}



	/// <summary>
	/// Every path out of this screen stops running tweens, fades the screen for 0.5 s and then
	/// loads the scene.
	/// </summary>
	IEnumerator ProgramarIrEscena(string nombreEscena)
	{
		// hacer Kill a todos los Tweens de la escena para que no salten al cerrarse
		Holoville.HOTween.HOTween.Kill(1);

		float duracionFade = 0.5f;

		controlFadeInOut.RealizarFadeIn (-150, 0, duracionFade, true, 1f);

		//cambiarmusicageneral
		if( nombreEscena == "4-Recibidor (seleccion escenario y tipo juego)" ) {
			GameObject objMusica = null;
			objMusica = GameObject.Find("/Sonidos/MusicaGeneral");
			if ( objMusica!= null ){
				objMusica.GetComponent<ControlMusicaGeneral>().FadeOut( duracionFade );
			}
		}

		yield return new WaitForSeconds( duracionFade );


		//cambiarmusicageneral
		if( nombreEscena == "4-Recibidor (seleccion escenario y tipo juego)" ) {
			GameObject objMusica = null;
			objMusica = GameObject.Find("/Sonidos/MusicaGeneral");
			if ( objMusica!= null ){
				objMusica. GetComponent<ControlMusicaGeneral>().PlayMusicaHome();
			}
		}

		Application.LoadLevel(nombreEscena);
	}

}
