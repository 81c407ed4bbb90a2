/*
 * Static helpers adapt objects laid out for a 768 by 1024 portrait reference screen to the real
 * screen's aspect ratio. FactorConversionEscala compares the real width-to-height ratio with the
 * reference. The reposition and zoom methods multiply an x position or a scale by that factor.
 * Small components call them once from Start. CmAltoPantalla estimates the physical screen height
 * in centimetres.
 */
using UnityEngine;

public class AspectoPantalla : MonoBehaviour {
	static int anchoPantallaEditor = 768;
	static int altoPantallaEditor = 1024;

	/// <summary>
	/// Real width is stretched to the reference height, then divided by the real height. On a
	/// 1080x1920 screen, 1080*1024/768 = 1440, and 1440/1920 = 0.75. Screens narrower than 3:4 give
	/// less than 1.
	/// </summary>
	public static float FactorConversionEscala() {
		return ((float)Screen.width*altoPantallaEditor/anchoPantallaEditor)/Screen.height;
	}

	/// <summary>
	/// This is the reciprocal of FactorConversionEscala. On 1080x1920 it is 1.778 / 1.333 = 1.333.
	/// </summary>
	public static float FactorAmpliacionContenidoVertical() {
		return ((float)Screen.height/Screen.width) / ((float)altoPantallaEditor/anchoPantallaEditor);
	}

	public static void ReposicionarRelativoAnchoPantallaEditor(Transform objetoReposicionar) {
		float factorConversionEscala = FactorConversionEscala();
		
		// An object at x = 0 is left in place. Otherwise the edge farthest from the centre is
		// scaled while the object keeps its width. With x = 100, scale x = 50 and factor 0.75:
		// (100 + 25) * 0.75 - 25 = 68.75.
		if (objetoReposicionar.position.x != 0) {
			objetoReposicionar.position = new Vector3(
				(objetoReposicionar.position.x + Mathf.Sign(objetoReposicionar.position.x) * (objetoReposicionar.localScale.x / 2)  ) * factorConversionEscala - Mathf.Sign(objetoReposicionar.position.x) * (objetoReposicionar.localScale.x / 2) , 
				objetoReposicionar.position.y, 
				objetoReposicionar.position.z);
		}
	}

	public static void ZoomRelativoAnchoPantallaEditor(Transform objetoReposicionar, float altoReposicionarArriba) {
		float factorConversionEscala = FactorConversionEscala();
		objetoReposicionar.localScale = new Vector3(objetoReposicionar.localScale.x * factorConversionEscala, objetoReposicionar.localScale.y* factorConversionEscala, objetoReposicionar.localScale.z* factorConversionEscala);
		// The object moves by half the height lost to the zoom, rounded away from zero. With 100
		// and factor 0.75: (100 - 75) / 2 = 12.5, which Ceil makes 13.
		if (altoReposicionarArriba != 0) {
			if (altoReposicionarArriba > 0) {
				objetoReposicionar.Translate(0, Mathf.Ceil((altoReposicionarArriba - altoReposicionarArriba * factorConversionEscala) / 2), 0);	
			} else {
				objetoReposicionar.Translate(0, Mathf.Floor((altoReposicionarArriba - altoReposicionarArriba * factorConversionEscala) / 2), 0);
			}
		}
	}

	public static void ZoomRelativoAnchoPantallaEditorConAjusteVerticalSuperior(Transform objetoReposicionar, float altoReferenciaPantallaCompletaSegunLaCamara) {
		// Ajusta arriba el punto del objeto
		// La referencia pantalla completa es la altura de pantalla que abarca la camara
		float factorConversionEscala = FactorConversionEscala();
		objetoReposicionar.localScale = new Vector3(objetoReposicionar.localScale.x * factorConversionEscala, objetoReposicionar.localScale.y* factorConversionEscala, objetoReposicionar.localScale.z* factorConversionEscala);
		// With reference 10, vertical factor 1.333 and scale factor 0.75: (13.33 - 10) / 2 * 0.75
		// = 1.25 units up.
		float desplazamientoEnY = (altoReferenciaPantallaCompletaSegunLaCamara * FactorAmpliacionContenidoVertical() - altoReferenciaPantallaCompletaSegunLaCamara) / 2 * factorConversionEscala;
		objetoReposicionar.Translate(0, desplazamientoEnY, 0);	
	}

	public static float CmAltoPantalla() {
		float altoCm;
		// When the screen does not report a usable dpi, a fixed height of 14 cm is returned.
		if (Screen.dpi > 1) {
			altoCm = Screen.height / Screen.dpi * 2.54f;
		} else { // Valor emulado aproximado de un BQ Edison 2
			altoCm = 14;	
		}

		return altoCm; 
	}
}
