// Sustituto de los gestos continuos de TouchScript (TouchScript.Gestures.Simple): arrastrar y girar con dos dedos.
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple {

	/// <summary>
	/// Empieza cuando el centro de los toques pasa de UmbralMovimiento centímetros, cambia en cada
	/// movimiento y termina al soltar.
	/// </summary>
	public class SimplePanGesture : Gesture {
		const float UmbralMovimiento = 0.5f;

		[NonSerialized] bool empezado;

		/// <summary>
		/// El centro de los toques proyectado a la profundidad del objeto, con la cámara que lo tocó.
		/// </summary>
		public Vector3 WorldTransformCenter { get { return Proyectar(ScreenPosition); } }
		public Vector3 PreviousWorldTransformCenter { get { return Proyectar(PreviousScreenPosition); } }

		Vector3 Proyectar(Vector2 punto) {
			Camera c = camara != null ? camara : Camera.main;
			if (c == null) {
				return new Vector3(punto.x, punto.y, 0);
			}
			float distancia = Vector3.Dot(transform.position - c.transform.position, c.transform.forward);
			return c.ScreenToWorldPoint(new Vector3(punto.x, punto.y, distancia));
		}

		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 1) {
				empezado = false;
			}
		}

		protected override void AlMoverToque(TouchPoint toque) {
			if (!empezado) {
				if (Recorrido > UmbralMovimiento) {
					empezado = true;
					CambiarEstado(GestureState.Began);
				}
			} else {
				CambiarEstado(GestureState.Changed);
			}
		}

		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count > 0) {
				return;
			}
			if (empezado) {
				empezado = false;
				CambiarEstado(GestureState.Ended);
			}
			Reiniciar();
		}
	}

	/// <summary>
	/// Dos toques que giran: empieza pasados UmbralGiro grados y DeltaRotation da los grados
	/// de cada paso, positivos en sentido antihorario.
	/// </summary>
	public class SimpleRotateGesture : Gesture {
		const float UmbralGiro = 3;

		[NonSerialized] float acumulado;
		[NonSerialized] bool empezado;
		[NonSerialized] Vector2 vectorPrevio;

		public float DeltaRotation { get; private set; }

		protected override void AlComenzarToque(TouchPoint toque) {
			if (ActiveTouches.Count == 2) {
				acumulado = 0;
				empezado = false;
				vectorPrevio = ActiveTouches[1].Position - ActiveTouches[0].Position;
			}
		}

		protected override void AlMoverToque(TouchPoint toque) {
			if (ActiveTouches.Count < 2) {
				return;
			}
			Vector2 ahora = ActiveTouches[1].Position - ActiveTouches[0].Position;
			float giro = (float)(Math.Atan2(ahora.y, ahora.x) - Math.Atan2(vectorPrevio.y, vectorPrevio.x)) * Mathf.Rad2Deg;
			vectorPrevio = ahora;
			if (giro > 180) {
				giro -= 360;
			} else if (giro < -180) {
				giro += 360;
			}
			if (!empezado) {
				acumulado += giro;
				if (Math.Abs(acumulado) > UmbralGiro) {
					empezado = true;
					DeltaRotation = acumulado;
					CambiarEstado(GestureState.Began);
				}
			} else {
				DeltaRotation = giro;
				CambiarEstado(GestureState.Changed);
			}
		}

		protected override void AlTerminarToque(TouchPoint toque) {
			if (ActiveTouches.Count >= 2) {
				return;
			}
			if (empezado) {
				empezado = false;
				DeltaRotation = 0;
				CambiarEstado(GestureState.Ended);
			}
			Reiniciar();
		}
	}
}
