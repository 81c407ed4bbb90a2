// Sustituto de TouchScript (TouchManager): los dedos que el anfitrión pone en pantalla y la prueba de impacto de las cámaras.
using System;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript {

	public class TouchPoint {
		public int Id { get; internal set; }
		public Vector2 Position { get; internal set; }
		public Vector2 PreviousPosition { get; internal set; }
		/// <summary>
		/// La cámara con la que se encontró el objeto tocado.
		/// </summary>
		public Camera Camera { get; internal set; }
		internal List<Gesture> gestos = new List<Gesture>();
	}

	public class TouchEventArgs : EventArgs {
		public IList<TouchPoint> Touches { get; private set; }

		public TouchEventArgs(IList<TouchPoint> toques) { Touches = toques; }
	}

	/// <summary>
	/// Un toque va al objeto que el rayo de las cámaras habilitadas encuentra primero (la de mayor
	/// profundidad antes), y a los gestos de ese objeto y de sus padres.
	/// </summary>
	public sealed class TouchManager {
		public const string VERSION = "6.2";

		static TouchManager instancia = new TouchManager();
		List<TouchPoint> toques = new List<TouchPoint>();
		int siguienteId;

		static TouchManager() {
			Motor.AntesDeUpdate += () => instancia.ActualizarGestos();
			Motor.AlReiniciar += () => instancia = new TouchManager();
		}

		public static TouchManager Instance { get { return instancia; } }

		public event EventHandler<TouchEventArgs> TouchesBegan;

		// ---------------------------------------------------
		// Lo que hace el dedo (el anfitrión)

		public int PonerDedo(Vector2 punto) {
			TouchPoint toque = new TouchPoint { Id = siguienteId++, Position = punto, PreviousPosition = punto };
			Camera camara;
			Transform tocado = ObjetoEn(punto, out camara);
			toque.Camera = camara;
			for (Transform t = tocado; t != null; t = t.parent) {
				foreach (Gesture g in t.GetComponents<Gesture>()) {
					if (g.enabled && g.gameObject.activeInHierarchy) {
						toque.gestos.Add(g);
					}
				}
			}
			toques.Add(toque);
			if (TouchesBegan != null) {
				TouchesBegan(this, new TouchEventArgs(new List<TouchPoint> { toque }));
			}
			foreach (Gesture g in toque.gestos.ToArray()) {
				g.ComenzarToque(toque);
			}
			return toque.Id;
		}

		public void MoverDedo(int id, Vector2 punto) {
			TouchPoint toque = Buscar(id);
			if (toque == null) {
				return;
			}
			toque.PreviousPosition = toque.Position;
			toque.Position = punto;
			foreach (Gesture g in toque.gestos.ToArray()) {
				g.MoverToque(toque);
			}
		}

		public void LevantarDedo(int id) {
			TouchPoint toque = Buscar(id);
			if (toque == null) {
				return;
			}
			toques.Remove(toque);
			foreach (Gesture g in toque.gestos.ToArray()) {
				g.TerminarToque(toque);
			}
		}

		TouchPoint Buscar(int id) {
			return toques.FirstOrDefault(t => t.Id == id);
		}

		/// <summary>
		/// Lo que hay bajo el punto, mirando por las cámaras de mayor profundidad antes.
		/// </summary>
		static Transform ObjetoEn(Vector2 punto, out Camera camara) {
			foreach (Camera c in Camera.allCameras.OrderByDescending(c => c.depth)) {
				RaycastHit impacto;
				if (Physics.Raycast(c.ScreenPointToRay(punto), out impacto, float.PositiveInfinity, c.cullingMask)) {
					camara = c;
					return impacto.collider.transform;
				}
			}
			camara = null;
			return null;
		}

		void ActualizarGestos() {
			foreach (Gesture g in toques.SelectMany(t => t.gestos).Distinct().ToArray()) {
				g.ActualizarFrame();
			}
		}
	}
}
