/*
 * Logs Application.platform on Awake and holds the static flag lucesHabitacionesActivas, initially
 * true.
 */
using UnityEngine;

public class CalidadVisual : MonoBehaviour {

	void Awake() {
		Debug.Log ("Application.platform" + Application.platform);
	}

	public static bool lucesHabitacionesActivas = true;
}
