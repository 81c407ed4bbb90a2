/*
 * Builds the game's scenes from code. DefinirJuego registers each name in Juego with
 * Motor.DefinirEscena, giving it a delegate that calls Construir, which dispatches on the exact
 * name to one builder. Each builder creates the scene's objects through Piezas and the helper
 * calls on GameObject, adds the game's controllers, and fills their fields with the objects just
 * made. Most builders begin with the gestor, the menu camera and the fade, and the fade is handed
 * to the controllers that receive it.
 */
using System;
using Holoville.HOTween;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// La lista de escenas del juego, en el orden de la compilación, y lo que lleva cada una: solo
	/// los objetos que sus scripts buscan o que el inspector les enlazaría, en blanco.
	/// </summary>
	public static partial class Escenas {

		/// <summary>
		/// Each entry must match a case in Construir character for character; a name with no case
		/// registers a scene that builds nothing, since the switch has no default.
		/// </summary>
		public static readonly string[] Juego = {
			"0-intro",
			"1-inicializaciones",
			"2-home",
			"3-Recibidor (ir demo)",
			"3-distribuidor_tipo_juego",
			"4-seleccion_escenario",
			"4-Recibidor (seleccion escenario y tipo juego)",
			"5-0-seleccion_monstruo-desmontar",
			"5-1-seleccion_monstruo-montar",
			"6-0-Habitacion",
			"6-1-Cocina",
			"6-2-Comedor",
			"98-0-pares-iPad",
			"98-1-pares-iPhone",
			"99-config"
		};

		public static void DefinirJuego() {
			foreach (string nombre in Juego) {
				// Copied into a local so each delegate captures its own scene name rather than the
				// loop variable.
				string escena = nombre;
				Motor.DefinirEscena(escena, () => Construir(escena));
			}
			// Called once, after every game scene has been registered.
			Recursos.Definir();
		}

		static void Construir(string escena) {
			switch (escena) {
			case "0-intro":
				Intro();
				break;
			case "1-inicializaciones":
				Inicializaciones();
				break;
			case "2-home":
				Home();
				break;
			case "3-Recibidor (ir demo)":
				RecibidorDemo();
				break;
			case "3-distribuidor_tipo_juego":
				DistribuidorTipoJuego();
				break;
			case "4-seleccion_escenario":
				SeleccionEscenario();
				break;
			case "4-Recibidor (seleccion escenario y tipo juego)":
				Recibidor();
				break;
			case "5-0-seleccion_monstruo-desmontar":
				SeleccionMonstruo();
				break;
			case "5-1-seleccion_monstruo-montar":
				SeleccionMonstruoUsuario();
				break;
			case "6-0-Habitacion":
			case "6-1-Cocina":
			case "6-2-Comedor":
				// The sala number and name come from the scene name: for "6-1-Cocina", escena[2]
				// is '1', giving 1, and Substring(4) is "Cocina", the key Sala3D passes to
				// RecursosSala.Zonas.
				Sala(escena[2] - '0', escena.Substring(4));
				break;
			case "98-0-pares-iPad":
				// Both parents' pages share one builder and differ only in the photo placed on the
				// page.
				Padres("FotoFamiliaRecibidor");
				break;
			case "98-1-pares-iPhone":
				Padres("FotoFamiliaSofa");
				break;
			case "99-config":
				Config();
				break;
			}
		}

		// ---------------------------------------------------

		/// <summary>
		/// Lo que lleva toda pantalla de menú: su copia de GestorPartida, la cámara, el fundido y
		/// la raíz "Menu".
		/// </summary>
		static GameObject Menu(out ControlFadeInOut fundido) {
			// The gestor, menu camera and fade are made before the Menu root; the fade goes back
			// through out because the caller's controller needs it.
			Piezas.Gestor();
			Piezas.CamaraMenu();
			fundido = Piezas.Fundido();
			return Piezas.Objeto("Menu");
		}

		static void Intro() {
			ControlFadeInOut fundido;
			GameObject menu = Menu(out fundido);
			ControlMenuIntro intro = menu.AddComponent<ControlMenuIntro>();
			intro.controlFadeInOut = fundido;
			// The skip button spans 768 by 1024, the full-screen size used by the other
			// full-screen colliders here.
			intro.saltarIntro = menu.BotonTap("SaltarIntro", 0, 0, 768, 1024);
		}

		static void Inicializaciones() {
			Piezas.Gestor();
			Piezas.CamaraMenu();
			// The sounds root is built only when no root object named Sonidos exists, so an
			// existing one is reused instead of a second being added.
			if (GameObject.Find("/Sonidos") == null) {
				GameObject sonidos = Piezas.Objeto("Sonidos");
				sonidos.AddComponent<ObjetoPersistenteEntreEscenas>();
				GameObject musica = sonidos.Hijo("MusicaGeneral");
				musica.AddComponent<AudioSource>();
				ControlMusicaGeneral control = musica.AddComponent<ControlMusicaGeneral>();
				control.musicaHome = Piezas.Clip("MusicaHome", 60);
				control.volumenHome = 1;
				control.musicaJuego = new AudioClip[] { Piezas.Clip("MusicaJuego1", 90), Piezas.Clip("MusicaJuego2", 90), Piezas.Clip("MusicaJuego3", 90) };
				control.volumenJuego = 0.6f;
				musica.AddComponent<ControlMusica>();
				sonidos.Sonido("GUI_In");
				sonidos.Sonido("GUI_Out");
			}
			Piezas.Objeto("CalidadVisual").AddComponent<CalidadVisual>();
			Piezas.Objeto("CargarEscenaHome").AddComponent<CargarEscenaHome>();
		}

		static void Home() {
			Piezas.Gestor();
			Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();

			// La animación de entrada y lo que la salta
			GameObject animacion = Piezas.Objeto("AnimacionHome");
			ControlAnimacionHome animadores = animacion.AddComponent<ControlAnimacionHome>();
			animadores.animatorCamara = animacion.Hijo("Camara").AddComponent<Animator>();
			animadores.animatorBoca = animacion.Hijo("Boca").AddComponent<Animator>();
			animadores.animatorParpados = animacion.Hijo("Parpados").AddComponent<Animator>();
			animadores.animatorOjo = animacion.Hijo("Ojo").AddComponent<Animator>();
			animadores.animatorSudorDer = animacion.Hijo("SudorDer").AddComponent<Animator>();
			animadores.animatorSudorIzq = animacion.Hijo("SudorIzq").AddComponent<Animator>();
			animadores.animatorLogoDis = animacion.Hijo("LogoDis").AddComponent<Animator>();
			animadores.animatorLogoMons = animacion.Hijo("LogoMons").AddComponent<Animator>();
			animadores.animatorLogoTer = animacion.Hijo("LogoTer").AddComponent<Animator>();
			GameObject logo = Piezas.Objeto("LogoDismonster");
			GameObject particulasLogo = logo.Hijo("ParticulasLogo");
			particulasLogo.AddComponent<ParticleSystem>();

			// Empieza antes que el área de saltar, que oculta hasta su momento
			ControlSincronizarMusica sincronizar = Piezas.Objeto("SincronizarMusica").AddComponent<ControlSincronizarMusica>();
			GameObject menu = Piezas.Objeto("Menu");
			GameObject saltar = Piezas.Objeto("SaltarAnimacionHome");
			sincronizar.animacionHome = animacion;
			sincronizar.logoDismonster = logo;
			sincronizar.saltarAnimacionHome = saltar;

			saltar.transform.localPosition = new Vector3(0, 0, -20);
			saltar.AddComponent<BoxCollider>().size = new Vector3(768, 1024, 1);
			saltar.AddComponent<TapGesture>();
			ControlSaltarAnimacionHome saltarAnimacion = saltar.AddComponent<ControlSaltarAnimacionHome>();
			// The skip control and the synchronisation component are given the same animation
			// object, so both act on one instance.
			saltarAnimacion.saltarAnimacion = saltar;
			saltarAnimacion.menuHome = menu;
			saltarAnimacion.animacionHome = animacion;
			saltarAnimacion.particulasLogo = particulasLogo;

			// El menú
			ControlMenuHome control = menu.AddComponent<ControlMenuHome>();
			control.controlFadeInOut = fundido;
			control.play = menu.BotonTap("Play", 0, -120, 300, 300);
			control.config = menu.BotonMantener("Config", 320, 450, 3).EnEsquina();

			// ForParents is a hold button that also carries a TapGesture; the same goes for
			// InfoMasApps below.
			control.forParents = menu.BotonMantener("ForParents", 0, 600, 3, typeof(TapGesture));
			control.forParents.AddComponent<MostrarBotonForParents>();
			control.forParentsLiteralTitulo = control.forParents.Texto("LiteralTitulo");
			GameObject instruccionesPadres = menu.Hijo("ForParentsInstrucciones", -11, 420, -9);
			// The instruction panels start at scale zero, so they stay invisible until something
			// scales them up; the more-apps panel below starts the same way.
			instruccionesPadres.transform.localScale = Vector3.zero;
			control.forParentsInstrucciones = instruccionesPadres.transform;
			control.forParentsLiteralInstrucciones = instruccionesPadres.Texto("LiteralInstrucciones");

			control.infoMasApps = menu.BotonMantener("InfoMasApps", 0, -600, 3, typeof(TapGesture));
			control.infoMasApps.AddComponent<CargarInfoMasApps>();
			GameObject instruccionesMasApps = menu.Hijo("InfoMasAppsInstrucciones", 11, -290, -9);
			instruccionesMasApps.transform.localScale = Vector3.zero;
			control.infoMasAppsInstrucciones = instruccionesMasApps.transform;
			control.infoMasAppsLiteralInstrucciones = instruccionesMasApps.Texto("LiteralInstrucciones");
		}

		/// <summary>
		/// La página para padres: cabecera fija con el botón de home y un contenido largo que se
		/// desplaza en vertical, con sus textos y sus ocho botones. Los dos contenedores ocupan la
		/// pantalla y se ajustan a su ancho con el borde de arriba en su sitio.
		/// </summary>
		static void Padres(string foto) {
			Piezas.Gestor();
			Camera camara = Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();

			GameObject cabecera = Piezas.Objeto("Cabecera", null, 0, 0, -20);
			// The reference height 1024 matches the full-screen height used throughout these
			// scenes.
			cabecera.AddComponent<ZoomRelativoAnchoConAjusteVerticalSuperior>().altoReferenciaPantallaCompletaSegunLaCamara = 1024;
			cabecera.AddComponent<PadresTextosCabecera>().literalTitulo = cabecera.Texto("LiteralTitulo", 0, 452);
			cabecera.BotonIrHome(fundido, -320, 452);

			// 2600 de contenido bajo el borde superior de la pantalla
			GameObject contenido = Piezas.Objeto("Contenido");
			contenido.AddComponent<ZoomRelativoAncho>().altoReposicionarArriba = 1024;
			GameObject pagina = contenido.Hijo("Pagina");
			BoxCollider caja = pagina.AddComponent<BoxCollider>();
			caja.size = new Vector3(768, 2600, 1);
			// The box's top edge sits at the top of the screen: the centre y is 512 - 1300 = -788,
			// so the 2600-tall box spans y 512 down to -2088.
			caja.center = new Vector3(0, 512 - 1300, 0);
			pagina.AddComponent<SimplePanGesture>();
			pagina.AddComponent<FlickGesture>();
			PaginacionResponsivePaginaPadres paginacion = pagina.AddComponent<PaginacionResponsivePaginaPadres>();
			paginacion.altoReferenciaPantallaCompletaSegunLaCamara = 1024;
			paginacion.altoReferenciaContenidoSegunLaCamara = 2600;
			paginacion.camaraContenido = camara;
			pagina.Plano(foto, 0, 250);

			PadresTextosContenido textos = pagina.AddComponent<PadresTextosContenido>();
			float y = -600;
			// Each public field of PadresTextosContenido gets a text object named after the field
			// with its first letter upper-cased, stacked 70 units apart from y -600: -600, -670,
			// -740 and so on. A new field adds a line without touching this loop.
			foreach (System.Reflection.FieldInfo campo in typeof(PadresTextosContenido).GetFields()) {
				campo.SetValue(textos, pagina.Texto(char.ToUpper(campo.Name[0]) + campo.Name.Substring(1), 0, y));
				y -= 70;
			}

			// Los ocho botones en dos columnas, a la vista al abrir
			PadresBotonesContenido botones = pagina.AddComponent<PadresBotonesContenido>();
			int indice = 0;
			foreach (System.Reflection.FieldInfo campo in typeof(PadresBotonesContenido).GetFields()) {
				// Even indices go to the left column at x -190 and odd ones to the right at 190.
				// Rows drop by 110 from y -100, so eight fields give rows at -100, -210, -320 and
				// -430.
				GameObject boton = pagina.Boton(char.ToUpper(campo.Name[0]) + campo.Name.Substring(1), indice % 2 == 0 ? -190 : 190, -100 - 110 * (indice / 2), 300, 90, typeof(TapGesture), typeof(PressGesture), typeof(ReleaseGesture));
				boton.AddComponent<BotonComportamientoPressReleaseTap>();
				campo.SetValue(botones, boton);
				indice++;
			}
		}

		static void Config() {
			Piezas.Gestor();
			Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();
			// AltoCm only gets a GUIText; no controller field is linked to it in this builder.
			Piezas.Objeto("AltoCm").AddComponent<GUIText>();
			GameObject menu = Piezas.Objeto("Menu");
			ControlMenuConfig control = menu.AddComponent<ControlMenuConfig>();
			control.controlFadeInOut = fundido;
			control.home = menu.BotonTap("Home", -300, 430).EnEsquina();
			control.reset = menu.BotonTap("Reset", 0, 100, 300, 120);
			control.desbloquear = menu.BotonTap("Desbloquear", 0, -100, 300, 120);
		}
	}
}
