/*
 * Runs the energy counter shown during a puzzle. IniciarMenuEnergia sets the starting level,
 * clones a darkening light next to a scene light, and starts a coroutine that lowers the level by
 * one every segundosDuraUnNivelEnergia seconds. Each change redraws the number and the battery
 * symbol. At 2 or less a blink coroutine runs, at 1 a tween sequence flickers and then dims the
 * lantern through intensidadLuz, and at 0 the counter stops and the end-of-puzzle menu opens as a
 * failure. RecogerEnergia adds collected energy, sends a spark effect to the counter and brings
 * the light back to full, and NumEstrellasPorEnergia turns the final level into a star count.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ControlMenuEnergia : MonoBehaviour {

	//Puntuacion de Energia
	private int nivelEnergia = 10;
	/// <summary>
	/// Seconds each level lasts; DestelloBajonEnergia also builds its flicker and fade timing from
	/// this value.
	/// </summary>
	private float segundosDuraUnNivelEnergia = 10;
	
	//Recogida de nivelEnergia
	private int numTotalEnergiasExtraDelNivel;
	/// <summary>
	/// Counts calls to RecogerEnergia since the last IniciarMenuEnergia, not the amount of energy
	/// they added.
	/// </summary>
	private int numEnergiasExtraRecogidas;
	public Transform prefabEfectoPuntuarEnMenu;
	public Transform prefabCaminoChispasEnMenu;
	public Camera menuCamera;

	//Control de Ocultacion
	public float intensidadLuz = 1;
	/// <summary>
	/// Halo whose alpha equals intensidadLuz; found by scene path in IniciarMenuEnergia, so
	/// MostrarIntensidadLuz needs that call first.
	/// </summary>
	private GameObject haloLinterna;
	/// <summary>
	/// Black clone of a scene light whose alpha rises as intensidadLuz falls, darkening the lantern
	/// area.
	/// </summary>
	private GameObject luzApagarLinterna;
	/// <summary>
	/// The one sequence allowed to tween intensidadLuz; it is killed before each replacement so two
	/// tweens never drive the light at once.
	/// </summary>
	private Sequence sequenceModifIntensidadLuz;
    /// <summary>
    /// Cleared by PararMenuEnergia so a running blink loop exits on its next pass.
    /// </summary>
    private bool permitirParpadeoPila = true;
	
	public GameObject simboloEnergia;
	public TextMesh literalEnergia;
	
	//------------------
	// Script inicial
	//------------------
	void Awake () {
		// Empties the number and hides the menu until IniciarMenuEnergia activates it.
		literalEnergia.text = "";
		gameObject.SetActive (false);
	}
	//------------------
	// Use this for initialization
	void Start () {
	}
	//------------------
	// Update is called once per frame
	void Update () {
	}

	//-------------------------------
	// Iniciar cuenta atras de puntos
	//-------------------------------
	public void IniciarMenuEnergia (int nivelEnergiaInicial, int energiasExtra) {
		// Starts at full light so dimming from a previous level does not carry over.
		intensidadLuz = 1;
		
		haloLinterna = GameObject.Find("/ZonaLinterna/Linterna/Linterna_halo");
		//luz para apagar la linterna
		GameObject fuenteLuzPilaApagarLinterna = GameObject.Find("/ZonaObjetos/Puzzle/Sombras/Foco_luz_1");
		// The clone gets a black material, sits one unit further along local z and is turned 90
		// degrees on x, so its growing alpha can cover the lantern.
		luzApagarLinterna = (GameObject) Instantiate(fuenteLuzPilaApagarLinterna);
		luzApagarLinterna.transform.parent = fuenteLuzPilaApagarLinterna.transform.parent;
		luzApagarLinterna.GetComponent<Renderer>().material = Resources.Load("Materials/NegroApagarLinterna") as Material;
		luzApagarLinterna.transform.localPosition = new Vector3(fuenteLuzPilaApagarLinterna.transform.localPosition.x, 
			fuenteLuzPilaApagarLinterna.transform.localPosition.y, fuenteLuzPilaApagarLinterna.transform.localPosition.z + 1.0f);
		luzApagarLinterna.transform.localEulerAngles = new Vector3(90,0,0);
		luzApagarLinterna.transform.localScale = fuenteLuzPilaApagarLinterna.transform.localScale;
		
		//mostrar la intensidad de la luz
		MostrarIntensidadLuz();
		
		//MostrarMenu
		gameObject.SetActive (true);
		
		//Establecer Energia y programar perdida de energia por el tiempo
		nivelEnergia = nivelEnergiaInicial;
		numTotalEnergiasExtraDelNivel = energiasExtra;
		numEnergiasExtraRecogidas = 0;
		// Re-enables blinking, which PararMenuEnergia turned off.
		permitirParpadeoPila = true;

		MostrarNivelEnergiaActual();
		// Started by name so that the StopCoroutine call with the same string in PararMenuEnergia
		// can stop it.
		StartCoroutine("ProgramarDescensoEnergia");
	}

	//------------------------
	// Parar cuenta atras de energia
	//------------------------
	public void PararMenuEnergia (bool restaurarIntensidadLuz) {
		StopCoroutine("ProgramarDescensoEnergia");
        // The blink loop checks this flag, exits, and shows the symbol and the number again.
        permitirParpadeoPila = false;

        //Parar cambio de Intensidad luz
        if (restaurarIntensidadLuz)
		{
			// With false, any running flicker or dim-out sequence keeps going; the descent
			// coroutine passes false at zero energy so the light is not restored.
			RestaurarIntensidadLuz();
		}
	}

    //------------------------
    // Obtener Energia Restante
    //------------------------
    public int ObtenerNivelEnergia()
    {
        return nivelEnergia;
    }

    //------------------------
    // Num Total Energias Extra click a click del nivel
    //------------------------
    public int ObtenerNumTotalEnergiasExtraDelNivel()
	{
		return numTotalEnergiasExtraDelNivel;
	}

	//------------------------
	// Num Energias Extra Recogidas
	//------------------------
	public int ObtenerNumEnergiasExtraRecogidas()
	{
		return numEnergiasExtraRecogidas;
	}

	//------------------------
	// Mostrar valor de nivelEnergiaActual
	//------------------------
	void MostrarNivelEnergiaActual () {
		literalEnergia.text = nivelEnergia.ToString ();
		Vector2 nextTexturaOffset;
		// Picks one of four texture offsets in half-texture steps: 9 or more, 6 to 8, 3 to 5, and
		// below 3. For example level 7 gives (0.5, 0.5).
		if (nivelEnergia >= 9) {
			nextTexturaOffset = new Vector2(0.0f,0.5f);
		} else if (nivelEnergia >= 6) {
			nextTexturaOffset = new Vector2(0.5f,0.5f);
		} else if (nivelEnergia >= 3) {
			nextTexturaOffset = new Vector2(0.0f,0.0f);
		} else {
			nextTexturaOffset = new Vector2(0.5f,0.0f);
            // The flag stops a second blink coroutine from starting while one is already toggling
            // visibility.
            if (!parpadeoPilaActivo)
            {
                StartCoroutine("ProgramarParpadeoPila");
            }
        }
		// sharedMaterial changes the material asset itself, so every renderer using it shows the
		// new offset.
		simboloEnergia.GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex",nextTexturaOffset);
	}

	//------------------------
	// Programar Descenso de nivelEnergia
	//------------------------
	IEnumerator ProgramarDescensoEnergia(){	
		while (true) {
			// The first decrement comes only after one full interval.
			yield return new WaitForSeconds(segundosDuraUnNivelEnergia);
			
			nivelEnergia--;
			MostrarNivelEnergiaActual();
			// Reaching 1 starts the flicker and final dim-out, which are timed to fill the last
			// interval.
			if (nivelEnergia == 1) {
				DestelloBajonEnergia ();	
			}
			if (nivelEnergia <= 0) {
				// PararMenuEnergia stops this coroutine by name, yet the rest of this pass still
				// runs, so the sound plays and the end menu opens with puzzleOk false.
				PararMenuEnergia(false);
				GameObject.Find ("Sonidos/FinEnergia").GetComponent<AudioSource>().Play();
				GameObject.Find ("/Menu/MenuFinPuzzle").GetComponent<ControlMenuFinPuzzle>().ActivarMenuFinPuzzle (false);
			}
		}
	}
	//-----------------------------------
	// Programar ParpadeoPila ultimo nivel
	//-----------------------------------
	private bool parpadeoPilaActivo = false;
	/// <summary>
	/// Toggles the symbol and number while the level is 1 or 2 and blinking is allowed: every 0.5 s
	/// at 2, every 0.3 s at 1.
	/// </summary>
	IEnumerator ProgramarParpadeoPila(){
        parpadeoPilaActivo = true;
        while (nivelEnergia > 0 && nivelEnergia <= 2 && permitirParpadeoPila)
		{
			simboloEnergia.SetActive(!simboloEnergia.activeSelf);
			literalEnergia.gameObject.SetActive(!literalEnergia.gameObject.activeSelf);
			
			if (nivelEnergia <= 1){
				yield return new WaitForSeconds(0.3f);
			}
			else{
				yield return new WaitForSeconds(0.5f); 
			}
		}
        // Forces both visible again, since the loop may end in its hidden half.
        simboloEnergia.SetActive(true);
        literalEnergia.gameObject.SetActive(true);
        parpadeoPilaActivo = false;
    }
	
	//-----------------------------------
	// Animación bajón de energía anterior al bajón total
	//-----------------------------------
	void DestelloBajonEnergia(){
		// Builds two dip-and-recover flickers, a pause of half an interval, three more flickers,
		// then a fade of intensidadLuz to 0. tiempoTotalReservado sums the random flicker
		// durations so the fade fills what is left: with 10 s per level and 3 s of flickers, the
		// fade lasts 10 - 3 - 5 = 2 s.
		int numVecesDestelloHastaMedioTiempo = 2;
		float duracionMedioTiempo = segundosDuraUnNivelEnergia/2.0f;
		float tiempoTotalReservado = 0;
		float 	medioIntervalo, intervaloSeguido;
		if (sequenceModifIntensidadLuz != null) {sequenceModifIntensidadLuz.Kill();}
		sequenceModifIntensidadLuz = new Sequence(new SequenceParms().Loops(1));
		for (int i = 0; i < numVecesDestelloHastaMedioTiempo; i++) {
			medioIntervalo = Random.Range(0.5f,0.2f);
			intervaloSeguido = Random.Range(0.2f,0.4f);
			tiempoTotalReservado += medioIntervalo + intervaloSeguido;
			// Each dip tweens intensidadLuz to a random 0.6 to 0.8 and the next tween brings it
			// back to 1; OnUpdate pushes every frame's value into the materials.
			sequenceModifIntensidadLuz.Append(HOTween.To(this, medioIntervalo, new TweenParms().Prop("intensidadLuz", Random.Range(0.6f,0.8f)).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
			sequenceModifIntensidadLuz.Append(HOTween.To(this, intervaloSeguido, new TweenParms().Prop("intensidadLuz", 1.0f).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
		}
		// Holds full light for half an interval between the two flicker groups.
		sequenceModifIntensidadLuz.AppendInterval(duracionMedioTiempo);
		for (int i = 0; i < numVecesDestelloHastaMedioTiempo + 1; i++) {
			medioIntervalo = Random.Range(0.5f,0.2f);
			intervaloSeguido = Random.Range(0.2f,0.4f);
			tiempoTotalReservado += medioIntervalo + intervaloSeguido;
			sequenceModifIntensidadLuz.Append(HOTween.To(this, medioIntervalo, new TweenParms().Prop("intensidadLuz", Random.Range(0.6f,0.8f)).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
			sequenceModifIntensidadLuz.Append(HOTween.To(this, intervaloSeguido, new TweenParms().Prop("intensidadLuz", 1.0f).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
		}
		if (nivelEnergia == 1){
			// The fade starts once the flickers and the pause are done, so the light reaches 0
			// about when the level drops to 0.
			sequenceModifIntensidadLuz.Append(HOTween.To(this, segundosDuraUnNivelEnergia - tiempoTotalReservado - duracionMedioTiempo, new TweenParms().Prop("intensidadLuz", 0.0f).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
		}
		sequenceModifIntensidadLuz.Play();
	}


	//-------------------
	// Mostrar intensidad de la luz
	//-------------------
	void MostrarIntensidadLuz(){
		// Reading .material works on a per-renderer material instance, unlike sharedMaterial
		// above.
		Color miColor = haloLinterna.GetComponent<Renderer>().material.color;
		miColor.a = intensidadLuz;
		haloLinterna.GetComponent<Renderer>().material.color = miColor;
		
		miColor = luzApagarLinterna.GetComponent<Renderer>().material.color;
		// Darkening alpha is 0.5 - intensidadLuz/2: intensity 1 gives 0, 0.5 gives 0.25, 0 gives
		// 0.5.
		miColor.a = (0.5f) - (intensidadLuz/2.0f);
		luzApagarLinterna.GetComponent<Renderer>().material.color = miColor;
	}
	
	
	//------------------------
	// Tomar energía
	//------------------------
	public void RecogerEnergia (Vector3 viewportPointCorazon, int cantidadEnergia)
	{
		numEnergiasExtraRecogidas++;
		
		//Programar animación gestionar la entrada de la energía en el marco
		Vector3 origen = menuCamera.ViewportToWorldPoint(new Vector3(viewportPointCorazon.x, viewportPointCorazon.y, literalEnergia.transform.position.z-menuCamera.transform.position.z));
		Vector3 final = literalEnergia.transform.position;
		Transform efecto = (Transform) Instantiate (prefabCaminoChispasEnMenu, origen, prefabCaminoChispasEnMenu.rotation);
		efecto.parent = this.transform;
		efecto.GetComponent<ControlCaminoChispas>().fin = final;
		// Angle between the counter-to-origin direction and straight down, negated when the origin
		// is to the right. For an origin straight above the counter: 180, not negated, minus 30
		// gives 150 degrees.
		float offsetAngle = Vector2.Angle(new Vector2(origen.x-final.x,origen.y-final.y), new Vector2(0.0f,-1.0f));
		if (origen.x-final.x > 0){
			offsetAngle *= -1;
		}
		offsetAngle = offsetAngle - 30.0f; //rotacion por defecto del gameObject
		// ParticleSystem.startRotation takes radians.
		efecto.GetComponent<ParticleSystem>().startRotation = offsetAngle * Mathf.Deg2Rad;
		
		//Actualizar energía cuando se terminen las chispas de la derecha
		nivelEnergia += cantidadEnergia;
		StartCoroutine(ProgramarActualizarEnergiaEnPantalla(1.0f, offsetAngle));
		
		//Cargar intensidad de la luz al máximo
		RestaurarIntensidadLuz();
	}
	//Cargar intensidad de la luz al máximo
	void RestaurarIntensidadLuz(){
		// Replaces any flicker or dim-out with a 0.5 s tween back to 1, so a pickup at level 1
		// cancels the fade to dark.
		if (sequenceModifIntensidadLuz != null) {sequenceModifIntensidadLuz.Kill();}
		sequenceModifIntensidadLuz = new Sequence(new SequenceParms().Loops(1));
		sequenceModifIntensidadLuz.Append(HOTween.To(this, 0.5f, new TweenParms().Prop("intensidadLuz", 1.0f).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarIntensidadLuz)));
		sequenceModifIntensidadLuz.Play();
	}
	//Actualizar la energia cuando se termina chispas
	IEnumerator ProgramarActualizarEnergiaEnPantalla(float espera, float offsetAngle){
		yield return new WaitForSeconds(espera);
		MostrarNivelEnergiaActual();
		
		//Programar animación destello recogida en menú en la ranura pila
		Transform efectoMenu = (Transform) Instantiate (prefabEfectoPuntuarEnMenu, literalEnergia.transform.position, prefabEfectoPuntuarEnMenu.rotation);
		efectoMenu.parent = this.transform;
		efectoMenu.GetComponent<ParticleSystem>().startRotation = offsetAngle * Mathf.Deg2Rad;
	}
	
	
	//------------------------
	// Puntuar estrellas
	//------------------------
	public int NumEstrellasPorEnergia()
	{
		int numEstrellasPositivas = 0;
		// 9 or more gives 3 stars, 5 to 8 gives 2, 1 to 4 gives 1, and 0 or less gives none; these
		// cut-offs differ from the symbol's in MostrarNivelEnergiaActual.
		if (nivelEnergia >= 9){
			numEstrellasPositivas = 3;
		}else if (nivelEnergia >= 5){
			numEstrellasPositivas = 2;
		}else if (nivelEnergia >= 1){
			numEstrellasPositivas = 1;
		}
		return numEstrellasPositivas;
	}
}
