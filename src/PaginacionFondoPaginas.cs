/*
 * A horizontal strip of pages moves its own x so that page n sits at -n * anchoPagTrasZoom. Pan
 * events move the strip directly. When a pan ends or fails, or a flick ends, a flag is set. Update
 * then picks a destination page and tweens there with HOTween. When the tween completes, the page
 * number is passed to PaginacionNumPagina. Start must find the collider and camera before
 * InicializarPaginacion runs.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;


public class PaginacionFondoPaginas : MonoBehaviour {
	public PaginacionNumPagina paginacionNumPagina;
	public bool zoomRelativoAncho = true;
	float anchoPagTrasZoom;
	float altoPagTrasZoom;
	BoxCollider fondoPaginasBoxCollider;
	public float anchoPag = 768;
	public float altoPag = 1024;
	public int numPaginas = 1;
	Camera camaraMenu;
	Vector3 panSobreElPrimerToquePositionActualObjeto;
	Vector3 panSobreElPrimerToquePositionAnteriorObjeto;
	Vector3 panSobreElPrimerToqueWorldDeltaPosition;
	/// <summary>
	/// Gesture handlers set this flag, and Update consumes it exactly once.
	/// </summary>
	bool calcularPaginaDestino = false;
	bool flickActivo = false;
	float direccionPasoDePaginaFlick;
	int numPagActual;
	int numPagDestino;
	Sequence sequenceIrPagDestino;


	// Use this for initialization
	void Start () {
		// The cast requires the collider to be a BoxCollider.
		fondoPaginasBoxCollider = (BoxCollider)transform.GetComponent<Collider>();
		camaraMenu = GameObject.Find("MenuCamera").GetComponent<Camera>();
		GetComponent<SimplePanGesture>().StateChanged += SimplePanOnStateChanged;
		GetComponent<FlickGesture>().StateChanged += FlickHandler;
		
		InicializarPaginacion(numPaginas, numPagActual);
	}

	public void InicializarPaginacion(int numTotalPaginas, int numPaginaInicial) {
		if (numPaginaInicial < 0) numPaginaInicial = 0;
		if (numPaginaInicial> numTotalPaginas -1) numPaginaInicial = numTotalPaginas-1;
		numPaginas = numTotalPaginas;
		numPagDestino = numPaginaInicial;
		
		if (zoomRelativoAncho) {
			// These are page sizes in world units after the object's own scale.
			anchoPagTrasZoom = anchoPag * transform.localScale.x;
			altoPagTrasZoom = altoPag * transform.localScale.y;
		}

		// The collider spans every page in unscaled units, with the first page at the local
		// origin. For 3 pages of 768, the size is 2304 and the centre is 768.
		fondoPaginasBoxCollider.size = new Vector3(anchoPag * numPaginas, altoPagTrasZoom, 1);
		fondoPaginasBoxCollider.center = new Vector3((anchoPag * numPaginas / 2) - (anchoPag / 2), 0, 0);
		numPagActual = Mathf.FloorToInt(-transform.position.x / anchoPagTrasZoom);
		
		paginacionNumPagina.InicializarPaginacion(numPaginas, numPagActual);
		// A duration of 0 places the strip on the page immediately.
		IrPagina(numPagDestino, 0);
	}

	void Update () {
		if (calcularPaginaDestino) {
			if (flickActivo) {
				// Example: x = -1000 with a page width of 768 gives 1.30. A negative direction
				// gives floor, page 1. A positive direction gives page 2. Without a flick,
				// rounding gives page 1.
				if (direccionPasoDePaginaFlick < 0) {
					numPagDestino = Mathf.FloorToInt( -transform.position.x / anchoPagTrasZoom);
				} else {
					numPagDestino = Mathf.FloorToInt( -transform.position.x / anchoPagTrasZoom) +1;
				}
			} else {
				numPagDestino = Mathf.RoundToInt( -transform.position.x / anchoPagTrasZoom);	
			}	

			// The destination is clamped to 0 .. numPaginas - 1.
			if (numPagDestino < 0) numPagDestino = 0;
			if (numPagDestino >= numPaginas) numPagDestino = numPaginas -1;
			IrPagina(numPagDestino);
			calcularPaginaDestino = false;
			flickActivo = false;
		}
	}


	public void IrPagina(int numPaginaDestino, float duracionTween = 0.5f) {
		numPagDestino = numPaginaDestino;
		// Killing the running sequence leaves only one tween driving the position.
		if (sequenceIrPagDestino != null) sequenceIrPagDestino.Kill();
		sequenceIrPagDestino = new Sequence( new SequenceParms().Loops(1) );
		sequenceIrPagDestino.Append(
			HOTween.To(transform, duracionTween,
				      new TweenParms().Prop("localPosition", new Vector3(-numPagDestino * anchoPagTrasZoom, transform.localPosition.y, transform.localPosition.z) ).
				      Ease (EaseType.EaseOutQuad).
				      OnComplete(ActualizarNumPagina)
				     )
			);
		sequenceIrPagDestino.Play ();
	}

	void ActualizarNumPagina() {
		numPagActual = numPagDestino;
		paginacionNumPagina.ActualizarPagActual(numPagActual);
	}

	private void SimplePanOnStateChanged(object sender, GestureStateChangeEventArgs e)
	{
		
		switch (e.State)
		{
		case Gesture.GestureState.Began:
		case Gesture.GestureState.Changed:
			var gesture = (SimplePanGesture)sender;
			if (e.State == Gesture.GestureState.Began) {
				RestaurarEstadoInicialDeLosBotonesDeLasPaginas();
				if (sequenceIrPagDestino != null) sequenceIrPagDestino.Kill();

			}

			// Only the first active touch is used, and only its x component.
			panSobreElPrimerToquePositionActualObjeto = gesture.ActiveTouches[0].Position;
			panSobreElPrimerToquePositionAnteriorObjeto = gesture.ActiveTouches[0].PreviousPosition;

			// y and z are passed as 0 for both points, so only the change in screen x separates
			// them.
			panSobreElPrimerToqueWorldDeltaPosition = camaraMenu.ScreenToWorldPoint (new Vector3(panSobreElPrimerToquePositionActualObjeto.x, 0, 0)) - 
				camaraMenu.ScreenToWorldPoint (new Vector3(panSobreElPrimerToquePositionAnteriorObjeto.x, 0, 0));
			// Past the first or last page the step is reduced to its square root for a rubber-band
			// feel, and a step under one unit is kept as it is. Example: a 16 unit step becomes 4.
			if ( (transform.localPosition.x + panSobreElPrimerToqueWorldDeltaPosition.x > 0) || 
				(transform.localPosition.x + panSobreElPrimerToqueWorldDeltaPosition.x < -(numPaginas -1) * anchoPagTrasZoom) ) {
				panSobreElPrimerToqueWorldDeltaPosition.x = Mathf.Sign(panSobreElPrimerToqueWorldDeltaPosition.x) * Mathf.Min(Mathf.Abs(panSobreElPrimerToqueWorldDeltaPosition.x), Mathf.Sqrt(Mathf.Abs(panSobreElPrimerToqueWorldDeltaPosition.x)));
			}
			transform.localPosition = transform.localPosition + panSobreElPrimerToqueWorldDeltaPosition;


			break;
		// Ended and Failed both request a snap. A flick ending in the same frame is handled by the
		// same Update pass.
		case Gesture.GestureState.Ended:
		case Gesture.GestureState.Failed:
			calcularPaginaDestino = true;
			break;
		}
	}

	private void FlickHandler(object sender, GestureStateChangeEventArgs e) {
		if (e.State == Gesture.GestureState.Ended) {
			var gesture = (FlickGesture)sender;
			// A flick toward negative screen x gives +1, so Update picks the following page.
			direccionPasoDePaginaFlick = -Mathf.Sign(gesture.ScreenFlickVector.x);
			calcularPaginaDestino = true;
			flickActivo = true;
		}
	}

	/// <summary>
	/// A pan start returns every BotonComportamientoPressReleaseTap under the strip to its initial
	/// state.
	/// </summary>
	void RestaurarEstadoInicialDeLosBotonesDeLasPaginas() {
		BotonComportamientoPressReleaseTap[] botones = transform.GetComponentsInChildren<BotonComportamientoPressReleaseTap>();
		for (int i = 0;  i < botones.Length; i++) {
			botones[i].RestaurarEstadoInicial();
		}
	}
}
