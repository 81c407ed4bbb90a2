using UnityEngine;


public class ControlMoverCamaraEscenario3D : MonoBehaviour
{
    private ControlZonasDinamicas controlZonasDinamicas;

    public GameObject envoltorioEscenario3D;

    /// <summary>
    /// variables para salvar los angulos inicializados en Inspector y restaurarlos al iniciar o activar el escenario 3D
    /// </summary>
    float minAnguloHorizontalInicial;
    float maxAnguloHorizontalInicial;

    public bool movimientoConElDedo = false;

    /// <summary>
    /// Cuando no hay movimiento con el dedo (angulo = 0f) y rotacionObjetivo es distinto que transform.rotation es que hay que completar la rotación pendiente
    /// </summary>
    public bool revisarMovimientoRotacionFinPendienteConElDedo = false;

    public float movimientoHorizontalAuto = 0f;

    public float distTraveling = 0.5f;

    public float minAnguloVertical = -10f;
    public float maxAnguloVertical = 30f;
    public float anguloCorteVerticalParaConsiderarNegativos = 180f;
    public float minAnguloHorizontal = -50f;
    public float maxAnguloHorizontal = 147.5f;
    public float anguloCorteHorizontalParaConsiderarNegativos = 225f;

    private float suavizadoRotacion = 3f;
    private float suavizadoRotacionPorGiroscopio = 3f;
    private float suavizadoRotacionPorPan = 10f;

    private float suavizadoLinterna = 0.3f;
    private float suavizadoLinternaPorGiroscopio = 0.3f;
    private float suavizadoLinternaPorPan = 0.8f;

    float direccionPan = -1f;

    float multiplicadorMovimientoGiroscopio = 1.6f;

    private float signoMovimientoHorizontalAutoPermitido = 0f;
    private float signoPrevioMovimientoHorizontalAutoPermitido = 0f;
    private float variacionVerticalGiroscopio = 0f;
    private float variacionHorizontalGiroscopio = 0f;

    private Quaternion rotacionObjetivo;

    private LayerMask zonasDinamicasEscenario3DMask = (1 << 12);

    public bool permitirMovimientoEnEscenario3D = true;
    public int numBloqueosMovimientoEnEscenario3D = 0;

    Transform sombras;
    Vector3 posCentradaSombras;

    float finRetardoMovimientoLinterna = 0f;

    void Awake() {
        // Saved before any puzzle can override the limits, so IniciarPorPuzzleCargado can restore
        // the Inspector values.
        minAnguloHorizontalInicial = minAnguloHorizontal;
        maxAnguloHorizontalInicial = maxAnguloHorizontal;
    }
	
	void Start () {
        controlZonasDinamicas = gameObject.GetComponent<ControlZonasDinamicas>();

        InicializarSombras();
        rotacionObjetivo = transform.rotation;
        AplicarPosicionTraveling();

        // Un Tap se realiza al pulsar y soltar en un mismo sitio.
        envoltorioEscenario3D.GetComponent<TouchScript.Gestures.PressGesture>().StateChanged += onPress;
        envoltorioEscenario3D.GetComponent<TouchScript.Gestures.ReleaseGesture>().StateChanged += onRelease;

        // Un par de TouchPoint se consideran un SimplePan si hay suficiente movimiento y permanecen unidos una distancia similar entre ellos - en seis direcciones
        envoltorioEscenario3D.GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().StateChanged += SimplePanOnStateChanged;

        envoltorioEscenario3D.GetComponent<TouchScript.Gestures.TapGesture>().Tapped += TappedHandler;
    }

    /// <summary>
    /// Llamar a este metodo al cargar cada puzzle, al cargarlo desde el menú get, al salir de otro escenario 3D o al iniciar el movimiento desde el inicio del puzzle
    /// </summary>
    /// <param name="rotacionEulerInicial"></param>
    /// <param name="forzarAngulosMovimientoHorizontal"></param>
    /// <param name="minAnguloHorizontalForzado"></param>
    /// <param name="maxAnguloHorizontalForzado"></param>
    public void IniciarPorPuzzleCargado(Vector3 rotacionEulerInicial, bool forzarAngulosMovimientoHorizontal, float minAnguloHorizontalForzado, float maxAnguloHorizontalForzado)
    {
        InicializarSombras();
        InicializarOrientacionCamara(rotacionEulerInicial);

        if (forzarAngulosMovimientoHorizontal)
        {
            // para limitar el movimiento de la camara de izquierda a derecha sin cargar obj 3D
            minAnguloHorizontal = minAnguloHorizontalForzado;
            maxAnguloHorizontal = maxAnguloHorizontalForzado;
        }
        else
        {
            minAnguloHorizontal = minAnguloHorizontalInicial;
            maxAnguloHorizontal = maxAnguloHorizontalInicial;
        }

        // Loading a puzzle clears every outstanding block, whatever callers still hold.
        permitirMovimientoEnEscenario3D = true;
        numBloqueosMovimientoEnEscenario3D = 0;
    }

