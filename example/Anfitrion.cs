/*
 * Turns text commands into simulated input and inspection. Ejecutar splits a line with Partir,
 * picks the command, and resolves its places with Punto. A place is either two screen numbers or
 * an object path that PuntoDe locates on screen through Buscar. The finger methods press, move and
 * lift fingers through TouchManager.Instance, spreading each gesture over a set count of
 * Motor.Frame calls so gesture code sees it step by step. Describir prints one line summarising an
 * object's transform and common components, and bad input surfaces as exceptions that Ejecutar
 * prints so a run of commands can continue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TouchScript;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Lo que haría una persona con el dispositivo, orden a orden: el dedo, el reloj y mirar.
	/// </summary>
	public static class Ordenes {
		/// <summary>
		/// Used for every number read or written here, so "1.5" means one and a half on any
		/// machine.
		/// </summary>
		static readonly CultureInfo invariante = CultureInfo.InvariantCulture;

		/// <summary>
		/// Ejecuta una orden; devuelve falso con "salir".
		/// </summary>
		public static bool Ejecutar(string linea) {
			// Only argument, format and range errors are caught; any other exception still leaves
			// this method. Returning true after printing lets the caller go on with the next line.
			try {
				return EjecutarOrden(linea);
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is ArgumentOutOfRangeException) {
				Console.WriteLine("[?] " + e.Message);
				return true;
			}
		}

		static bool EjecutarOrden(string linea) {
			List<string> p = Partir(linea);
			// Empty lines and lines whose first word starts with # are skipped as comments and
			// count as success.
			if (p.Count == 0 || p[0].StartsWith("#")) {
				return true;
			}
			string orden = p[0];
			// From here p holds only the arguments, so index 0 is the first argument.
			p.RemoveAt(0);
			// Only these four commands may come bare; any other command without arguments throws
			// here instead of failing on p[0] further down.
			if (p.Count == 0 && orden != "escena" && orden != "pausa" && orden != "reanudar" && orden != "salir") {
				throw new ArgumentException("a '" + orden + "' le falta a qué o cuánto");
			}
			switch (orden) {
			case "esperar":
				Motor.Esperar(Numero(p[0]));
				break;
			case "tocar":
				Tocar(Punto(p, 0));
				break;
			case "mantener":
				// The place is read from the front and the seconds from the last word: "mantener
				// Menu/Play 2" holds the object's screen point for 2 seconds.
				Mantener(Punto(p, 0), Numero(p[p.Count - 1]));
				break;
			case "arrastrar":
				// In "arrastrar A 300 400", place 0 is the path A and place 1 is the point (300,
				// 400).
				Arrastrar(Punto(p, 0), Punto(p, 1));
				break;
			case "deslizar":
				// The last two words are the displacement: "deslizar 100 200 50 0" starts at (100,
				// 200) and moves 50 pixels along x.
				Deslizar(Punto(p, 0), new Vector2(Numero(p[p.Count - 2]), Numero(p[p.Count - 1])));
				break;
			case "girar":
				Girar(Punto(p, 0), Numero(p[p.Count - 1]));
				break;
			case "ver":
				Console.WriteLine(Describir(p[0]));
				break;
			case "escena":
				Console.WriteLine("[escena actual] " + Application.loadedLevelName);
				break;
			case "pausa":
				Motor.Pausar(true);
				break;
			case "reanudar":
				Motor.Pausar(false);
				break;
			case "salir":
				Motor.Salir();
				// The only case in which this method returns false, which is what ends the command
				// loop.
				return false;
			default:
				// An unknown command is printed and reported as success, without throwing.
				Console.WriteLine("[?] orden desconocida: " + orden);
				break;
			}
			return true;
		}

		/// <summary>
		/// Parte por espacios; las comillas dobles juntan una ruta con espacios.
		/// </summary>
		static List<string> Partir(string linea) {
			List<string> partes = new List<string>();
			string actual = null;
			bool entreComillas = false;
			// Only the space character separates words outside quotes: ver "Menu/Boton Play" gives
			// the two words ver and Menu/Boton Play, and an unclosed quote keeps the rest of the
			// line as one word.
			foreach (char c in linea.Trim()) {
				// A quote only toggles the mode and is dropped; setting actual to empty here makes
				// a pair of quotes with nothing between them still yield an empty word.
				if (c == '"') {
					entreComillas = !entreComillas;
					actual = actual ?? string.Empty;
				} else if (c == ' ' && !entreComillas) {
					// Runs of spaces add no empty words, because actual stays null until a
					// character or a quote arrives.
					if (actual != null) {
						partes.Add(actual);
					}
					actual = null;
				} else {
					actual = (actual ?? string.Empty) + c;
				}
			}
			if (actual != null) {
				partes.Add(actual);
			}
			return partes;
		}

		static float Numero(string texto) {
			// Throws FormatException on text that is not a number, which Ejecutar reports.
			return float.Parse(texto, invariante);
		}

		static bool EsNumero(string texto) {
			float n;
			// Same culture as Numero, but it only decides how many words a place takes, so it
			// returns false instead of throwing.
			return float.TryParse(texto, NumberStyles.Float, invariante, out n);
		}

		/// <summary>
		/// El i-ésimo lugar de la orden: una ruta, o dos números X Y de pantalla.
		/// </summary>
		static Vector2 Punto(List<string> p, int indice) {
			int posicion = 0;
			// Places are walked from the start: each is two words if both parse as numbers,
			// otherwise one word taken as a path. The loop has no exit of its own; a place past
			// the last word throws ArgumentOutOfRangeException from the list index.
			for (int lugar = 0; ; lugar++) {
				bool esPar = posicion + 1 < p.Count && EsNumero(p[posicion]) && EsNumero(p[posicion + 1]);
				if (lugar == indice) {
					return esPar ? new Vector2(Numero(p[posicion]), Numero(p[posicion + 1])) : PuntoDe(p[posicion]);
				}
				posicion += esPar ? 2 : 1;
			}
		}

		// ---------------------------------------------------
		// Dónde se ve un objeto

		/// <summary>
		/// Busca por ruta como GameObject.Find, y si no, también entre los inactivos.
		/// </summary>
		public static GameObject Buscar(string ruta) {
			// GameObject.Find only returns active objects; the fallback below also reaches
			// inactive ones.
			GameObject go = GameObject.Find(ruta);
			if (go != null) {
				return go;
			}
			// A leading slash is ignored and the first segment must name a root from Motor.Raices;
			// the rest goes to Transform.Find, which also walks inactive children. If several
			// roots share that name, each is tried until one has the path.
			string[] partes = ruta.TrimStart('/').Split('/');
			foreach (GameObject raiz in Motor.Raices()) {
				if (raiz.name == partes[0]) {
					Transform t = partes.Length == 1 ? raiz.transform : raiz.transform.Find(string.Join("/", partes.Skip(1)));
					if (t != null) {
						return t.gameObject;
					}
				}
			}
			// Null when no root holds the path; PuntoDe turns that into an error, Describir into
			// "no existe".
			return null;
		}

		/// <summary>
		/// El punto de pantalla donde se ve el objeto, por la cámara que pinta su capa.
		/// </summary>
		public static Vector2 PuntoDe(string ruta) {
			GameObject go = Buscar(ruta);
			if (go == null) {
				throw new ArgumentException("no hay ningún objeto en " + ruta);
			}
			BoxCollider caja = go.GetComponent<BoxCollider>();
			// With a BoxCollider the aim is the collider's centre in world space, otherwise the
			// transform's position.
			Vector3 centro = caja != null ? go.transform.TransformPoint(caja.center) : go.transform.position;
			// Cameras are tried from highest depth down. The first whose culling mask holds the
			// object's layer and has the point in front (z above zero) decides, and a camera that
			// draws the layer but has the point behind it is passed over.
			foreach (Camera c in Camera.allCameras.OrderByDescending(c => c.depth)) {
				if ((c.cullingMask & (1 << go.layer)) != 0) {
					Vector3 p = c.WorldToScreenPoint(centro);
					if (p.z > 0) {
						// Once a camera sees the point, a position outside the screen rectangle
						// throws rather than trying lower cameras.
						if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) {
							throw new ArgumentException(ruta + " está fuera de la pantalla, en " + new Vector2(p.x, p.y));
						}
						return new Vector2(p.x, p.y);
					}
				}
			}
			throw new ArgumentException("ninguna cámara ve " + ruta);
		}

		// ---------------------------------------------------
		// El dedo

		const int framesToque = 6;

		public static void Tocar(Vector2 punto) {
			GUI.Clic(punto);
			int dedo = TouchManager.Instance.PonerDedo(punto);
			// Every finger method ends with one Motor.Frame after lifting, so the next command
			// starts after the release frame.
			Frames(framesToque);
			TouchManager.Instance.LevantarDedo(dedo);
			Motor.Frame();
		}

		public static void Mantener(Vector2 punto, float segundos) {
			int dedo = TouchManager.Instance.PonerDedo(punto);
			Motor.Esperar(segundos);
			TouchManager.Instance.LevantarDedo(dedo);
			Motor.Frame();
		}

		/// <summary>
		/// Lleva el dedo en pasos de 8 píxeles, un frame cada uno, y lo deja quieto antes de soltar.
		/// El primer paso, de 32, ya pasa el umbral de un arrastre, así que los gestos lo ven entero.
		/// </summary>
		public static void Arrastrar(Vector2 desde, Vector2 hasta) {
			int dedo = TouchManager.Instance.PonerDedo(desde);
			Motor.Frame();
			float distancia = Vector2.Distance(desde, hasta);
			Vector2 direccion = distancia > 0 ? (hasta - desde) / distancia : Vector2.zero;
			// From (0,0) to (0,50), a distance of 50, the finger moves to 32, 40, 48 and then
			// exactly 50, one frame each. Math.Min clamps the last step onto hasta, and a
			// zero-length drag makes one move onto the start point.
			for (float recorrido = Math.Min(32, distancia); ; recorrido = Math.Min(recorrido + 8, distancia)) {
				TouchManager.Instance.MoverDedo(dedo, desde + direccion * recorrido);
				Motor.Frame();
				if (recorrido >= distancia) {
					break;
				}
			}
			Frames(12);
			TouchManager.Instance.LevantarDedo(dedo);
			Motor.Frame();
		}

		/// <summary>
		/// Un barrido rápido: el recorrido en cinco frames y suelta.
		/// </summary>
		public static void Deslizar(Vector2 desde, Vector2 recorrido) {
			int dedo = TouchManager.Instance.PonerDedo(desde);
			Motor.Frame();
			// With recorrido (100, 0) the finger visits +20, +40 up to +100 in x, one frame each,
			// and unlike Arrastrar it lifts on the very next frame, with no still frames.
			for (int i = 1; i <= 5; i++) {
				TouchManager.Instance.MoverDedo(dedo, desde + recorrido * (i / 5f));
				Motor.Frame();
			}
			TouchManager.Instance.LevantarDedo(dedo);
			Motor.Frame();
		}

		/// <summary>
		/// Dos dedos a 30 píxeles del punto que giran alrededor de él, 3 grados por frame.
		/// </summary>
		public static void Girar(Vector2 centro, float grados) {
			Vector2 radio = new Vector2(30, 0);
			int uno = TouchManager.Instance.PonerDedo(centro - radio);
			int otro = TouchManager.Instance.PonerDedo(centro + radio);
			Motor.Frame();
			// Steps are whole and at least one: 90 degrees gives 30 steps of 3, 10 degrees gives 4
			// steps of 2.5, and 0 gives a single step with no turn.
			int pasos = Math.Max(1, (int)Math.Ceiling(Math.Abs(grados) / 3));
			for (int i = 1; i <= pasos; i++) {
				// The offset is rotated from the start each step rather than accumulated; at 90
				// degrees (30, 0) becomes (0, 30), so the fingers finish below and above the
				// centre, turned counterclockwise with y growing upward.
				Vector2 r = Quaternion.Euler(0, 0, grados * i / pasos) * new Vector3(radio.x, radio.y, 0);
				TouchManager.Instance.MoverDedo(uno, centro - r);
				TouchManager.Instance.MoverDedo(otro, centro + r);
				Motor.Frame();
			}
			Frames(12);
			TouchManager.Instance.LevantarDedo(otro);
			TouchManager.Instance.LevantarDedo(uno);
			Motor.Frame();
		}

		static void Frames(int numero) {
			for (int i = 0; i < numero; i++) {
				Motor.Frame();
			}
		}

		// ---------------------------------------------------
		// Mirar

		public static string Describir(string ruta) {
			// The result is always a single line, even for an object that is not found.
			GameObject go = Buscar(ruta);
			if (go == null) {
				return "[ver] " + ruta + ": no existe";
			}
			Transform t = go.transform;
			List<string> partes = new List<string> {
				"[ver] " + Motor.Ruta(go),
				"activo=" + (go.activeInHierarchy ? "si" : "no"),
				"pos=" + t.position,
				"local=" + t.localPosition,
				"euler=" + t.localEulerAngles,
				"escala=" + t.localScale
			};
			TextMesh texto = go.GetComponent<TextMesh>();
			if (texto != null) {
				// Newlines in a TextMesh are written as \n so the printed text keeps to one line.
				partes.Add("texto=\"" + texto.text.Replace("\n", "\\n") + "\"");
			}
			GUIText textoGui = go.GetComponent<GUIText>();
			if (textoGui != null) {
				partes.Add("texto=\"" + textoGui.text + "\"");
			}
			Renderer render = go.GetComponent<Renderer>();
			if (render != null && render.sharedMaterial != null) {
				partes.Add("color=" + render.sharedMaterial.color);
				if (render.sharedMaterial.mainTexture != null) {
					// A texture with an empty name prints as si.
					partes.Add("textura=" + (render.sharedMaterial.mainTexture.name != string.Empty ? render.sharedMaterial.mainTexture.name : "si"));
				}
			}
			BoxCollider caja = go.GetComponent<BoxCollider>();
			if (caja != null) {
				partes.Add("caja=" + (caja.enabled ? "si" : "no") + " " + caja.size);
			}
			AudioSource sonido = go.GetComponent<AudioSource>();
			if (sonido != null) {
				partes.Add("sonido=" + (sonido.clip != null ? sonido.clip.name : "-") + (sonido.isPlaying ? " sonando" : " parado") + " volumen=" + sonido.volume.ToString("F2", invariante));
			}
			Light luz = go.GetComponent<Light>();
			if (luz != null) {
				partes.Add("luz=" + (luz.enabled ? "si" : "no") + " " + luz.intensity.ToString("F2", invariante));
			}
			Animator animador = go.GetComponent<Animator>();
			if (animador != null) {
				// Lists which of the two bools Fin and esconderMano are true, joined by commas,
				// and is empty when neither is.
				partes.Add("animador=" + string.Join(",", new[] { "Fin", "esconderMano" }.Where(animador.GetBool)));
			}
			ParticleSystem particulas = go.GetComponent<ParticleSystem>();
			if (particulas != null) {
				partes.Add("particulas=" + (particulas.isPlaying ? "si" : "no") + (particulas.enableEmission ? " emiten" : " sin emision"));
			}
			return string.Join(" ", partes);
		}
	}
}
