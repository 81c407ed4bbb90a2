/*
 * Drives the cover object taparGestosCapasInferiores by tweening the field
 * alphaTaparGestosCapasInferiores with HOTween and copying it into the cover's material alpha on
 * each update. RealizarFadeIn moves the cover to a given z, activates it and tweens alpha up.
 * RealizarFadeOut tweens alpha to 0 and then deactivates the cover. Each call first kills both
 * sequences, so the most recent fade always takes over. Other scripts call these methods to cover
 * scene changes.
 */
using UnityEngine;
using Holoville.HOTween;

public class ControlFadeInOut : MonoBehaviour {

	public GameObject taparGestosCapasInferiores;
	/// <summary>
	/// HOTween tweens this field by its name string, so renaming it breaks both fades with no
	/// compile error.
	/// </summary>
	[HideInInspector] public float alphaTaparGestosCapasInferiores;
	private Sequence sequenceActivarTaparGestosCapasInferiores;
	private Sequence sequenceDesactivarTaparGestosCapasInferiores;
	private BoxCollider boxColliderTaparGestosCapasInferiores;

	public bool fadeOutInicial = true;
	public float esperaFadeOutInicial = 0.2f;
	public float duracionFadeOutInicial = 0.8f;

	void Awake() {
		boxColliderTaparGestosCapasInferiores = taparGestosCapasInferiores.GetComponent<BoxCollider>();

		// Scenes with fadeOutInicial start fully covered at z -150 and uncover after
		// esperaFadeOutInicial. This first fade runs on scaled time, since false is passed.
		if (fadeOutInicial) {
			ForzarAlphaTaparGestosCapasInferiores(-150);
			RealizarFadeOut(esperaFadeOutInicial, duracionFadeOutInicial, false);
		} else {
			OcultarFade();
		}
	}

	/// <summary>
	/// Only the field, the cover's position and its active state change here. The material keeps
	/// its old color until a tween's OnUpdate copies the field across.
	/// </summary>
	public void ForzarAlphaTaparGestosCapasInferiores(float zFadeInOut, float alphaForzado = 1) {
		alphaTaparGestosCapasInferiores = alphaForzado;
		MostrarFade(zFadeInOut);
	}
	public void RealizarFadeIn(float zFadeInOut, float espera = 0, float duracion = 0.5f, bool timeScaleIndependent = true, float alphaObjetivo = 1) {
		MostrarFade(zFadeInOut);

		if (sequenceActivarTaparGestosCapasInferiores != null) {
			sequenceActivarTaparGestosCapasInferiores.Kill();
		}
		if (sequenceDesactivarTaparGestosCapasInferiores != null) {
			sequenceDesactivarTaparGestosCapasInferiores.Kill();
		}
		
		// A fade-in from a hidden or near-hidden cover starts at 0.1 instead of 0. From 0, the
		// tween runs from 0.1 to alphaObjetivo.
		if (alphaTaparGestosCapasInferiores < 0.1f) {
			alphaTaparGestosCapasInferiores = 0.1f;
		}

		// TimeScaleIndependentUpdate keeps the fade running while Time.timeScale is 0, and
		// Loops(1) plays it once.
		sequenceActivarTaparGestosCapasInferiores = new Sequence(new SequenceParms().UpdateType(timeScaleIndependent ? UpdateType.TimeScaleIndependentUpdate : UpdateType.Update).Loops(1));
		
		sequenceActivarTaparGestosCapasInferiores.AppendInterval(espera);
		
		// Each tween step calls MostrarAlphaTaparGestosCapasInferiores, so the material and
		// collider follow every intermediate value.
		sequenceActivarTaparGestosCapasInferiores.Append(HOTween.To(this, duracion, new TweenParms().Prop("alphaTaparGestosCapasInferiores", alphaObjetivo, false).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarAlphaTaparGestosCapasInferiores)));

		sequenceActivarTaparGestosCapasInferiores.Play();
	}
	public void RealizarFadeOut(float espera = 0, float duracion = 0.5f, bool timeScaleIndependent = true) {
		if (sequenceActivarTaparGestosCapasInferiores != null) {
			sequenceActivarTaparGestosCapasInferiores.Kill();
		}
		if (sequenceDesactivarTaparGestosCapasInferiores != null) {
			sequenceDesactivarTaparGestosCapasInferiores.Kill();
		}
		
		sequenceDesactivarTaparGestosCapasInferiores = new Sequence(new SequenceParms().UpdateType(timeScaleIndependent ? UpdateType.TimeScaleIndependentUpdate : UpdateType.Update).Loops(1));
		
		sequenceDesactivarTaparGestosCapasInferiores.AppendInterval(espera);
		
		// OcultarFade runs only if this tween completes. If a later call kills it midway, the
		// cover stays active.
		sequenceDesactivarTaparGestosCapasInferiores.Append(HOTween.To(this, duracion, new TweenParms().Prop("alphaTaparGestosCapasInferiores", 0, false).Ease(EaseType.EaseOutQuad).Loops(1).OnUpdate(MostrarAlphaTaparGestosCapasInferiores).OnComplete(OcultarFade)));
		
		sequenceDesactivarTaparGestosCapasInferiores.Play();
	}
	void MostrarAlphaTaparGestosCapasInferiores() {
		Color nuevoColor = taparGestosCapasInferiores.GetComponent<Renderer>().material.color;
		nuevoColor.a = alphaTaparGestosCapasInferiores;
		taparGestosCapasInferiores.GetComponent<Renderer>().material.color = nuevoColor;

		// The collider is on only while the cover is mostly opaque. During a fade-out from 1 it
		// switches off as alpha passes 0.5, before the cover is fully transparent.
		boxColliderTaparGestosCapasInferiores.enabled = alphaTaparGestosCapasInferiores > 0.5f;
	}
	void MostrarFade(float zFadeInOut) {
		// Only z is changed; x and y are kept. Callers pass values such as -150 to set the cover's
		// depth.
		taparGestosCapasInferiores.transform.position = new Vector3(taparGestosCapasInferiores.transform.position.x, taparGestosCapasInferiores.transform.position.y, zFadeInOut);

		taparGestosCapasInferiores.SetActive(true);
	}
	void OcultarFade() {
		taparGestosCapasInferiores.SetActive(false);
	}
}