    private void InicializarSombras()
    {
        // Throws if this path is missing. The centred position is captured again on each puzzle
        // load because the offsets are relative to it.
        sombras = GameObject.Find("/ZonaObjetos/Puzzle/Sombras").transform;
        posCentradaSombras = sombras.position;
    }

    private void InicializarOrientacionCamara(Vector3 rotacionEulerInicial)
    {
        transform.rotation = Quaternion.Euler(rotacionEulerInicial);
        // The target matches the new rotation, so the Lerp does not swing back to the previous
        // puzzle's view.
        rotacionObjetivo = transform.rotation;
        AplicarPosicionTraveling();
    }
    
    private void onPress(object sender, TouchScript.Gestures.GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        // Cuando se pulsa en la zona del escenario 3D se inicia el control
        TouchScript.Gestures.PressGesture press = (TouchScript.Gestures.PressGesture)sender;
        if (gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Recognized)
        {
            // Only presses and releases on the scene wrapper start or stop finger control.
            if (press.gameObject == envoltorioEscenario3D)
            {
                movimientoConElDedo = true;
                revisarMovimientoRotacionFinPendienteConElDedo = false;
                signoMovimientoHorizontalAutoPermitido = 0f;
                signoPrevioMovimientoHorizontalAutoPermitido = 0f;
            }
        }
    }

    private void onRelease(object sender, TouchScript.Gestures.GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        // Cuando se levanta el dedo de la zona del escenario 3D se termina el control
        TouchScript.Gestures.ReleaseGesture release = (TouchScript.Gestures.ReleaseGesture)sender;
        if (gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Recognized)
        {
            if (release.gameObject == envoltorioEscenario3D)
            {
                movimientoConElDedo = false;
                signoMovimientoHorizontalAutoPermitido = 0f;
                signoPrevioMovimientoHorizontalAutoPermitido = 0f;
            }
        }
    }

    private void TappedHandler(object sender, System.EventArgs e)
    {
        TouchScript.Gestures.TapGesture tapGesture = (TouchScript.Gestures.TapGesture)sender;

        if (permitirMovimientoEnEscenario3D)
        {
            RaycastHit hit;

            Ray rayo = GetComponent<Camera>().ScreenPointToRay(tapGesture.ScreenPosition);
            // Only colliders on layer 12 within 100 units are hit. Taps are ignored while movement
            // is blocked.
            if (Physics.Raycast(rayo, out hit, 100.0f, zonasDinamicasEscenario3DMask))
            {
                controlZonasDinamicas.AccionEn(hit.collider.transform);
            }
        }
    }
    
