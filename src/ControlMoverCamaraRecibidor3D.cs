/*
 * Turns a camera only around its vertical axis between three headings of a 3D scene (-90, 0 and 90
 * degrees), driven by touch gestures on envoltorioEscenario3D and by left/right buttons. Gesture
 * handlers and button methods only write the target rotacionObjetivo and the two flags, while
 * Update clamps that target to the horizontal limits and eases the transform toward it every
 * frame. The pending flag makes Update snap the rotation once it is within 0.01 degrees of the
 * target, then show the buttons again unless a finger is still down. Taps raycast against layer 12
 * to choose a room to enter, and two of the rooms first pass a premium account check.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using BugoSDK;
using System;

public class ControlMoverCamaraRecibidor3D : MonoBehaviour 
{
    public GameObject envoltorioEscenario3D;
    public bool movimientoConElDedo;
	/// <summary>
	/// Set whenever a move toward a new target starts and cleared by Update once the camera
	/// arrives; while it is set, onRelease leaves the buttons hidden so they reappear only after
	/// the turn ends.
	/// </summary>
	public bool revisarMovimientoRotacionFinPendienteConElDedo;
    public GameObject irDer;
    public GameObject irIzq;
	public Camera camaraEscenario;
	public ControlMenuRecibidor controlMenuRecibidor;

	private Quaternion rotacionObjetivo;
    /// <summary>
    /// Only colliders on layer 12 can be hit by tap raycasts.
    /// </summary>
    private LayerMask zonasDinamicasEscenario3DMask = 1 << 12;
	
	public float minAnguloHorizontal = -95f;
	public float maxAnguloHorizontal = 95f;
	/// <summary>
	/// Euler y comes back in the 0..360 range; any value above this cut is shifted down by 360, so
	/// 270 reads as -90 and the clamps and sign checks work on a signed range.
	/// </summary>
	public float anguloCorteHorizontalParaConsiderarNegativos = 180f;
	public float suavizadoRotacion = 5f;
	/// <summary>
	/// Multiplies every pan delta, so -1 would reverse the turn direction of a drag.
	/// </summary>
	public float direccionPan = 1f;
	public float factorMultiplicadorPan = 2.5f;

    private void Start () 
    {
		rotacionObjetivo = this.transform.rotation;

		// Initial heading per selected scene: Comedor starts at 90, Cocina at 0, and any other
		// name at -90.
		switch(GestorPartida.NombreEscenarioSel())
        {
			case "Comedor":
				InicializarOrientacionEscenarioSel(90f);
				break;
			case "Cocina":
				InicializarOrientacionEscenarioSel(0f);
				break;
			default:
				InicializarOrientacionEscenarioSel(-90f);
				break;
		}

        // All five gestures must be present on envoltorioEscenario3D, because a missing component
        // makes GetComponent return null and this subscription throws.
        envoltorioEscenario3D.GetComponent<TouchScript.Gestures.PressGesture>().StateChanged += onPress;
        envoltorioEscenario3D.GetComponent<ReleaseGesture>().StateChanged += onRelease;
        envoltorioEscenario3D.GetComponent<SimplePanGesture>().StateChanged += SimplePanOnStateChanged;
        envoltorioEscenario3D.GetComponent<FlickGesture>().StateChanged += FlickHandler;
        envoltorioEscenario3D.GetComponent<TapGesture>().Tapped += TappedHandler;
    }

	private void InicializarOrientacionEscenarioSel(float rotacionHorizontalInicial)
    {
		this.transform.rotation = Quaternion.Euler(0f, rotacionHorizontalInicial, 0f);
		// The target is synced to the new heading so Update holds it instead of easing toward the
		// rotation captured in Start.
		this.rotacionObjetivo = this.transform.rotation;
		ActualizarBotonesIzqDer();
	}

    private void onPress(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs)
	{
        PressGesture pressGesture = (PressGesture) sender;

        if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized && pressGesture.gameObject == envoltorioEscenario3D) 
        {
			movimientoConElDedo = true;
			OcultarBotonesIzqDer();
        }
    }

    private void onRelease(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        ReleaseGesture releaseGesture = (ReleaseGesture)sender;

        if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized && releaseGesture.gameObject == envoltorioEscenario3D)
        {
			movimientoConElDedo = false;
			// If a turn is still settling, the button refresh is left to Update, which runs it
			// once the camera reaches the target.
			if(!revisarMovimientoRotacionFinPendienteConElDedo)
            {
				ActualizarBotonesIzqDer();
			}
		}
    }

    private void TappedHandler(object sender, EventArgs e) 
    {
        TapGesture gesture = (TapGesture)sender;

		RaycastHit hit;
        Ray rayo = camaraEscenario.ScreenPointToRay(gesture.ScreenPosition);        
        if (Physics.Raycast(rayo, out hit, 100, zonasDinamicasEscenario3DMask))
        {
            GameObject sonidoBoton = null;
            // sonidoBoton is read after the switch. The premium rooms play it from their auth
            // callback instead, which may answer after this tap.
            switch (hit.collider.transform.gameObject.name)
            {
                case "Ir-0-Habitacion":
                    sonidoBoton = GameObject.Find(@"/Sonidos/GUI_In");
                    controlMenuRecibidor.IrJuegoDesmontarEnEscenario(0);
                    break;
                case "Ir-1-Cocina":
                    Action<bool> cocinaAction = delegate(bool isPremium)
                    {
                        if (isPremium)
                        {
                            GameObject.Find(@"/Sonidos/GUI_In").GetComponent<AudioSource>().Play();
                            controlMenuRecibidor.IrJuegoDesmontarEnEscenario(1);
                        }
                    };
                    // Without a premium account the callback is registered before Auth starts, and
                    // it plays the sound and enters the room only if it is passed true; with a
                    // premium account it runs at once.
                    if(!BugoHelper.IsPremiumAccount)
                    {
                        BugoHelper.RegisterAuthCallBack(cocinaAction);
                        BugoHelper.Auth();
                    }
                    else
                    {
                        cocinaAction(true);
                    }
                    break;
                case "Ir-2-Comedor":
                    Action<bool> comedorAction = delegate (bool isPremium)
                    {
                        if (isPremium)
                        {
                            GameObject.Find(@"/Sonidos/GUI_In").GetComponent<AudioSource>().Play();
                            controlMenuRecibidor.IrJuegoDesmontarEnEscenario(2);
                        }
                    };
                    if (!BugoHelper.IsPremiumAccount)
                    {
                        BugoHelper.RegisterAuthCallBack(comedorAction);
                        BugoHelper.Auth();
                    }
                    else
                    {
                        comedorAction(true);
                    }
                    break;
            }
            if (sonidoBoton != null)
            {
                sonidoBoton.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void SimplePanOnStateChanged(object sender, GestureStateChangeEventArgs e)
    {
        switch (e.State)
        {
            // Began and Changed both add the frame's drag to the target, and Began also raises
            // both flags so the buttons stay hidden until the turn settles.
            case Gesture.GestureState.Began:
            case Gesture.GestureState.Changed:
                SimplePanGesture p = (SimplePanGesture)sender;
                if(e.State == Gesture.GestureState.Began)
                {
					movimientoConElDedo = true;
					revisarMovimientoRotacionFinPendienteConElDedo = true;
				}
				SumarMovimientoPanARotacionObjetivo_v2(p.PreviousNormalizedScreenPosition, p.NormalizedScreenPosition);
				break;
            case Gesture.GestureState.Ended:
            case Gesture.GestureState.Failed:
				movimientoConElDedo = false;
				// On Ended or Failed the free drag target is replaced by the nearest of the three
				// headings.
				CalcularRotacionObjetivoPorFinPan();
				revisarMovimientoRotacionFinPendienteConElDedo = true;
				break;
        }
    }

    private void SumarMovimientoPanARotacionObjetivo_v1(Vector3 posPreviaDelToqueEnPantallaWorld, Vector3 posActualDelToqueEnPantallaWorld)
    {
		//Vamos calculando cuanto va rotando lo que hemos pulsado en la camara
		Vector3 rotacionSlerpPrevia = Quaternion.LookRotation(posPreviaDelToqueEnPantallaWorld - this.transform.position).eulerAngles;
		Vector3 rotacionSlerpPost = Quaternion.LookRotation(posActualDelToqueEnPantallaWorld - this.transform.position).eulerAngles;
		rotacionObjetivo = rotacionObjetivo * Quaternion.Euler(0, direccionPan * factorMultiplicadorPan * (rotacionSlerpPrevia.y - rotacionSlerpPost.y), 0);
	}

	private void SumarMovimientoPanARotacionObjetivo_v2(Vector2 posPreviaDelToqueEnPantalla, Vector2 posActualDelToqueEnPantalla)
	{
		//Vamos calculando cuanto va rotando lo que hemos pulsado en la camara
		float ratio = (float)Screen.width / Screen.height;

		// Example: dragging normalized x from 0.5 to 0.4 on a 1920x1080 screen adds 1 * 2.5 * 0.1
		// * 70 * 1.78, about 31 degrees, to the yaw; a drag to the left gives a positive turn, and
		// the limits are applied later in Update.
		rotacionObjetivo = Quaternion.Euler(0, rotacionObjetivo.eulerAngles.y + direccionPan * factorMultiplicadorPan * (posPreviaDelToqueEnPantalla.x - posActualDelToqueEnPantalla.x) * 70f * ratio, 0);
	}

	//Metodo para Flick event SWIPE
	private void FlickHandler(object sender, GestureStateChangeEventArgs e)
	{
		if (e.State == Gesture.GestureState.Recognized)
		{
			TouchScript.Gestures.FlickGesture flick = (TouchScript.Gestures.FlickGesture)sender;

			//Calculo del angulo en que estamos actualmente
			float valor = this.transform.rotation.eulerAngles.y;
			// A rightward flick targets -90 when the current yaw is below zero and 0 otherwise, so
			// from 90 it goes to 0 and from -90 it stays; a leftward flick mirrors this toward 90.
			if (valor > anguloCorteHorizontalParaConsiderarNegativos)
				valor = valor - 360;

			// Mathf.Sign returns 1 for zero, so a flick with no horizontal part counts as
			// rightward.
			if (Mathf.Sign(flick.ScreenFlickVector.x) == 1f) 
			{
				if (valor < 0f)
				{
					rotacionObjetivo = Quaternion.Euler(0, -90, 0);
				}
				else 
				{
					rotacionObjetivo = Quaternion.Euler(0, 0, 0);
				}
			}
			else 
			{
				if (valor > 0f)
				{
					rotacionObjetivo = Quaternion.Euler(0, 90, 0);
				}
				else 
				{
					rotacionObjetivo = Quaternion.Euler(0, 0, 0);
				}
			}
		}
	}

	void Update () 
	{
		MovimientoEnEscenario3D();
	}

	//GESTION DE MOVIMIENTO DE CAMARA EN 3D
	private void MovimientoEnEscenario3D()
	{
		if (movimientoConElDedo)
        {
			//Forzamos a no tocar el x para que no se mueva en vertical
			rotacionObjetivo = Quaternion.Euler(0f, rotacionObjetivo.eulerAngles.y, 0f);
		}

		// The target is unwrapped to a signed angle before the clamp, so -90 stored as 270 is not
		// cut down to the 95 maximum.
		float valor = rotacionObjetivo.eulerAngles.y;
		if (valor > anguloCorteHorizontalParaConsiderarNegativos)
		{
			valor = valor - 360f;
		}

		// With the default limits, a target of 100 becomes 95 and 300 (read as -60) passes
		// unchanged.
		if (valor > maxAnguloHorizontal)
		{
			valor = maxAnguloHorizontal;
		}
		if (valor < minAnguloHorizontal)
		{
			valor = minAnguloHorizontal;
		}

		rotacionObjetivo = Quaternion.Euler(0f, valor, 0f);
		// Lerp with t = deltaTime * 5 covers a fixed share of the remaining angle each frame and
		// never lands exactly, which is why the snap below exists.
		this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotacionObjetivo, Time.deltaTime * suavizadoRotacion);

		if(revisarMovimientoRotacionFinPendienteConElDedo)
        {
			if(Quaternion.Angle(this.transform.rotation, rotacionObjetivo) < 0.01f)
            {
				this.transform.rotation = rotacionObjetivo;
				revisarMovimientoRotacionFinPendienteConElDedo = false;

				// Buttons come back here only when no finger is down; otherwise onRelease shows
				// them later.
				if(!movimientoConElDedo)
                {
					ActualizarBotonesIzqDer();
				}
			}
		}
	}

	private void CalcularRotacionObjetivoPorFinPan()
    {
		//Calculamos en que rotacion acabaria la camara
		float valor = rotacionObjetivo.eulerAngles.y;
		if (valor > anguloCorteHorizontalParaConsiderarNegativos)
		{
			valor = valor - 360f;
		}

		if (valor > maxAnguloHorizontal)
		{
			valor = maxAnguloHorizontal;
		}
		if (valor < minAnguloHorizontal)
		{
			valor = minAnguloHorizontal;
		}

		// Snap example: 50 goes to 90, -30 goes to 0, and exactly -45 or 45 falls to 0.
		if (valor < -45f)
			valor = -90f;
		else if (valor > 45f)
			valor = 90f;
		else
			valor = 0f;

		rotacionObjetivo = Quaternion.Euler(0f, valor, 0f);
	}

    private void OcultarBotonesIzqDer()
    {
        irDer.SetActive(false);
        irIzq.SetActive(false);
    }

    private  void MostrarAlphaBoton(GameObject gameObjectCambiarAlpha, float nuevoAlpha)
    {
        Color cProv = gameObjectCambiarAlpha.GetComponent<Renderer>().material.color;
        cProv.a = nuevoAlpha;
        gameObjectCambiarAlpha.GetComponent<Renderer>().material.color = cProv;
    }

    private void ActualizarBotonesIzqDer()
    {
		irDer.SetActive(false);
		irIzq.SetActive(false);

		float valor = this.transform.rotation.eulerAngles.y;
		if(valor > anguloCorteHorizontalParaConsiderarNegativos)
        {
			valor = valor - 360f;
		}

		// Right button is shown below 45 and the left one above -45, so at 0 both show, at 90 only
		// the left one shows, and at -90 only the right one shows.
		if (valor < 45)
		{
			irDer.SetActive(true);
        }

		if (valor > -45f)
        {
			irIzq.SetActive(true);
		}
	}

	public void PulsadoIrDer()
	{
		// Presses are ignored while a finger is moving the scene.
		if (!movimientoConElDedo)
		{
			//Realizamos la operacion si se ha pulsado le boton sin mover el centro 3D con swipe con el dedo
			float valor = this.transform.rotation.eulerAngles.y;
			if (valor > anguloCorteHorizontalParaConsiderarNegativos)
			{
				valor = valor - 360f;
			}

			//POR PROBLEMAS DE QUE NO LE DA EL CERO (0.0x) LE DAMOS UN RANGO DE +-1
			if (valor > -91 && valor < -89)
			{
				rotacionObjetivo = Quaternion.Euler(0, 0, 0);
				OcultarBotonesIzqDer();

				revisarMovimientoRotacionFinPendienteConElDedo = true;
			}
			//POR PROBLEMAS DE QUE NO LE DA EL CERO (0.0x) LE DAMOS UN RANGO DE +-1
			else if (valor > -1 && valor < 1)
			{
				rotacionObjetivo = Quaternion.Euler(0, 90, 0);
				OcultarBotonesIzqDer();

				revisarMovimientoRotacionFinPendienteConElDedo = true;
			}
		}
	}

	public void PulsadoIrIzq()
	{
		if (!movimientoConElDedo)
		{
			//Realizamos la operacion si se ha pulsado le boton sin mover el centro 3D con swipe con el dedo
			float valor = this.transform.rotation.eulerAngles.y;
			if (valor > anguloCorteHorizontalParaConsiderarNegativos)
			{
				valor = valor - 360f;
			}

			//POR PROBLEMAS DE QUE NO LE DA EL CERO (0.0x) LE DAMOS UN RANGO DE +-1
			if (valor > -1 && valor < 1)
			{
				rotacionObjetivo = Quaternion.Euler(0, -90, 0);
				OcultarBotonesIzqDer();

				revisarMovimientoRotacionFinPendienteConElDedo = true;
			}
			//POR PROBLEMAS DE QUE NO LE DA EL CERO (0.0x) LE DAMOS UN RANGO DE +-1
			else if (valor > 89 && valor < 91)
			{
				rotacionObjetivo = Quaternion.Euler(0, 0, 0);
				OcultarBotonesIzqDer();

				revisarMovimientoRotacionFinPendienteConElDedo = true;
			}
		}
	}
}
