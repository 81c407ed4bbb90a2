/*
 * Loads the puzzle for the selected scenario and level under /ZonaObjetos and sets up the camera,
 * shadows and energy counts from the puzzle's DatosPuzzle component. Start only runs the preload.
 * IniciarNivelPreCargado must be called afterwards to start the energy menu and the shadow
 * movements that wait for the puzzle to begin. The two energy fields filled during preload are the
 * state the two phases share. CargarSiguienteNivel asks GestorPartida for the next scenario and
 * level, then either reloads in place or fades out and changes scene.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ControlCargarPuzzle : MonoBehaviour {
	
	public ControlFadeInOut controlFadeInOut;
	/// <summary>
	/// When true, the puzzle already placed in the scene is reused and no prefab is loaded.
	/// </summary>
	public bool nivelEscenarioFORZADO;
	private ControlMenuEnergia controlMenuEnergia;
	/// <summary>
	/// Copied from DatosPuzzle during preload; if that component is missing it keeps its previous
	/// value, 0 at first.
	/// </summary>
	private int nivelEnergiaInicial;
	/// <summary>
	/// Number of ControlEnergiaExtra components found under the puzzle at preload time, handed to
	/// the energy menu when the level starts.
	/// </summary>
	private int numTotalEnergiasExtraDelNivel;
	
	/// <summary>
	/// Resolved in Awake so the reference exists before Start preloads and before any caller
	/// reaches IniciarNivelPreCargado.
	/// </summary>
	void Awake() {
		controlMenuEnergia= GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>();
	}
	
	void Start() {
		PreCargarNivelActual();
	}
	    
	private void PreCargarNivelActual() {
		if (nivelEscenarioFORZADO) {
			Debug.LogWarning("*** nivelEscenarioFORZADO=true ***  => Se conserva el puzzle del editor para facilitar pruebas con el");

			GameObject puzzle= GameObject.Find("/ZonaObjetos/Puzzle");

			// Marks every active shadow under Sombras/SombrasOk with DatosInicialesSombraOk before
			// the camera and lights are initialised.
			PonerComponentePosicionInicialEnSombrasOk(puzzle);

			DatosPuzzle dp= puzzle.GetComponent<DatosPuzzle>();
			if (dp==null) {
				Debug.LogError("*** ERROR *** el puzzle que hay en el editor, para el escenario "+GestorPartida.NombreEscenarioSel() + " no tiene componente <DatosPuzzle>. (OBLIGATORIO)");
			}
			else {
				nivelEnergiaInicial= dp.nivelEnergiaInicial;
			}

			// Also activates the drawer, door and cushion groups, so energies hidden inside them
			// are counted.
			numTotalEnergiasExtraDelNivel= ObtenerNumTotalEnergiasExtraDelNivel();

			//inicializo las zonas dinamicas y la camara del escenario en funcion del puzzle q se vaya a usar
			GameObject camaraEscenario3D= GameObject.Find("/Escenario3D/CamaraEscenario3D");
			// The camera setup takes its starting rotation and optional horizontal angle limits
			// from the loaded puzzle's DatosPuzzle.
			camaraEscenario3D.GetComponent<ControlZonasDinamicas>().InicializarZonasDinamicas();
			camaraEscenario3D.GetComponent<ControlMoverCamaraEscenario3D>().IniciarPorPuzzleCargado(dp.rotacionInicialCamaraEscenario3D, dp.forzarAngulosMovimientoHorizontal, dp.minAnguloHorizontalForzado, dp.maxAnguloHorizontalForzado);

			GameObject.Find("/ZonaLinterna/Linterna").GetComponent<ControlRotacionLinterna>().InicializarSombras();
			GameObject.Find("/ZonaObjetos/Directional light").GetComponent<ControlRotacionLuzZonaObjetos>().InicializarSombras();
		}
		else {

			//desactivo de inicio los confetis
			Transform contenedorConfettis= GameObject.Find("/ZonaObjetos").transform.Find("Confeti");
			{
				// Confetti is disabled and its particles cleared, so nothing from a previous win
				// stays visible when a level is reloaded in place.
				contenedorConfettis.gameObject.SetActive(false);
				contenedorConfettis.Find("Confeti1").gameObject.GetComponent<ParticleSystem>().Clear();
				contenedorConfettis.Find("Confeti2").gameObject.GetComponent<ParticleSystem>().Clear();
			}

			//desactivo el objeto de la mano que aparece al rotar la linterna
			{
				GameObject.Find("/ZonaObjetos").transform.Find("Mano").gameObject.SetActive(false);
			}


			// Stops the HOTween animations registered under this id before the old puzzle goes
			// away; the same call runs before a scene change.
			HOTween.Kill(1);


			//haya lo q haya q lo quite antes de cargar el nuevo
			GameObject puzzleObsoleto= GameObject.Find("/ZonaObjetos/Puzzle");
			if (puzzleObsoleto!=null) {
				// The old puzzle is renamed and hidden rather than destroyed here, because Destroy
				// is deferred. Without the rename, later lookups of /ZonaObjetos/Puzzle in this
				// frame could return the old object instead of the new one.
				puzzleObsoleto.name= "PuzzleObsoleto";
				puzzleObsoleto.SetActive(false);
			}

			GameObject puzzle;
			Object containerPrefab;
			// Resource path built from scenario name and level, e.g. scenario "Casa", level 3
			// gives "Puzzles/Casa/Puzzle3".
			containerPrefab = Resources.Load("Puzzles/"+GestorPartida.NombreEscenarioSel()+"/Puzzle"+GestorPartida.nivelSel);
			puzzle= Instantiate(containerPrefab as GameObject);
			puzzle.name= "Puzzle";
			// Shifts the prefab's own position by the ZonaObjetos world position before parenting;
			// setting parent keeps that world position.
			puzzle.transform.Translate(GameObject.Find("ZonaObjetos").transform.position);
			puzzle.transform.parent= GameObject.Find("/ZonaObjetos").transform;

			PonerComponentePosicionInicialEnSombrasOk(puzzle);


			DatosPuzzle dp= puzzle.GetComponent<DatosPuzzle>();
			if (dp==null) {
				Debug.LogError("*** ERROR *** el puzzle "+GestorPartida.nivelSel+" del escenario " + GestorPartida.NombreEscenarioSel() + " no tiene componente <DatosPuzzle>.  (OBLIGATORIO)");
			}
			else {
				nivelEnergiaInicial= dp.nivelEnergiaInicial;
			}

			numTotalEnergiasExtraDelNivel= ObtenerNumTotalEnergiasExtraDelNivel();

			//inicializo las zonas dinamicas y la camara del escenario en funcion del puzzle q se vaya a usar
			GameObject camaraEscenario3D= GameObject.Find("/Escenario3D/CamaraEscenario3D");
			camaraEscenario3D.GetComponent<ControlZonasDinamicas>().InicializarZonasDinamicas();
			camaraEscenario3D.GetComponent<ControlMoverCamaraEscenario3D>().IniciarPorPuzzleCargado(dp.rotacionInicialCamaraEscenario3D, dp.forzarAngulosMovimientoHorizontal, dp.minAnguloHorizontalForzado, dp.maxAnguloHorizontalForzado);

			GameObject.Find("/ZonaLinterna/Linterna").GetComponent<ControlRotacionLinterna>().InicializarSombras();
			GameObject.Find("/ZonaObjetos/Directional light").GetComponent<ControlRotacionLuzZonaObjetos>().InicializarSombras();

			//quito el posible objeto del nivel ya cargado para q NO este en pantalla a + comp
			if (puzzleObsoleto!=null) {
				// The obsolete puzzle is removed only after the new one is fully set up.
				Destroy(puzzleObsoleto);
			}
		}

		//le paso a GestorPartida info sobre el monstruo a montar
		if (GestorPartida.tipoJuegoSel==1) {
			GameObject gestorPartida= GameObject.Find("/GestorPartida");
			gestorPartida.GetComponent<GestorPartida>().CargarPiezasMonstruoUsuario(GestorPartida.indiceMonstruoUsuarioSel, "MonstruosUsuario/Objetos", GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosOk").transform);
		}
	}
	
	public void IniciarNivelPreCargado() {
		// A negative level index skips starting the energy menu and the shadow movements.
		if (GestorPartida.nivelSel>=0) {

			controlMenuEnergia.IniciarMenuEnergia(nivelEnergiaInicial, numTotalEnergiasExtraDelNivel);
			
			//pongo los movimientos en espera (configurados) para empezar al comenzar el puzzle
			ActivarMovimientosSombraEsperanInicioPuzzle();
		}
	}
	
	/// <summary>
	/// Scans both MovimientosAutom and MovimientosAuto under SombrasOk. Only components flagged
	/// EsperarInicioDelPuzzle are triggered here. GetComponentsInChildren skips inactive objects.
	/// </summary>
	private void ActivarMovimientosSombraEsperanInicioPuzzle() {
		
		MovimientosAutom[] movimientosAutomArray;
		movimientosAutomArray= GameObject.Find("/ZonaObjetos/Puzzle/Sombras/SombrasOk").GetComponentsInChildren<MovimientosAutom>();
		for (int i=0; i<movimientosAutomArray.Length; i++) {
			if (movimientosAutomArray[i].EsperarInicioDelPuzzle== true) {
				movimientosAutomArray[i].AplicarMovimiento();
			}
		}
		
		MovimientosAuto[] movimientosAutoArray;
		movimientosAutoArray= GameObject.Find("/ZonaObjetos/Puzzle/Sombras/SombrasOk").GetComponentsInChildren<MovimientosAuto>();
		for (int i=0; i<movimientosAutoArray.Length; i++) {
			if (movimientosAutoArray[i].EsperarInicioDelPuzzle== true) {
				movimientosAutoArray[i].AplicarMovimiento();
			}
		}
		
	}
	
	/// <summary>
	/// Full reload for the current GestorPartida selection: preload, then start immediately.
	/// </summary>
	public void CargarNivelActual() {
		PreCargarNivelActual();
		IniciarNivelPreCargado();
	}
	
	/// <summary>
	/// Returns whether a next level exists. Within the same scenario it reloads in place; otherwise
	/// it fades to another scene.
	/// </summary>
	public bool CargarSiguienteNivel() {

		int escenarioSel;
		int nivelSel;
		bool existeNivel= GameObject.Find("/GestorPartida").GetComponent<GestorPartida>().SiguienteEscenarioNivel(out escenarioSel, out nivelSel);
		if (existeNivel) {

			//cargo el nivel
			if (escenarioSel== GestorPartida.escenarioSel) {
				//llamada a carga del siguiente nivel
				GestorPartida.nivelSel= nivelSel;
				CargarNivelActual();
			}
			else {
				//cambio de escenario => se carga la escena q corresponde
				GestorPartida.escenarioSel= escenarioSel;
				GestorPartida.nivelSel= nivelSel;
				GestorPartida.animacionEntradaEscenarioPorEstarFuera= true;
				// Scene name built from index and scenario name, e.g. index 1 named "Casa" gives
				// "6-1-Casa". The entry-animation flag is set first so that scene can read it.
				StartCoroutine(ProgramarIrEscena("6-"+GestorPartida.escenarioSel+"-"+GestorPartida.NombreEscenarioSel() ));
			}
		}
		else {
			//no queda nivel disponible => salgo al escenario q corresponda

			Debug.Log("No hay siguiente nivel por haber hecho el ultimo de un escenario y haber acabado los de los otro escenarios. Se dirige al recibidor, pero con el siguiente escenario seleccionado");

			//selecciono el siguiente escenario
			GestorPartida.escenarioSel++;
			if (GestorPartida.escenarioSel>= GestorPartida.NumEscenarios() ) {
				GestorPartida.escenarioSel=0;
			}

			StartCoroutine(ProgramarIrEscena("4-Recibidor (seleccion escenario y tipo juego)"));	
		}

		return existeNivel;
	}

	/// <summary>
	/// Fades in over duracionFade and waits the same time, so the scene loads just as the fade
	/// ends.
	/// </summary>
	private IEnumerator ProgramarIrEscena(string nombreEscena) {
		
		HOTween.Kill(1);
		
		float duracionFade= 0.5f;
		controlFadeInOut.RealizarFadeIn(-150.0f,0.0f,duracionFade, true, 1.0f);
		
		yield return new WaitForSeconds(duracionFade);
		
		Application.LoadLevel(nombreEscena);
	}
	
	private void PonerComponentePosicionInicialEnSombrasOk(GameObject puzzle) {
		Transform sombrasOk= puzzle.transform.Find("Sombras").Find("SombrasOk");
		PonerComponentePosicionInicialEnSombras(sombrasOk);
	}
	
	/// <summary>
	/// Recurses into children named "Contenedor"; other active children get the component. Inactive
	/// children, including inactive containers, are skipped entirely.
	/// </summary>
	private void PonerComponentePosicionInicialEnSombras(Transform contenedorSombras) {
		foreach (Transform sombraOTransform in contenedorSombras) {
			if (sombraOTransform.gameObject.activeSelf== true) {
				if (sombraOTransform.gameObject.name!= "Contenedor") {
					sombraOTransform.gameObject.AddComponent<DatosInicialesSombraOk>();
				}
				else {
					PonerComponentePosicionInicialEnSombras(sombraOTransform);//hay mas sombras ocultas en este contenedor => busco recursivamente
				}
			}
		}
	}
	
	private int ObtenerNumTotalEnergiasExtraDelNivel() {
		
		GameObject elementosEscenario3DSel;
		
		elementosEscenario3DSel= GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCajones");

		if (elementosEscenario3DSel!=null ) {
			foreach (Transform elemento3DTransform in elementosEscenario3DSel.transform) {
				elemento3DTransform.gameObject.SetActive(true);
			}
		}
		
		elementosEscenario3DSel= GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosPuertas");
		if (elementosEscenario3DSel!=null ) {
			foreach (Transform elemento3DTransform in elementosEscenario3DSel.transform) {
				elemento3DTransform.gameObject.SetActive(true);
			}
		}
		
		elementosEscenario3DSel= GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCojines");
		if (elementosEscenario3DSel!=null ) {
			foreach (Transform elemento3DTransform in elementosEscenario3DSel.transform) {
				elemento3DTransform.gameObject.SetActive(true);
			}
		}
		
		// Counts only after the groups above are activated, since GetComponentsInChildren ignores
		// inactive objects by default.
		ControlEnergiaExtra[] energiaExtraArray= GameObject.Find("/ZonaObjetos/Puzzle").transform.GetComponentsInChildren<ControlEnergiaExtra>();
		
		return energiaExtraArray.Length;
	}
}
