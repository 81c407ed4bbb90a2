using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Lo que pondría el editor en una escena: objetos en blanco, botones con su caja y sus gestos,
	/// textos, sonidos y cámaras.
	/// </summary>
	public static class Piezas {

		public static GameObject Objeto(string nombre, Transform padre = null, float x = 0, float y = 0, float z = 0) {
			GameObject go = new GameObject(nombre);
			if (padre != null) {
				go.transform.SetParent(padre, false);
				go.layer = padre.gameObject.layer;
			}
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static GameObject Hijo(this GameObject padre, string nombre, float x = 0, float y = 0, float z = 0) {
			return Objeto(nombre, padre.transform, x, y, z);
		}

		public static GameObject Inactivo(this GameObject go) {
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// Un objeto visible (un plano en blanco) con una caja de ancho por alto para los dedos.
		/// </summary>
		public static GameObject Boton(this GameObject padre, string nombre, float x, float y, float ancho, float alto, params Type[] gestos) {
			GameObject boton = Objeto(nombre, padre != null ? padre.transform : null, x, y, -10);
			boton.AddComponent<MeshRenderer>();
			boton.AddComponent<BoxCollider>().size = new Vector3(ancho, alto, 1);
			foreach (Type gesto in gestos) {
				boton.AddComponent(gesto);
			}
			return boton;
		}

		public static GameObject BotonTap(this GameObject padre, string nombre, float x, float y, float ancho = 120, float alto = 120) {
			return Boton(padre, nombre, x, y, ancho, alto, typeof(TapGesture));
		}

		/// <summary>
		/// Un botón que se pulsa un rato: su LongPressGesture pide esos segundos.
		/// </summary>
		public static GameObject BotonMantener(this GameObject padre, string nombre, float x, float y, float segundos, params Type[] otros) {
			GameObject boton = Boton(padre, nombre, x, y, 120, 120, otros);
			boton.AddComponent<LongPressGesture>().TimeToPress = segundos;
			return boton;
		}

		/// <summary>
		/// Lo que va en una esquina: se acerca al borde según el ancho de la pantalla.
		/// </summary>
		public static GameObject EnEsquina(this GameObject go) {
			go.AddComponent<PosicionRelativaAncho>();
			return go;
		}

		/// <summary>
		/// Un botón de home en la esquina, con su ControlMenuIrHome en el padre.
		/// </summary>
		public static void BotonIrHome(this GameObject padre, ControlFadeInOut fundido, float x, float y) {
			GameObject home = padre.BotonTap("Home", x, y, 100, 100).EnEsquina();
			ControlMenuIrHome irHome = padre.AddComponent<ControlMenuIrHome>();
			irHome.controlFadeInOut = fundido;
			irHome.home = home;
		}

		public static TextMesh Texto(this GameObject padre, string nombre, float x = 0, float y = 0) {
			return Objeto(nombre, padre.transform, x, y, -1).AddComponent<TextMesh>();
		}

		public static GameObject Plano(this GameObject padre, string nombre, float x = 0, float y = 0, float z = 0) {
			GameObject go = Objeto(nombre, padre != null ? padre.transform : null, x, y, z);
			go.AddComponent<MeshRenderer>();
			return go;
		}

		public static AudioSource Sonido(this GameObject padre, string nombre, AudioClip clip = null) {
			AudioSource fuente = Objeto(nombre, padre.transform).AddComponent<AudioSource>();
			fuente.clip = clip ?? Clip(nombre, 1);
			return fuente;
		}

		/// <summary>
		/// Un clip en blanco de esa duración.
		/// </summary>
		public static AudioClip Clip(string nombre, float segundos) {
			return AudioClip.Create(nombre, (int)(segundos * 44100), 1, 44100, false);
		}

		/// <summary>
		/// La cámara de los menús: ortográfica, un píxel por unidad en una pantalla de 1024 de alto.
		/// </summary>
		public static Camera CamaraMenu(string nombre = "MenuCamera", float profundidad = 10, int mascara = -1) {
			Camera camara = Objeto(nombre, null, 0, 0, -1000).AddComponent<Camera>();
			camara.orthographic = true;
			camara.orthographicSize = 512;
			camara.nearClipPlane = 0.3f;
			camara.depth = profundidad;
			camara.cullingMask = mascara;
			return camara;
		}

		/// <summary>
		/// El velo de los fundidos, que tapa los gestos mientras se ve, y su ControlFadeInOut.
		/// </summary>
		public static ControlFadeInOut Fundido(bool fadeOutInicial = true) {
			GameObject fade = Objeto("FadeInOut");
			GameObject velo = fade.Boton("TaparGestosCapasInferiores", 0, 0, 2000, 2000);
			velo.transform.localPosition = new Vector3(0, 0, -150);
			ControlFadeInOut control = fade.AddComponent<ControlFadeInOut>();
			control.taparGestosCapasInferiores = velo;
			control.fadeOutInicial = fadeOutInicial;
			return control;
		}

		/// <summary>
		/// Una tira de páginas que se arrastra o se desliza, y sus puntos de página debajo.
		/// </summary>
		public static PaginacionFondoPaginas Paginacion(this GameObject padre, int maxPaginas) {
			GameObject tira = padre.Hijo("FondoPaginas", 0, 0, 0);
			tira.AddComponent<BoxCollider>();
			tira.AddComponent<SimplePanGesture>();
			tira.AddComponent<FlickGesture>();
			PaginacionFondoPaginas paginas = tira.AddComponent<PaginacionFondoPaginas>();
			paginas.numPaginas = maxPaginas;
			GameObject puntos = padre.Hijo("NumPagina", 0, -470, -10);
			PaginacionNumPagina numPagina = puntos.AddComponent<PaginacionNumPagina>();
			numPagina.paginacionFondoPaginas = paginas;
			numPagina.paginas = new GameObject[maxPaginas];
			numPagina.paginasSel = new GameObject[maxPaginas];
			for (int i = 0; i < maxPaginas; i++) {
				float x = (i - (maxPaginas - 1) / 2f) * 50;
				numPagina.paginas[i] = puntos.BotonTap("Pagina" + i, x, 0, 40, 40);
				numPagina.paginasSel[i] = puntos.Plano("PaginaSel" + i, x, 0);
			}
			paginas.paginacionNumPagina = numPagina;
			return paginas;
		}

		/// <summary>
		/// La copia de GestorPartida que lleva cada escena, con los valores con los que se prueba
		/// desde el editor; se destruye sola si ya hay uno que viene de otra escena.
		/// </summary>
		public static GestorPartida Gestor(int tipoJuego = 0, int escenario = 0, int nivel = 0, int indiceMonstruo = -1) {
			GameObject go = Objeto("GestorPartida");
			go.tag = "GestorPartida";
			GestorPartida gestor = go.AddComponent<GestorPartida>();
			gestor.tipoJuegoFORZADO = tipoJuego;
			gestor.escenarioFORZADO = escenario;
			gestor.nivelFORZADO = nivel;
			gestor.indiceMonstruoUsuarioFORZADO = indiceMonstruo;
			go.AddComponent<ObjetoPersistenteEntreEscenas>();
			return gestor;
		}
	}
}
