/*
 * Moves this particle object to position fin in one second with an ease-out tween. It then stops
 * emission and destroys the object three seconds later, so particles already emitted can finish.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class ControlCaminoChispas : MonoBehaviour {

    public Vector3 fin;
	private ParticleSystem pSystem;

	// Use this for initialization
	void Start () {
        pSystem = gameObject.GetComponent<ParticleSystem>();

		// With false in Prop, fin is an absolute target position, not an offset from the start.
		HOTween.To(transform, 1.0f, new TweenParms().Prop("position", fin, false).Ease(EaseType.EaseOutQuad).OnComplete(FinMovimiento));
	}

	void FinMovimiento() {
		pSystem.enableEmission = false;
		StartCoroutine(ProgramarDestruirGameObject());
	}

	IEnumerator ProgramarDestruirGameObject() {
		yield return new WaitForSeconds (3.0f);

		Destroy (gameObject);
	}
}
