using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Lo que los scripts piden a Resources.Load: plantillas, materiales y texturas en blanco.
	/// </summary>
	public static class Recursos {

		public static void Definir() {
		}
	}
}
