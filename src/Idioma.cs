/*
 * Provides localized display strings and link values through a static dictionary keyed by names.
 * The first call to Texto or SystemLanguageActual builds the dictionary from
 * Application.systemLanguage; ForzarSystemLanguageActual rebuilds it from a language name. Catalan
 * and Spanish have their own sets, and every other language gets the English set. All state is
 * static and shared by every caller, so no component instance is needed, and a forced language
 * stays in effect until another one is forced.
 */
using UnityEngine;
using System.Collections.Generic;

public class Idioma : MonoBehaviour {

	/// <summary>
	/// This records the language requested, which can differ from the set loaded: French and German
	/// are recorded here but take the English branch below.
	/// </summary>
	private static SystemLanguage systemLanguageActual;
	/// <summary>
	/// Null until first use; Texto and SystemLanguageActual treat null as the signal to build the
	/// set.
	/// </summary>
	private static Dictionary<string, string> textos;

	/// <summary>
	/// Matching is exact and case-sensitive. Any other string, including the default empty one,
	/// falls back to the device language, so "spanish" in lower case uses the device setting.
	/// </summary>
	private static void InicializarTextosEnElIdiomaSeleccionado(string idiomaForzado = "") {
		// A fresh dictionary on every call lets Add run again without duplicate-key errors when
		// the language is forced a second time; the previous set is dropped as a whole.
		textos = new Dictionary<string, string>();
		
		switch (idiomaForzado) {
		case "Catalan":
			systemLanguageActual = SystemLanguage.Catalan;
			break;
		case "Spanish":
			systemLanguageActual = SystemLanguage.Spanish;
			break;
		case "French":
			systemLanguageActual = SystemLanguage.French;
			break;
		case "German":
			systemLanguageActual = SystemLanguage.German;
			break;
		case "English":
			systemLanguageActual = SystemLanguage.English;
			break;
		default:
			systemLanguageActual = Application.systemLanguage;
			break;
		}

		// Only Catalan and Spanish have branches of their own; English, French, German and every
		// other language reach the default branch.
		switch (systemLanguageActual) {
		case SystemLanguage.Catalan:
			// ControlMenuHome
			textos.Add("ControlMenuHome-ForParentsTitulo", "per a pares");
			// The \n sequences are real line breaks in the displayed text, so where each line
			// breaks is part of every translation.
			textos.Add("ControlMenuHome-ForParentsInstrucciones", "prem aquest botó\ndurant 3 segons");
			textos.Add("ControlMenuHome-InfoMasAppsInstrucciones", "prem aquest botó\ndurant 3 segons");
			// ControlMenuDistribuidorTipoJuego
			textos.Add("DESMONTAR", "desmuntar");
			textos.Add("MONTAR", "muntar");
			// PantallaPadres -> plantillaPadresTextosCabecera + plantillaPadresTextosContenido + plantillaPadresBotonesContenido
			textos.Add("PadresTextosCabecera-Titulo", "Per a pares");
			textos.Add("PadresTextosContenido-ComTitulo", "Com s’hi\njuga?");
			textos.Add("PadresTextosContenido-Com1", "Selecciona una habitació");
			textos.Add("PadresTextosContenido-Com2", "Desmunta els\nmonstres");
			textos.Add("PadresTextosContenido-Com3", "Crea nous\nmonstres");
			textos.Add("PadresTextosContenido-Com4", "Mou-te per l’habitació lliscant amb\nel dit o movent el dispositiu");
			textos.Add("PadresTextosContenido-Com5", "Troba els objectes que formen l’ombra\ni desmunta el monstre");
			textos.Add("PadresTextosContenido-PerQueTitulo", "Per què\nexisteix\naquest joc?");
			textos.Add("PadresTextosContenido-PerQueTexto", "La por és un sentiment natural en els infants.\nPerò hi ha pors irracionals, com la por a la foscor i\na les ombres, que poden generar molta angoixa.\n\nUna de les millors maneres de combatre aquestes\npors és comprendre el seu origen i integrar-les a la\nrealitat del nen. Això és precisament el que pretén\nDismonster: un joc d’exploració i precisió que\npermetrà als infants entendre l’origen de les ombres\ni destruir els monstres que veuen en elles.");
			textos.Add("PadresTextosContenido-AgradaTitulo", "T’agrada?");
			textos.Add("PadresTextosContenido-Agrada1", "Valora aquesta aplicació\na l'App Store");
			textos.Add("PadresTextosContenido-Agrada2", "Comparteix-ho amb\nels teus amics");
			textos.Add("PadresTextosContenido-Agrada3", "Més apps de Brabera");
			textos.Add("PadresTextosContenido-Agrada4", "Segueix-nos");
			textos.Add("PadresTextosContenido-PrivacitatTitulo", "Privacitat");
			textos.Add("PadresTextosContenido-Privacitat1", "No recollim informació personal");
			textos.Add("PadresTextosContenido-Privacitat2", "Sense anuncis de tercers");
			textos.Add("PadresTextosContenido-Privacitat3", "Sense enllaços externs dins del joc");
			textos.Add("PadresTextosContenido-Privacitat4", "Sense accés a xarxes socials dins del joc");
			textos.Add("PadresTextosContenido-Privacitat5", "Sense compres dins de l’aplicació");
			textos.Add("PadresTextosContenido-PrivacitatBoton", "Si vols més informació llegeix\nla nostra Política de Privacitat");
			// The Url keys hold link values, not display text. Most are the same in all three
			// branches; only UrlComparte and UrlPrivacidad differ by language.
			textos.Add("PadresBotonesContenido-UrlValoraEnAppStore", "http://itunes.apple.com/app/id000000000");
			// This value is already percent-encoded for use as a mailto link, and Texto returns it
			// unchanged, so any edit to its text must keep that encoding.
			textos.Add("PadresBotonesContenido-UrlComparte", "mailto:?subject=Dismonster&body=He%20provat%20aquesta%20app%20i%20m%e2%80%99ha%20encantat.%20Crec%20que%20t%e2%80%99agradar%c3%a0.%0a%0ahttp%3a%2f%2fitunes.apple.com%2fapp%2fid000000000");
			textos.Add("PadresBotonesContenido-UrlGardenlab", "http://itunes.apple.com/app/id000000001");
			textos.Add("PadresBotonesContenido-UrlTwitter", "https://twitter.com/dabadugames");
			textos.Add("PadresBotonesContenido-UrlFacebook", "https://www.facebook.com/pages/Brabera/000000000000000");
			textos.Add("PadresBotonesContenido-UrlBrabera", "http://dabadugames.example");
			textos.Add("PadresBotonesContenido-UrlMoms", "https://momswithapps.com/brabera-games");
			textos.Add("PadresBotonesContenido-UrlPrivacidad", "http://dabadugames.example/ca/dismonster-privacy/");
			break;
			
		// Spanish set, with the same keys in the same order as the Catalan branch.
		case SystemLanguage.Spanish:
			// ControlMenuHome
			textos.Add("ControlMenuHome-ForParentsTitulo", "para padres");
			textos.Add("ControlMenuHome-ForParentsInstrucciones", "presiona este botón\ndurante 3 segundos");
			textos.Add("ControlMenuHome-InfoMasAppsInstrucciones", "presiona este botón\ndurante 3 segundos");
			// ControlMenuDistribuidorTipoJuego
			textos.Add("DESMONTAR", "desmontar");
			textos.Add("MONTAR", "montar");
			// PantallaPadres -> plantillaPadresTextosCabecera + plantillaPadresTextosContenido + plantillaPadresBotonesContenido
			textos.Add("PadresTextosCabecera-Titulo", "Para padres");
			textos.Add("PadresTextosContenido-ComTitulo", "¿Cómo se\njuega?");
			textos.Add("PadresTextosContenido-Com1", "Selecciona una habitación");
			textos.Add("PadresTextosContenido-Com2", "Desmonta los\nmonstruos");
			textos.Add("PadresTextosContenido-Com3", "Crea nuevos\nmonstruos");
			textos.Add("PadresTextosContenido-Com4", "Muévete por la habitación deslizando\ncon el dedo o moviendo el dispositivo");
			textos.Add("PadresTextosContenido-Com5", "Encuentra los objetos que forman la\nsombra y desmonta el monstruo.");
			textos.Add("PadresTextosContenido-PerQueTitulo", "¿Por qué\nexiste\neste juego?");
			textos.Add("PadresTextosContenido-PerQueTexto", "El miedo es un sentimiento natural en los niños. Pero\nhay miedos irracionales, como el miedo a la oscuridad\no a las sombras, que pueden generar mucha inquietud.\n\nUna de las mejores formas de combatir estos miedos\nes comprender su origen e integrarlos en la realidad\ndel niño. Eso es precisamente lo que pretende\nDismonster: un juego de exploración y precisión que\npermite a los niños entender el origen de las sombras\ny destruir los monstruos que ven en ellas.");
			textos.Add("PadresTextosContenido-AgradaTitulo", "¿Te gusta?");
			textos.Add("PadresTextosContenido-Agrada1", "Valora esta aplicación\nen la App Store");
			textos.Add("PadresTextosContenido-Agrada2", "Compártelo con\ntus amigos");
			textos.Add("PadresTextosContenido-Agrada3", "Más apps de Brabera");
			textos.Add("PadresTextosContenido-Agrada4", "Síguenos");
			textos.Add("PadresTextosContenido-PrivacitatTitulo", "Privacidad");
			textos.Add("PadresTextosContenido-Privacitat1", "No recogemos información personal");
			textos.Add("PadresTextosContenido-Privacitat2", "Sin anuncios de terceros");
			textos.Add("PadresTextosContenido-Privacitat3", "Sin enlaces externos en el juego");
			textos.Add("PadresTextosContenido-Privacitat4", "Sin acceso a redes sociales en el juego");
			textos.Add("PadresTextosContenido-Privacitat5", "Sin compras en la aplicación");
			textos.Add("PadresTextosContenido-PrivacitatBoton", "Si necesitas más información lee\nnuestra Política de Privacidad");
			textos.Add("PadresBotonesContenido-UrlValoraEnAppStore", "http://itunes.apple.com/app/id000000000");
			textos.Add("PadresBotonesContenido-UrlComparte", "mailto:?subject=Dismonster&body=He%20probado%20esta%20app%20y%20me%20ha%20encantado.%20Creo%20que%20te%20gustar%c3%a1.%0a%0ahttp%3a%2f%2fitunes.apple.com%2fapp%2fid000000000");
			textos.Add("PadresBotonesContenido-UrlGardenlab", "http://itunes.apple.com/app/id000000001");
			textos.Add("PadresBotonesContenido-UrlTwitter", "https://twitter.com/dabadugames");
			textos.Add("PadresBotonesContenido-UrlFacebook", "https://www.facebook.com/pages/Brabera/000000000000000");
			textos.Add("PadresBotonesContenido-UrlBrabera", "http://dabadugames.example");
			textos.Add("PadresBotonesContenido-UrlMoms", "https://momswithapps.com/brabera-games");
			textos.Add("PadresBotonesContenido-UrlPrivacidad", "http://dabadugames.example/es/dismonster-privacy/");
			break;
			
			// Fallback set for English and for every language without a branch of its own,
			// including a forced French or German.
			default:
			// ControlMenuHome
			textos.Add("ControlMenuHome-ForParentsTitulo", "for parents");
			textos.Add("ControlMenuHome-ForParentsInstrucciones", "press this button\nfor 3 seconds");
			textos.Add("ControlMenuHome-InfoMasAppsInstrucciones", "press this button\nfor 3 seconds");
			// ControlMenuDistribuidorTipoJuego
			textos.Add("DESMONTAR", "take apart");
			textos.Add("MONTAR", "build");
			// PantallaPadres -> plantillaPadresTextosCabecera + plantillaPadresTextosContenido + plantillaPadresBotonesContenido
			textos.Add("PadresTextosCabecera-Titulo", "For parents");
			textos.Add("PadresTextosContenido-ComTitulo", "How do you\nplay?");
			textos.Add("PadresTextosContenido-Com1", "Choose a room");
			textos.Add("PadresTextosContenido-Com2", "Take the monsters\napart");
			textos.Add("PadresTextosContenido-Com3", "Create new \nmonsters");
			textos.Add("PadresTextosContenido-Com4", "Move around the room by swiping with\nyour fingers or by moving the device");
			textos.Add("PadresTextosContenido-Com5", "Find the objects that form the shadow\nand take the monster apart");
			textos.Add("PadresTextosContenido-PerQueTitulo", "What is\nthis game\nfor?");
			textos.Add("PadresTextosContenido-PerQueTexto", "Fear is a natural feeling in small children. However,\nsome irrational fears such as fear of the dark\nand shadows can cause them a great deal of anxiety.\n\nOne of the best ways of fighting these fears is to\nunderstand where they come from and to integrate\nthem into the child’s reality. This is precisely the\naim of Dismonster: a game of exploration and precision\nthat will enable small children to understand where\nshadows come from and to destroy the monsters they\nsee in them.");
			textos.Add("PadresTextosContenido-AgradaTitulo", "Do you\nlike it?");
			textos.Add("PadresTextosContenido-Agrada1", "Rate this app in\nthe App Store");
			textos.Add("PadresTextosContenido-Agrada2", "Share it with\nyour friends");
			textos.Add("PadresTextosContenido-Agrada3", "More apps from Brabera");
			textos.Add("PadresTextosContenido-Agrada4", "Follow us");
			textos.Add("PadresTextosContenido-PrivacitatTitulo", "Privacy");
			textos.Add("PadresTextosContenido-Privacitat1", "We do not collect personal information");
			textos.Add("PadresTextosContenido-Privacitat2", "No third party ads");
			textos.Add("PadresTextosContenido-Privacitat3", "No external links included in the game");
			textos.Add("PadresTextosContenido-Privacitat4", "No access to social networks in the game");
			textos.Add("PadresTextosContenido-Privacitat5", "No in-app purchases");
			textos.Add("PadresTextosContenido-PrivacitatBoton", "If you would like more information,\nplease read our Privacy Policy");
			textos.Add("PadresBotonesContenido-UrlValoraEnAppStore", "http://itunes.apple.com/app/id000000000");
			textos.Add("PadresBotonesContenido-UrlComparte", "mailto:?subject=Dismonster&body=I%20have%20tried%20this%20app%20and%20loved%20it.%20I%20think%20you%e2%80%99ll%20like%20it.%0a%0ahttp%3a%2f%2fitunes.apple.com%2fapp%2fid000000000");
			textos.Add("PadresBotonesContenido-UrlGardenlab", "http://itunes.apple.com/app/id000000001");
			textos.Add("PadresBotonesContenido-UrlTwitter", "https://twitter.com/dabadugames");
			textos.Add("PadresBotonesContenido-UrlFacebook", "https://www.facebook.com/pages/Brabera/000000000000000");
			textos.Add("PadresBotonesContenido-UrlBrabera", "http://dabadugames.example");
			textos.Add("PadresBotonesContenido-UrlMoms", "https://momswithapps.com/brabera-games");
			// In each branch this path differs by one language segment, so each language opens its
			// own policy page.
			textos.Add("PadresBotonesContenido-UrlPrivacidad", "http://dabadugames.example/en/dismonster-privacy/");
			break;
		}
	}

