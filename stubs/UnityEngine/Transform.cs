// Sustituto de Transform de Unity (UnityEngine): jerarquía y pose local y de mundo.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Guarda la pose local; la de mundo se compone con la de los padres (sin cizalla).
	/// </summary>
	public class Transform : Component, IEnumerable {
		Vector3 posicionLocal;
		Quaternion rotacionLocal = Quaternion.identity;
		Vector3 escalaLocal = Vector3.one;
		[NonSerialized] Transform padre;
		[NonSerialized] internal List<Transform> hijos = new List<Transform>();

		public Transform parent {
			get { return padre; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// Con mantenerPoseMundo el objeto queda donde estaba en el mundo.
		/// </summary>
		public void SetParent(Transform nuevoPadre, bool mantenerPoseMundo = true) {
			if (ReferenceEquals(nuevoPadre, padre)) {
				return;
			}
			Vector3 posicionMundo = position;
			Quaternion rotacionMundo = rotation;
			Vector3 escalaMundo = lossyScale;
			bool activoAntes = gameObject.activeInHierarchy;

			if (padre != null) {
				padre.hijos.Remove(this);
			} else {
				Motor.QuitarRaiz(gameObject);
			}
			padre = nuevoPadre;
			if (padre != null) {
				padre.hijos.Add(this);
			} else {
				Motor.AgregarRaiz(gameObject);
			}

			if (mantenerPoseMundo) {
				position = posicionMundo;
				rotation = rotacionMundo;
				Vector3 escalaPadre = padre != null ? padre.lossyScale : Vector3.one;
				escalaLocal = new Vector3(Dividir(escalaMundo.x, escalaPadre.x), Dividir(escalaMundo.y, escalaPadre.y), Dividir(escalaMundo.z, escalaPadre.z));
			}
			if (gameObject.activeInHierarchy != activoAntes) {
				Motor.CambioDeActividad(gameObject, !activoAntes);
			}
		}

		static float Dividir(float a, float b) {
			return Math.Abs(b) < 1e-12f ? 0 : a / b;
		}

		public Vector3 localPosition { get { return posicionLocal; } set { posicionLocal = value; } }
		public Quaternion localRotation { get { return rotacionLocal; } set { rotacionLocal = value; } }
		public Vector3 localScale { get { return escalaLocal; } set { escalaLocal = value; } }

		public Vector3 lossyScale {
			get { return padre == null ? escalaLocal : Vector3.Scale(padre.lossyScale, escalaLocal); }
		}

		public Vector3 position {
			get { return padre == null ? posicionLocal : padre.TransformPoint(posicionLocal); }
			set { posicionLocal = padre == null ? value : padre.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return padre == null ? rotacionLocal : padre.rotation * rotacionLocal; }
			set { rotacionLocal = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return rotacionLocal.eulerAngles; } set { rotacionLocal = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 puntoLocal) {
			return position + rotation * Vector3.Scale(lossyScale, puntoLocal);
		}

		public Vector3 InverseTransformPoint(Vector3 puntoMundo) {
			Vector3 escala = lossyScale;
			Vector3 p = Quaternion.Inverse(rotation) * (puntoMundo - position);
			return new Vector3(Dividir(p.x, escala.x), Dividir(p.y, escala.y), Dividir(p.z, escala.z));
		}

		public void Translate(Vector3 desplazamiento) {
			position = position + rotation * desplazamiento;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(float x, float y, float z) {
			rotacionLocal = rotacionLocal * Quaternion.Euler(x, y, z);
		}

		public void Rotate(Vector3 eje, float grados) {
			rotacionLocal = rotacionLocal * Quaternion.AngleAxis(grados, eje);
		}

		public void RotateAround(Vector3 punto, Vector3 eje, float grados) {
			Quaternion giro = Quaternion.AngleAxis(grados, eje);
			position = punto + giro * (position - punto);
			rotation = giro * rotation;
		}

		public void LookAt(Vector3 objetivo) {
			Vector3 direccion = objetivo - position;
			if (direccion.sqrMagnitude > 1e-12f) {
				rotation = Quaternion.LookRotation(direccion, Vector3.up);
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.padre != null) {
					t = t.padre;
				}
				return t;
			}
		}

		public int childCount { get { return hijos.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws its own UnityException.
		/// </summary>
		public Transform GetChild(int indice) { return hijos[indice]; }

		/// <summary>
		/// Busca por nombre entre los hijos directos, inactivos incluidos; "a/b" baja por la ruta.
		/// </summary>
		public Transform Find(string ruta) {
			return Buscar(this, ruta.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries), 0);
		}

		static Transform Buscar(Transform desde, string[] partes, int indice) {
			if (indice == partes.Length) {
				return desde;
			}
			foreach (Transform hijo in desde.hijos) {
				if (hijo.name == partes[indice] && !hijo.destruido) {
					Transform encontrado = Buscar(hijo, partes, indice + 1);
					if (encontrado != null) {
						return encontrado;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Los hijos directos, inactivos incluidos, sobre una copia de la lista.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return hijos.ToArray().GetEnumerator();
		}

		internal void PonerPadreSinMundo(Transform nuevoPadre) {
			padre = nuevoPadre;
			if (nuevoPadre != null) {
				nuevoPadre.hijos.Add(this);
			}
		}
	}
}
