// Sustituto del SDK de inicio de sesión premium del fabricante (BugoSDK): no se reconstruye; la cuenta nunca es premium.
using System;

namespace BugoSDK {

	/// <summary>
	/// El servicio no está: Auth() responde siempre con la cuenta tal como está, que no es premium.
	/// </summary>
	public static class BugoHelper {
		static bool premium;
		static Action<bool> alAutenticar;

		public static bool IsPremiumAccount { get { return premium; } }

		public static void RegisterAuthCallBack(Action<bool> callback) {
			alAutenticar = callback;
		}

		public static void Auth() {
			Console.WriteLine("[premium] inicio de sesión: " + (premium ? "premium" : "rechazado, la cuenta no es premium"));
			if (alAutenticar != null) {
				alAutenticar(premium);
			}
		}

		/// <summary>
		/// Solo para las pruebas: ni el juego ni el anfitrión lo llaman.
		/// </summary>
		public static void FijarPremiumSoloPruebas(bool valor) {
			premium = valor;
		}
	}
}
