using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Lo que los scripts piden a Resources.Load: plantillas, materiales y texturas en blanco. Cada
	/// sala tiene sus piezas; el nivel n usa tres de ellas.
	/// </summary>
	public static class Recursos {

		public static readonly string[] Salas = { "Habitacion", "Cocina", "Comedor" };

		public static readonly Dictionary<string, string[]> PiezasSala = new Dictionary<string, string[]> {
			{ "Habitacion", new[] { "taza", "libro", "pelota", "zapato", "boton-azul", "cubo-rojo" } },
			{ "Cocina", new[] { "sarten", "cuchara", "plato", "vaso", "boton-verde", "cubo-azul" } },
			{ "Comedor", new[] { "mando", "jarron", "revista", "vela", "boton-rojo", "cubo-verde" } }
		};

		/// <summary>
		/// Las tres piezas del nivel, con la posición de su sombra en el tablero.
		/// </summary>
		public static string[] PiezasNivel(string sala, int nivel) {
			string[] todas = PiezasSala[sala];
			return new[] { todas[nivel % todas.Length], todas[(nivel + 1) % todas.Length], todas[(nivel + 2) % todas.Length] };
		}

		public static readonly Vector3[] PosicionesSombras = { new Vector3(-0.08f, 0.04f, 0), new Vector3(0.02f, -0.05f, 0), new Vector3(0.09f, 0.06f, 0) };

		public static void Definir() {
			Motor.DefinirRecurso("Materials/sombras", () => Material("sombras"));
			Motor.DefinirRecurso("Materials/NegroApagarLinterna", () => Material("NegroApagarLinterna"));
			for (int i = 0; i < Salas.Length; i++) {
				string sala = Salas[i];
				string fondo = "FondosEscenarioSelMonstruo/" + i + "-" + sala;
				Motor.DefinirRecurso(fondo, () => new Texture2D(1, 1) { name = fondo });
				for (int nivel = 0; nivel < 24; nivel++) {
					int n = nivel;
					Motor.DefinirRecurso("PuzzlesSoloSombras/" + sala + "/Puzzle" + n, () => SoloSombras(sala, n));
				}
				foreach (string pieza in PiezasSala[sala]) {
					string nombre = pieza;
					Motor.DefinirRecurso("MonstruosUsuario/Sombras/" + sala + "/" + nombre, () => Modelo(null, nombre, 9));
				}
			}
			RecursosSala.Definir();
		}

		static Material Material(string nombre) {
			return new Material((Shader)null) { name = nombre };
		}

		/// <summary>
		/// Un objeto con su modelo en blanco: un hijo con render, de 0.3 de lado.
		/// </summary>
		public static GameObject Modelo(Transform padre, string nombre, int capa) {
			GameObject objeto = Piezas.Objeto(nombre, padre);
			objeto.layer = capa;
			GameObject modelo = objeto.Hijo("modelo");
			modelo.layer = capa;
			modelo.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			modelo.AddComponent<MeshRenderer>();
			return objeto;
		}

		/// <summary>
		/// Solo las sombras de un nivel: lo que enseña su botón en la selección de monstruos.
		/// </summary>
		static GameObject SoloSombras(string sala, int nivel) {
			GameObject puzzle = Piezas.Objeto("Puzzle" + nivel);
			GameObject sombrasOk = puzzle.Hijo("Sombras").Hijo("SombrasOk");
			string[] piezas = PiezasNivel(sala, nivel);
			for (int i = 0; i < piezas.Length; i++) {
				Modelo(sombrasOk.transform, piezas[i], 9).transform.localPosition = PosicionesSombras[i];
			}
			return puzzle;
		}
	}
}
