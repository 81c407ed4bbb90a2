/*
 * Scrolls a content page vertically by dragging and flicking, between a start and an end height
 * computed at Start. Start stores both limits in world Y, then subscribes to the SimplePanGesture
 * and FlickGesture on the same object. A drag moves the page by the touch's world-space delta,
 * damped past the limits and clamped to an overshoot margin. When the drag ends, or a flick is
 * recognized, IrPosY tweens the page to a height within the limits.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;
using TouchScript;
using Holoville.HOTween;

public class PaginacionResponsivePaginaPadres : MonoBehaviour
{
	public float altoReferenciaPantallaCompletaSegunLaCamara;
	public float altoReferenciaContenidoSegunLaCamara;
	public Camera camaraContenido;

	float yIniPagLocal;
	float yFinPagLocal;
	float yIniPagGlobal;
	float yFinPagGlobal;
	float yMaxOffset;
	/// <summary>
	/// Used both as the share of scaled screen height allowed as overshoot and as the damping
	/// applied to drag deltas past a limit.
	/// </summary>
	float fraccionPaginaMaxOffset = 0.3f;

	Vector3 panSobreElPrimerToquePositionActualObjeto;
	Vector3 panSobreElPrimerToquePositionAnteriorObjeto;
	Vector3 panSobreElPrimerToqueWorldDeltaPosition;

	/// <summary>
	/// Only one positioning tween runs at a time: IrPosY and the start of a drag kill the previous
	/// one.
	/// </summary>
	Holoville.HOTween.Sequence sequenceIrPosY;

	void Start()
	{
		yIniPagLocal = transform.localPosition.y;
		yFinPagLocal = yIniPagLocal;
		yIniPagGlobal = transform.position.y;

		// Content height over scaled screen height. For example, content 30, screen 10 and
		// vertical factor 1.5 give 30 / 15 = 2, so the end sits one scaled screen (15) above the
		// start. A factor of 1 or less leaves start and end equal, so the page does not scroll.
		float factor = altoReferenciaContenidoSegunLaCamara / (altoReferenciaPantallaCompletaSegunLaCamara * AspectoPantalla.FactorAmpliacionContenidoVertical());

		if (factor > 1f)
		{
			yFinPagLocal = yIniPagLocal + (factor - 1f) * (altoReferenciaPantallaCompletaSegunLaCamara * AspectoPantalla.FactorAmpliacionContenidoVertical());
		}

		// The page is briefly placed at the end height to read its world Y, then put back. This
		// converts the local limit through the parent's transform.
		transform.localPosition = new Vector3(transform.localPosition.x, yFinPagLocal, transform.localPosition.z);

		yFinPagGlobal = transform.position.y;

		transform.localPosition = new Vector3(transform.localPosition.x, yIniPagLocal, transform.localPosition.z);

		// For example, with a scaled screen height of 15 the margin is 0.3 × 15 = 4.5.
		yMaxOffset = fraccionPaginaMaxOffset * (altoReferenciaPantallaCompletaSegunLaCamara * AspectoPantalla.FactorAmpliacionContenidoVertical());
		// Now subscribe to its event to know when the gesture is recognized
		GetComponent<SimplePanGesture>().StateChanged += SimplePanOnStateChanged;
		GetComponent<FlickGesture>().StateChanged += FlickHandler;
	}

	/// <summary>
	/// Called when a drag ends or fails. Tweens the page back to whichever limit it has passed, if
	/// any.
	/// </summary>
	void RevisarLimitesPaginacionActivo ()
	{
		if (transform.position.y < yIniPagGlobal)
		{
			IrPosY(yIniPagGlobal);
		}

		if (transform.position.y > yFinPagGlobal)
		{
			IrPosY(yFinPagGlobal);
		}
	}

	public void IrPosY (float yDestino, float duracionTween = 0.5f)
	{
		if (sequenceIrPosY != null)
			sequenceIrPosY.Kill();

		sequenceIrPosY = new Holoville.HOTween.Sequence(new SequenceParms().Loops(1));
		sequenceIrPosY.Append(HOTween.To(this.transform, duracionTween, new TweenParms().Prop("position",new Vector3(transform.position.x, yDestino, transform.position.z)).Ease(EaseType.EaseOutQuad)));
		sequenceIrPosY.Play();
	}

	//  this gets called when gesture changes its state
	private void SimplePanOnStateChanged (object sender, GestureStateChangeEventArgs e)
	{
		switch (e.State)
		{
		case Gesture.GestureState.Began:
		case Gesture.GestureState.Changed:
			SimplePanGesture gesture = sender as SimplePanGesture;

			if (e.State == Gesture.GestureState.Began)
			{
				RestaurarEstadoInicialDeLosBotonesDeLasPaginas();

				if (sequenceIrPosY != null)
					sequenceIrPosY.Kill();
			}

			// Only the first active touch drives movement. Both its current and previous screen
			// points are projected at the page's depth from the camera, so their difference is the
			// world movement since the last update.
			panSobreElPrimerToquePositionActualObjeto = gesture.ActiveTouches[0].Position;
			panSobreElPrimerToquePositionAnteriorObjeto = gesture.ActiveTouches[0].PreviousPosition;
			panSobreElPrimerToqueWorldDeltaPosition =   camaraContenido.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionActualObjeto.x, panSobreElPrimerToquePositionActualObjeto.y, transform.position.z - camaraContenido.transform.position.z)) -
                camaraContenido.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionAnteriorObjeto.x, panSobreElPrimerToquePositionAnteriorObjeto.y, transform.position.z - camaraContenido.transform.position.z));

			// A move that would cross a limit gets only 30% of its vertical delta; for example, 2
			// units becomes 0.6. Across all branches, x and z are zeroed, so the page moves only
			// vertically.
			if (this.transform.position.y + panSobreElPrimerToqueWorldDeltaPosition.y < yIniPagGlobal)
			{
				panSobreElPrimerToqueWorldDeltaPosition.x = 0f;
				panSobreElPrimerToqueWorldDeltaPosition.y = panSobreElPrimerToqueWorldDeltaPosition.y * fraccionPaginaMaxOffset;
				panSobreElPrimerToqueWorldDeltaPosition.z = 0f;
			}
			else if (this.transform.position.y + panSobreElPrimerToqueWorldDeltaPosition.y > yFinPagGlobal)
			{
				panSobreElPrimerToqueWorldDeltaPosition.x = 0f;
				panSobreElPrimerToqueWorldDeltaPosition.y = panSobreElPrimerToqueWorldDeltaPosition.y * fraccionPaginaMaxOffset;
				panSobreElPrimerToqueWorldDeltaPosition.z = 0f;
			}
			else
			{
				panSobreElPrimerToqueWorldDeltaPosition.x = 0f;
				panSobreElPrimerToqueWorldDeltaPosition.z = 0f;
			}

			this.transform.position = this.transform.position + panSobreElPrimerToqueWorldDeltaPosition;

			// Hard clamp so the overshoot never exceeds yMaxOffset beyond either limit.
			if (this.transform.position.y < yIniPagGlobal - yMaxOffset)
			{
				this.transform.position = new Vector3(this.transform.position.x, yIniPagGlobal - yMaxOffset, this.transform.position.z);
			}

			if (this.transform.position.y > yFinPagGlobal + yMaxOffset)
			{
				this.transform.position = new Vector3(this.transform.position.x, yFinPagGlobal + yMaxOffset, this.transform.position.z);
			}

			break;
		// Failed is treated like Ended, so an interrupted drag also snaps back.
		case Gesture.GestureState.Ended:
		case Gesture.GestureState.Failed:
			RevisarLimitesPaginacionActivo();
			break;
		}
	}

	private void FlickHandler (object sender, GestureStateChangeEventArgs e)
	{
		if (e.State == Gesture.GestureState.Recognized)
		{
			FlickGesture gesture = sender as FlickGesture;

			// Vertical screen flick distance divided by its duration gives a speed, signed by
			// direction.
			CalcularEfectoFlick(gesture.ScreenFlickVector.y / gesture.ScreenFlickTime);
		}
	}

	void CalcularEfectoFlick(float fuerzaFlick)
	{
		// For example, a reference height of 10 and a speed of 800 give 10 × 800 / 4000 = 2 units
		// of travel, then clamped to the limits.
		float factor = (altoReferenciaPantallaCompletaSegunLaCamara * fuerzaFlick) / 4000f;
		float yDestino = this.transform.position.y + factor;

		if (yDestino < yIniPagGlobal)
		{
			yDestino = yIniPagGlobal;
		}

		if (yDestino > yFinPagGlobal)
		{
			yDestino = yFinPagGlobal;
		}

		IrPosY(yDestino);
	}

	private void RestaurarEstadoInicialDeLosBotonesDeLasPaginas()
	{
		// Called at drag start so every press-release-tap button found under the page returns to
		// its initial state.
		BotonComportamientoPressReleaseTap[] comportamientosBotonesPagina = this.transform.GetComponentsInChildren<BotonComportamientoPressReleaseTap>();

		for (int i = 0; i < comportamientosBotonesPagina.Length; i++)
		{
			comportamientosBotonesPagina[i].RestaurarEstadoInicial();
		}
	}
}
