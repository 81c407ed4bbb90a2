// Sustituto de los gestos de TouchScript (TouchScript.Gestures): se reconocen a partir de los propios toques.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TouchScript.Gestures {

	public class GestureStateChangeEventArgs : EventArgs {
		public Gesture.GestureState State { get; private set; }

		public GestureStateChangeEventArgs(Gesture.GestureState estado) {
			State = estado;
		}
	}

	/// <summary>
	/// Reúne los toques que empezaron sobre su objeto o sus hijos y cambia de estado con ellos.
	/// </summary>
	public abstract class Gesture : MonoBehaviour {

		/// <summary>
		/// Recognized y Ended son un mismo estado, como en TouchScript.
		/// </summary>
		public enum GestureState {
			Possible,
			Began,
			Changed,
			Ended,
			Failed,
			Recognized = Ended
		}

		[NonSerialized] GestureState estado = GestureState.Possible;
		[NonSerialized] List<TouchPoint> toquesActivos = new List<TouchPoint>();
		[NonSerialized] Vector2 posicion;
		[NonSerialized] Vector2 posicionPrevia;
		[NonSerialized] internal Camera camara;
		[NonSerialized] float inicioToques;
		[NonSerialized] Vector2 origenToques;

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		public GestureState State { get { return estado; } }
		public IList<TouchPoint> ActiveTouches { get { return toquesActivos.AsReadOnly(); } }
		public Vector2 ScreenPosition { get { return posicion; } }
		public Vector2 PreviousScreenPosition { get { return posicionPrevia; } }
		public Vector2 NormalizedScreenPosition { get { return Normalizar(posicion); } }
		public Vector2 PreviousNormalizedScreenPosition { get { return Normalizar(posicionPrevia); } }

		static Vector2 Normalizar(Vector2 p) {
			return new Vector2(p.x / Screen.width, p.y / Screen.height);
		}

		/// <summary>
		/// Centímetros de pantalla en píxeles, según los dpi.
		/// </summary>
		protected static float Pixeles(float centimetros) {
			float dpi = Screen.dpi > 1 ? Screen.dpi : 72;
			return centimetros * dpi / 2.54f;
		}

		protected static float Tiempo { get { return Time.realtimeSinceStartup; } }

		/// <summary>
		/// Segundos desde que empezó el primer toque de los activos.
		/// </summary>
		protected float TiempoTocando { get { return Tiempo - inicioToques; } }

		/// <summary>
		/// Cuánto se ha movido el centro de los toques desde que empezó el primero, en centímetros.
		/// </summary>
		protected float Recorrido { get { return Vector2.Distance(origenToques, posicion) / Pixeles(1); } }

		protected void CambiarEstado(GestureState nuevo) {
			estado = nuevo;
			if (StateChanged != null) {
				try {
					StateChanged(this, new GestureStateChangeEventArgs(nuevo));
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// Tras reconocerse, fallar o terminar, el gesto vuelve a ser posible.
		/// </summary>
		protected void Reiniciar() {
			if (estado != GestureState.Possible) {
				CambiarEstado(GestureState.Possible);
			}
		}

		void ActualizarPosiciones() {
			if (toquesActivos.Count > 0) {
				posicion = Centro(toquesActivos.Select(t => t.Position));
				posicionPrevia = Centro(toquesActivos.Select(t => t.PreviousPosition));
			}
		}

		static Vector2 Centro(IEnumerable<Vector2> puntos) {
			Vector2 suma = Vector2.zero;
			int n = 0;
			foreach (Vector2 p in puntos) {
				suma += p;
				n++;
			}
			return suma / n;
		}

		bool Vigente { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		internal void ComenzarToque(TouchPoint toque) {
			if (!Vigente) {
				return;
			}
			if (camara == null || toquesActivos.Count == 0) {
				camara = toque.Camera;
			}
			toquesActivos.Add(toque);
			ActualizarPosiciones();
			if (toquesActivos.Count == 1) {
				inicioToques = Tiempo;
				origenToques = posicion;
			}
			AlComenzarToque(toque);
		}

		internal void MoverToque(TouchPoint toque) {
			if (!toquesActivos.Contains(toque)) {
				return;
			}
			if (!Vigente) {
				toquesActivos.Clear();
				return;
			}
			ActualizarPosiciones();
			AlMoverToque(toque);
		}

		internal void TerminarToque(TouchPoint toque) {
			if (!toquesActivos.Remove(toque)) {
				return;
			}
			if (!Vigente) {
				toquesActivos.Clear();
				return;
			}
			if (toquesActivos.Count > 0) {
				ActualizarPosiciones();
			} else {
				posicionPrevia = posicion;
				posicion = toque.Position;
			}
			AlTerminarToque(toque);
		}

		internal void ActualizarFrame() {
			if (Vigente && toquesActivos.Count > 0) {
				AlActualizar();
			}
		}

		protected virtual void AlComenzarToque(TouchPoint toque) { }
		protected virtual void AlMoverToque(TouchPoint toque) { }
		protected virtual void AlTerminarToque(TouchPoint toque) { }
		protected virtual void AlActualizar() { }
	}

	/// <summary>
	/// Se reconoce cuando empieza el primer toque.
	/// </summary>
	public class PressGesture : Gesture {
		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 1) {
				CambiarEstado(GestureState.Recognized);
				Reiniciar();
			}
		}
	}

	/// <summary>
	/// Se reconoce cuando termina el último toque.
	/// </summary>
	public class ReleaseGesture : Gesture {
		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 0) {
				CambiarEstado(GestureState.Recognized);
				Reiniciar();
			}
		}
	}

	/// <summary>
	/// Un toque corto que apenas se mueve.
	/// </summary>
	public class TapGesture : Gesture {
		const float LimiteTiempo = 0.5f;
		const float LimiteDistancia = 0.5f;

		[NonSerialized] bool fallido;

		public event EventHandler<EventArgs> Tapped;

		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 1) {
				fallido = false;
			}
		}

		protected override void AlMoverToque(TouchPoint toque) {
			if (Recorrido > LimiteDistancia) {
				fallido = true;
			}
		}

		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count > 0) {
				return;
			}
			if (!fallido && TiempoTocando <= LimiteTiempo) {
				CambiarEstado(GestureState.Recognized);
				if (Tapped != null) {
					try {
						Tapped(this, EventArgs.Empty);
					} catch (Exception e) {
						Debug.LogException(e);
					}
				}
			} else {
				CambiarEstado(GestureState.Failed);
			}
			Reiniciar();
		}
	}

	/// <summary>
	/// Se reconoce tras TimeToPress segundos sin moverse; falla si se suelta antes.
	/// </summary>
	public class LongPressGesture : Gesture {
		public float TimeToPress = 1;
		const float LimiteDistancia = 0.5f;

		[NonSerialized] bool decidido;

		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 1) {
				decidido = false;
			}
		}

		protected override void AlMoverToque(TouchPoint toque) {
			if (!decidido && Recorrido > LimiteDistancia) {
				decidido = true;
				CambiarEstado(GestureState.Failed);
				Reiniciar();
			}
		}

		protected override void AlActualizar() {
			if (!decidido && TiempoTocando >= TimeToPress - 1e-4f) {
				decidido = true;
				CambiarEstado(GestureState.Recognized);
				Reiniciar();
			}
		}

		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 0 && !decidido) {
				decidido = true;
				CambiarEstado(GestureState.Failed);
				Reiniciar();
			}
		}
	}

	/// <summary>
	/// Un movimiento rápido justo antes de soltar: en los últimos TiempoFlick segundos el centro
	/// recorre al menos DistanciaMinima centímetros.
	/// </summary>
	public class FlickGesture : Gesture {
		const float TiempoFlick = 0.1f;
		const float DistanciaMinima = 1;

		[NonSerialized] List<KeyValuePair<float, Vector2>> historia = new List<KeyValuePair<float, Vector2>>();

		public Vector2 ScreenFlickVector { get; private set; }
		public float ScreenFlickTime { get; private set; }

		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 1) {
				historia.Clear();
			}
			historia.Add(new KeyValuePair<float, Vector2>(Tiempo, ScreenPosition));
		}

		protected override void AlMoverToque(TouchPoint toque) {
			historia.Add(new KeyValuePair<float, Vector2>(Tiempo, ScreenPosition));
		}

		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count > 0) {
				return;
			}
			// La posición al empezar la ventana es la última anotada antes de ella, o la del inicio.
			float ahora = Tiempo;
			KeyValuePair<float, Vector2> desde = historia[0];
			foreach (KeyValuePair<float, Vector2> h in historia) {
				if (h.Key <= ahora - TiempoFlick + 1e-4f) {
					desde = h;
				}
			}
			Vector2 vector = ScreenPosition - desde.Value;
			if (vector.magnitude >= Pixeles(DistanciaMinima)) {
				ScreenFlickVector = vector;
				ScreenFlickTime = Math.Max(Math.Min(ahora - desde.Key, TiempoFlick), Motor.PasoFrame);
				CambiarEstado(GestureState.Recognized);
				Reiniciar();
				return;
			}
			CambiarEstado(GestureState.Failed);
			Reiniciar();
		}
	}
}