    /// <summary>
    /// Metodo Incompatible con otros tipos de interacción con Escenario3D, al no tener base (v0 o v1)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SimplePanOnStateChanged(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
    {
        switch (e.State)
        {
            // Se detecta un nuevo pan (con un par de dedos)
            case TouchScript.Gestures.Gesture.GestureState.Began:
            case TouchScript.Gestures.Gesture.GestureState.Changed:
                TouchScript.Gestures.Simple.SimplePanGesture simplePan = (TouchScript.Gestures.Simple.SimplePanGesture)sender;
                if (e.State == TouchScript.Gestures.Gesture.GestureState.Began)
                {
                    movimientoConElDedo = true;
                    revisarMovimientoRotacionFinPendienteConElDedo = false;

                    suavizadoRotacion = suavizadoRotacionPorPan;
                    suavizadoLinterna = suavizadoLinternaPorPan;

                    // The light holds still for 0.15 s at the start of a pan so the camera leads
                    // it.
                    retardarMovimientoLinterna(0.15f);
                }

                signoPrevioMovimientoHorizontalAutoPermitido = signoMovimientoHorizontalAutoPermitido;
                // The world-space x change of the pan centre gives the drag direction. Changes of
                // 0.001 or less keep the previous direction so a paused finger does not clear it.
                signoMovimientoHorizontalAutoPermitido = (simplePan.WorldTransformCenter.x - simplePan.PreviousWorldTransformCenter.x);
                if (Mathf.Abs(signoMovimientoHorizontalAutoPermitido) <= 0.001f)
                {
                    // se mantiene la dirección de movimiento actual si esta es demasiado pequeña
                    signoMovimientoHorizontalAutoPermitido = signoPrevioMovimientoHorizontalAutoPermitido;
                }

                // Direction is still tracked while movement is blocked, but the rotation target is
                // left unchanged.
                if (permitirMovimientoEnEscenario3D)
                {
                    SumarMovimientoPanARotacionObjetivo_v3(simplePan.PreviousNormalizedScreenPosition, simplePan.NormalizedScreenPosition, simplePan.PreviousWorldTransformCenter, simplePan.WorldTransformCenter);
                }

                break;

            // El pan mantiene sus valores
            case TouchScript.Gestures.Gesture.GestureState.Ended:
            case TouchScript.Gestures.Gesture.GestureState.Failed:
                movimientoConElDedo = false;
                // After the pan ends, the check in MovimientoEnEscenario3D restores gyro smoothing
                // once the camera reaches the target.
                revisarMovimientoRotacionFinPendienteConElDedo = true;
                break;
        }
    }

    private void retardarMovimientoLinterna(float segundosRetardo)
    {
        // Max means a new delay can extend the pending delay but never shorten it, and a zero
        // delay leaves any existing one untouched.
        finRetardoMovimientoLinterna = Mathf.Max(finRetardoMovimientoLinterna, Time.time + segundosRetardo);
    }

    private void SumarMovimientoPanARotacionObjetivo_v3(Vector2 posPreviaDelToqueEnPantalla, Vector2 posActualDelToqueEnPantalla, Vector3 posPreviaDelToqueEnPantallaWorld, Vector3 posActualDelToqueEnPantallaWorld)
    {
        // Para detectar el giro del personaje se añade a la rotación objetivo lo que ha girado la visión del personaje a lo largo del verde, 
        // y en el eje de la X lo que ha girado la visión del personaje en el plano rojo-azul (para que siempre afecte igual que en el eje X a la de los lados)
        // En el eje X (de los ángulos Euler) no influye la posición del toque en el eje X.

        Vector3 posPreviaAngulos = Quaternion.LookRotation(posPreviaDelToqueEnPantallaWorld - GetComponent<Camera>().transform.position).eulerAngles;
        Vector3 posActualAngulos = Quaternion.LookRotation(posActualDelToqueEnPantallaWorld - GetComponent<Camera>().transform.position).eulerAngles;
        // Pitch comes from the normalized screen y change times 70, so a full-height drag is 70°.
        // Yaw comes from the change in world-space look angle towards the pan centre.
        rotacionObjetivo = rotacionObjetivo * Quaternion.Euler(direccionPan * (-(posPreviaDelToqueEnPantalla.y - posActualDelToqueEnPantalla.y)) * 70f, direccionPan * (posPreviaAngulos.y - posActualAngulos.y), 0f);
    }

    private void SumarMovimientoPanARotacionObjetivo_v2(Vector2 posPreviaDelToqueEnPantalla, Vector2 posActualDelToqueEnPantalla)
    {
        // Screen aspect ratio, so a horizontal drag turns the camera at the same rate per pixel as
        // a vertical one.
        float ratio = (Screen.width / (float)Screen.height);

        // Se aplica un giro en ambos ejes (no hay que tener en cuenta el nivel de zoom, tampoco se aplica en el eje vertical),
        // pero la ubicación de la rotación del plano verde pasa a ser relativo al último toque (en lugar de a transform.rotation). 
        rotacionObjetivo = Quaternion.Euler(rotacionObjetivo.eulerAngles.x + direccionPan * (-(posPreviaDelToqueEnPantalla.y - posActualDelToqueEnPantalla.y)) * 70f, // 'important' speed factor
                                            rotacionObjetivo.eulerAngles.y + direccionPan * (posPreviaDelToqueEnPantalla.x - posActualDelToqueEnPantalla.x) * 70f * ratio, // 'important' speed factor
                                            0f);
    }

