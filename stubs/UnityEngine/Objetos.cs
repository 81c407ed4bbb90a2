// Sustituto del grafo de escena de Unity (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Un objeto destruido se compara igual a null y es falso en un 'if', como en Unity.
	/// </summary>
	public class Object {
		[NonSerialized] string nombre = "";
		[NonSerialized] internal bool destruido;
		[NonSerialized] internal bool marcadoParaDestruir;

		public virtual string name { get { return nombre; } set { nombre = value; } }

		internal static bool EsNulo(Object o) {
			return ReferenceEquals(o, null) || o.destruido;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNulo = EsNulo(a), bNulo = EsNulo(b);
			if (aNulo || bNulo) {
				return aNulo && bNulo;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !EsNulo(o); }

		public override bool Equals(object otro) { return ReferenceEquals(this, otro) || (otro == null && destruido); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Surte efecto al final del frame.
		/// </summary>
		public static void Destroy(Object objeto) {
			if (!EsNulo(objeto)) {
				Motor.MarcarParaDestruir(objeto);
			}
		}

		public static void DontDestroyOnLoad(Object objeto) {
			GameObject go = objeto as GameObject;
			if (go == null && objeto is Component) {
				go = ((Component)objeto).gameObject;
			}
			if (go != null) {
				go.transform.root.gameObject.conservarAlCargar = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Clonador.Clonar(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 posicion, Quaternion rotacion) where T : Object {
			return (T)Clonador.Clonar(original, posicion, rotacion);
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> componentes = new List<Component>();
		[NonSerialized] Transform transformPropio;
		[NonSerialized] internal bool activoPropio = true;
		/// <summary>
		/// Las plantillas (prefabs) están fuera de la escena: no se encuentran ni viven.
		/// </summary>
		[NonSerialized] internal bool esPlantilla;
		/// <summary>
		/// Falso mientras se construye (escena, clon): el ciclo de vida empieza al acabar.
		/// </summary>
		[NonSerialized] internal bool vivo;
		[NonSerialized] internal bool conservarAlCargar;
		[NonSerialized] internal int orden;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string nombre) {
			name = nombre;
			transformPropio = new Transform();
			transformPropio.propietario = this;
			componentes.Add(transformPropio);
			Motor.RegistrarNuevo(this);
		}

		public Transform transform { get { return transformPropio; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activoPropio; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformPropio; t != null; t = t.parent) {
					if (!t.propietario.activoPropio) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool valor) {
			if (valor == activoPropio) {
				return;
			}
			bool antes = activeInHierarchy;
			activoPropio = valor;
			if (activeInHierarchy != antes) {
				Motor.CambioDeActividad(this, !antes);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type tipo) {
			Component c = Crear(tipo);
			c.propietario = this;
			componentes.Add(c);
			if (vivo && activeInHierarchy) {
				Motor.DespertarComponente(c);
			}
			return c;
		}

		/// <summary>
		/// Como la serialización de Unity, deja vacíos y no nulos los arrays, listas y textos que
		/// un script serializa.
		/// </summary>
		internal static Component Crear(Type tipo) {
			Component c = (Component)Activator.CreateInstance(tipo, true);
			foreach (FieldInfo campo in Clonador.CamposSerializados(tipo)) {
				if (campo.GetValue(c) != null) {
					continue;
				}
				Type f = campo.FieldType;
				if (f.IsArray) {
					campo.SetValue(c, Array.CreateInstance(f.GetElementType(), 0));
				} else if (f == typeof(string)) {
					campo.SetValue(c, string.Empty);
				} else if (f.IsGenericType && f.GetGenericTypeDefinition() == typeof(List<>)) {
					campo.SetValue(c, Activator.CreateInstance(f));
				}
			}
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in componentes) {
				if (c is T && !c.destruido) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> lista = new List<T>();
			foreach (Component c in componentes) {
				if (c is T && !c.destruido) {
					lista.Add((T)(object)c);
				}
			}
			return lista.ToArray();
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> lista = new List<T>();
			RecogerEnHijos(transformPropio, lista);
			return lista.ToArray();
		}

		static void RecogerEnHijos<T>(Transform t, List<T> lista) {
			if (!t.gameObject.activeInHierarchy) {
				return;
			}
			lista.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform hijo in t) {
				RecogerEnHijos(hijo, lista);
			}
		}

		/// <summary>
		/// Llama al método de ese nombre en cada MonoBehaviour del objeto, privados incluidos.
		/// </summary>
		public void SendMessage(string nombreMetodo, object valor = null) {
			foreach (Component c in componentes.ToArray()) {
				if (c is MonoBehaviour && !c.destruido) {
					MethodInfo metodo = CicloDeVida.Buscar(c.GetType(), nombreMetodo);
					if (metodo != null) {
						// When no script on the object has the method, nothing happens here.
						// Unity's default SendMessage logs an error that the message has no
						// receiver.
						metodo.Invoke(c, metodo.GetParameters().Length == 0 ? null : new object[] { valor });
					}
				}
			}
		}

		/// <summary>
		/// "/A/B" empieza en las raíces; "A/B" vale para cualquier A activo con esa ruta de hijos.
		/// Solo se encuentran objetos activos.
		/// </summary>
		public static GameObject Find(string ruta) {
			bool desdeRaiz = ruta.StartsWith("/");
			string[] partes = ruta.TrimStart('/').Split('/');
			string resto = string.Join("/", partes, 1, partes.Length - 1);
			IEnumerable<GameObject> candidatos = desdeRaiz ? Motor.Raices() : Motor.TodosEnOrden();
			foreach (GameObject go in candidatos) {
				if (go.name == partes[0] && go.activeInHierarchy) {
					Transform encontrado = partes.Length == 1 ? go.transform : go.transform.Find(resto);
					if (encontrado != null && encontrado.gameObject.activeInHierarchy) {
						return encontrado.gameObject;
					}
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string etiqueta) {
			List<GameObject> lista = new List<GameObject>();
			foreach (GameObject go in Motor.TodosEnOrden()) {
				// The tag is compared as a plain string, so an undefined tag just gives an empty
				// array. Unity throws an exception for a tag that is not defined in the tag
				// manager.
				if (go.tag == etiqueta && go.activeInHierarchy) {
					lista.Add(go);
				}
			}
			return lista.ToArray();
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject propietario;

		public GameObject gameObject { get { return propietario; } }
		public Transform transform { get { return propietario.transform; } }
		public override string name { get { return propietario.name; } set { propietario.name = value; } }
		public string tag { get { return propietario.tag; } set { propietario.tag = value; } }

		public T GetComponent<T>() { return propietario.GetComponent<T>(); }
		public T[] GetComponents<T>() { return propietario.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return propietario.GetComponentsInChildren<T>(); }
		public void SendMessage(string nombreMetodo, object valor = null) { propietario.SendMessage(nombreMetodo, valor); }
	}

	public class Behaviour : Component {
		[SerializeField] bool habilitado = true;

		public bool enabled {
			get { return habilitado; }
			set {
				if (habilitado == value) {
					return;
				}
				habilitado = value;
				Motor.CambioDeHabilitado(this);
			}
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float segundos;

		public WaitForSeconds(float segundos) { this.segundos = segundos; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour propietario;
		internal string nombre;
		internal Stack<IEnumerator> pila = new Stack<IEnumerator>();
		internal bool terminada;
		internal int frameDeEspera;
		internal double esperarHasta;
		internal WWW esperarDescarga;
		internal Coroutine esperarCorrutina;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool despierto;
		[NonSerialized] internal bool habilitadoLlamado;
		[NonSerialized] internal bool iniciado;

		public Coroutine StartCoroutine(IEnumerator rutina) {
			return Motor.IniciarCorrutina(this, rutina, null);
		}

		/// <summary>
		/// Busca el método por su nombre, privado incluido; solo estas se paran con StopCoroutine(string).
		/// </summary>
		public Coroutine StartCoroutine(string nombreMetodo) {
			MethodInfo metodo = CicloDeVida.Buscar(GetType(), nombreMetodo);
			if (metodo == null) {
				Debug.LogError("Coroutine '" + nombreMetodo + "' couldn't be started!");
				return null;
			}
			return Motor.IniciarCorrutina(this, (IEnumerator)metodo.Invoke(this, null), nombreMetodo);
		}

		public void StopCoroutine(string nombreMetodo) {
			Motor.PararCorrutinas(this, nombreMetodo);
		}

		public void StopCoroutine(Coroutine rutina) {
			Motor.PararCorrutina(rutina);
		}
	}

	/// <summary>
	/// Busca y guarda los métodos que Unity llama por su nombre, privados y heredados incluidos.
	/// </summary>
	static class CicloDeVida {
		static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		public static MethodInfo Buscar(Type tipo, string nombre) {
			string clave = tipo.FullName + "." + nombre;
			MethodInfo metodo;
			if (!cache.TryGetValue(clave, out metodo)) {
				for (Type t = tipo; t != null && t != typeof(MonoBehaviour) && metodo == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == nombre && m.GetParameters().Length <= 1) {
							metodo = m;
							break;
						}
					}
				}
				cache[clave] = metodo;
			}
			return metodo;
		}

		public static object Llamar(MonoBehaviour mb, string nombre, params object[] argumentos) {
			MethodInfo metodo = Buscar(mb.GetType(), nombre);
			if (metodo == null) {
				return null;
			}
			try {
				return metodo.Invoke(mb, metodo.GetParameters().Length == 0 ? null : argumentos);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
