/*
 * Builds the three play rooms from one template. Sala makes the gestor, the room's sounds, the
 * menu camera and fade, the puzzle loader, the menus, the puzzle zone with its effects, the torch
 * and the hand, then the 3D room, and last the entrance animation. The order matters: the 3D room
 * camera must exist before Entrada looks it up by path, and each layer change is applied after the
 * objects it must cover are built. Sala3D adds room-specific lights and effects through a switch
 * on the room name.
 */
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	public static partial class Escenas {

		/// <summary>
		/// Capas de una sala: los menús, las piezas en el tablero y sus sombras, y la de la entrada.
		/// La sala 3D y sus piezas van en la capa 0 y las zonas en la 12.
		/// </summary>
		public const int CapaMenu = 5;
		public const int CapaPuzzle = 9;

		/// <summary>
		/// Sets the layer on the object and, recursively, on every descendant; iterating a
		/// Transform visits its direct children.
		/// </summary>
		static void PonerCapa(GameObject raiz, int capa) {
			raiz.layer = capa;
			foreach (Transform t in raiz.transform) {
				PonerCapa(t.gameObject, capa);
			}
		}

		/// <summary>
		/// Una sala: la animación de entrada, la zona de objetos con el tablero del puzzle, la
		/// linterna, la sala en 3D con sus zonas y sus efectos, y los menús de energía y de fin.
		/// </summary>
		static void Sala(int escenario, string sala) {
			Piezas.Gestor(0, escenario, 0);
			GameObject sonidos = Piezas.Objeto("Sonidos");
			foreach (string sonido in new[] { "PiezaOk", "PuzzleOk", "Ambiente", "FinEnergia", "RecogerEnergia", "Estrella0", "Estrella1", "Estrella2", "On", "Off",
					"CajonAbrir", "CajonCerrar", "PuertaAbrir", "PuertaCerrar", "NeveraAbrir", "NeveraCerrar", "HornoAbrir", "HornoCerrar" }) {
				sonidos.Sonido(sonido);
			}

			Camera camaraMenu = Piezas.CamaraMenu("MenuCamera", 10, 1 << CapaMenu);
			ControlFadeInOut fundido = Piezas.Fundido();
			// The fade is moved with all its children onto the menu layer, alongside the menus.
			PonerCapa(fundido.gameObject, CapaMenu);

			// Antes que nada que busque el puzzle al empezar: lo carga
			ControlCargarPuzzle cargar = Piezas.Objeto("CargarPuzzle").AddComponent<ControlCargarPuzzle>();
			cargar.controlFadeInOut = fundido;

			GameObject menu = Menus(fundido, camaraMenu, cargar);

			// La zona de objetos: cámara del tablero, efectos y la mano
			GameObject zonaObjetos = Piezas.Objeto("ZonaObjetos", null, RecursosSala.PosicionZonaObjetos.x, RecursosSala.PosicionZonaObjetos.y);
			// The puzzle camera looks from z -500, and orthographic size 0.4 shows 0.8 units of
			// height. Depth 5 sits between the 3D room camera at 0 and the entrance camera at 20,
			// and it draws only layer 9.
			Camera camaraPuzzle = zonaObjetos.Hijo("CamaraPuzzle", -0.1f, -0.15f, -500).AddComponent<Camera>();
			camaraPuzzle.orthographic = true;
			camaraPuzzle.orthographicSize = 0.4f;
			camaraPuzzle.depth = 5;
			camaraPuzzle.cullingMask = 1 << CapaPuzzle;
			GameObject confeti = zonaObjetos.Hijo("Confeti");
			confeti.Hijo("Confeti1").AddComponent<ParticleSystem>();
			confeti.transform.Find("Confeti1").gameObject.AddComponent<ParticulasNoPararPorTimeScaleCero>();
			confeti.Hijo("Confeti2").AddComponent<ParticleSystem>();
			GameObject murcielagos = zonaObjetos.Hijo("Murcielagos", 0, 0, -5);
			// The bats and their explosion do not start playing by themselves at load.
			murcielagos.AddComponent<ParticleSystem>().playOnAwake = false;
			murcielagos.Hijo("explosion").AddComponent<ParticleSystem>().playOnAwake = false;
			GameObject luz = zonaObjetos.Hijo("Directional light");
			luz.AddComponent<Light>();
			luz.AddComponent<ControlRotacionLuzZonaObjetos>();
			zonaObjetos.Hijo("Polvo").AddComponent<RotacionZonaPuzzle>();

			GameObject zonaLinterna = Piezas.Objeto("ZonaLinterna");
			GameObject linterna = zonaLinterna.Hijo("Linterna");
			linterna.AddComponent<ControlRotacionLinterna>();
			linterna.Plano("Linterna_halo").AddComponent<SetRenderQueue>();
			zonaLinterna.Hijo("CameraLinterna", 0, 0.22f, -0.387f);
			GameObject mano = zonaObjetos.Hijo("Mano");
			mano.AddComponent<Animator>();
			mano.AddComponent<ControlMano>();

			Sala3D(sala);

			// Layered here, after Menus has added every child, so all of them end on layer 5.
			PonerCapa(menu, CapaMenu);
			// The 3D camera is found by path, so Sala3D must have run first; if the path does not
			// resolve, that array slot holds null.
			Entrada(fundido, cargar, new[] { camaraMenu.gameObject, camaraPuzzle.gameObject, GameObject.Find("/Escenario3D/CamaraEscenario3D") });
		}

		/// <summary>
		/// El menú de energía, el de fin de puzzle, volver y ver el monstruo en XML.
		/// </summary>
		static GameObject Menus(ControlFadeInOut fundido, Camera camaraMenu, ControlCargarPuzzle cargar) {
			GameObject menu = Piezas.Objeto("Menu");

			GameObject energia = menu.Hijo("MenuEnergia", -300, 450, -10).EnEsquina();
			ControlMenuEnergia controlEnergia = energia.AddComponent<ControlMenuEnergia>();
			controlEnergia.menuCamera = camaraMenu;
			controlEnergia.simboloEnergia = energia.Plano("SimboloEnergia");
			controlEnergia.simboloEnergia.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null) { name = "SimboloEnergia" };
			controlEnergia.literalEnergia = energia.Texto("LiteralEnergia", 60, 0);
			// Both templates are built through Motor.ConstruirPlantilla and kept as Transforms for
			// ControlMenuEnergia's prefab fields.
			controlEnergia.prefabCaminoChispasEnMenu = Motor.ConstruirPlantilla(() => {
				GameObject chispas = Piezas.Objeto("CaminoChispas");
				chispas.layer = CapaMenu;
				chispas.AddComponent<ParticleSystem>();
				chispas.AddComponent<ControlCaminoChispas>();
				return chispas.transform;
			});
			controlEnergia.prefabEfectoPuntuarEnMenu = Motor.ConstruirPlantilla(() => {
				GameObject efecto = Piezas.Objeto("EfectoPuntuar");
				efecto.layer = CapaMenu;
				efecto.AddComponent<ParticleSystem>().duration = 1;
				efecto.AddComponent<ParticulasDestruirAlFinalizar>();
				return efecto.transform;
			});

			GameObject fin = menu.Hijo("MenuFinPuzzle");
			ControlMenuFinPuzzle controlFin = fin.AddComponent<ControlMenuFinPuzzle>();
			controlFin.controlFadeInOut = fundido;
			controlFin.controlCargarPuzzle = cargar;
			controlFin.controlMenuEnergia = controlEnergia;
			// A full-screen 768 by 1024 collider at z -50, with the end menu's content set at z
			// -60.
			controlFin.taparGestosCapasInferiores = fin.Boton("TaparGestosCapasInferiores", 0, 0, 768, 1024);
			controlFin.taparGestosCapasInferiores.transform.localPosition = new Vector3(0, 0, -50);
			GameObject contenido = fin.Hijo("Contenido", 0, 0, -60);
			controlFin.contenido = contenido;
			controlFin.rehacerNivel = contenido.BotonTap("RehacerNivel", -150, -250, 200, 150);
			controlFin.siguienteNivel = contenido.BotonTap("SiguienteNivel", 150, -250, 200, 150);
			// Stars at x -150, 0 and 150, the middle one raised to y 230.
			controlFin.estrellasLlenas = new GameObject[] { contenido.Plano("EstrellaLlena0", -150, 200), contenido.Plano("EstrellaLlena1", 0, 230), contenido.Plano("EstrellaLlena2", 150, 200) };
			controlFin.energiasFinales = contenido.Hijo("EnergiasFinales", -120, 0);
			controlFin.literalEnergiasFinales = controlFin.energiasFinales.Texto("LiteralEnergiasFinales");
			controlFin.energiasRecogidas = contenido.Hijo("EnergiasRecogidas", 120, 0);
			controlFin.literalEnergiasRecogidas = controlFin.energiasRecogidas.Texto("LiteralEnergiasRecogidas");

			ControlMenuIrSeleccionMonstruoDesmontar atras = menu.AddComponent<ControlMenuIrSeleccionMonstruoDesmontar>();
			atras.controlFadeInOut = fundido;
			atras.atras = menu.BotonTap("Atras", -320, -450, 100, 100);
			atras.atras.AddComponent<PosicionRelativaAnchoPantallaYLinterna>();
			menu.BotonTap("ObtenerXML", 320, -450, 100, 100).EnEsquina().AddComponent<MostrarXMLMonstruo>();
			return menu;
		}

		/// <summary>
		/// La sala en 3D: su cámara que gira y se desplaza, y el escenario, que recibe los gestos:
		/// paredes alrededor, las zonas que se abren, sus efectos y sus luces.
		/// </summary>
		static void Sala3D(string sala) {
			GameObject escenario3D = Piezas.Objeto("Escenario3D");
			Camera camara = escenario3D.Hijo("CamaraEscenario3D", 0, 1, 0.5f).AddComponent<Camera>();
			camara.nearClipPlane = 0.01f;
			camara.depth = 0;
			// 1 | (1 << 12) is 4097, so this camera draws layer 0, the room, and layer 12, its
			// zones.
			camara.cullingMask = 1 | (1 << CapaZonas);

			GameObject escenario = escenario3D.Hijo("Escenario");
			escenario.AddComponent<PressGesture>();
			escenario.AddComponent<ReleaseGesture>();
			escenario.AddComponent<SimplePanGesture>();
			escenario.AddComponent<TapGesture>();
			GameObject paredes = escenario.Hijo("Paredes");
			// Six boxes: four walls 3 units out along z and x at mid-height 1.5, then the floor at
			// height 0 and the ceiling at 3.
			Vector3[] centros = { new Vector3(0, 1.5f, 3), new Vector3(0, 1.5f, -3), new Vector3(3, 1.5f, 0), new Vector3(-3, 1.5f, 0), new Vector3(0, 0, 0), new Vector3(0, 3, 0) };
			for (int i = 0; i < centros.Length; i++) {
				Vector3 c = centros[i];
				// Each box is 0.1 thick along the axis its centre is offset on and 6 wide
				// otherwise, and indices 4 and 5 are thin in y. Pared0 at (0, 1.5, 3) is 6 x 3 x
				// 0.1, Pared2 at (3, 1.5, 0) is 0.1 x 3 x 6, and the floor is 6 x 0.1 x 6.
				paredes.Hijo("Pared" + i, c.x, c.y, c.z).AddComponent<BoxCollider>().size = new Vector3(c.x != 0 ? 0.1f : 6, i >= 4 ? 0.1f : 3, c.z != 0 ? 0.1f : 6);
			}

			GameObject zonas = escenario.Hijo("_ZonasDinamicas");
			foreach (RecursosSala.Zona z in RecursosSala.Zonas[sala]) {
				GameObject zona = zonas.Hijo(z.nombre, z.posicion.x, z.posicion.y, z.posicion.z);
				zona.transform.localRotation = Quaternion.Euler(z.giro);
				zona.AddComponent<MeshRenderer>();
				// Zones whose name ends in -OnOff get a 0.15 by 0.15 collider; every other zone
				// gets 0.3 by 0.2.
				zona.AddComponent<BoxCollider>().size = z.nombre.EndsWith("-OnOff") ? new Vector3(0.15f, 0.15f, 0.1f) : new Vector3(0.3f, 0.2f, 0.1f);
			}
			// Applied once all zones exist; anything added under them later keeps its own layer,
			// which is why the oven light below is set to CapaZonas by hand.
			PonerCapa(zonas, CapaZonas);

			GameObject efectos = escenario.Hijo("Efectos");
			switch (sala) {
			case "Habitacion":
				GameObject luces = escenario.Hijo("bedroom_lights_dinamic");
				luces.Hijo("luz-lamapara-mesa").AddComponent<Light>();
				luces.Hijo("luz-lampara-mesilla").AddComponent<Light>();
				escenario.Hijo("Tren", 1, 0.1f, 2).AddComponent<MovimientoGirarTren>().velocidadTren = 30;
				break;
			case "Cocina":
				efectos.Hijo("CampanaLuz").Inactivo();
				efectos.Hijo("HornoLuz").Inactivo();
				GameObject fuegos = efectos.Hijo("EncimeraFuego");
				for (int i = 1; i <= 3; i++) {
					fuegos.Hijo("EncimeraFuego" + i).Inactivo();
				}
				foreach (string agua in new[] { "AguaGrifo", "EspumaLavaplatos" }) {
					GameObject efecto = efectos.Hijo(agua);
					efecto.AddComponent<ParticleSystem>().playOnAwake = false;
					efecto.AddComponent<AudioSource>().clip = Piezas.Clip(agua, 10);
				}
				// Relies on the Cocina zone list containing horno-puerta; without it Find returns
				// null and this line throws.
				zonas.transform.Find("horno-puerta").gameObject.Plano("HornoLuzExt").layer = CapaZonas;
				escenario.Hijo("kitchen-lights-dinamic").Hijo("luz-lamapara-mesa").AddComponent<Light>();
				escenario.Hijo("Calendario", -2, 1.5f, 2.5f).AddComponent<TextMesh>();
				// Picks the first TextMesh found under the scenario, which is expected to be the
				// calendar created on the line above.
				escenario.GetComponentsInChildren<TextMesh>()[0].gameObject.AddComponent<InicializarDiaCalendarioCocina>();
				escenario.Hijo("Olla", -0.5f, 0.9f, 2.5f).AddComponent<ControlVaporOlla>();
				break;
			case "Comedor":
				GameObject lucesComedor = escenario.Hijo("luz_comedor_dinamic");
				lucesComedor.Hijo("luz-lamapara-mesa").AddComponent<Light>();
				lucesComedor.Hijo("luz-lampara-mesilla").AddComponent<Light>();
				GameObject mesa = escenario.Plano("Mesa", 0, 0.4f, 1.5f);
				mesa.AddComponent<TmpPruebasCambioMaterial>().newMaterialRef = new Material((Shader)null) { name = "MesaNueva" };
				break;
			}

			// The camera mover is given the scenario object, the one carrying the press, release,
			// pan and tap gestures.
			ControlMoverCamaraEscenario3D mover = camara.gameObject.AddComponent<ControlMoverCamaraEscenario3D>();
			mover.envoltorioEscenario3D = escenario;
			camara.gameObject.AddComponent<ControlZonasDinamicas>();
		}

		/// <summary>
		/// La animación de entrada: su cámara delante de todo y el área que la salta. El clip manda
		/// FinAnimacion al acabar.
		/// </summary>
		static void Entrada(ControlFadeInOut fundido, ControlCargarPuzzle cargar, GameObject[] camaras) {
			GameObject entrada = Piezas.Objeto("AnimacionEntrada");
			GameObject camara = entrada.Hijo("CamaraAnimacion", 0, 0, -1000);
			Camera c = camara.AddComponent<Camera>();
			c.orthographic = true;
			// Size 512 shows 1024 units of height, matching the 768 by 1024 skip area, and depth
			// 20 is above the 0 and 5 cameras built in Sala.
			c.orthographicSize = 512;
			c.depth = 20;
			c.cullingMask = 1 << CapaMenu;
			GameObject saltar = entrada.Boton("SaltarAnimacion", 0, 0, 768, 1024, typeof(TapGesture));
			saltar.layer = CapaMenu;
			// The skip area and the monster plane are put on the menu layer because this camera's
			// mask holds only that layer.
			entrada.Plano("MonstruoEntrada").layer = CapaMenu;
			ControlAnimacionEntradaEscenario control = camara.AddComponent<ControlAnimacionEntradaEscenario>();
			control.controlFadeInOut = fundido;
			control.controlCargarPuzzle = cargar;
			// The controller gets the menu, puzzle and 3D room cameras as the scene's other
			// cameras.
			control.restoCamarasEscena = camaras;
			control.saltarAnimacion = saltar;
			// After 6 seconds AnimacionClip sends FinAnimacion to this camera object, where the
			// entrance controller was added.
			camara.AddComponent<AnimacionClip>().duracion = 6;
		}
	}
}
