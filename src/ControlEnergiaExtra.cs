/*
 * A collectible energy object. A recognised press plays a sound, reports one energy to the energy
 * menu at the object's viewport position in the 3D scenario camera, and then destroys the object.
 * The number of these objects is the total ControlCargarPuzzle gives the menu.
 */
using UnityEngine;

public class ControlEnergiaExtra : MonoBehaviour {
	
	private ControlMenuEnergia controlMenuEnergia;
	
	void Awake() {
		
		// transform.Find can reach an inactive MenuEnergia child, which GameObject.Find cannot; if
		// it is absent the reference stays null.
		Transform menuEnergiaTransform= GameObject.Find("/Menu").transform.Find("MenuEnergia");
		if (menuEnergiaTransform!=null) {
			controlMenuEnergia= menuEnergiaTransform.gameObject.GetComponent<ControlMenuEnergia>();
		}
	}
	
	void Start () {
		
		gameObject.GetComponent<TouchScript.Gestures.PressGesture>().StateChanged += onPress;
	}
	
	void onPress(object sender, TouchScript.Gestures.GestureStateChangeEventArgs gestureStateChangeEventArgs) {

		// Only the Recognized state collects; other press state changes are ignored.
		if (gestureStateChangeEventArgs.State== TouchScript.Gestures.Gesture.GestureState.Recognized) {
			RecogerEnergia();
		}
		
	}
	
	void RecogerEnergia() {
		
		Vector3 coordVentanaMonstruo;
		// Viewport coordinates run from 0 to 1 across the camera view, so the menu gets a
		// screen-relative start point.
		coordVentanaMonstruo= GameObject.Find("/Escenario3D/CamaraEscenario3D").GetComponent<Camera>().WorldToViewportPoint(transform.position);
		
		GameObject.Find("Sonidos/RecogerEnergia").GetComponent<AudioSource>().Play();
		controlMenuEnergia.RecogerEnergia(coordVentanaMonstruo, 1);
		
		Destroy(gameObject);
	}
}
