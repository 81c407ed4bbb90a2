/*
 * Lets the player take a piece from the 3D scene onto the puzzle and either fit it onto a matching
 * "ok" shadow or send it back, driven by TouchScript press, release, pan and rotate gestures.
 * Awake and Start find the cameras, then IniciarControlPiezaPuzzle records the piece's resting
 * transform, indexes its matching shadows, builds a "ko" shadow copy and subscribes the gesture
 * handlers. The handlers set flags such as gestoActivo, buscarPosDedo, revisarVolverEscenario3D
 * and revisarVolverDestinoOk, and Update moves the piece each frame according to them. When
 * GestorPartida.tipoJuegoSel is 0 a match snaps the piece into ObjetosOk and may end the puzzle;
 * otherwise a clone stays in the scene and the released piece stays in ObjetosOk or is destroyed.
 * HOTween tweens and coroutines time the shadow, container, scale and end-of-puzzle animations.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using Holoville.HOTween;

public class ControlPiezaPuzzle : MonoBehaviour {

    /// <summary>
    /// Number of equivalent orientations about z. ComprobarPiezaPosOk turns a candidate shadow by
    /// 360 / simetriasRotacion degrees (integer division) up to this many times while looking for
    /// an angle match.
    /// </summary>
    public int simetriasRotacion = 1;
    /// <summary>
    /// Base value that IniciarControlPiezaPuzzle multiplies by
    /// DatosPuzzle.factorIncrementoEscalaEscenarioPuzzle. The puzzle-side scale is 0.19 times the
    /// result, so a factor of 1 with an increment of 1.5 gives 0.285.
    /// </summary>
    public float factorEscalaEscenarioPuzzle = 1;
    /// <summary>
    /// Z angle in degrees that the piece takes when it enters the puzzle. The value -1 means the
    /// piece keeps its current z angle instead. CambiosPorGravedad can replace it.
    /// </summary>
    public float rotacionForzada = -1f;

    /// <summary>
    /// Pieces whose resting pose changes when this piece is picked up. Entry i is paired with entry
    /// i of each of the three arrays below, so each of those needs at least as many entries as this
    /// one.
    /// </summary>
    public ControlPiezaPuzzle[] afectadosPorGravedad;
    public Vector3[] nuevaPosInicialPorGravedad;
    public Vector3[] nuevaRotacionInicialPorGravedad;
    public float[] nuevaRotacionForzada;

    /// <summary>
    /// Set only by ComprobarPuzzleCompletado, on the piece whose placement left no active ok
    /// shadow. That piece alone runs the end-of-puzzle actions.
    /// </summary>
    private bool puzzleCompletado;

    private int numLayerObjetosEscenario;

    /// <summary>
    /// Layer given to the piece and to its first two child levels while it is in the puzzle.
    /// Comparing the layer against this value is how the piece tells whether it is in the puzzle or
    /// in the scene.
    /// </summary>
    private int numLayerObjetosPuzzle = 9;

    /// <summary>
    /// Copy of the piece that keeps only its Transform and renderers, parented under
    /// Puzzle/Sombras/SombrasKo. It follows the piece's x, y and rotation, and it is what
    /// ComprobarPiezaPosOk compares with the ok shadows.
    /// </summary>
    private Transform sombraKoObjeto;
    private bool forzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle;

    private Transform transformSombrasOk;
    /// <summary>
    /// Active ok shadows whose name equals this piece's name, including those nested in
    /// "Contenedor" objects. sombraOkObjeto holds the one that was matched.
    /// </summary>
    private Transform[] sombrasOkObjeto;
    private Transform sombraOkObjeto;

    /// <summary>
    /// Target local pose inside ObjetosOk, read from the matched shadow's DatosInicialesSombraOk.
    /// Update eases the piece toward it while revisarVolverDestinoOk is set.
    /// </summary>
    private Vector3 destinoOk;
    private Quaternion rotacionOk;
    /// <summary>
    /// Set on a match so that the rest of the current pan no longer moves the piece. It is cleared
    /// when the next pan begins.
    /// </summary>
    private bool forzarFinPan;

    private bool objetoEstaColocadoOk = false;

    /// <summary>
    /// Update reads both flags. revisarVolverDestinoOk pulls a placed piece toward destinoOk, and
    /// revisarVolverEscenario3D eases a released, unplaced piece back toward
    /// posLocalDestinoVolverEscenario3D.
    /// </summary>
    private bool revisarVolverDestinoOk = false;
    private bool revisarVolverEscenario3D = false;
	private float tiempoAcumuladoRevisarVolverEscenario3D = 0;
	/// <summary>
	/// Seconds after release during which the enlarged collider stays, so a returning piece can
	/// still be pressed again. A non-negative forzar value replaces it in
	/// IniciarControlPiezaPuzzle; the forzar field for the initial smoothing below works the same
	/// way.
	/// </summary>
	private float maxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca = 0.15f;
	public float forzarMaxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca = -1f;
	private float suavizadoInicialVolverEscenario3D = 1;
	public float forzarSuavizadoInicialVolverEscenario3D = -1f;
	/// <summary>
	/// Current lerp speed of the return. It starts at suavizadoInicialVolverEscenario3D and Update
	/// increases it on every frame.
	/// </summary>
	private float suavizadoVolverEscenario3D;
    private float suavizadoVolverDestinoOk = 6;
    /// <summary>
    /// Pick-up point at drag depth, set in ObjetoDeEscenarioAPuzzle. AsignarZVolverEscenario later
    /// replaces only its z.
    /// </summary>
    private Vector3 posLocalDestinoVolverEscenario3D;

    /// <summary>
    /// Local pose under the original parent, restored when a return finishes. CambiosPorGravedad
    /// can overwrite the position and rotation. For a clone, the scale comes from
    /// EfectoReponerObjetoClonadoEnEscenario rather than from the transform.
    /// </summary>
    private Vector3 piezaEnSuContenedor_PosInicial;
    private Quaternion piezaEnSuContenedor_RotacionInicial;
    private Vector3 piezaEnSuContenedor_EscalaInicial;

    /// <summary>
    /// Root BoxCollider. Its size is zero at rest and (20, 20, 2) while the piece is held, and its
    /// enabled flag decides whether onPress reacts at all.
    /// </summary>
    private BoxCollider colliderParaRotacionObjeto;

    public bool comprobarRotacion = true;

    /// <summary>
    /// Upward offset, in local units, that places the piece above the touch point. It is computed
    /// in CalcularDistanciaVerticalSobreDedo.
    /// </summary>
    private float distanciaVerticalSobreDedo;

    /// <summary>
    /// True from the first recognized press until a release that leaves no touches. While it is
    /// false, pan, rotate, Update's drag easing and the match test do nothing.
    /// </summary>
    private bool gestoActivo = false;
    private bool buscarPosDedo = false;
    private float suavizadoBuscarPosDedo = 5;
    /// <summary>
    /// Distance the piece still has to travel toward the finger. Update consumes it while
    /// buscarPosDedo is set.
    /// </summary>
    private Vector3 offsetPosDedo;

    private Camera camaraPuzzle;
    /// <summary>
    /// Drag depth. IniciarControlPiezaPuzzle divides it by the ObjetosEscenario3D scale, so that it
    /// can be used as a local z.
    /// </summary>
    private float zPiezaSel = -490;

    /// <summary>
    /// Set by an extra press during an active gesture. Together with ultimoNumeroDeToquesEnPan, it
    /// makes the pan anchor again to the first remaining touch.
    /// </summary>
    private bool revisarRepescarObjetoPuzzleEnPanPorNuevoPress = false;
    private int ultimoNumeroDeToquesEnPan = 0;

    private Vector3 panSobreElPrimerToquePositionActualObjeto;
    private Vector3 panSobreElPrimerToquePositionAnteriorObjeto;
    private Vector3 panSobreElPrimerToqueWorldDeltaPosition;

    /// <summary>
    /// Parent the piece goes back to when a return to the scene finishes.
    /// </summary>
    private Transform transformParentRealPieza;
    private Transform transformObjetosEscenario3D;
    private float zoomObjetosEscenario3D;
    private Transform transformObjetosOk;
    private float zoomObjetosOk;

    /// <summary>
    /// Read before the ko shadow is shown or moved during pan and rotate.
    /// </summary>
    private bool reposicionandoPuzzle = false;

    /// <summary>
    /// True on a clone left in the scene from EfectoReponerObjetoClonadoEnEscenario until
    /// FinAccionMostrarPorFinOtraActivaEnPuzzle. It also stops IniciarControlPiezaPuzzle from
    /// scaling the factor a second time or reading the clone's zero scale.
    /// </summary>
    private bool efectoReponerObjetoClonadoActivo = false;

    /// <summary>
    /// Current hide and show sequences. Starting either one kills both, so the two never animate
    /// the same piece at the same time.
    /// </summary>
    private Sequence sequenceOcultarPorOtraActivaEnPuzzle;
    private Sequence sequenceMostrarPorFinOtraActivaEnPuzzle;

    private ControlMoverCamaraEscenario3D controlMoverCamaraEscenario3D;

    private ParticleSystem murcielagos;

    /// <summary>
    /// Replaces the resting pose and the forced angle. If the piece is still on the scene layer it
    /// moves to the new pose at once; otherwise the new pose is applied only when the piece later
    /// returns.
    /// </summary>
    public void CambiosPorGravedad(Vector3 nuevaPosInicial, Vector3 nuevaRotacionInicial, float nuevaRotacionForzada){

        piezaEnSuContenedor_PosInicial = nuevaPosInicial;
        piezaEnSuContenedor_RotacionInicial = Quaternion.Euler(nuevaRotacionInicial);
        rotacionForzada = nuevaRotacionForzada;
        if (gameObject.layer == numLayerObjetosEscenario){
            transform.localPosition = piezaEnSuContenedor_PosInicial;
            transform.localRotation = piezaEnSuContenedor_RotacionInicial;
        }

    }

    /// <summary>
    /// Called on each qualifying press when tipoJuegoSel is 0. It passes entry i of each parallel
    /// array to afectadosPorGravedad[i].
    /// </summary>
    private void RevisarSiProvocaCambiosPorGravedad(){

        for (int i = 0; i < afectadosPorGravedad.Length; i++) {
            afectadosPorGravedad[i].CambiosPorGravedad(nuevaPosInicialPorGravedad[i], nuevaRotacionInicialPorGravedad[i], nuevaRotacionForzada[i]);
        }

    }

    private void Awake(){

        // A name starting with "boton" is expected to have 2 symmetries. A name starting with
        // "cubo", other than cubo-playa and its clone, is expected to have 4. Any mismatch is only
        // logged as an error.
        if (gameObject.name.Length >= 5 && gameObject.name.Substring(0, 5) == "boton" && simetriasRotacion != 2){
            Debug.LogError("*** ERROR *** " + transform.parent.parent.parent.name + " -> " + gameObject.name + " simetriasRotacion=" + simetriasRotacion);
        }
        if (gameObject.name.Length >= 4 && gameObject.name.Substring(0, 4) == "cubo" && gameObject.name != "cubo-playa" && gameObject.name != "cubo-playa(Clone)" && simetriasRotacion != 4){
            Debug.LogError("*** ERROR *** " + transform.parent.parent.parent.name + " -> " + gameObject.name + " simetriasRotacion=" + simetriasRotacion);
        }

        GameObject camaraPuzzleObj = GameObject.Find("/ZonaObjetos/CamaraPuzzle");
        if (camaraPuzzleObj != null){
            camaraPuzzle = camaraPuzzleObj.GetComponent<Camera>();
        }
        GameObject escenario3DObj = GameObject.Find("/Escenario3D/CamaraEscenario3D");
        if (escenario3DObj != null){
            controlMoverCamaraEscenario3D = escenario3DObj.GetComponent<ControlMoverCamaraEscenario3D>();
        }
    
    }

	/// <summary>
	/// If either object was not found, IniciarControlPiezaPuzzle never runs. No gesture handlers
	/// are then subscribed and the piece stays inert.
	/// </summary>
	void Start () {
        if (camaraPuzzle != null && controlMoverCamaraEscenario3D != null){
            IniciarControlPiezaPuzzle();
        }
    }

    /// <summary>
    /// Has effect only if called before Start, because IniciarControlPiezaPuzzle reads the flag
    /// just once.
    /// </summary>
    public void ForzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle(){
        forzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle = true;
    }

    private void IniciarControlPiezaPuzzle(){

        DatosPuzzle datosPuzzle = GameObject.Find("/ZonaObjetos/Puzzle").GetComponent<DatosPuzzle>();
     
        // The inspector value is a base that the puzzle-wide factor scales. A clone left in the
        // scene by ObjetoDeEscenarioAPuzzle already carries the scaled value, so it is not scaled
        // again.
        if (! efectoReponerObjetoClonadoActivo){
            // Scales the factor in place, so it must run only once per piece; the
            // efectoReponerObjetoClonadoActivo check above keeps a clone from scaling it again.
            factorEscalaEscenarioPuzzle *= datosPuzzle.factorIncrementoEscalaEscenarioPuzzle;
        }
     
        if (forzarMaxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca >= 0){
            maxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca = forzarMaxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca;
        }
        if (forzarSuavizadoInicialVolverEscenario3D >= 0){
        	suavizadoInicialVolverEscenario3D = forzarSuavizadoInicialVolverEscenario3D;
		}
		
		
		// The resting pose is recorded before any reparenting. A clone skips reading its scale,
		// because it is zero while hidden; EfectoReponerObjetoClonadoEnEscenario has already
		// stored the real value.
		piezaEnSuContenedor_PosInicial = transform.localPosition;
		piezaEnSuContenedor_RotacionInicial = transform.localRotation;
        if (! efectoReponerObjetoClonadoActivo){
            piezaEnSuContenedor_EscalaInicial = transform.localScale;
        }
		
		
		transformParentRealPieza = transform.parent;
        transformObjetosEscenario3D = GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D").transform;
		zoomObjetosEscenario3D = transformObjetosEscenario3D.localScale.x;

        transformObjetosOk = GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosOk").transform;
        zoomObjetosOk = transformObjetosOk.localScale.x;

        transformSombrasOk = GameObject.Find("/ZonaObjetos/Puzzle/Sombras/SombrasOk").transform;
		// Two passes with the same matching rule. The first pass counts matches to size the array,
		// and the second fills it and returns how many it stored.
		int numSombras = contabilizarSombrasCompatiblesConPieza(transformSombrasOk);
        sombrasOkObjeto = new Transform[numSombras];
        numSombras = indexarSombrasCompatiblesConPieza(transformSombrasOk, 0);

        // The ko shadow starts hidden unless
        // ForzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle was called earlier.
        GenerarSombraKoObjeto();
        if (forzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle){
            ActualizarSombra();
            sombraKoObjeto.gameObject.SetActive(true);
        } else {
            sombraKoObjeto.gameObject.SetActive(false);
        }

        murcielagos = GameObject.Find("/ZonaObjetos/Murcielagos").GetComponent<ParticleSystem>();

        PressGesture gesturePress = GetComponent<PressGesture>();
        gesturePress.StateChanged += onPress;

        ReleaseGesture gestureRelease = GetComponent<ReleaseGesture>();
        gestureRelease.StateChanged += onRelease;

        SimplePanGesture gestureSimplePan = GetComponent<SimplePanGesture>();  
        gestureSimplePan.StateChanged += SimplePanOnStateChanged;

        SimpleRotateGesture gestureSimpleRotate = GetComponent<SimpleRotateGesture>();
        gestureSimpleRotate.StateChanged += onSimpleRotateStateChanged;

        // The root collider is set to zero size but stays enabled. onPress still reacts, but the
        // enlarged catch area exists only while the piece is held.
        colliderParaRotacionObjeto = transform.GetComponent<Collider>() as BoxCollider;
        colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
        colliderParaRotacionObjeto.enabled = true;

        CalcularDistanciaVerticalSobreDedo();
        // Converts the drag depth into ObjetosEscenario3D local units. With a container scale of
        // 2, -490 becomes -245.
        zPiezaSel = zPiezaSel / zoomObjetosEscenario3D;

	}

    /// <summary>
    /// Counts active children that have this piece's name. It recurses into active children named
    /// "Contenedor", and skips inactive containers along with everything under them.
    /// </summary>
    private int contabilizarSombrasCompatiblesConPieza(Transform contenedorSombras){

        int numSombrasCompatibles = 0;

        foreach (Transform child in contenedorSombras){
            if (child.gameObject.name == gameObject.name && child.gameObject.activeSelf == true){
                numSombrasCompatibles += 1;
            } else if (child.gameObject.name == "Contenedor" && child.gameObject.activeSelf == true){
                numSombrasCompatibles += contabilizarSombrasCompatiblesConPieza(child);
            }
        }

        return numSombrasCompatibles;

    }

    /// <summary>
    /// Walks the tree in the same order and by the same rule as
    /// contabilizarSombrasCompatiblesConPieza. It stores each match at the next index and returns
    /// the index after the last match stored, so the two walks must stay in step with the array
    /// size.
    /// </summary>
    private int indexarSombrasCompatiblesConPieza(Transform contenedorSombras, int indiceSigSombra){

        foreach (Transform child in contenedorSombras){
            if (child.gameObject.name == gameObject.name && child.gameObject.activeSelf == true){
                sombrasOkObjeto[indiceSigSombra] = child;
                indiceSigSombra += 1;
            } else if (child.gameObject.name == "Contenedor" && child.gameObject.activeSelf == true){
                indiceSigSombra = indexarSombrasCompatiblesConPieza(child, indiceSigSombra);
            }
        }

        return indiceSigSombra;
    
    }

    private void GenerarSombraKoObjeto(){

        // Generamos una copia de la pieza
        GameObject nuevaSombraKoObjeto = Object.Instantiate(gameObject);
        // Removes "(Clone)" so that the copy keeps the piece's name.
        nuevaSombraKoObjeto.transform.name = nuevaSombraKoObjeto.transform.name.Replace ("(Clone)", string.Empty);

        sombraKoObjeto = nuevaSombraKoObjeto.transform;
        // Uses a relative path, so it only needs a Puzzle/Sombras/SombrasKo chain somewhere in the
        // hierarchy.
        sombraKoObjeto.parent = GameObject.Find("Puzzle/Sombras/SombrasKo").transform;

        // Una vez generado los objetos, procedemos a destruir y anular los scripts y los colliders
        Component[] scriptsEnLaSombra = nuevaSombraKoObjeto.GetComponents<Component>();
        // Destroys every component on the root except its Transform, including this script, so the
        // copy has no behaviour of its own. Destroy takes effect at the end of the frame.
        foreach (Component scriptEnLaSombra in scriptsEnLaSombra){
            if (scriptEnLaSombra.GetType().ToString() != "UnityEngine.Transform"){
                Destroy(scriptEnLaSombra);
            }
        }
        // Colliders on the root were already removed by the loop above, so this loop removes only
        // those on descendants.
        Component[] collidersEnLaSombra = nuevaSombraKoObjeto.GetComponentsInChildren<Collider>();
        for (int i = 0; i < collidersEnLaSombra.Length; i++) {
            if (collidersEnLaSombra[i].transform != nuevaSombraKoObjeto.transform){
                Destroy(collidersEnLaSombra[i]);
            }
        }

        // Asignamos las nuevas capas
        nuevaSombraKoObjeto.layer = numLayerObjetosPuzzle;
        // Only the first two child levels get the puzzle layer and the Materials/sombras material.
        // Deeper descendants keep their own layer and material.
        foreach (Transform child1 in sombraKoObjeto){
            child1.gameObject.layer = numLayerObjetosPuzzle;
            if (child1.GetComponent<Renderer>() != null){
                child1.GetComponent<Renderer>().material = Resources.Load("Materials/sombras") as Material;
            }
            foreach (Transform child2 in child1){
                child2.gameObject.layer = numLayerObjetosPuzzle;
                if (child2.GetComponent<Renderer>() != null){
                    child2.GetComponent<Renderer>().material = Resources.Load("Materials/sombras") as Material;
                }
            }
        }

        // Ajustamos los parámetros de posición y tamaño para que la sombra coincida en posición y tamaño
        sombraKoObjeto.localPosition = new Vector3(0, 0, 0);
        // Puts the shadow at the container's origin with identity world rotation and scale 0.19
        // times the factor. ObjetoDeEscenarioAPuzzle gives the piece the same scale.
        sombraKoObjeto.rotation = Quaternion.Euler(0, 0, 0);
        sombraKoObjeto.localScale = new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle);

    }
	
	/// <summary>
	/// Copies the piece's local x and y onto the shadow with z set to 0. The numbers are copied as
	/// they are, even though the piece and the shadow have different parents.
	/// </summary>
	private void ColocarSombraKoObjetoRespectoContenedorObjetosOk(){

        sombraKoObjeto.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

    }
   
    void Update () {

        // The match test runs on every frame of a drag, but only when tipoJuegoSel is 0.
        if (gestoActivo==true && GestorPartida.tipoJuegoSel == 0){
			ComprobarPiezaPosOk();
		}
		
		// Diagnostic only. A clone that is still hidden should have none of these four flags set,
		// and any that are set get logged.
		if (efectoReponerObjetoClonadoActivo == true){
			if (revisarVolverEscenario3D == true || objetoEstaColocadoOk == true || gestoActivo == true || buscarPosDedo == true){
				Debug.LogError("Update() => revisarVolverEscenario3D=" + revisarVolverEscenario3D);
				Debug.LogError("Update() => objetoEstaColocadoOk=" + objetoEstaColocadoOk);
				Debug.LogError("Update() => gestoActivo=" + gestoActivo);
				Debug.LogError("Update() => buscarPosDedo=" + buscarPosDedo);
			}
		}
		
		if (objetoEstaColocadoOk == true && revisarVolverDestinoOk == true){
			// The lerp factor is deltaTime times 6, so at 60 fps the piece covers about 10% of the
			// remaining gap each frame. The hidden ok shadow follows along, and the pose snaps
			// exactly once it is within 0.001 and under 1°.
			transform.localPosition = Vector3.Lerp(transform.localPosition, destinoOk, Time.deltaTime * suavizadoVolverDestinoOk);
            sombraOkObjeto.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
			transform.localRotation = Quaternion.Lerp(transform.localRotation, rotacionOk, Time.deltaTime * suavizadoVolverDestinoOk);
			sombraOkObjeto.localRotation = transform.localRotation;
			if (Vector3.Distance(transform.localPosition, destinoOk) < 0.001f && Quaternion.Angle(transform.localRotation, rotacionOk) < 1){
				transform.localPosition = destinoOk;
				transform.localRotation = rotacionOk;
				revisarVolverDestinoOk = false;
			}
		}
        if (revisarVolverEscenario3D == true){
            transform.localPosition = Vector3.Lerp(transform.localPosition, posLocalDestinoVolverEscenario3D, Time.deltaTime * suavizadoVolverEscenario3D);
            ActualizarSombra();
            // The speed grows by 7·deltaTime of itself on each frame, which is roughly e^(7t).
            // Starting from 1 at 60 fps, it is close to 27 after half a second, so the return
            // keeps speeding up.
            suavizadoVolverEscenario3D = suavizadoVolverEscenario3D + (suavizadoVolverEscenario3D * 7 * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, posLocalDestinoVolverEscenario3D) < 0.01f){
                // Finalizado el posicionamiento
                sombraKoObjeto.gameObject.SetActive(false);
                // On arrival the shadow is hidden, the collider shrunk, and the resting parent,
                // pose and scale restored. The scene layer is restored on two child levels, then
                // the camera is unlocked and the return flag cleared.
                colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
                transform.parent = transformParentRealPieza;
                transform.localPosition = piezaEnSuContenedor_PosInicial;
                transform.localRotation = piezaEnSuContenedor_RotacionInicial;
                transform.localScale = piezaEnSuContenedor_EscalaInicial;
                gameObject.layer = numLayerObjetosEscenario;
                foreach (Transform level2child in transform){
                    level2child.gameObject.layer = numLayerObjetosEscenario;
                    foreach (Transform level3child in level2child){
                        level3child.gameObject.layer = numLayerObjetosEscenario;
                    }
                }
                controlMoverCamaraEscenario3D.liberarBloqueoMovimientoEnEscenario3D(0f);
                revisarVolverEscenario3D = false;
            } else {
                // During the first maxTiempo… seconds of the return (0.15 by default), the
                // enlarged collider stays, so a new press can catch the piece again (onPress). After
                // that the collider is shrunk to zero.
                tiempoAcumuladoRevisarVolverEscenario3D += Time.deltaTime;
                if (tiempoAcumuladoRevisarVolverEscenario3D > maxTiempoAcumuladoRevisarVolverEscenario3DPermitiendoRepesca){
                    colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
                }
            }
        }
        if (gestoActivo == true && buscarPosDedo == true) {
			// Efecto de amortiguación
			Vector3 velocidad = Vector3.Lerp(Vector3.zero, offsetPosDedo, Time.deltaTime * suavizadoBuscarPosDedo);
			// Each frame the piece moves by deltaTime times 5 of the remaining offset, and the
			// offset shrinks by the same amount. With an offset of 0.1 at 60 fps, the piece moves
			// about 0.0083 and leaves 0.0917. Below 0.001 the remainder is added at once.
			transform.localPosition = transform.localPosition + velocidad;
			offsetPosDedo = offsetPosDedo - velocidad;
			if (Vector3.Distance(Vector3.zero, offsetPosDedo) < 0.001){
				transform.localPosition = transform.localPosition + offsetPosDedo;
				buscarPosDedo = false;
			}
			ColocarSombraKoObjetoRespectoContenedorObjetosOk();
		}

	}
  
    private void onPress(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs){
        // DesactivarCollidersPiezaPuzzle also disables this root collider, and while it is
        // disabled every press is ignored.
        if(colliderParaRotacionObjeto.enabled == true){
            var gesture = (PressGesture)sender;
            if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized){
                // A press while a gesture is already active is a second finger. The else branch
                // flags it so the pan anchors to the first touch again.
                if (gestoActivo == false){
                    gestoActivo = true;
                    if (GestorPartida.tipoJuegoSel == 0){
                        if (objetoEstaColocadoOk == false){
                            // A piece that is already placed keeps its zero-size collider. Only an
                            // unplaced piece gets the enlarged catch area.
                            colliderParaRotacionObjeto.size = new Vector3(20, 20, 2);
                        }
                        if (revisarVolverEscenario3D == true) {
                            // La pieza estaba yendo a los objetos de escenario 3D. Se repesca.
                            revisarVolverEscenario3D = false;
                            RepescarObjetoPuzzle(gesture.ScreenPosition);
                            sombraKoObjeto.gameObject.SetActive(true);
                            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
                       } else {
                            // La pieza seleccionada no estaba en el puzzle. Se desplaza a la altura de los otros objetos del puzzle
                            ObjetoDeEscenarioAPuzzle(gesture.ScreenPosition);
                            // Runs on every press that is not catching a returning piece,
                            // including presses where ObjetoDeEscenarioAPuzzle finds the piece
                            // already on the puzzle layer and does nothing.
                            RevisarSiProvocaCambiosPorGravedad();
                        }
                    } else {
                        if (gameObject.layer != numLayerObjetosPuzzle){
                            // No está en el puzzle
                            ObjetoDeEscenarioAPuzzle(gesture.ScreenPosition);
                        } else {
                            // Está en el puzzle
                            controlMoverCamaraEscenario3D.bloquearMovimientoEnEscenario3D();
                            RepescarObjetoPuzzle(gesture.ScreenPosition);
                            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
                        }
                        // In this mode the collider is enlarged in both branches. The puzzle
                        // shadows then move, and every piece under ObjetosEscenario3D starts
                        // hiding.
                        colliderParaRotacionObjeto.size = new Vector3(20, 20, 2);
                        ReposicionarPuzzleModoColocarObjetosMontarMonstruo();
                        OcultarObjetosEscenario3DPorOtraActivaEnPuzzle();
                    }
                } else {
                    revisarRepescarObjetoPuzzleEnPanPorNuevoPress = true;
                }
            }
        }
    }

    private void onRelease(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs){
        if (gestoActivo == true){
            var gesture = (ReleaseGesture)sender;
            if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized
                && gesture.ActiveTouches.Count == 0){
                if (GestorPartida.tipoJuegoSel == 0){
                    ObjetoDePuzzleAEscenario();
                } else {
                    MostrarObjetosEscenario3DPorFinOtraActivaEnPuzzle();
                    colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
                    controlMoverCamaraEscenario3D.liberarBloqueoMovimientoEnEscenario3D(0f);
                    transformObjetosOk.Find("ZonaMovimientoObjetos").gameObject.SetActive(false);
                    // The distance is measured in ObjetosOk local x and y. A piece at (0.08, 0.07)
                    // is about 0.106 from the origin, which is past 0.102, so it is destroyed.
                    if (Vector2.Distance(new Vector2(0, 0), new Vector2(transform.localPosition.x, transform.localPosition.y)) > 0.102f){
                        // La pieza pasa a estar en la zona de objetos 3D y se elimina la sombra
                        StartCoroutine(ProgramarDestruirPieza());
                        // Reparenting happens before
                        // ReposicionarObjetosOkSegunObjetosMontarMonstruo, so a piece being
                        // destroyed is no longer counted among the ObjetosOk pieces that method
                        // measures.
                        transform.parent = transformObjetosEscenario3D;
                    } else {
                        // La pieza vuelve a colocarse en el contenedor de objetos ok
                    }
                    ReposicionarObjetosOkSegunObjetosMontarMonstruo(true);
                }
                gestoActivo = false;
            }
        }
    }

    private void SimplePanOnStateChanged(object sender, GestureStateChangeEventArgs e){
        if (gestoActivo == true){
            switch(e.State){
                case Gesture.GestureState.Began:
                case Gesture.GestureState.Changed:
                    var gesturePan = (SimplePanGesture)sender;

	                if (e.State == Gesture.GestureState.Began){
	                    forzarFinPan = false;
	                    // The touch count is recorded at Began, so a later drop, such as from 2 to
	                    // 1, can be detected below.
	                    ultimoNumeroDeToquesEnPan = gesturePan.ActiveTouches.Count;
	                }

                    // A new press or a lifted finger moves the anchor to the first remaining
                    // touch. RepescarObjetoPuzzle then eases the piece back under that touch.
                    if (revisarRepescarObjetoPuzzleEnPanPorNuevoPress == true || ultimoNumeroDeToquesEnPan > gesturePan.ActiveTouches.Count){
                        RepescarObjetoPuzzle(gesturePan.ActiveTouches[0].Position);
				        revisarRepescarObjetoPuzzleEnPanPorNuevoPress = false;
                        ultimoNumeroDeToquesEnPan = gesturePan.ActiveTouches.Count;
                    }

                    panSobreElPrimerToquePositionActualObjeto = gesturePan.ActiveTouches[0].Position;
                    panSobreElPrimerToquePositionAnteriorObjeto = gesturePan.ActiveTouches[0].PreviousPosition;

                    // Both touch positions are projected at screen depth 0 and subtracted to get a
                    // world delta. Dividing by the container scale turns that into a local step:
                    // 0.02 with a scale of 2 gives 0.01.
                    panSobreElPrimerToqueWorldDeltaPosition = camaraPuzzle.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionActualObjeto.x, panSobreElPrimerToquePositionActualObjeto.y, 0)) - camaraPuzzle.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionAnteriorObjeto.x, panSobreElPrimerToquePositionAnteriorObjeto.y, 0)); 

                    if (forzarFinPan == false){
                        if (GestorPartida.tipoJuegoSel == 0){
                            transform.localPosition = transform.localPosition + (panSobreElPrimerToqueWorldDeltaPosition / zoomObjetosEscenario3D);
                        } else {
                            transform.localPosition = transform.localPosition + (panSobreElPrimerToqueWorldDeltaPosition / zoomObjetosOk);
                        }
                        // When forzarFinPan is clear, a pan can still move a placed piece. Setting
                        // revisarVolverDestinoOk makes Update pull it back to destinoOk.
                        if(objetoEstaColocadoOk == true){
                            // cuando se ha colocado de manera correcta la pieza ya no podemos desplazar manualmente la pieza
                            revisarVolverDestinoOk = true;
                            sombraOkObjeto.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
                        } else {
                            if (reposicionandoPuzzle == false){
                                sombraKoObjeto.gameObject.SetActive(true);
                                ColocarSombraKoObjetoRespectoContenedorObjetosOk();
                            }
                        }
                    }
                    break;
                case Gesture.GestureState.Ended:
                case Gesture.GestureState.Failed:
                    break;
            }
        }
    }

    private void onSimpleRotateStateChanged(object sender, GestureStateChangeEventArgs e)
    {
        if (gestoActivo == true) {
            switch(e.State){
                case Gesture.GestureState.Began:
                case Gesture.GestureState.Changed:
                    if (objetoEstaColocadoOk == false){
                        var gestureRotate = (SimpleRotateGesture)sender;
                        if (reposicionandoPuzzle == false){
                            sombraKoObjeto.gameObject.SetActive(true);
                            // Changes of 0.01 or less are ignored. The piece turns around its own
                            // pivot about world z, and the shadow copies the resulting local
                            // rotation.
                            if (Mathf.Abs(gestureRotate.DeltaRotation) > 0.01f){
                                transform.RotateAround(transform.position, Vector3.forward, gestureRotate.DeltaRotation);
                                sombraKoObjeto.localRotation = transform.localRotation;
                                ColocarSombraKoObjetoRespectoContenedorObjetosOk();
						    }
                        }
                    }
                    break;
            }
        }
    }

    private void RepescarObjetoPuzzle(Vector2 posDelToqueEnPantalla){
		
        // calculamos en qué posición estaría el dedo sobre la pieza para saber la posición del dedo en el puzzle               
        Vector3 auxPosAnterior = transform.position;
        // The piece is moved to the touch point for a moment, only to read that point in local
        // coordinates, and its old position is then restored. Example: a piece at local (0.2, 0.1)
        // touched at (0.25, 0.05) with a lift of 0.03 gets offset (0.05, -0.02, 0), which Update
        // then eases in.
        Vector3 auxLocalPosAnterior = transform.localPosition;
        transform.position = camaraPuzzle.ScreenToWorldPoint(new Vector3(posDelToqueEnPantalla.x, posDelToqueEnPantalla.y, 0));
        buscarPosDedo = true;
        offsetPosDedo = new Vector3(transform.localPosition.x, transform.localPosition.y + distanciaVerticalSobreDedo, auxLocalPosAnterior.z) - auxLocalPosAnterior;
        transform.position = auxPosAnterior;

        // With tipoJuegoSel 1 the piece is moved to the lowest z in ObjetosOk; otherwise it goes
        // to drag depth.
        if (GestorPartida.tipoJuegoSel == 1){
            ReasignarMaxZObjetosOk();
        } else {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, zPiezaSel);
        }

    }
	
	private void ObjetoDeEscenarioAPuzzle(Vector2 posDelToqueEnPantalla){
        // Does nothing when the piece is already on the puzzle layer, so a second press never
        // reparents it again.
        if (gameObject.layer != numLayerObjetosPuzzle){

            if (GestorPartida.tipoJuegoSel == 1){
                // With tipoJuegoSel 1 a clone takes the piece's place in the scene.
                // EfectoReponerObjetoClonadoEnEscenario is called right after Instantiate, before
                // the clone's Start, so the clone's initialisation already sees the hidden state.
                GameObject nuevaPieza = Object.Instantiate(gameObject, transform.position, transform.rotation);
                nuevaPieza.transform.parent = transform.parent;
                nuevaPieza.transform.localScale = piezaEnSuContenedor_EscalaInicial;
                nuevaPieza.transform.name = nuevaPieza.transform.name.Replace("(Clone)", string.Empty);
                nuevaPieza.GetComponent<ControlPiezaPuzzle>().EfectoReponerObjetoClonadoEnEscenario(piezaEnSuContenedor_EscalaInicial);
            }

            controlMoverCamaraEscenario3D.bloquearMovimientoEnEscenario3D();
            transform.parent = transformObjetosEscenario3D;
            // Only the root and two child levels change layer, the same depth that the return in
            // Update restores.
            gameObject.layer = numLayerObjetosPuzzle;
            foreach (Transform level2child in transform){
                level2child.gameObject.layer = numLayerObjetosPuzzle;
                foreach (Transform level3child in level2child){
                    level3child.gameObject.layer = numLayerObjetosPuzzle;
                }
            }

            // Puts the piece at the touch point in world space, then sets its local z to the drag
            // depth.
            transform.position = camaraPuzzle.ScreenToWorldPoint(new Vector3(posDelToqueEnPantalla.x, posDelToqueEnPantalla.y, 0));
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, zPiezaSel);
            
            // The return destination is the pick-up point at drag depth. AsignarZVolverEscenario
            // later replaces only its z.
            posLocalDestinoVolverEscenario3D = transform.localPosition;

            // Movemos la pieza para que se sitúe sobre el dedo
            buscarPosDedo = true;
            // The piece starts at the touch point, and Update then raises it by
            // distanciaVerticalSobreDedo.
            offsetPosDedo = new Vector3(0, distanciaVerticalSobreDedo, 0);

            // Giramos la pieza a la posición que tenía en tablero
            if (rotacionForzada == -1){
                // Keeps only the current z angle, dropping any tilt from the scene.
                transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);
            } else {
                transform.rotation = Quaternion.Euler(0, 0, rotacionForzada);
            }

            if (GestorPartida.tipoJuegoSel == 1){
                // The piece ends up under ObjetosOk, at z equal to minus the number of pieces
                // there.
                transform.parent = transformObjetosOk;
                AsignarMaxZObjetosOk();
            }

            // Ajustamos el tamaño de la pieza a la posición que tenía en tablero
            transform.localScale = new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle);

            // Mostramos la sombraKoObjeto
            sombraKoObjeto.gameObject.SetActive(true);
            // The shadow takes the piece's x and y and its world rotation.
            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
            sombraKoObjeto.rotation = transform.rotation;

            if (GestorPartida.tipoJuegoSel == 0){
                ReposicionarPuzzleModoColocarObjetosDesmontarMonstruo();
            } else {
                ReposicionarPuzzleModoColocarObjetosMontarMonstruo();
            }

        }
    }
    
    private void ReposicionarPuzzleModoColocarObjetosDesmontarMonstruo(){

        Transform sombrasPuzzle = GameObject.Find("Puzzle/Sombras").transform;
        // Slides the puzzle shadows to a fixed position over 1.2 s. The y value here differs from
        // the other mode's.
        HOTween.To(sombrasPuzzle, 1.2f, new TweenParms().Prop("localPosition", new Vector3(-0.18f, -0.33f, 0.0f)).Ease(EaseType.EaseOutCirc));

    }

    private void ReposicionarPuzzleModoColocarObjetosMontarMonstruo(){

        // Also shows the ObjetosOk movement zone before the shadows slide.
        transformObjetosOk.Find("ZonaMovimientoObjetos").gameObject.SetActive(true);

        Transform sombrasPuzzle = GameObject.Find("Puzzle/Sombras").transform;
        HOTween.To(sombrasPuzzle, 1.2f, new TweenParms().Prop("localPosition", new Vector3(-0.18f, -0.3f, 0.0f)).Ease(EaseType.EaseOutCirc));

    }

    /// <summary>
    /// Moves ObjetosOk so that its lowest piece ends up 0.84 below the container, clamped to y
    /// between 0.87 and 0.927. Example: container at 0.9 with the lowest piece at 0.8 gives 0.94,
    /// which is clamped to 0.927. With no pieces the target is 0.87.
    /// </summary>
    private void ReposicionarObjetosOkSegunObjetosMontarMonstruo(bool verZonaMovimientoObjetos=true){

        float segundosEspera = 0.5f;
        float yMin ;  
        Vector3 posDestino;

        float margenArriba = 0.840f;
        float yMinPos = 0.87f;
        float yMaxPos = 0.927f;

        posDestino = new Vector3(transformObjetosOk.position.x, yMinPos, transformObjetosOk.position.z);
        ControlPiezaPuzzle[] piezasEnObjetosOk = transformObjetosOk.GetComponentsInChildren<ControlPiezaPuzzle>();
        if (piezasEnObjetosOk.Length > 0){
            yMin = 99999;
            foreach (ControlPiezaPuzzle controlPiezaPuzzle in piezasEnObjetosOk){
                yMin = Mathf.Min(yMin, controlPiezaPuzzle.transform.position.y);
            }
            posDestino.y = margenArriba + transformObjetosOk.position.y - yMin;
            if (posDestino.y < yMinPos){
                posDestino.y = yMinPos;
            }
			if (posDestino.y > yMaxPos){
				posDestino.y = yMaxPos;
			}
        }

        // If the container is already in place, the tween and the wait before hiding take no time.
        if (transformObjetosOk.position == posDestino){
            segundosEspera = 0;
        }
        if (verZonaMovimientoObjetos == true){
            transformObjetosOk.Find("ZonaMovimientoObjetos").gameObject.SetActive(true);
            // The movement zone is hidden 0.3 s after the move is due to end.
            StartCoroutine( ProgramarOcultarZonaMovimientoObjetos(segundosEspera + .3f) );
        }  

        HOTween.To(transformObjetosOk, segundosEspera, new TweenParms().Prop("position", posDestino).Ease(EaseType.EaseOutCirc));

    }
    
	/// <summary>
	/// After the wait the zone is hidden only if permitirMovimientoEnEscenario3D is true at that
	/// moment; otherwise it stays active.
	/// </summary>
	public IEnumerator ProgramarOcultarZonaMovimientoObjetos(float tiempoEspera){

		yield return new WaitForSeconds(tiempoEspera);
        if (controlMoverCamaraEscenario3D.permitirMovimientoEnEscenario3D == true){
            transformObjetosOk.Find("ZonaMovimientoObjetos").gameObject.SetActive(false);
        }

	}
    
	/// <summary>
	/// Waits 0.1 s, then repositions ObjetosOk without showing the movement zone.
	/// </summary>
	public IEnumerator ProgramarRevisionReposicionarObjetosOkSegunObjetosMontarMonstruo(){

		yield return new WaitForSeconds(0.1f);
        ReposicionarObjetosOkSegunObjetosMontarMonstruo(false);

	}

	/// <summary>
	/// Brings the ko shadow to the piece's x, y and world rotation.
	/// </summary>
	private void ActualizarSombra(){
		
        ColocarSombraKoObjetoRespectoContenedorObjetosOk();
        sombraKoObjeto.rotation = transform.rotation;
	
    }
	
	/// <summary>
	/// A placed piece never returns. Otherwise this sets the starting speed, picks the return depth
	/// and resets the catch-again timer.
	/// </summary>
	private void ObjetoDePuzzleAEscenario() {
        if (objetoEstaColocadoOk == false){
		    suavizadoVolverEscenario3D = suavizadoInicialVolverEscenario3D;
            AsignarZVolverEscenario();
            revisarVolverEscenario3D = true;
            tiempoAcumuladoRevisarVolverEscenario3D = 0;
        }
	}
	
	private void ComprobarPiezaPosOk(){

        if(objetoEstaColocadoOk == false){
            int sombraSel = -1;
            if (sombrasOkObjeto.Length > 0){

                // Stops at the first match. Inactive shadows, such as those already used, are
                // skipped.
                for (int i = 0; i < sombrasOkObjeto.Length && sombraSel < 0; i++) {
                    
                    if (sombrasOkObjeto[i].gameObject.activeSelf == true) {

                        bool auxSombraOkLlevadaAContenedor;
                        Transform auxParent;
                        // Ok shadows nested in a "Contenedor" are moved to SombrasOk for the
                        // comparison, so their localPosition is in the same space as
                        // sombraKoObjeto. If they match they stay there; otherwise the check below
                        // puts them back.
                        if (sombrasOkObjeto[i].parent.name == "Contenedor") {
                            auxSombraOkLlevadaAContenedor = true;
                            auxParent = sombrasOkObjeto[i].parent;
                            sombrasOkObjeto[i].parent = transformSombrasOk;
                        } else {
                            auxSombraOkLlevadaAContenedor = false;
                            auxParent = null;
                        }
    
                        // Positions are compared only in local x and y, within 0.007.
                        if (Vector2.Distance(new Vector2(sombraKoObjeto.localPosition.x, sombraKoObjeto.localPosition.y), new Vector2(sombrasOkObjeto[i].localPosition.x, sombrasOkObjeto[i].localPosition.y)) < 0.007f){
							if (comprobarRotacion == false){
                                 sombraSel = i;
                            } else {
                                // Example with 4 symmetries and the piece off by 90°: the first
                                // try fails and the shadow turns 90°, so the second try matches.
                                // With 1 symmetry there is a single comparison and no turn.
                                for (int sm = 0; sm < simetriasRotacion && sombraSel < 0; sm++){
                                    if (Quaternion.Angle(sombrasOkObjeto[i].localRotation, sombraKoObjeto.localRotation) < 12){
                                        sombraSel = i;
                                    } else {
                                        if (simetriasRotacion > 1){
                                            // The turn stays on the shadow, and the next tries
                                            // start from it.
                                            sombrasOkObjeto[i].Rotate(0f, 0f, 360 / simetriasRotacion);
                                        }
                                    }
                                }
                            }
                        }

                        if (auxSombraOkLlevadaAContenedor == true && sombraSel < 0) {
                            sombrasOkObjeto[i].parent = auxParent;
                        }

                    }

                }
                // With no match, nothing changes and the test runs again next frame.
                if (sombraSel >= 0){

                    sombraOkObjeto = sombrasOkObjeto[sombraSel];

                    // Se sitúa la pieza en el contenedor de objetos ok
                    Vector3 posLocalInicio = new Vector3(sombraOkObjeto.localPosition.x, sombraOkObjeto.localPosition.y, (-sombraOkObjeto.localPosition.z) - 1);
                    destinoOk = new Vector3(sombraOkObjeto.GetComponent<DatosInicialesSombraOk>().localPositionInicial.x, sombraOkObjeto.GetComponent<DatosInicialesSombraOk>().localPositionInicial.y, (-sombraOkObjeto.localPosition.z) - 1);
                    rotacionOk = sombraOkObjeto.GetComponent<DatosInicialesSombraOk>().localRotationInicial;

                    // Ponemos en el mismo valor los parámetros de posición para la slerp
                    if (comprobarRotacion == true){
                        transform.localRotation = sombraOkObjeto.localRotation;
                    }
                    // This position is set while the piece is still under its old parent. Setting
                    // transform.parent keeps the world pose, so the local z is then set to the
                    // destination depth.
                    transform.localPosition = posLocalInicio;
                    transform.parent = transformObjetosOk;
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, destinoOk.z);
                    if (comprobarRotacion == true){
                        sombraKoObjeto.localRotation = sombraOkObjeto.localRotation;
                    }
                    // The ko shadow takes the matched shadow's pose, even though it is hidden
                    // right after.
                    sombraKoObjeto.localPosition = sombraOkObjeto.localPosition;

                    // Activamos que ha sido situada la sombra
                    objetoEstaColocadoOk = true;
                    // Clears the placed piece's ability to be dragged for the rest of this pan.
                    forzarFinPan = true;

                    // Eliminamos la sombraKoObjeto
                    sombraKoObjeto.gameObject.SetActive(false);
                    colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);

                    GameObject.Find("Sonidos/PiezaOk").GetComponent<AudioSource>().Play();

                    // The matched shadow is hidden before the completion count, so it is not
                    // counted as pending.
                    OcultarSombraOk();
                    ComprobarPuzzleCompletado();
                    if (puzzleCompletado == true){
                        GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().PararMenuEnergia(true);
                        GameObject.Find("/Menu/MenuFinPuzzle").GetComponent<ControlMenuFinPuzzle>().BloquearGestosCapasInferiores();
                        int numEstrellas = GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().NumEstrellasPorEnergia();
                        GameObject.Find("/GestorPartida").GetComponent<GestorPartida>().ActualizarPuntuacionNivelSel(numEstrellas);
                    }
                    // The value passed here is 1, while the other release paths pass 0.
                    controlMoverCamaraEscenario3D.liberarBloqueoMovimientoEnEscenario3D(1f);

                    // Waits 0.3 s and shows the hand, waits 0.7 s and starts the 1 s scale tween,
                    // then waits 0.5 s more before the glide to destinoOk begins.
                    StartCoroutine( ProgramarColocarOk() );

                }

            }
        }
    }

    private void OcultarSombraOk(){

        // The bat particles move to the shadow's world x and y while keeping their own z.
        murcielagos.transform.position = new Vector3(sombraOkObjeto.position.x, sombraOkObjeto.position.y, murcielagos.transform.position.z);
        ParticleSystem explosion = GameObject.Find("/ZonaObjetos/Murcielagos/explosion").GetComponent<ParticleSystem>();
        explosion.startSize = CalcularMedidaExplosion();
        murcielagos.Play();

        sombraOkObjeto.gameObject.SetActive(false);

    }

    /// <summary>
    /// Only direct children with a Renderer are measured. Their bounds, width plus height times
    /// 0.75, are clamped to between 0.08 and 0.17. Example: 0.1 by 0.06 gives 0.12, while 0.3 by
    /// 0.2 would give 0.375 and is clamped to 0.17.
    /// </summary>
    private float CalcularMedidaExplosion(){

        float explosionSize;

        Vector3 centerPosition = Vector3.zero;
        int numComponentsRender = 0;
        foreach (Transform child in transform){
            if (child.gameObject.GetComponent<Renderer>() != null){
                centerPosition = centerPosition + child.gameObject.GetComponent<Renderer>().bounds.center;
                numComponentsRender += 1;
            }
        }
        centerPosition = centerPosition / numComponentsRender;
        Bounds calculatedBounds = new Bounds(centerPosition, Vector3.zero);
        foreach (Transform child in transform){
            if (child.gameObject.GetComponent<Renderer>() != null){
                calculatedBounds.Encapsulate(child.gameObject.GetComponent<Renderer>().bounds);
            }
        }
        explosionSize = (calculatedBounds.size.x + calculatedBounds.size.y) * 0.75f;
        if (explosionSize < 0.080f){
            explosionSize = 0.080f;
        }
        if (explosionSize > 0.170f){
            explosionSize = 0.170f;
        }

        return explosionSize;

    }

    IEnumerator ProgramarColocarOk(){

        // esperamos un tiempo
        yield return new WaitForSeconds(0.3f);

        // mostramos la mano
        GameObject.Find("/ZonaObjetos").transform.Find("Mano").GetComponent<ControlMano>().MostrarMano();

        // esperamos un tiempo
        yield return new WaitForSeconds(0.7f);

        AdaptarTamanoColocadoOk();
           
        // esperamos un tiempo
        yield return new WaitForSeconds(0.5f);

        revisarVolverDestinoOk = true;

    }

    private void AdaptarTamanoColocadoOk(){

        // Every placed piece runs this tween. Its completion callback acts only on the piece that
        // finished the puzzle.
        HOTween.To(transform, 1f, new TweenParms().Prop("localScale", new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle)).Ease(EaseType.EaseOutQuint).OnComplete(ComprobarAccionesSiPuzzleCompletado));

    }

    private void ComprobarPuzzleCompletado(){

        // Completion means no active shadow remains under SombrasOk.
        if (contabilizarSombrasPendientes(transformSombrasOk) == 0) { 
            puzzleCompletado = true;
        }

    }
    /// <summary>
    /// Counts every active child except "Contenedor", whatever its name. Active containers are
    /// counted recursively, and inactive ones are skipped together with their contents.
    /// </summary>
    private int contabilizarSombrasPendientes(Transform contenedorSombras){

        int sombrasPendientes = 0;
        foreach (Transform child in contenedorSombras){
            if (child.gameObject.activeSelf == true){
                if (child.gameObject.name != "Contenedor") {
                    sombrasPendientes = sombrasPendientes + 1;
                } else {
                    sombrasPendientes = sombrasPendientes + contabilizarSombrasPendientes(child);
                }
            }
        }

        return sombrasPendientes;

    }

    private void ComprobarAccionesSiPuzzleCompletado(){

        // Stops the ambient sound, plays the puzzle sound and shows confetti, then tweens
        // ObjetosOk to scale 1.3 and local (0, 0.17, 0) over 1 s before the score step.
        if (puzzleCompletado == true){
            GameObject.Find("Sonidos/Ambiente").GetComponent<AudioSource>().Stop();
            GameObject.Find("Sonidos/PuzzleOk").GetComponent<AudioSource>().Play();

            GameObject.Find("/ZonaObjetos").transform.Find("Confeti").gameObject.SetActive(true);

            // Encuadramos los objetos montados sobre el monstruo en pantalla
            HOTween.To(transformObjetosOk, 1f, new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f)).Prop("localPosition", new Vector3(0.0f, 0.17f, 0.0f)).Ease(EaseType.EaseOutQuint).OnComplete(IrProgramarVerPuntuacion));

            // Ocultamos la mano
            GameObject.Find("/ZonaObjetos").transform.Find("Mano").GetComponent<ControlMano>().OcultarMano();

        }

    }

    private void IrProgramarVerPuntuacion(){
        StartCoroutine( ProgramarVerPuntuacion() );
    }

    /// <summary>
    /// Waits 2.5 s, shrinks ObjetosOk to nothing over 1 s, waits that 1 s, then opens the
    /// end-of-puzzle menu.
    /// </summary>
    private IEnumerator ProgramarVerPuntuacion(){

        yield return new WaitForSeconds(2.5f);

        HOTween.To(transformObjetosOk, 1f, new TweenParms().Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutQuint));

        yield return new WaitForSeconds(1f);
        
        GameObject.Find("/Menu/MenuFinPuzzle").GetComponent<ControlMenuFinPuzzle>().ActivarMenuFinPuzzle(true);

    }

    private void CalcularDistanciaVerticalSobreDedo(){
        if (GestorPartida.tipoJuegoSel == 0){
            float distanciaSobreDedo = 0.375f; // centímetros          
            float alturaPantalla = 1; // centímetros
            // 0.375 cm divided by the screen height in cm, used as a local y offset. On a screen
            // 10 cm tall it gives 0.0375. When tipoJuegoSel is not 0 the piece stays directly
            // under the finger.
            distanciaVerticalSobreDedo = (alturaPantalla / AspectoPantalla.CmAltoPantalla()) * distanciaSobreDedo; 
        } else {
            distanciaVerticalSobreDedo = 0; 
        }
    }

    /// <summary>
    /// Disables every collider in the piece, the root's included, so presses are ignored. It also
    /// clears gestoActivo to stop the drag handling.
    /// </summary>
    public void DesactivarPiezaPorFinKoPuzzle(){
        DesactivarCollidersPiezaPuzzle();
        gestoActivo = false;
    }

    private void DesactivarCollidersPiezaPuzzle(){
        Component[] allChildColliders = gameObject.GetComponentsInChildren<Collider>();
        for (int i = 0; i < allChildColliders.Length; i++) {
            allChildColliders[i].GetComponent<Collider>().enabled = false;
        }
    }

    private void ActivarCollidersPiezaPuzzle() {
        // The component may be destroyed before a show sequence calls back here. Unity's
        // overloaded == reports a destroyed component as null, and in that case only a message is
        // logged.
        if (this != null){
            Component[] allChildColliders = gameObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < allChildColliders.Length; i++) {
                allChildColliders[i].GetComponent<Collider>().enabled = true;
            }
        } else {
            Debug.Log("Se intenta ActivarCollidersPiezaPuzzle () cuando la pieza ya ha sido destruida.");
        }
    }

    IEnumerator ProgramarDestruirPieza(){

        float segundosAnimDestrucion = 0.8f;

        DesactivarCollidersPiezaPuzzle();

        // The piece and its ko shadow shrink to 0.04 together over 0.8 s with colliders off, and
        // both are destroyed once that time has passed.
        HOTween.To(transform, segundosAnimDestrucion, new TweenParms().Prop("localScale", new Vector3(.040f, .040f, .040f)).Ease(EaseType.EaseInOutQuint));
        HOTween.To(sombraKoObjeto.transform, segundosAnimDestrucion, new TweenParms().Prop("localScale", new Vector3(.040f, .040f, .040f)).Ease(EaseType.EaseInOutQuint));

        yield return new WaitForSeconds(segundosAnimDestrucion);
        Destroy(gameObject); 
        Destroy(sombraKoObjeto.gameObject);

    }

    /// <summary>
    /// Hides the clone at zero scale with its colliders off. It stores the scale that
    /// MostrarPorFinOtraActivaEnPuzzle will grow it back to.
    /// </summary>
    public void EfectoReponerObjetoClonadoEnEscenario(Vector3 escalaInicial){
        efectoReponerObjetoClonadoActivo = true;
        DesactivarCollidersPiezaPuzzle();
        transform.localScale = Vector3.zero;
        piezaEnSuContenedor_EscalaInicial = escalaInicial;
    }

    private void MostrarObjetosEscenario3DPorFinOtraActivaEnPuzzle(){
        // Reaches every ControlPiezaPuzzle under ObjetosEscenario3D, nested ones and any clone
        // there included.
        ControlPiezaPuzzle[] objetosEscenario3D = transformObjetosEscenario3D.GetComponentsInChildren<ControlPiezaPuzzle>();
        for (int i = 0; i < objetosEscenario3D.Length; i++) {
            objetosEscenario3D[i].MostrarPorFinOtraActivaEnPuzzle();
        }
    }

    private void OcultarObjetosEscenario3DPorOtraActivaEnPuzzle(){
        ControlPiezaPuzzle[] objetosEscenario3D = transformObjetosEscenario3D.GetComponentsInChildren<ControlPiezaPuzzle>();
        for (int i = 0; i < objetosEscenario3D.Length; i++) {
            objetosEscenario3D[i].OcultarPorOtraActivaEnPuzzle();
        }
    }

    /// <summary>
    /// The animation lasts a random 0.1 to 0.5 s and the wait is 0.5 s minus that, so every piece
    /// finishes hiding together at 0.5 s while starting at different moments. Example: an animation
    /// of 0.2 s starts after 0.3 s. Colliders go off at once.
    /// </summary>
    public void OcultarPorOtraActivaEnPuzzle(){

        float segundosEspera = 0.5f;
        float segundosAnim = UnityEngine.Random.Range(0.1f, 0.5f);

        segundosEspera = segundosEspera - segundosAnim;

        DesactivarCollidersPiezaPuzzle();

        if (sequenceOcultarPorOtraActivaEnPuzzle != null){
            sequenceOcultarPorOtraActivaEnPuzzle.Kill();
        }
        if (sequenceMostrarPorFinOtraActivaEnPuzzle != null){
            sequenceMostrarPorFinOtraActivaEnPuzzle.Kill();
        }

        sequenceOcultarPorOtraActivaEnPuzzle = new Sequence(new SequenceParms().Loops(1));
        sequenceOcultarPorOtraActivaEnPuzzle.AppendInterval(segundosEspera);
        sequenceOcultarPorOtraActivaEnPuzzle.Append(HOTween.To(transform, segundosAnim, new TweenParms().Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutQuint)));
        sequenceOcultarPorOtraActivaEnPuzzle.Play();

    }

    /// <summary>
    /// The wait is 1 s plus (0.5 s minus the animation time), so each piece finishes growing at 1.5
    /// s. A piece whose hide was interrupted before reaching zero starts at once with a 0.5 s
    /// animation. Colliders come back only when the sequence completes.
    /// </summary>
    public void MostrarPorFinOtraActivaEnPuzzle(){

        float segundosEspera = 1f;
        float segundosAnim = UnityEngine.Random.Range(0.1f, 0.5f);

        segundosEspera = segundosEspera + (0.5f - segundosAnim);

        if (transform.localScale != Vector3.zero){
            segundosEspera = 0;
            segundosAnim = 0.5f;
        }

        if (sequenceOcultarPorOtraActivaEnPuzzle != null){
            sequenceOcultarPorOtraActivaEnPuzzle.Kill();
        }
        if (sequenceMostrarPorFinOtraActivaEnPuzzle != null){
            sequenceMostrarPorFinOtraActivaEnPuzzle.Kill();
        }

        sequenceMostrarPorFinOtraActivaEnPuzzle = new Sequence(new SequenceParms().Loops(1).OnComplete(FinAccionMostrarPorFinOtraActivaEnPuzzle));
        sequenceMostrarPorFinOtraActivaEnPuzzle.AppendInterval(segundosEspera);
        sequenceMostrarPorFinOtraActivaEnPuzzle.Append(HOTween.To(transform, segundosAnim, new TweenParms().Prop("localScale", piezaEnSuContenedor_EscalaInicial).Ease(EaseType.EaseOutQuint)));
        sequenceMostrarPorFinOtraActivaEnPuzzle.Play();

    }

    /// <summary>
    /// Only here do the colliders come back and the clone flag clear, so a clone cannot be pressed
    /// while it is still growing.
    /// </summary>
    private void FinAccionMostrarPorFinOtraActivaEnPuzzle(){

        ActivarCollidersPiezaPuzzle();
        efectoReponerObjetoClonadoActivo = false;

    }

	private void AsignarZVolverEscenario(){
        
        // It starts at -100 and moves below the deepest puzzle-layer piece at or beyond -100, which
        // sends the returning piece behind those pieces.
        float maxZ = -100;

        // The piece sets its own z to 0 first, so it never counts itself in the loop below.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        
        // The result is at most -100 and lower than every puzzle-layer piece at or below -100, in
        // any child order. Example: pieces at -100 and -105 give -101, then -106.
        ControlPiezaPuzzle[] objetosEscenario3D = transformObjetosEscenario3D.GetComponentsInChildren<ControlPiezaPuzzle>();
        for (int i = 0; i < objetosEscenario3D.Length; i++) {
            if (objetosEscenario3D[i].gameObject.layer == numLayerObjetosPuzzle){
                if (objetosEscenario3D[i].transform.localPosition.z <= maxZ){
                    maxZ = objetosEscenario3D[i].transform.localPosition.z - 1;
                }
            }
        }
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, maxZ);
        posLocalDestinoVolverEscenario3D.z = maxZ;

	}

	/// <summary>
	/// Sets z to minus the number of pieces under ObjetosOk, itself included. With three pieces it
	/// gets -3.
	/// </summary>
	private void AsignarMaxZObjetosOk(){
        ControlPiezaPuzzle[] objetosOk = transformObjetosOk.GetComponentsInChildren<ControlPiezaPuzzle>();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -objetosOk.Length);
	}

	/// <summary>
	/// Pieces with a lower z than this piece's old z move up by 1, then this piece takes minus the
	/// count. Example: pieces at -1, -2 and -3 with the one at -1 picked end at -1, -2 and -3 for
	/// the picked one.
	/// </summary>
	private void ReasignarMaxZObjetosOk(){
        float zAnterior = transform.localPosition.z;
        ControlPiezaPuzzle[] objetosOk = transformObjetosOk.GetComponentsInChildren<ControlPiezaPuzzle>();
        for (int i = 0; i < objetosOk.Length; i++) {
            if (objetosOk[i].transform.localPosition.z < zAnterior){
                objetosOk[i].transform.localPosition = new Vector3(objetosOk[i].transform.localPosition.x, objetosOk[i].transform.localPosition.y, objetosOk[i].transform.localPosition.z + 1);
            }
        }
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -objetosOk.Length);
	}

}