    private void SumarMovimientoPanARotacionObjetivo_v1(Vector3 posPreviaDelToqueEnPantalla, Vector3 posActualDelToqueEnPantalla)
    {
        // Para detectar el giro del personaje se añade a la rotación objetivo lo que ha girado la visión del personaje a lo largo del verde, 
        // y en el eje de la X lo que ha girado la visión del personaje en el plano rojo-azul (para que siempre afecte igual que en el eje X a la de los lados)
        // En el eje X (de los ángulos Euler) no influye la posición del toque en el eje X.

        Vector3 posPreviaAngulos = Quaternion.LookRotation(posPreviaDelToqueEnPantalla - GetComponent<Camera>().transform.position).eulerAngles;
        Vector3 posActualAngulos = Quaternion.LookRotation(posActualDelToqueEnPantalla - GetComponent<Camera>().transform.position).eulerAngles;

        Debug.Log(" [l]" + GetComponent<Camera>().transform.localRotation.eulerAngles.y + " [w]" + transform.rotation.eulerAngles.y + " => " + posPreviaAngulos.x + " - " + posActualAngulos.x + " => " + posPreviaAngulos.y + " - " + posActualAngulos.y);
        Debug.Log((posPreviaAngulos.x - posActualAngulos.x) + " , " + (posPreviaAngulos.y - posActualAngulos.y));
        if (GetComponent<Camera>().transform.rotation.eulerAngles.y < 80.15691f || GetComponent<Camera>().transform.rotation.eulerAngles.y > 279.8094f)
        {
            rotacionObjetivo = rotacionObjetivo * Quaternion.Euler(direccionPan * (posPreviaAngulos.x - posActualAngulos.x), direccionPan * (posPreviaAngulos.y - posActualAngulos.y), 0);
        }
        else
        {
            rotacionObjetivo = rotacionObjetivo * Quaternion.Euler(-direccionPan * (posPreviaAngulos.x - posActualAngulos.x), direccionPan * (posPreviaAngulos.y - posActualAngulos.y), 0);
        }
    }

    private void SituarRotacionObjetivoEnPuntoDeToque(Vector2 posActualDelToqueEnPantalla)
    {
        // Necesita aplciarse en el momento correcto
        Quaternion rotacAnterior = GetComponent<Camera>().transform.rotation;
        GetComponent<Camera>().transform.LookAt(GetComponent<Camera>().ScreenToWorldPoint(new Vector3(posActualDelToqueEnPantalla.x, posActualDelToqueEnPantalla.y, GetComponent<Camera>().nearClipPlane)));

        rotacionObjetivo = GetComponent<Camera>().transform.rotation;
        GetComponent<Camera>().transform.rotation = rotacAnterior;
    }

    void Update()
    {
        if (permitirMovimientoEnEscenario3D)
        {
            MovimientoEnEscenario3D();
        }
    }

    /// <summary>
    /// Permite detener el movimiento en el escenario 3D hasta que no sea permitido de nuevo, con liberarBloqueoMovimientoEnEscenario3D()
    /// </summary>
    public void bloquearMovimientoEnEscenario3D()
    {
        permitirMovimientoEnEscenario3D = false;
        numBloqueosMovimientoEnEscenario3D++;
    }

    /// <summary>
    /// Permite liberar el bloqueo anterior en el escenario 3D, si hay varios bloqueos activos permite demorar el retardo del movimiento de la linterna
    /// hasta que se completen todos los bloqueos activos y se llame una última vez a este metodo.
    /// </summary>
    /// <param name="retardoMovimientoLinterna"></param>
    public bool liberarBloqueoMovimientoEnEscenario3D(float retardoMovimientoLinterna = 0)
    {
        // Each bloquear call must be matched by one liberar call. Movement resumes only when the
        // counter returns to zero. A puzzle load clears every block, so a release that comes
        // after it leaves the counter at zero.
        numBloqueosMovimientoEnEscenario3D = Mathf.Max(0, numBloqueosMovimientoEnEscenario3D - 1);
        permitirMovimientoEnEscenario3D = (numBloqueosMovimientoEnEscenario3D == 0);

        retardarMovimientoLinterna(retardoMovimientoLinterna);

        return permitirMovimientoEnEscenario3D;
    }

