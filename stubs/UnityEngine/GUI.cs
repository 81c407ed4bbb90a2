// Sustituto de la GUI inmediata de Unity (UnityEngine): botones que el anfitrión pulsa y textos que se imprimen al cambiar.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class GUI {
		public static Color backgroundColor = Color.white;
		static GUISkin piel = new GUISkin();
		static Vector2? clicPendiente;
		static List<string> mostrados = new List<string>();
		static List<string> mostradosAntes = new List<string>();

		public static GUISkin skin { get { return piel; } }

		/// <summary>
		/// El anfitrión pulsa un punto de pantalla (origen abajo a la izquierda); lo recibe el
		/// siguiente OnGUI.
		/// </summary>
		public static void Clic(Vector2 puntoPantalla) {
			clicPendiente = new Vector2(puntoPantalla.x, Screen.height - puntoPantalla.y);
		}

		public static bool Button(Rect posicion, string texto) {
			Mostrar(texto);
			if (clicPendiente.HasValue && posicion.Contains(clicPendiente.Value)) {
				clicPendiente = null;
				return true;
			}
			return false;
		}

		public static string TextArea(Rect posicion, string texto) {
			Mostrar(texto);
			// The text is returned unchanged, so nothing can be typed into it, unlike Unity, where
			// the user's edits come back as the result.
			return texto;
		}

		internal static void Mostrar(string texto) {
			mostrados.Add(texto);
		}

		internal static void EmpezarFrame() {
			mostrados = new List<string>();
		}

		internal static void TerminarFrame() {
			foreach (string texto in mostrados) {
				if (!mostradosAntes.Contains(texto)) {
					Console.WriteLine("[gui] " + texto);
				}
			}
			mostradosAntes = mostrados;
			clicPendiente = null;
		}

		internal static void Reiniciar() {
			backgroundColor = Color.white;
			clicPendiente = null;
			mostrados = new List<string>();
			mostradosAntes = new List<string>();
		}
	}

	public static class GUILayout {
		/// <summary>
		/// Does nothing here, so later GUILayout calls are not placed inside the area as they are
		/// in Unity.
		/// </summary>
		public static void BeginArea(Rect area) { }
		public static void EndArea() { }
		public static void Label(string texto, GUIStyle estilo) { GUI.Mostrar(texto); }
	}

	public sealed class GUISkin {
		public GUIStyle label = new GUIStyle();
	}

	public sealed class GUIContent {
		internal string texto;

		public GUIContent(string texto) { this.texto = texto ?? string.Empty; }
	}

	public sealed class GUIStyleState {
		public Texture2D background;
	}

	public sealed class RectOffset {
		public int left, right, top, bottom;

		public RectOffset(int izquierda, int derecha, int arriba, int abajo) {
			left = izquierda;
			right = derecha;
			top = arriba;
			bottom = abajo;
		}
	}

	/// <summary>
	/// Mide con una letra fija de 8 por 16 píxeles.
	/// </summary>
	public sealed class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset(0, 0, 0, 0);

		public GUIStyle() { }

		public GUIStyle(GUIStyle otro) {
			normal = new GUIStyleState { background = otro.normal.background };
			padding = new RectOffset(otro.padding.left, otro.padding.right, otro.padding.top, otro.padding.bottom);
		}

		public Vector2 CalcSize(GUIContent contenido) {
			string[] lineas = contenido.texto.Split('\n');
			return new Vector2(lineas.Max(l => l.Length) * 8 + padding.left + padding.right, lineas.Length * 16 + padding.top + padding.bottom);
		}
	}
}
