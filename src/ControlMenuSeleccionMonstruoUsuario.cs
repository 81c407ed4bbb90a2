/*
 * Runs the menu where the player picks, deletes or creates a user monster for the selected
 * scenario. On Start it loads the saved monsters from GestorPartida, drops empty ones and lays
 * them onto a fixed array of button objects, keeping slot 0 for the new-monster button when a
 * spare button exists. It then sets up paging and hooks every button's TapGesture to one handler.
 * A tap toggles delete mode, changes scene through a fade coroutine, or deletes a monster; a
 * deletion blocks input, waits, destroys the loaded silhouette pieces and rebuilds the whole
 * layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using Holoville.HOTween;

public class ControlMenuSeleccionMonstruoUsuario : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;
	public GameObject taparGestosMenus;
	public GameObject fondo;
	public GameObject atras;
	public GameObject botonModoBorrarOn;
	public GameObject botonModoBorrarOff;
	public GameObject nuevoMonstruo;
	public PaginacionFondoPaginas paginacionFondoPaginas;

	public GameObject[] monstruos;
	public int numMonstruosPorPagina = 6;
	int offsetPrimerMonstruo; // 0 o 1 si el primero es para crear-nuevo-monstruo
	GestorPartida gestorPartida;
	List<GestorPartida.PiezasMonstruoUsuario> monstruosUsuario;

	void Start () 
	{
		// The order matters: the list must be recovered and cleaned before it is read, because
		// InicializarMenuSeleccionMonstruoUsuario lays the buttons out from monstruosUsuario.
		gestorPartida = GameObject.Find("/GestorPartida").GetComponent<GestorPartida>();
		gestorPartida.RecuperarMonstruosUsuarioEscenarioSel();
		gestorPartida.LimpiarMonstruosUsuarioVacios();
		monstruosUsuario = gestorPartida.MonstruosUsuarioEscenarioSel();

		InicializarMenuSeleccionMonstruoUsuario();

		fondo.GetComponent<Renderer>().material.mainTexture = Resources.Load("FondosEscenarioSelMonstruo/" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel()) as Texture;

		atras.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonModoBorrarOn.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonModoBorrarOff.GetComponent<TapGesture>().Tapped += TappedHandler;
		nuevoMonstruo.GetComponent<TapGesture>().Tapped += TappedHandler;
		foreach (GameObject monstruo in monstruos) {
			monstruo.GetComponent<TapGesture>().Tapped += TappedHandler;
		}
	}


	void InicializarMenuSeleccionMonstruoUsuario() {
		// This only warns; monsters beyond the button count are simply not shown, since the layout
		// loop stops at monstruos.Length.
		if (monstruos.Length < monstruosUsuario.Count) {
			Debug.LogWarning("*** ERROR *** hay mas monstruos del usuario que botones de monstruos");
		}

		if (monstruos.Length > monstruosUsuario.Count) {
			offsetPrimerMonstruo = 1;
		} else {
			offsetPrimerMonstruo = 0;
		}
		// Example: 12 buttons and 7 monsters give offset 1, so numMonstruos = min(12, 8) = 8 and
		// numPaginas = ceil(8/6) = 2. The start page is floor((indiceMonstruoUsuarioSel+1)/6), so
		// index 5 opens page 1 and index -1 opens page 0.
		int numMonstruos = Mathf.Min(monstruos.Length, monstruosUsuario.Count + offsetPrimerMonstruo);
		int numPaginas = (int)(Mathf.Ceil((float)numMonstruos / numMonstruosPorPagina));
		paginacionFondoPaginas.InicializarPaginacion(numPaginas, Mathf.FloorToInt((float)(GestorPartida.indiceMonstruoUsuarioSel+offsetPrimerMonstruo) / numMonstruosPorPagina));

		if (offsetPrimerMonstruo == 1) {
			monstruos[0].SetActive(false); // su lugar lo ocupa el boton de nuevo monstruo
			nuevoMonstruo.SetActive(true);
		} else {
			nuevoMonstruo.SetActive(false);
		}

		// Button i shows user monster i - offsetPrimerMonstruo; surplus buttons are hidden.
		for (int i = offsetPrimerMonstruo; i < monstruos.Length; i++) {
			if (i - offsetPrimerMonstruo < monstruosUsuario.Count) {
				monstruos[i].SetActive(true);
				InicializarLasSombrasDelMonstruo(i - offsetPrimerMonstruo, i);
			} else {
				monstruos[i].SetActive(false);
			}
		}

		// Each rebuild ends with delete mode off, which also resets the press factor and rotation
		// of every button.
		DesactivarModoBorrar();
	}


	void ActivarModoBorrar() {
		botonModoBorrarOn.SetActive(false);
		botonModoBorrarOff.SetActive(true);
		for (int i = 0; i < monstruos.Length; ++i) {
			monstruos[i].transform.Find("Borrar").gameObject.SetActive(true);
			monstruos[i].GetComponent<BotonComportamientoPressReleaseTap>().factorReduccionOnPress = 0.4f;
			// Id 3 lets DesactivarModoBorrar kill exactly this endless relative 5-degree yoyo
			// swing.
			HOTween.To(monstruos[i].transform, 0.2f, new TweenParms().IntId(3).Loops(-1, LoopType.YoyoInverse).Prop("localRotation", new Vector3(0,0,5), true).Ease(EaseType.Linear));
		}
	}

	void DesactivarModoBorrar() {
		botonModoBorrarOn.SetActive(true);
		botonModoBorrarOff.SetActive(false);
		HOTween.Kill(3); // animacion que deja mocho-vibrando los monstruos
		for (int i = 0; i < monstruos.Length; ++i) {
			monstruos[i].transform.Find("Borrar").gameObject.SetActive(false);
			monstruos[i].GetComponent<BotonComportamientoPressReleaseTap>().factorReduccionOnPress = 0.9f;
			// Killing the tween leaves each button at whatever angle it had reached, so the
			// rotation is zeroed by hand.
			monstruos[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	/// <summary>
	/// Loads the monster's pieces under its button's Sombras node, then fits and centres them in
	/// the icon.
	/// </summary>
	void InicializarLasSombrasDelMonstruo(int indiceMonstruo, int indiceEnTablaBotonesMonstruos) {
		gestorPartida.CargarPiezasMonstruoUsuario(indiceMonstruo, "MonstruosUsuario/Sombras", monstruos[indiceEnTablaBotonesMonstruos].transform.Find("IconoMonstruoUsuario").Find("Sombras"));
		AdaptarMedidaSombrasMonstruo(indiceEnTablaBotonesMonstruos);
	}

	void AdaptarMedidaSombrasMonstruo(int indiceEnTablaBotonesMonstruos) 
	{
		// calculo el centro del monstruo
		Transform sombrasMonstruo = monstruos[indiceEnTablaBotonesMonstruos].transform.Find("IconoMonstruoUsuario").Find("Sombras");
		// The centre is the average of the bounds centres of active renderers only, so inactive
		// pieces do not shift it.
		Vector3 centroSombrasMonstruo = Vector3.zero;
		int numRecs = 0;
		Renderer[] todosRenderers = sombrasMonstruo.GetComponentsInChildren<Renderer>();
		foreach (Renderer rec in todosRenderers) {
			if (rec.gameObject.activeInHierarchy) {
				centroSombrasMonstruo += rec.bounds.center;
				++numRecs;
			}
		}
		centroSombrasMonstruo /= numRecs;

		// calculo dimensiones de la caja que contiene a las sombras del monstruo
		Bounds brectSombrasMonstruo = new Bounds(centroSombrasMonstruo, Vector3.zero);
		foreach (Renderer rec in todosRenderers) {
			if (rec.gameObject.activeInHierarchy) {
				brectSombrasMonstruo.Encapsulate(rec.bounds);
			}
		}

		// calculo el factor para escalar las sombras de forma que todo el icono monstruo entre en el espacio designado por el fondo
		float factor = 160f/Mathf.Max(brectSombrasMonstruo.size.x, brectSombrasMonstruo.size.y)*AspectoPantalla.FactorConversionEscala();
		sombrasMonstruo.localScale = new Vector3(factor, factor, factor);
		// lo acabo de hacer mas grande "a lo loco", ahora me falta hacer la correccion de centrarlo en el fondo
		sombrasMonstruo.Translate((sombrasMonstruo.position.x - brectSombrasMonstruo.center.x) * factor, (sombrasMonstruo.position.y - brectSombrasMonstruo.center.y) * factor,  0);
		// The depth is forced back to 0 after the move.
		sombrasMonstruo.localPosition = new Vector3(sombrasMonstruo.localPosition.x, sombrasMonstruo.localPosition.y, 0);
	}


	void TappedHandler(object sender, System.EventArgs e)
	{
		TapGesture senderTap = sender as TapGesture;
		// Each check is a separate if; a sender matches at most one of these objects.
		if (senderTap.gameObject == atras) {
			StartCoroutine(ProgramarIrEscena("4-Recibidor (seleccion escenario y tipo juego)"));
		}
		if (senderTap.gameObject == botonModoBorrarOn) {
			ActivarModoBorrar();
		}
		if (senderTap.gameObject == botonModoBorrarOff) {
			DesactivarModoBorrar();
		}
		if (senderTap.gameObject == nuevoMonstruo) {
			// Both selections are set to -1 so that no existing monster is chosen when the scene
			// opens.
			GestorPartida.nivelSel = -1;
			GestorPartida.indiceMonstruoUsuarioSel = -1;
			StartCoroutine(ProgramarIrEscena("6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel()));
		}
		for (int i = 0; i < monstruos.Length; ++i) {
			if (senderTap.gameObject == monstruos[i]) {
				// An active Borrar child means delete mode is on, so the tap deletes the monster
				// instead of opening it.
				if (monstruos[i].transform.Find("Borrar").gameObject.activeInHierarchy) {
					taparGestosMenus.SetActive(true); // se desactiva en ProgramarRefrescarMonstruosMenu()
					DesactivarModoBorrar();
					// The button index is turned back into a monster index by removing the offset.
					GestorPartida.indiceMonstruoUsuarioSel = i - offsetPrimerMonstruo;
					gestorPartida.BorrarMonstruoUsuario(GestorPartida.indiceMonstruoUsuarioSel);

					GameObject.Find("Sonidos/Borrar").GetComponent<AudioSource>().Play();
					ParticleSystem efectoBorrar = GameObject.Find("/Menu/EfectoBorrar").GetComponent<ParticleSystem>();
					efectoBorrar.transform.position = new Vector3(monstruos[i].transform.position.x, monstruos[i].transform.position.y, efectoBorrar.transform.position.z);
					efectoBorrar.Play();
					// The button is hidden at once; the real rebuild happens in the delayed
					// coroutine.
					monstruos[i].SetActive(false);

					StartCoroutine(ProgramarRefrescarMonstruosMenu());

				} else {
					GestorPartida.nivelSel = -1;
					GestorPartida.indiceMonstruoUsuarioSel = i - offsetPrimerMonstruo;
					StartCoroutine(ProgramarIrEscena("6-" + GestorPartida.escenarioSel + "-" + GestorPartida.NombreEscenarioSel()));
				}
			}
		}
	}

	IEnumerator ProgramarRefrescarMonstruosMenu() {
		// The wait gives the sound and particle effect time to play before the layout is rebuilt.
		yield return new WaitForSeconds(1.8f);
		ResetSombrasMenuSeleccionMonstruoUsuario();
		InicializarMenuSeleccionMonstruoUsuario();
		taparGestosMenus.SetActive(false);
	}

	void ResetSombrasMenuSeleccionMonstruoUsuario() {
		for (int i = 0; i < monstruos.Length; ++i) {
			Transform sombrasMonstruo = monstruos[i].transform.Find("IconoMonstruoUsuario").Find("Sombras");
			int ncSombrasMonstruo = sombrasMonstruo.childCount;
			// Index 0 is kept. The rest are deactivated before Destroy because destruction is
			// deferred; the rebuild runs in this same frame and counts only active renderers.
			for (int j = ncSombrasMonstruo-1; j > 0; --j) {
				sombrasMonstruo.GetChild(j).gameObject.SetActive(false);
				Destroy(sombrasMonstruo.GetChild(j).gameObject);
			}
			// Scale and position are reset so the next fit starts from a neutral transform.
			sombrasMonstruo.localScale = Vector3.one;
			sombrasMonstruo.localPosition = Vector3.zero;
		}
	}

	IEnumerator ProgramarIrEscena(string nombreEscena) {
		// Stops tweens registered with id 1 before the scene changes.
		HOTween.Kill(1);
		float duracionFade = 0.5f;
		// The fade lasts duracionFade, and the coroutine waits the same time before loading the
		// scene.
		controlFadeInOut.RealizarFadeIn(-150f, 0f, duracionFade, true, 1f);

		if (nombreEscena == "4-Recibidor (seleccion escenario y tipo juego)") {
			GameObject go = null;
			go = GameObject.Find("/Sonidos/MusicaGeneral");
			if (go != null) {
				go.GetComponent<ControlMusicaGeneral>().FadeOut(duracionFade);
			}
		}
		
		// Only scene names starting with "6-" ask the music controller to check for a change to
		// game music.
		if (nombreEscena.StartsWith("6-")) {
			GameObject go = null;
			go = GameObject.Find("/Sonidos/MusicaGeneral"); 
			if (go != null) {
				go.GetComponent<ControlMusicaGeneral>().RevisarCambioMusicaJuego();
			}
		}

		yield return new WaitForSeconds (duracionFade);

		// Once the general music has faded out during the wait, home music starts just before the
		// scene load.
		if (nombreEscena == "4-Recibidor (seleccion escenario y tipo juego)") {
			GameObject go = null;
			go = GameObject.Find("/Sonidos/MusicaGeneral");
			if (go != null) {
				go.GetComponent<ControlMusicaGeneral>().PlayMusicaHome();
			}
		}

		Application.LoadLevel(nombreEscena);
	}
}
