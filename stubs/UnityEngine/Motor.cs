// Sustituto del bucle del reproductor de Unity (UnityEngine): ciclo de vida, frames, corrutinas, destrucción y carga de escenas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// La parte del reproductor que mueve los scripts. El anfitrión define las escenas y los
	/// recursos y avanza los frames; todo es un único estado global, como en Unity.
	/// </summary>
	public static class Motor {
		/// <summary>
		/// Every frame advances time by this fixed step, scaled by Time.timeScale, so delta and
		/// tiempo never depend on real elapsed time. In Unity, by contrast, deltaTime is measured
		/// from the real length of each frame.
		/// </summary>
		public const float PasoFrame = 1f / 60f;

		static List<GameObject> raices = new List<GameObject>();
		static List<MonoBehaviour> comportamientos = new List<MonoBehaviour>();
		static List<Coroutine> corrutinas = new List<Coroutine>();
		static List<Object> porDestruir = new List<Object>();
		static List<GameObject> pendientesDeVida = new List<GameObject>();
		static int suspensionDeVida;
		static int modoPlantilla;
		static bool enPausa;
		static int contadorObjetos;

		static List<string> nombresEscenas = new List<string>();
		static Dictionary<string, Action> constructoresEscenas = new Dictionary<string, Action>();
		static string escenaPendiente;
		internal static string escenaActual = string.Empty;
		internal static int indiceEscenaActual = -1;

		static Dictionary<string, Func<Object>> fabricasRecursos = new Dictionary<string, Func<Object>>();
		static Dictionary<string, Object> recursos = new Dictionary<string, Object>();

		internal static int numFrame;
		internal static double tiempo;
		internal static double tiempoReal;
		internal static float delta = PasoFrame;

		/// <summary>
		/// Se llama al empezar cada frame, antes de los Update (la entrada táctil).
		/// </summary>
		public static event Action AntesDeUpdate;
		/// <summary>
		/// Se llama tras las corrutinas de cada frame (los tweens).
		/// </summary>
		public static event Action TrasCorrutinas;
		/// <summary>
		/// Se llama al reiniciar el motor, para que cada sustituto olvide su estado.
		/// </summary>
		public static event Action AlReiniciar;

		/// <summary>
		/// Las excepciones de los scripts se anotan y el frame sigue, como en Unity.
		/// </summary>
		public static readonly List<Exception> excepciones = new List<Exception>();

		// ---------------------------------------------------
		// Lo que el anfitrión define

		public static void DefinirEscena(string nombre, Action constructor) {
			if (!constructoresEscenas.ContainsKey(nombre)) {
				nombresEscenas.Add(nombre);
			}
			constructoresEscenas[nombre] = constructor;
		}

		public static IList<string> Escenas { get { return nombresEscenas.AsReadOnly(); } }

		/// <summary>
		/// La fábrica se llama la primera vez que se pide el recurso; lo que crea es plantilla.
		/// </summary>
		public static void DefinirRecurso(string ruta, Func<Object> fabrica) {
			fabricasRecursos[ruta] = fabrica;
			recursos.Remove(ruta);
		}

		public static void DefinirPantalla(int ancho, int alto, float dpi) {
			Screen.ancho = ancho;
			Screen.alto = alto;
			Screen.puntosPorPulgada = dpi;
		}

		public static void DefinirAplicacion(string carpetaDatos, SystemLanguage idioma) {
			Application.carpetaDatos = carpetaDatos;
			Application.idioma = idioma;
			PlayerPrefs.Recargar();
		}

		/// <summary>
		/// Crea objetos como lo hace una escena al cargarse: Awake y OnEnable llegan al terminar.
		/// </summary>
		public static void Construir(Action constructor) {
			suspensionDeVida++;
			try {
				constructor();
			} finally {
				suspensionDeVida--;
			}
			if (suspensionDeVida == 0) {
				DarVidaPendientes();
			}
		}

		/// <summary>
		/// Crea plantillas: objetos fuera de la escena que solo Instantiate trae a la vida.
		/// </summary>
		public static T ConstruirPlantilla<T>(Func<T> constructor) {
			modoPlantilla++;
			try {
				return constructor();
			} finally {
				modoPlantilla--;
			}
		}

		/// <summary>
		/// Carga la escena ya, como al arrancar el reproductor.
		/// </summary>
		public static void CargarEscena(string nombre) {
			escenaPendiente = nombre;
			ProcesarCargaPendiente();
		}

		/// <summary>
		/// Olvida todo: objetos, escenas, recursos, tiempo y el estado de los sustitutos.
		/// </summary>
		public static void Reiniciar() {
			// Lo que quede de antes es como de otro proceso: ya no existe
			foreach (GameObject raiz in raices.ToArray()) {
				foreach (Component c in raiz.GetComponentsEnJerarquia()) {
					c.destruido = true;
				}
				foreach (GameObject go in raiz.GetObjetosEnJerarquia()) {
					go.destruido = true;
				}
			}
			raices.Clear();
			comportamientos.Clear();
			corrutinas.Clear();
			porDestruir.Clear();
			pendientesDeVida.Clear();
			suspensionDeVida = 0;
			modoPlantilla = 0;
			enPausa = false;
			nombresEscenas.Clear();
			constructoresEscenas.Clear();
			escenaPendiente = null;
			escenaActual = string.Empty;
			indiceEscenaActual = -1;
			fabricasRecursos.Clear();
			recursos.Clear();
			numFrame = 0;
			tiempo = 0;
			tiempoReal = 0;
			delta = PasoFrame;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			GUI.Reiniciar();
			excepciones.Clear();
			if (AlReiniciar != null) {
				AlReiniciar();
			}
		}

		// ---------------------------------------------------
		// Frames

		public static void Esperar(float segundos) {
			int frames = (int)Math.Round(segundos / PasoFrame);
			for (int i = 0; i < frames; i++) {
				Frame();
			}
		}

		/// <summary>
		/// Un frame: entrada, Start pendientes, Update, corrutinas, tweens, OnGUI, destrucciones y
		/// la carga de escena pedida. La aplicación en pausa no tiene frames.
		/// </summary>
		public static void Frame() {
			if (enPausa) {
				return;
			}
			numFrame++;
			delta = PasoFrame * Time.timeScale;
			tiempo += delta;
			tiempoReal += PasoFrame;

			if (AntesDeUpdate != null) {
				AntesDeUpdate();
			}

			foreach (MonoBehaviour mb in comportamientos.ToArray()) {
				if (!mb.iniciado && PuedeActualizar(mb)) {
					mb.iniciado = true;
					object resultado = CicloDeVida.Llamar(mb, "Start");
					if (resultado is IEnumerator) {
						IniciarCorrutina(mb, (IEnumerator)resultado, null);
					}
				}
			}
			// Frame sends only Start, Update and OnGUI to scripts. This stub never calls
			// FixedUpdate or LateUpdate, which Unity calls every frame (FixedUpdate on its fixed
			// timestep).
			foreach (MonoBehaviour mb in comportamientos.ToArray()) {
				if (mb.iniciado && PuedeActualizar(mb)) {
					CicloDeVida.Llamar(mb, "Update");
				}
			}

			AvanzarCorrutinas();

			if (TrasCorrutinas != null) {
				TrasCorrutinas();
			}

			GUI.EmpezarFrame();
			foreach (MonoBehaviour mb in comportamientos.ToArray()) {
				if (PuedeActualizar(mb)) {
					// OnGUI is called once per frame here. Unity calls it at least twice per
					// frame, for a layout event and a repaint event, and again for each input
					// event.
					CicloDeVida.Llamar(mb, "OnGUI");
				}
			}
			GUI.TerminarFrame();

			DestruirMarcados();
			ProcesarCargaPendiente();
		}

		static bool PuedeActualizar(MonoBehaviour mb) {
			return !mb.destruido && !mb.marcadoParaDestruir && mb.enabled && mb.habilitadoLlamado;
		}

		public static void Pausar(bool pausa) {
			enPausa = pausa;
			foreach (MonoBehaviour mb in comportamientos.ToArray()) {
				if (!mb.destruido && mb.despierto) {
					CicloDeVida.Llamar(mb, "OnApplicationPause", pausa);
				}
			}
		}

		public static void Salir() {
			foreach (MonoBehaviour mb in comportamientos.ToArray()) {
				if (!mb.destruido && mb.despierto) {
					CicloDeVida.Llamar(mb, "OnApplicationQuit");
				}
			}
			PlayerPrefs.Save();
		}

		// ---------------------------------------------------
		// Escena

		internal static void RegistrarNuevo(GameObject go) {
			go.orden = ++contadorObjetos;
			if (modoPlantilla > 0) {
				go.esPlantilla = true;
				return;
			}
			raices.Add(go);
			if (suspensionDeVida > 0) {
				pendientesDeVida.Add(go);
			} else {
				go.vivo = true;
			}
		}

		internal static void QuitarRaiz(GameObject go) {
			raices.Remove(go);
		}

		internal static void AgregarRaiz(GameObject go) {
			if (!go.esPlantilla && !go.destruido) {
				raices.Add(go);
			}
		}

		/// <summary>
		/// Las raíces de la escena en su orden de creación.
		/// </summary>
		public static IEnumerable<GameObject> Raices() {
			return raices.Where(go => !go.destruido).ToArray();
		}

		internal static IEnumerable<GameObject> TodosEnOrden() {
			List<GameObject> lista = new List<GameObject>();
			foreach (GameObject raiz in Raices()) {
				Recorrer(raiz.transform, lista);
			}
			return lista;
		}

		static void Recorrer(Transform t, List<GameObject> lista) {
			lista.Add(t.gameObject);
			foreach (Transform hijo in t) {
				Recorrer(hijo, lista);
			}
		}

		internal static void SuspenderVida() {
			suspensionDeVida++;
		}

		internal static void ReanudarVida() {
			suspensionDeVida--;
			if (suspensionDeVida == 0) {
				DarVidaPendientes();
			}
		}

		static void DarVidaPendientes() {
			GameObject[] pendientes = pendientesDeVida.ToArray();
			pendientesDeVida.Clear();
			foreach (GameObject go in pendientes) {
				go.vivo = true;
			}
			foreach (GameObject go in pendientes) {
				if (!go.destruido && go.activeInHierarchy) {
					foreach (Component c in go.componentes.ToArray()) {
						if (go.activeInHierarchy) {
							DespertarComponente(c);
						}
					}
				}
			}
		}

		/// <summary>
		/// Awake una sola vez y OnEnable si está habilitado, como al aparecer un objeto activo.
		/// </summary>
		internal static void DespertarComponente(Component c) {
			ParticleSystem particulas = c as ParticleSystem;
			if (particulas != null && particulas.playOnAwake) {
				particulas.Play();
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destruido) {
				return;
			}
			if (!mb.despierto) {
				mb.despierto = true;
				comportamientos.Add(mb);
				CicloDeVida.Llamar(mb, "Awake");
			}
			if (mb.enabled && !mb.habilitadoLlamado && mb.gameObject.activeInHierarchy) {
				mb.habilitadoLlamado = true;
				CicloDeVida.Llamar(mb, "OnEnable");
			}
		}

		static void ApagarComponente(MonoBehaviour mb) {
			if (mb.habilitadoLlamado) {
				mb.habilitadoLlamado = false;
				CicloDeVida.Llamar(mb, "OnDisable");
			}
		}

		internal static void CambioDeActividad(GameObject go, bool activo) {
			if (!go.vivo) {
				return;
			}
			if (activo) {
				if (!go.activeInHierarchy) {
					return;
				}
				foreach (Component c in go.componentes.ToArray()) {
					if (go.activeInHierarchy) {
						DespertarComponente(c);
					}
				}
			} else {
				foreach (Component c in go.componentes.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) {
						ApagarComponente(mb);
						PararCorrutinas(mb, null);
					} else if (c is ParticleSystem) {
						((ParticleSystem)c).Stop();
					}
				}
			}
			foreach (Transform hijo in go.transform) {
				if (hijo.gameObject.activeSelf) {
					CambioDeActividad(hijo.gameObject, activo);
				}
			}
		}

		internal static void CambioDeHabilitado(Behaviour b) {
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.despierto || !mb.gameObject.activeInHierarchy) {
				return;
			}
			if (mb.enabled) {
				DespertarComponente(mb);
			} else {
				ApagarComponente(mb);
			}
		}

		// ---------------------------------------------------
		// Destrucción y carga

		internal static void MarcarParaDestruir(Object objeto) {
			if (!objeto.marcadoParaDestruir) {
				objeto.marcadoParaDestruir = true;
				if (objeto is GameObject) {
					foreach (Component c in ((GameObject)objeto).GetComponentsEnJerarquia()) {
						c.marcadoParaDestruir = true;
					}
				}
				porDestruir.Add(objeto);
			}
		}

		static void DestruirMarcados() {
			while (porDestruir.Count > 0) {
				Object[] lista = porDestruir.ToArray();
				porDestruir.Clear();
				foreach (Object objeto in lista) {
					DestruirYa(objeto);
				}
			}
		}

		static void DestruirYa(Object objeto) {
			if (objeto.destruido) {
				return;
			}
			GameObject go = objeto as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) {
					go.activoPropio = false;
					CambioDeActividad(go, false);
				}
				if (go.transform.parent != null) {
					go.transform.parent.hijos.Remove(go.transform);
				} else {
					raices.Remove(go);
				}
				foreach (Component c in go.GetComponentsEnJerarquia()) {
					MarcarDestruido(c);
				}
				foreach (GameObject g in go.GetObjetosEnJerarquia()) {
					g.destruido = true;
				}
			} else {
				Component c = objeto as Component;
				if (c == null) {
					objeto.destruido = true;
					return;
				}
				if (c is Transform) {
					return;
				}
				if (c is MonoBehaviour) {
					ApagarComponente((MonoBehaviour)c);
				}
				MarcarDestruido(c);
				c.gameObject.componentes.Remove(c);
			}
		}

		/// <summary>
		/// Destruction here only flags the component, stops its coroutines and drops it from the
		/// update list. This stub never sends OnDestroy, unlike Unity, which calls it on scripts
		/// that received Awake.
		/// </summary>
		static void MarcarDestruido(Component c) {
			c.destruido = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				PararCorrutinas(mb, null);
				comportamientos.Remove(mb);
			}
		}

		static void ProcesarCargaPendiente() {
			if (escenaPendiente == null) {
				return;
			}
			string nombre = escenaPendiente;
			escenaPendiente = null;
			Action constructor;
			if (!constructoresEscenas.TryGetValue(nombre, out constructor)) {
				Debug.LogError("Level '" + nombre + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject raiz in Raices()) {
				if (!raiz.conservarAlCargar) {
					DestruirYa(raiz);
				}
			}
			escenaActual = nombre;
			indiceEscenaActual = nombresEscenas.IndexOf(nombre);
			Console.WriteLine("[escena] " + nombre);
			Construir(constructor);
			// Lo que se destruye en su Awake ya no está cuando llega otro mensaje
			DestruirMarcados();
		}

		internal static void PedirCarga(string nombre) {
			escenaPendiente = nombre;
		}

		internal static void PedirCarga(int indice) {
			if (indice < 0 || indice >= nombresEscenas.Count) {
				Debug.LogError("Level index " + indice + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			escenaPendiente = nombresEscenas[indice];
		}

		internal static Object CargarRecurso(string ruta) {
			Object recurso;
			if (recursos.TryGetValue(ruta, out recurso)) {
				return recurso;
			}
			Func<Object> fabrica;
			if (!fabricasRecursos.TryGetValue(ruta, out fabrica)) {
				return null;
			}
			recurso = ConstruirPlantilla(fabrica);
			recursos[ruta] = recurso;
			return recurso;
		}

		// ---------------------------------------------------
		// Corrutinas

		internal static Coroutine IniciarCorrutina(MonoBehaviour mb, IEnumerator rutina, string nombre) {
			if (!mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.propietario = mb;
			c.nombre = nombre;
			c.pila.Push(rutina);
			corrutinas.Add(c);
			Avanzar(c);
			return c;
		}

		internal static void PararCorrutinas(MonoBehaviour mb, string nombre) {
			foreach (Coroutine c in corrutinas.ToArray()) {
				if (c.propietario == (object)mb && (nombre == null || c.nombre == nombre)) {
					PararCorrutina(c);
				}
			}
		}

		internal static void PararCorrutina(Coroutine c) {
			c.terminada = true;
			corrutinas.Remove(c);
		}

		static void AvanzarCorrutinas() {
			foreach (Coroutine c in corrutinas.ToArray()) {
				if (c.terminada || c.frameDeEspera >= numFrame) {
					continue;
				}
				if (c.esperarHasta > tiempo + 1e-6) {
					continue;
				}
				if (c.esperarDescarga != null && !c.esperarDescarga.isDone) {
					continue;
				}
				if (c.esperarCorrutina != null && !c.esperarCorrutina.terminada) {
					continue;
				}
				Avanzar(c);
			}
		}

		static void Avanzar(Coroutine c) {
			c.esperarHasta = 0;
			c.esperarDescarga = null;
			c.esperarCorrutina = null;
			c.frameDeEspera = numFrame;
			while (!c.terminada) {
				IEnumerator actual = c.pila.Peek();
				bool sigue;
				try {
					sigue = actual.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					PararCorrutina(c);
					return;
				}
				if (!sigue) {
					c.pila.Pop();
					if (c.pila.Count == 0) {
						PararCorrutina(c);
					}
					continue;
				}
				object cedido = actual.Current;
				if (cedido is IEnumerator) {
					c.pila.Push((IEnumerator)cedido);
					continue;
				}
				if (cedido is WaitForSeconds) {
					c.esperarHasta = tiempo + ((WaitForSeconds)cedido).segundos;
				} else if (cedido is WWW) {
					c.esperarDescarga = (WWW)cedido;
				} else if (cedido is Coroutine) {
					c.esperarCorrutina = (Coroutine)cedido;
				}
				// Only WaitForSeconds, WWW, Coroutine and nested enumerators have a wait of their
				// own. Any other yielded value, null included, resumes in the next frame's
				// coroutine pass. Unity, by contrast, gives some instructions their own timing,
				// such as WaitForEndOfFrame, which resumes at the end of the same frame.
				return;
			}
		}

		// ---------------------------------------------------

		/// <summary>
		/// La ruta del objeto desde su raíz, como "/Sonidos/GUI_In".
		/// </summary>
		public static string Ruta(GameObject go) {
			string ruta = string.Empty;
			for (Transform t = go.transform; t != null; t = t.parent) {
				ruta = "/" + t.name + ruta;
			}
			return ruta;
		}

		internal static List<Component> GetComponentsEnJerarquia(this GameObject go) {
			List<Component> lista = new List<Component>();
			foreach (GameObject g in go.GetObjetosEnJerarquia()) {
				lista.AddRange(g.componentes);
			}
			return lista;
		}

		internal static List<GameObject> GetObjetosEnJerarquia(this GameObject go) {
			List<GameObject> lista = new List<GameObject>();
			Recorrer(go.transform, lista);
			return lista;
		}
	}
}