	/// <summary>
	/// Builds the set on the first call and then looks up the key. A missing key logs an error
	/// naming the key and the current language, and returns an empty string instead of throwing, so
	/// callers always get a non-null string.
	/// </summary>
	public static string Texto(string key) {
		string resultado = string.Empty;

		// Lazy building means the device language is read on the first lookup, not at load.
		// Forcing a language before any lookup replaces that default.
		if (textos == null) {
			InicializarTextosEnElIdiomaSeleccionado();
		}
		if (textos.ContainsKey(key)) {
			resultado = textos[key];
		} else {
			Debug.LogError("*** Idioma *** No existe key='" + key + "' en el idioma='" + systemLanguageActual + "'");
		}
		return resultado;
	}

	/// <summary>
	/// Returns the language enum recorded at build time; after forcing French or German it reports
	/// that language even though English texts are loaded.
	/// </summary>
	public static SystemLanguage SystemLanguageActual() {
		// Building first ensures the field has been set; otherwise it would still hold its default
		// enum value.
		if (textos == null) {
			InicializarTextosEnElIdiomaSeleccionado();
		}
		return systemLanguageActual;
	}

	/// <summary>
	/// Rebuilds the whole set on each call, so the language can change at any time. Strings that
	/// callers already fetched stay as they were until they call Texto again.
	/// </summary>
	public static void ForzarSystemLanguageActual(string idiomaForzado) {
		InicializarTextosEnElIdiomaSeleccionado(idiomaForzado);
	}
}
