// Sustituto de Object.Instantiate de Unity (UnityEngine): copia la jerarquía y apunta sus referencias internas al clon.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	static class Clonador {

		public static Object Clonar(Object original, Vector3? posicion, Quaternion? rotacion) {
			if (Object.EsNulo(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject goOriginal = original as GameObject;
			Component componenteOriginal = original as Component;
			if (goOriginal == null && componenteOriginal == null) {
				return ClonarAsset(original);
			}
			if (goOriginal == null) {
				goOriginal = componenteOriginal.gameObject;
			}

			Dictionary<Object, Object> mapa = new Dictionary<Object, Object>();
			GameObject clon;
			Motor.SuspenderVida();
			try {
				clon = CopiarObjeto(goOriginal, null, mapa);
				clon.name = goOriginal.name + "(Clone)";
				clon.transform.position = posicion ?? goOriginal.transform.position;
				clon.transform.rotation = rotacion ?? goOriginal.transform.rotation;
				clon.transform.localScale = goOriginal.transform.localScale;
				foreach (KeyValuePair<Object, Object> par in mapa) {
					if (par.Key is Component && !(par.Key is Transform)) {
						CopiarCampos(par.Key, par.Value, mapa);
					}
				}
			} finally {
				Motor.ReanudarVida();
			}
			return componenteOriginal != null ? mapa[componenteOriginal] : clon;
		}

		static GameObject CopiarObjeto(GameObject original, Transform padre, Dictionary<Object, Object> mapa) {
			GameObject copia = new GameObject(original.name);
			copia.layer = original.layer;
			copia.tag = original.tag;
			copia.activoPropio = original.activoPropio;
			mapa[original] = copia;
			mapa[original.transform] = copia.transform;
			if (padre != null) {
				Motor.QuitarRaiz(copia);
				copia.transform.PonerPadreSinMundo(padre);
				copia.transform.localPosition = original.transform.localPosition;
				copia.transform.localRotation = original.transform.localRotation;
				copia.transform.localScale = original.transform.localScale;
			}
			foreach (Component c in original.componentes) {
				if (c is Transform || c.destruido) {
					continue;
				}
				Component nuevo = GameObject.Crear(c.GetType());
				nuevo.propietario = copia;
				copia.componentes.Add(nuevo);
				mapa[c] = nuevo;
			}
			foreach (Transform hijo in original.transform) {
				CopiarObjeto(hijo.gameObject, copia.transform, mapa);
			}
			return copia;
		}

		/// <summary>
		/// Los campos que Unity serializa: de los tipos del motor todos; de los scripts los públicos
		/// y los [SerializeField]. Nunca los [NonSerialized], los de solo lectura ni los eventos.
		/// </summary>
		internal static IEnumerable<FieldInfo> CamposSerializados(Type tipo) {
			for (Type t = tipo; t != typeof(Component) && t != null; t = t.BaseType) {
				bool delMotor = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo campo in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
#pragma warning disable SYSLIB0050
					bool noSerializado = campo.IsNotSerialized;
#pragma warning restore SYSLIB0050
					if (noSerializado || campo.IsInitOnly || typeof(Delegate).IsAssignableFrom(campo.FieldType)) {
						continue;
					}
					if (delMotor || campo.IsPublic || campo.GetCustomAttribute<SerializeField>() != null) {
						yield return campo;
					}
				}
			}
		}

		static void CopiarCampos(Object origen, Object destino, Dictionary<Object, Object> mapa) {
			foreach (FieldInfo campo in CamposSerializados(origen.GetType())) {
				campo.SetValue(destino, Reasignar(campo.GetValue(origen), mapa));
			}
		}

		static object Reasignar(object valor, Dictionary<Object, Object> mapa) {
			Object objeto = valor as Object;
			if (!ReferenceEquals(objeto, null)) {
				Object nuevo;
				return mapa.TryGetValue(objeto, out nuevo) ? nuevo : objeto;
			}
			Array arreglo = valor as Array;
			if (arreglo != null) {
				Array copia = (Array)arreglo.Clone();
				for (int i = 0; i < copia.Length; i++) {
					copia.SetValue(Reasignar(copia.GetValue(i), mapa), i);
				}
				return copia;
			}
			IList lista = valor as IList;
			if (lista != null && valor.GetType().IsGenericType) {
				IList copia = (IList)Activator.CreateInstance(valor.GetType());
				foreach (object elemento in lista) {
					copia.Add(Reasignar(elemento, mapa));
				}
				return copia;
			}
			// Any other object, including an instance of a [Serializable] class, comes back as the
			// same reference, so the clone shares it with the original; Unity copies such
			// serialized objects by value, so each clone gets its own copy.
			return valor;
		}

		static Object ClonarAsset(Object original) {
			// Every field that is not readonly is copied as it stands here, including private
			// fields without [SerializeField] and [NonSerialized] fields. Unity clones an asset
			// through serialization and copies only serialized data.
			Object copia = (Object)Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != null; t = t.BaseType) {
				foreach (FieldInfo campo in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!campo.IsInitOnly) {
						campo.SetValue(copia, campo.GetValue(original));
					}
				}
			}
			copia.destruido = false;
			copia.marcadoParaDestruir = false;
			copia.name = original.name + "(Clone)";
			return copia;
		}
	}
}