    void MovimientoEnEscenario3D() {
        if (movimientoConElDedo) {
            // Aquí la vibración del giroscopio se suprime y se aplica la ubicación del movimiento con el dedo -> realmente sólo afecta a las variaciones causadas por el giroscopio
            rotacionObjetivo = Quaternion.Euler(rotacionObjetivo.eulerAngles.x, rotacionObjetivo.eulerAngles.y + movimientoHorizontalAuto, 0);
        }
        else {
            // El giroscopio debe soportar el escenario 3D con un radio de 110º, en cuyo caso desviará el movimiento en la misma proporción y el escenario no se puedo mover con el dedo.
            // Según las características del móvil, si en .csv se define un elemento más a la derecha o izquierda y su coordenada X supera el radio de 110º
            // por las vibraciones del giroscopio proseguirá moviéndose en la misma proporción la coordenada X y no podra ser tocado con el dedo
            // este movimiento es sólo inicial y adecuando un Threshold entre el valor del giroscopio cuando permanece 
            // estable y al empezar a registrar su movimiento por vibración no es un problema grave.

            variacionVerticalGiroscopio = (180 * Input.gyro.rotationRateUnbiased.x / Mathf.PI) * Time.deltaTime * multiplicadorMovimientoGiroscopio;
            variacionHorizontalGiroscopio = (180 * Input.gyro.rotationRateUnbiased.y / Mathf.PI) * Time.deltaTime * multiplicadorMovimientoGiroscopio;
            if (variacionVerticalGiroscopio != 0 || variacionHorizontalGiroscopio != 0) {
                rotacionObjetivo = Quaternion.Euler(rotacionObjetivo.eulerAngles.x - variacionVerticalGiroscopio, rotacionObjetivo.eulerAngles.y - variacionHorizontalGiroscopio, 0);
            }
        }

        // eulerAngles are always in 0..360. Values above the cut-off are moved to negatives so the
        // limits can be negative. For example, pitch 350 becomes -10, which equals
        // minAnguloVertical.
        float anguloVerticalObjetivo = rotacionObjetivo.eulerAngles.x;
        if (anguloVerticalObjetivo > anguloCorteVerticalParaConsiderarNegativos)
        {
            anguloVerticalObjetivo = anguloVerticalObjetivo - 360;
        }
        if (anguloVerticalObjetivo > maxAnguloVertical)
        {
            anguloVerticalObjetivo = maxAnguloVertical;
        }
        if (anguloVerticalObjetivo < minAnguloVertical)
        {
            anguloVerticalObjetivo = minAnguloVertical;
        }


        float anguloHorizontalObjetivo = rotacionObjetivo.eulerAngles.y;
        // With the cut at 225, a yaw of 300 becomes -60 and is clamped to -50, while 200 stays
        // positive and is clamped to 147.5. The cut decides which limit an out-of-range angle
        // snaps to.
        if (anguloHorizontalObjetivo > anguloCorteHorizontalParaConsiderarNegativos)
        {
            anguloHorizontalObjetivo = anguloHorizontalObjetivo - 360;
        }
        if (anguloHorizontalObjetivo > maxAnguloHorizontal)
        {
            anguloHorizontalObjetivo = maxAnguloHorizontal;
        }
        if (anguloHorizontalObjetivo < minAnguloHorizontal)
        {
            anguloHorizontalObjetivo = minAnguloHorizontal;
        }


        // Roll is always forced to 0 here, after clamping, so rotacionObjetivo never leaves the
        // allowed range between frames.
        rotacionObjetivo = Quaternion.Euler(anguloVerticalObjetivo, anguloHorizontalObjetivo, 0);

        // aplicar el movimiento
        transform.rotation = Quaternion.Lerp(transform.rotation, rotacionObjetivo, Time.deltaTime * suavizadoRotacion);
        // Position is recomputed after rotating because AplicarPosicionTraveling derives the
        // camera position from the current yaw.
        AplicarPosicionTraveling();

        // la luz se mueve mientras se inicia el movimiento con un retardo
        if (Time.time >= finRetardoMovimientoLinterna)
        {
            MoverFocoLinterna(anguloVerticalObjetivo, anguloHorizontalObjetivo);
        }

        // Once the pending pan rotation is within 0.1° of its target, smoothing goes back to the
        // gyro values. Until then the faster pan values stay in effect after the finger lifts.
        if (revisarMovimientoRotacionFinPendienteConElDedo && Quaternion.Angle(transform.rotation, rotacionObjetivo) < 0.1f)
        {
            suavizadoRotacion = suavizadoRotacionPorGiroscopio;
            suavizadoLinterna=suavizadoLinternaPorGiroscopio;

            revisarMovimientoRotacionFinPendienteConElDedo = false;
        }
    }

