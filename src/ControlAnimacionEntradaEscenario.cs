/*
 * Plays or skips an entry camera sequence when the scene starts. If the static flag
 * GestorPartida.animacionEntradaEscenarioPorEstarFuera is set, the other scene cameras are
 * disabled, a tap on saltarAnimacion can end the sequence, and the flag is cleared. Otherwise the
 * sequence is ended at once with no fades. Ending runs a coroutine that fades the cover in,
 * re-enables the other cameras, disables this camera and deactivates its siblings, fades out,
 * starts the preloaded level, and finally destroys the parent object.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;

public class ControlAnimacionEntradaEscenario : MonoBehaviour {

	public ControlFadeInOut controlFadeInOut;
	public ControlCargarPuzzle controlCargarPuzzle;
	public GameObject[] restoCamarasEscena;
	public GameObject saltarAnimacion;

	private bool ocultarAnimacionProgramado = false;

	void Start () {
		if (GestorPartida.animacionEntradaEscenarioPorEstarFuera) {
			for (int i = 0; i < restoCamarasEscena.Length; i++) {
				// Every entry must carry a Camera, since the component is fetched without a check
				// here and again when the sequence ends.
				restoCamarasEscena[i].GetComponent<Camera>().enabled = false;	
			}

			saltarAnimacion.GetComponent<TapGesture>().Tapped += TappedHandler;

			GestorPartida.animacionEntradaEscenarioPorEstarFuera = false;
		}
		else {
			FinAnimacionRapido();
		}
	}

	private void TappedHandler(object sender, System.EventArgs e) {
		TapGesture gesture = (TapGesture)sender;
		GameObject objetoPulsado = gesture.gameObject;
		if (objetoPulsado == saltarAnimacion) {
			FinAnimacion();
		}
	}
	
	public void FinAnimacion() {
		// The flag lets the coroutine start only once, whether the end comes from a tap,
		// FinAnimacion or FinAnimacionRapido. It is never reset, because the whole parent is
		// destroyed at the end.
		if (!ocultarAnimacionProgramado) {
			ocultarAnimacionProgramado = true;
			
			StartCoroutine(ProgramarOcultarAnimacion());
		}
	}
	public void FinAnimacionRapido() {
		if (!ocultarAnimacionProgramado) {
			ocultarAnimacionProgramado = true;
			
			StartCoroutine(ProgramarOcultarAnimacion(0, 0));
		}
	}
	/// <summary>
	/// With both durations 0, as from FinAnimacionRapido, the coroutine never yields. Cameras
	/// switch and the level starts within the StartCoroutine call itself.
	/// </summary>
	IEnumerator ProgramarOcultarAnimacion(float duracionFadeSalirAnimacion = 0.7f, float duracionFadeEntrarJuego = 0.5f) {
		if (duracionFadeSalirAnimacion > 0) {
			controlFadeInOut.RealizarFadeIn(-150, 0, duracionFadeSalirAnimacion, true);
			
			yield return new WaitForSeconds (duracionFadeSalirAnimacion);
		}
		
		for (int i = 0; i < restoCamarasEscena.Length; i++) {
			restoCamarasEscena[i].GetComponent<Camera>().enabled = true;	
		}
		
		GetComponent<Camera>().enabled = false;
		// Every sibling is deactivated, but this object is kept, because deactivating it would
		// stop the coroutine that is still running.
		foreach(Transform hijoEscenario in transform.parent) {
			if (hijoEscenario != transform) {
				hijoEscenario.gameObject.SetActive(false);
			}
		}
		
		if (duracionFadeEntrarJuego > 0) {
			controlFadeInOut.RealizarFadeOut(0, duracionFadeEntrarJuego);
			
			yield return new WaitForSeconds (duracionFadeEntrarJuego);
		}
		
		controlCargarPuzzle.IniciarNivelPreCargado();
		
		// Destroying the parent also removes this object, so this must stay the last step, after
		// IniciarNivelPreCargado.
		Destroy(transform.parent.gameObject);
	}
}
