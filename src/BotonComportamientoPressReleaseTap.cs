/*
 * Gives a touch button press feedback. A recognized press shrinks the object by
 * factorReduccionOnPress and enlarges its box collider by the inverse factor. A recognized release
 * restores the scale, collider size and collider center saved in Start, and a tap plays one of two
 * sound objects in the scene. Start caches those values and subscribes all three handlers, so it
 * must run before any gesture; the object needs a BoxCollider plus PressGesture, ReleaseGesture
 * and TapGesture components, or the casts and lookups fail.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BotonComportamientoPressReleaseTap : MonoBehaviour {

	public float factorReduccionOnPress = 0.9f;
	public int indiceSonidoTap;

	private Vector3 startScale;
	private Vector3 startBoxColliderSize;
	private Vector3 startBoxColliderCenter;

	void Start() {
		startScale = transform.localScale;
		BoxCollider boxC = (BoxCollider)transform.GetComponent<Collider> ();
		startBoxColliderSize = boxC.size;
		startBoxColliderCenter = boxC.center;

		GetComponent<PressGesture>().StateChanged += new System.EventHandler<GestureStateChangeEventArgs>(onPress);
		GetComponent<ReleaseGesture>().StateChanged += new System.EventHandler<GestureStateChangeEventArgs>(onRelease);

		GetComponent<TapGesture>().Tapped += TappedHandler; 
	}
	
	private void onPress(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs) {
		if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized) {
			transform.localScale = startScale * factorReduccionOnPress;
			BoxCollider boxC = (BoxCollider)transform.GetComponent<Collider> ();
            // The collider grows as the object shrinks. With 0.9 the local size becomes about
            // 1.111 times its value, and 0.9 × 1.111 ≈ 1, so the collider's world size, and the
            // area that catches touches, stays about the same while pressed.
            boxC.size = boxC.size * (1.0f / factorReduccionOnPress);
            boxC.center = boxC.center * (1.0f / factorReduccionOnPress);
		}
	}
	
	private void onRelease(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs) {
		if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized) {
            RestaurarEstadoInicial();
		}
	}

	/// <summary>
	/// Public so other code can undo the pressed look; it writes back the values saved in Start
	/// instead of dividing by the factor again.
	/// </summary>
	public void RestaurarEstadoInicial() {
		transform.localScale = startScale;
		BoxCollider boxC = (BoxCollider)transform.GetComponent<Collider> ();
		boxC.size = startBoxColliderSize;
		boxC.center = startBoxColliderCenter;
	}

	private void TappedHandler(object sender, System.EventArgs e) {
		GameObject sonidoClick = null;

		// Any value other than 0 or 1 leaves sonidoClick null, so the tap plays nothing.
		switch (indiceSonidoTap) {
		case 0:
			sonidoClick = GameObject.Find("/Sonidos/GUI_In");
			break;
		case 1:
			sonidoClick = GameObject.Find("/Sonidos/GUI_Out");
			break;
		}

		if (sonidoClick != null) {
			sonidoClick.GetComponent<AudioSource>().Play();
		}
    }
}