    private void MoverFocoLinterna(float anguloVerticalObjetivo, float anguloHorizontalObjetivo)
    {
        // La cámara del escenario 3D no posee una cúpula de imagen de referencia
        // para que el foco de luz se oriente correctamente se toma como referencia la posición de la cámara de escenario 3D
        // (la posición por defecto es rotacion.x around up vector 0, rotation y around right vector 0. Después cónico z around forward vector 0)

        float anguloCamaraVerticalReferencia = transform.rotation.eulerAngles.x; // no se permite girar la cámara 3D a lo largo del rotation x around up vector 0
        // Uses the same wrap cut-offs as MovimientoEnEscenario3D so both angles are compared in
        // the same signed range.
        if (anguloCamaraVerticalReferencia > anguloCorteVerticalParaConsiderarNegativos)
        {
            anguloCamaraVerticalReferencia = anguloCamaraVerticalReferencia - 360;
        }
        float anguloCamaraHorizontalReferencia = transform.rotation.eulerAngles.y; // no se permite girar la cámara 3D a lo largo del rotation y around right vector 0
        if (anguloCamaraHorizontalReferencia > anguloCorteHorizontalParaConsiderarNegativos)
        {
            anguloCamaraHorizontalReferencia = anguloCamaraHorizontalReferencia - 360;
        }
        // The gap between the clamped target and where the camera currently is. It shrinks to zero
        // as the Lerp settles, so the light drifts back to centre once the view stops moving.
        float anguloHorizontalMovido = anguloHorizontalObjetivo - anguloCamaraHorizontalReferencia;
        float anguloVerticalMovido = anguloVerticalObjetivo - anguloCamaraVerticalReferencia;

        if (!movimientoConElDedo)
        {
            // si el escenario se mueve por acción del giroscopio la luz se mueve más lentamente (multiplicadorMovimientoGiroscopio = 1.6f), a diferencia de cuanto se mueve con el dedo
            if (anguloHorizontalMovido > 0)
            {
                if (anguloHorizontalMovido > 4) {
                    anguloHorizontalMovido = Mathf.Sqrt(anguloHorizontalMovido);
                }
                else if (anguloHorizontalMovido > 2)
                {
                    anguloHorizontalMovido = anguloHorizontalMovido / 2;
                }
                else
                {
                    anguloHorizontalMovido = anguloHorizontalMovido / 4;
                }
            }
            if (anguloHorizontalMovido < 0)
            {
                if (anguloHorizontalMovido < -4)
                {
                    anguloHorizontalMovido = -Mathf.Sqrt(-anguloHorizontalMovido);
                }
                else if (anguloHorizontalMovido < -2)
                {
                    anguloHorizontalMovido = anguloHorizontalMovido / 2;
                }
                else
                {
                    anguloHorizontalMovido = anguloHorizontalMovido / 4;
                }
            }
        }

        // al girar la cámara a los lados, en el ángulo vertical, al haber descentramiento del sitio al que miras con el vértice del cono
        // se transmite indirectamente la sensación de que existe un giro (en funcion de la posición del vértice se observa un angulo determinado)
        // al girar la cámara en vertical y en horizontal a la vez, se realza esta sensación
        // Limitamos el movimiento del escenario entre -3 y 3 para que la luz no se desborde por completo
        if (anguloHorizontalMovido > 3)
        {
            anguloHorizontalMovido = 3;
        }
        if (anguloHorizontalMovido < -3)
        {
            anguloHorizontalMovido = -3;
        }
        if (anguloVerticalMovido > 3)
        {
            anguloVerticalMovido = 3;
        }
        if (anguloVerticalMovido < -3)
        {
            anguloVerticalMovido = -3;
        }


        // hay que mover más rápido la cámara que la luz, y el escenario puede desbordar lateralmente más que la luz, cuya opacidad en los extremos es nula.

        // La vista está fuera del personaje al iniciar la pieza y se centra más sobre el personaje con el movimiento del ratón (o el pan con el dedo)
        // (por la posición del vértice del cono que simula la luz produce la sensación de movimiento a los lados)
        
        // y la vista debe concordar con la distancia de Traveling - Texture Size = 512, por lo que hay que multiplicar el resultado para la 
        // interpretación de la vista del jugador con un valor de aprox. 0.04f - el valor exacto no lo hemos calculado, pero es dependiente del radio en Traveling
        Vector3 posObjetivoSombras = new Vector3(posCentradaSombras.x + anguloHorizontalMovido * 0.04f, posCentradaSombras.y - anguloVerticalMovido * 0.04f, posCentradaSombras.z);

        sombras.position = Vector3.Lerp(sombras.position, posObjetivoSombras, Time.deltaTime * suavizadoLinterna);

        // Reset every time the flashlight runs, so the auto-scroll only lasts while this method
        // keeps setting it. It is consumed in the next MovimientoEnEscenario3D call while a finger
        // is down.
        movimientoHorizontalAuto = 0f;
        if (movimientoConElDedo)
        {
            float distanciaHorizontalDesdeCentro = sombras.position.x - posCentradaSombras.x;
            // Auto-scroll only runs while the finger's last horizontal direction matches the side
            // the overlay has drifted to. A zero sign, such as right after a press or release
            // resets it, disables it.
            if (signoMovimientoHorizontalAutoPermitido != 0 && Mathf.Sign(signoMovimientoHorizontalAutoPermitido) == Mathf.Sign(distanciaHorizontalDesdeCentro))
            {
                // dirección coherente con el movimiento del dedo
                if (Mathf.Abs(distanciaHorizontalDesdeCentro) > 0.0102f)
                {
                    // Auto-scroll speed in degrees per second grows with the square root of how
                    // far the shadow overlay has drifted from centre, capped at 0.025. At the cap
                    // (0.025 - 0.0002) * 18000 = 446.4, sqrt ≈ 21.1 °/s. Just past the 0.0102
                    // threshold it is sqrt(180) ≈ 13.4 °/s, so it starts at a nonzero speed rather
                    // than ramping up from zero.
                    movimientoHorizontalAuto = Mathf.Sign(distanciaHorizontalDesdeCentro) * Mathf.Sqrt((Mathf.Min(Mathf.Abs(distanciaHorizontalDesdeCentro), 0.025f) - 0.0002f) * 18000) * Time.deltaTime;
                }
            }
        }

    }

