using System;
using System.IO;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// El reproductor: fija la pantalla, el idioma y la carpeta de datos, carga la primera escena
	/// (o la que se nombre, como el botón de jugar del editor) y lee órdenes, una por línea. Con
	/// --ejemplos arranca las escenas de ejemplo de TouchScript.
	/// </summary>
	public static class Programa {

		public static int Main(string[] argumentos) {
			string carpetaDatos = Path.Combine(Environment.CurrentDirectory, "datos");
			SystemLanguage idioma = SystemLanguage.English;
			int ancho = 768, alto = 1024;
			float dpi = 132;
			string escena = null;
			bool ejemplos = false;

			for (int i = 0; i < argumentos.Length; i++) {
				switch (argumentos[i]) {
				case "--datos":
					carpetaDatos = argumentos[++i];
					break;
				case "--idioma":
					idioma = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), argumentos[++i], true);
					break;
				case "--pantalla":
					string[] medidas = argumentos[++i].Split('x');
					ancho = int.Parse(medidas[0]);
					alto = int.Parse(medidas[1]);
					break;
				case "--ejemplos":
					ejemplos = true;
					break;
				case "--dpi":
					dpi = float.Parse(argumentos[++i], System.Globalization.CultureInfo.InvariantCulture);
					break;
				default:
					escena = argumentos[i];
					break;
				}
			}

			Arrancar(carpetaDatos, idioma, ancho, alto, dpi, escena, ejemplos);
			string linea;
			while ((linea = Console.ReadLine()) != null) {
				Console.WriteLine("> " + linea);
				if (!Ordenes.Ejecutar(linea)) {
					return 0;
				}
			}
			Motor.Salir();
			return 0;
		}

		/// <summary>
		/// Deja el motor listo con las escenas del juego y carga la primera, o la nombrada.
		/// </summary>
		public static void Arrancar(string carpetaDatos, SystemLanguage idioma, int ancho, int alto, float dpi, string escena = null, bool ejemplos = false) {
			Motor.Reiniciar();
			Motor.DefinirAplicacion(carpetaDatos, idioma);
			Motor.DefinirPantalla(ancho, alto, dpi);
			if (ejemplos) {
				Escenas.DefinirEjemplos();
			} else {
				Escenas.DefinirJuego();
			}
			Motor.CargarEscena(escena ?? Motor.Escenas[0]);
		}
	}
}
