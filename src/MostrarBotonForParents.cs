/*
 * On Start, slides the object to local position (0, 484, -10) over one second, after a half-second
 * delay, with HOTween.
 */
using UnityEngine;
using Holoville.HOTween;

public class MostrarBotonForParents : MonoBehaviour
{
	Vector3 positionOk = new Vector3 (0.0f,484.0f,-10.0f);

	// Use this for initialization
	void Start ()
	{
		MostrarBoton ();
	}

	void MostrarBoton ()
	{
		HOTween.To(this.transform, 1.0f, new TweenParms().Delay(0.5f).Prop("localPosition", positionOk).Ease(EaseType.EaseOutQuad));
	}
}
