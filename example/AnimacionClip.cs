using System.Collections;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Hace de clip de animación: al acabar sus segundos manda a su objeto el evento que el clip
	/// tendría en su último fotograma.
	/// </summary>
	public class AnimacionClip : MonoBehaviour {
		public float duracion = 1;
		public string evento = "FinAnimacion";

		IEnumerator Start() {
			yield return new WaitForSeconds(duracion);
			SendMessage(evento);
		}
	}
}
