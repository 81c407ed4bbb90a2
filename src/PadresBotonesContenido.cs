/*
 * Opens an external link when one of eight buttons is tapped. Start attaches the same handler to
 * each button's TapGesture. The handler compares the tapped object with each field and passes the
 * matching localized string, looked up in Idioma by key, to Application.OpenURL.
 */
using UnityEngine;
using TouchScript.Gestures;

public class PadresBotonesContenido : MonoBehaviour
{
	public GameObject botonValoraEnAppStore;
	public GameObject botonComparte;
	public GameObject botonDallelor;
	public GameObject botonTwitter;
	public GameObject botonFacebook;
	public GameObject botonBrabera;
	public GameObject botonMoms;
	public GameObject botonPrivacidad;

	// Use this for initialization
	void Start ()
	{
		// Each referenced button must carry a TapGesture; otherwise GetComponent returns null and
		// Start stops at that line, leaving the remaining buttons unsubscribed.
		botonValoraEnAppStore.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonComparte.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonDallelor.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonTwitter.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonFacebook.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonBrabera.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonMoms.GetComponent<TapGesture>().Tapped += TappedHandler;
		botonPrivacidad.GetComponent<TapGesture>().Tapped += TappedHandler;
	}

	private void TappedHandler (object sender, System.EventArgs e)
	{
		// The sender is the TapGesture that raised the event, so its gameObject tells which button
		// was pressed.
		TapGesture tapGesture = sender as TapGesture;

		// These are separate ifs, not else-ifs. If two fields referenced the same object, one tap
		// would open both links.
		if (tapGesture.gameObject == botonValoraEnAppStore)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlValoraEnAppStore"));
		}

		if (tapGesture.gameObject == botonComparte)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlComparte"));
		}

		if (tapGesture.gameObject == botonDallelor)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlGardenlab"));
		}

		if (tapGesture.gameObject == botonTwitter)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlTwitter"));
		}

		if (tapGesture.gameObject == botonFacebook)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlFacebook"));
		}

		if (tapGesture.gameObject == botonBrabera)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlBrabera"));
		}

		if (tapGesture.gameObject == botonMoms)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlMoms"));
		}

		if (tapGesture.gameObject == botonPrivacidad)
		{
			Application.OpenURL(Idioma.Texto("PadresBotonesContenido-UrlPrivacidad"));
		}
	}
}