    private void AplicarPosicionTraveling()
    {
        // cuando la movemos, situamos la cámara en el punto donde fue situado el conito de luz, en la periferia el cono de luz de la circunferencia centrada en el puzzle.

        Quaternion rotacTemporal = transform.rotation;

        // posición de la cámara a lo largo de la circunferencia
        float y = transform.rotation.eulerAngles.y;
        // eulerAngles.y is never negative, so this branch does not change the value and every yaw
        // falls in one of the ranges below.
        if (y < 0)
        {
            y += 360;
        }

        // Yaw walks the camera around a square of half-side distTraveling, 45° per half-edge,
        // facing inward. For example, at y = 60 with distTraveling = 0.5, x = 0.5 and z = 0.5 -
        // 0.5 * 15 / 45 ≈ 0.333. Height is kept as it is.
        if (y >= 0 && y <= 45)
        {
            transform.position = new Vector3(distTraveling * (y / 45), transform.position.y, distTraveling);
        }
        else if (y >= 45 && y <= 90)
        {
            transform.position = new Vector3(distTraveling, transform.position.y, distTraveling - (distTraveling * ((y - 45) / 45)));
        }
        else if (y >= 90 && y <= 135)
        {
            transform.position = new Vector3(distTraveling, transform.position.y, -distTraveling * ((y - 90) / 45));
        }
        else if (y >= 135 && y <= 180)
        {
            transform.position = new Vector3(distTraveling - (distTraveling * ((y - 135) / 45)), transform.position.y, -distTraveling);
        }

        else if (y >= 180 && y <= 225)
        {
            transform.position = new Vector3(-distTraveling * ((y - 180) / 45), transform.position.y, -distTraveling);
        }
        else if (y >= 225 && y <= 270)
        {
            transform.position = new Vector3(-distTraveling, transform.position.y, -distTraveling + (distTraveling * ((y - 225) / 45)));
        }
        else if (y >= 270 && y <= 315)
        {
            transform.position = new Vector3(-distTraveling, transform.position.y, distTraveling * ((y - 270) / 45));
        }
        else if (y >= 315 && y <= 360)
        {
            transform.position = new Vector3(-distTraveling + (distTraveling * ((y - 315) / 45)), transform.position.y, distTraveling);
        }

        transform.rotation = rotacTemporal;
    }
}
