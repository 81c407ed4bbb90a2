using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Plays one AudioSource: home track, a random game track, and a tweened fade-out.
/// </summary>
public class ControlMusicaGeneral : MonoBehaviour 
{
	[HideInInspector] public float volumenFadeOut;

	public AudioClip musicaHome;
	public float volumenHome;
	public AudioClip[] musicaJuego;
	public float volumenJuego;

	private Tweener fadeOutTween;
	private DateTime ultimoInicioMusicaJuego;

	// Use this for initialization
	void Start () 
	{
		ultimoInicioMusicaJuego = DateTime.Now;
	}

	public void PlayMusicaHome()
	{
		// Stops any running fade so it does not keep lowering the new track's volume.
		if (fadeOutTween != null) 
			fadeOutTween.Kill ();

		//Ponemos todo lo del volumen asi y quilombos futuros
		GetComponent<AudioSource>().clip = musicaHome;
		GetComponent<AudioSource>().volume = volumenHome;
		GetComponent<AudioSource>().Play();
	}

	public void PlayMusicaJuego()
	{
		if (fadeOutTween != null) 
			fadeOutTween.Kill ();

		//Ponemos todo lo del volumen asi y quilombos futuros
		GetComponent<AudioSource>().clip = musicaJuego[UnityEngine.Random.Range(0, musicaJuego.Length)];
		GetComponent<AudioSource>().volume = volumenJuego;
		GetComponent<AudioSource>().Play();

		ultimoInicioMusicaJuego = DateTime.Now;
	}

	public void PlayMusicaDemo()
	{
		if (fadeOutTween != null) 
			fadeOutTween.Kill ();

		//Ponemos todo lo del volumen asi y quilombos futuros
		GetComponent<AudioSource>().clip = musicaJuego[0]; //Le metemos la primera siempre en la demo
		GetComponent<AudioSource>().volume = volumenJuego;
		GetComponent<AudioSource>().Play();

		ultimoInicioMusicaJuego = DateTime.Now;
	}

	//Llamada desde la pulsacion del dado que comprueba que la musica haya terminado y cambia a otra en ese caso
	public void RevisarCambioMusicaJuego()
	{
		//Comprobamos que hayan pasado mas del 100% de la duracion de la actual o sea que ya se ha terminado y ponemos 
		//otra distinta (previamente ya se han inicializado estas variables porque en caso contrario petaria)
		if ((DateTime.Now - ultimoInicioMusicaJuego).TotalSeconds > GetComponent<AudioSource>().clip.length * 1.0f)
		{
			if (fadeOutTween != null) 
				fadeOutTween.Kill ();

			AudioClip musicaQueSonaAhora;

			//Aqui sacamos la musica adecuada primera que no sea la actual
			do
			{
				//Sacamos una del array aleatorio
				musicaQueSonaAhora = musicaJuego[UnityEngine.Random.Range(0, musicaJuego.Length)];
				
				//Repetimos hasta que la encontramos distinta. Si no el estar dentro de un while por cada play, no nos vale
			} while(musicaJuego.Length > 1 && GetComponent<AudioSource>().clip == musicaQueSonaAhora);

			//Ponemos todo lo del volumen asi y quilombos futuros
			GetComponent<AudioSource>().clip = musicaQueSonaAhora;
			GetComponent<AudioSource>().volume = volumenJuego;
			GetComponent<AudioSource>().Play();

			ultimoInicioMusicaJuego = DateTime.Now;
		}
	}

	public void FadeOut(float duracionFade)
	{
		// Fade lasts three times the given duration, so 1 second fades over 3.
		float multiplicaFade = 3f;

		volumenFadeOut = GetComponent<AudioSource> ().volume;
		//Se animara a la otra un poco mas lento
		fadeOutTween = HOTween.To(this, duracionFade * multiplicaFade,
			new TweenParms().
			Prop("volumenFadeOut", 0, false). 
			Ease(EaseType.EaseOutQuad).
			OnUpdate(ActualizarVolumenFadeOut)
		);
	}

	private void ActualizarVolumenFadeOut()
	{
		GetComponent<AudioSource> ().volume = volumenFadeOut;
	}
}
