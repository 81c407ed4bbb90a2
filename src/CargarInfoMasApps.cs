/*
 * Downloads a per-language icon and link text, caches them on disk and in PlayerPrefs, and slides
 * this object into view once a non-empty link exists. Start picks the language code, then goes to
 * the server when the saved download time is missing or at least 7 days old, and to the local
 * cache otherwise. A server failure falls back to the local cache, and a local failure falls back
 * to the default, which blanks the link. Each of these paths ends in MostrarBoton, which only
 * animates when the unsuffixed "InfoMasAppsUrl" key is non-empty.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System;
using Holoville.HOTween;

public class CargarInfoMasApps : MonoBehaviour 
{
	/// <summary>
	/// The language code becomes a path segment, so a Spanish device requests the base plus
	/// "es/icono.png".
	/// </summary>
	private string codigoIdiomaInfoMasApps = string.Empty, urlInfoMasApps = "http://moreapps.example/apps/info/";
	
	/// <summary>
	/// Target local position for the slide-in tween in MostrarBoton.
	/// </summary>
	private Vector3 positionOk = new Vector3 (0f, -413f, -10f);

	void Start () 
	{
		codigoIdiomaInfoMasApps = ObtenerCodigoIdiomaInfoMasApps ();
		
		DateTime fechaDatosServidor;
		// The time of the last successful download; the cache is refreshed 7 days after it.
		if (DateTime.TryParse (PlayerPrefs.GetString ("InfoMasAppsFechaDatosServidor" + "-" + codigoIdiomaInfoMasApps), out fechaDatosServidor))
		{
			// For example, a download 3 days old uses the cache, while one 7.0 or more days old
			// downloads again.
			if ((DateTime.Now-fechaDatosServidor).TotalDays < 7)
			{
				StartCoroutine (ObtenerMasAppsLocal ());
			}
			else
			{
				StartCoroutine (ObtenerMasAppsServidor ());
			}
		}
		else
		{
			// No se ha lanzado nunca; hay que lanzarlo
			StartCoroutine (ObtenerMasAppsServidor ());
		}		
	}
	
	/// <summary>
	/// Only Catalan and Spanish get their own code; every other language shares the "en" cache and
	/// keys.
	/// </summary>
	private string ObtenerCodigoIdiomaInfoMasApps ()
	{
		string languageResult;
		
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Catalan:
			languageResult = "ca";
			break;
		case SystemLanguage.Spanish:
			languageResult = "es";
			break;
		default:
			languageResult = "en";
			break;
		}
		
		return languageResult;
	}
	
	private IEnumerator ObtenerMasAppsServidor ()
	{
		WWW wwwIcono = new WWW (urlInfoMasApps + codigoIdiomaInfoMasApps +"/icono.png");
		yield return wwwIcono;
		
		// The link is only requested after the icon succeeds, so a failure of either leaves the
		// old cache untouched.
		if (string.IsNullOrEmpty (wwwIcono.error))
		{
			WWW wwwUrl = new WWW (urlInfoMasApps + codigoIdiomaInfoMasApps + "/url.txt");
			yield return wwwUrl;
			
			if (string.IsNullOrEmpty (wwwUrl.error))
			{
				// Icon, link and timestamp are written together, only after both downloads
				// succeed, so the cache stays consistent.
				File.WriteAllBytes(Application.persistentDataPath + "/InfoMasAppsIcono" + "-" + codigoIdiomaInfoMasApps + ".png", wwwIcono.texture.EncodeToPNG());
				PlayerPrefs.SetString("InfoMasAppsUrl" + "-" + codigoIdiomaInfoMasApps, (wwwUrl.text));
				// The unsuffixed key holds the current language's link and is the one MostrarBoton
				// checks.
				PlayerPrefs.SetString("InfoMasAppsUrl", (wwwUrl.text));
				PlayerPrefs.SetString("InfoMasAppsFechaDatosServidor" + "-" + codigoIdiomaInfoMasApps, DateTime.Now.ToString ());
				PlayerPrefs.Save ();
				
				GetComponent <Renderer> ().material.mainTexture = wwwIcono.texture;
				
				MostrarBoton ();
			}
			else
			{
				StartCoroutine (ObtenerMasAppsLocal ());
			}
		}
		else
		{
			StartCoroutine (ObtenerMasAppsLocal ());
		}
	}
	
	private IEnumerator ObtenerMasAppsLocal ()
	{
		WWW wwwLocal = new WWW ("file://" + Application.persistentDataPath + "/InfoMasAppsIcono" + "-" + codigoIdiomaInfoMasApps + ".png");
		yield return wwwLocal;
		
		if (string.IsNullOrEmpty (wwwLocal.error))
		{
			GetComponent <Renderer> ().material.mainTexture = wwwLocal.textureNonReadable;
			// With no saved link for this language, this copies an empty string and the button
			// stays hidden.
			PlayerPrefs.SetString("InfoMasAppsUrl", PlayerPrefs.GetString("InfoMasAppsUrl" + "-" + codigoIdiomaInfoMasApps));
			PlayerPrefs.Save ();

			MostrarBoton ();
		}
		else
		{
			ObtenerMasAppsPorDefecto ();
		}
	}
	
	private void ObtenerMasAppsPorDefecto ()
	{
		// Emptying the link makes MostrarBoton skip the animation.
		PlayerPrefs.SetString("InfoMasAppsUrl", string.Empty);
		PlayerPrefs.Save ();
		
		MostrarBoton ();
	}
	
	private void MostrarBoton ()
	{
		if (PlayerPrefs.GetString ("InfoMasAppsUrl") != string.Empty)
		{
			HOTween.To(transform, 1f, new TweenParms()
			           .Delay (0.5f)
			           .Prop("localPosition", positionOk)
			           .Ease(EaseType.EaseOutQuad));
		}
	}
}
