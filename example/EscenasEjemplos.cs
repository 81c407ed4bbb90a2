/*
 * Registers the TouchScript example scenes with Motor.DefinirEscena, apart from the game's set.
 * The Input and Layers builders make a main camera, an explanatory text and the example's objects,
 * while _Examples only holds the example list.
 */
using TouchScript.Gestures;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// El segundo arranque: las escenas de ejemplo de TouchScript que el proyecto conserva.
	/// </summary>
	public static partial class Escenas {

		public static void DefinirEjemplos() {
			Motor.DefinirEscena("_Examples", () => {
				GameObject ejemplos = Piezas.Objeto("Examples");
				ejemplos.AddComponent<Example>().Text = "TouchScript examples";
				ejemplos.AddComponent<Examples>();
			});
			Motor.DefinirEscena("Input", EjemploEntrada);
			Motor.DefinirEscena("Layers", EjemploCapas);
		}

		static void TextoEjemplo(string texto) {
			Piezas.Objeto("Texto").AddComponent<Example>().Text = texto;
		}

		static Camera CamaraPrincipal() {
			Camera camara = Piezas.Objeto("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
			// Tagged MainCamera so Camera.main returns it.
			camara.tag = "MainCamera";
			return camara;
		}

		static void EjemploEntrada() {
			CamaraPrincipal();
			TextoEjemplo("Every touch spawns a ball that flies away.");
			GameObject bola = Motor.ConstruirPlantilla(() => {
				GameObject plantilla = Piezas.Objeto("Ball");
				plantilla.AddComponent<MeshRenderer>();
				plantilla.AddComponent<InputExample_Ball>().Speed = 20;
				return plantilla;
			});
			// The ball made through Motor.ConstruirPlantilla is what InputExample receives as its
			// Prefab.
			Piezas.Objeto("Input").AddComponent<InputExample>().Prefab = bola;
		}

		static void EjemploCapas() {
			Camera camara = CamaraPrincipal();
			camara.orthographic = true;
			TextoEjemplo("Tap the sprites to change their colour.");
			for (int i = 0; i < 3; i++) {
				// x = -3 + 3i places the three sprites at -3, 0 and 3.
				GameObject sprite = Piezas.Objeto("Sprite" + i, null, -3 + 3 * i, 0, 0);
				sprite.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.white };
				sprite.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
				sprite.AddComponent<TapGesture>();
				sprite.AddComponent<Layers_Sprite>();
			}
		}
	}
}
