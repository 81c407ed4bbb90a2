/*
 * Tests the play rooms: pieces dropped on shadows, the energy counter, the end-of-puzzle menu,
 * camera turning and the interactive zones. Sala copies the path in from the hall. It starts
 * 1-inicializaciones, starts the game music, takes escenarioSel from the scene name and loads the
 * room. It then sets nivelSel and the entry-animation flag after the load call and before the
 * one-second wait. Colocar drags a room piece onto the shadow of the same name unless another
 * shadow path is given. A placed piece is then found under ObjetosOk. P, S and Z are the paths of
 * room pieces, pending shadows and dynamic zones.
 */
using Anfitrion;
using TouchScript;
using UnityEngine;
using Xunit;

public class Salas : PruebaMotor {
	const string P = "/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/";
	const string S = "/ZonaObjetos/Puzzle/Sombras/SombrasOk/";
	const string Z = "/Escenario3D/Escenario/_ZonasDinamicas/";

	/// <summary>
	/// Abre la sala en ese nivel, como si se viniera de fuera (con entrada) o no.
	/// </summary>
	void Sala(string escena, int nivel, bool entrada = false) {
		// Como desde el recibidor, que pone la música de juego antes de cargar la sala
		ArrancarJuego("1-inicializaciones");
		GameObject.Find("/Sonidos/MusicaGeneral").GetComponent<ControlMusicaGeneral>().PlayMusicaJuego();
		// The third character of the scene name is the room digit. For example, "6-0-Habitacion"
		// gives '0' - '0' = 0 and "6-2-Comedor" gives 2.
		GestorPartida.escenarioSel = escena[2] - '0';
		Motor.CargarEscena(escena);
		GestorPartida.nivelSel = nivel;
		GestorPartida.animacionEntradaEscenarioPorEstarFuera = entrada;
		Motor.Esperar(1);
	}

	static string Energia() {
		return GameObject.Find("/Menu/MenuEnergia/LiteralEnergia").GetComponent<TextMesh>().text;
	}

	static void Colocar(string pieza, string sombra = null) {
		// With sombra null the piece's own name is used, so Colocar("taza") drags P + "taza" onto
		// S + "taza". Paths inside containers or drawers are passed whole.
		Ordenes.Ejecutar("arrastrar " + P + pieza + " " + S + (sombra ?? pieza));
	}

	[Fact]
	public void LaEntradaSeVeHastaSuFinOHastaQueSeSaltaYLuegoEmpiezaElNivel() {
		Sala("6-0-Habitacion", 0, true);
		// While the entry plays, the menu camera is off and the energy menu is inactive. At 5.5 s
		// the animation is still active; by 7 s it has ended, the menu camera is back and energy
		// reads "10".
		Assert.False(GameObject.Find("/MenuCamera").GetComponent<Camera>().enabled);
		Assert.False(Activo("/Menu/MenuEnergia"));
		Motor.Esperar(5.5f);
		Assert.True(Activo("/AnimacionEntrada"));
		Motor.Esperar(1.5f);
		Assert.False(Activo("/AnimacionEntrada"));
		Assert.True(GameObject.Find("/MenuCamera").GetComponent<Camera>().enabled);
		Assert.Equal("10", Energia());

		Sala("6-0-Habitacion", 0, true);
		// On the second pass, SaltarAnimacion ends the entry within 1.5 s and clears
		// animacionEntradaEscenarioPorEstarFuera.
		Ordenes.Ejecutar("tocar /AnimacionEntrada/SaltarAnimacion");
		Motor.Esperar(1.5f);
		Assert.False(Activo("/AnimacionEntrada"));
		Assert.True(Activo("/Menu/MenuEnergia"));
		Assert.False(GestorPartida.animacionEntradaEscenarioPorEstarFuera);
	}

	[Fact]
	public void ElNivelSeCargaConSusSombrasSuEnergiaYSusMovimientos() {
		Sala("6-0-Habitacion", 1);
		GameObject puzzle = GameObject.Find("/ZonaObjetos/Puzzle");
		Assert.NotNull(puzzle.GetComponent<DatosPuzzle>());
		foreach (Transform sombra in puzzle.transform.Find("Sombras/SombrasOk")) {
			Assert.NotNull(sombra.GetComponent<DatosInicialesSombraOk>());
		}
		Assert.False(GameObject.Find("/ZonaObjetos").transform.Find("Confeti").gameObject.activeSelf);
		Assert.False(GameObject.Find("/ZonaObjetos").transform.Find("Mano").gameObject.activeSelf);
		Assert.Equal("10", Energia());
		// Level 1 holds one extra-energy pickup, the same one collected in the energy test below.
		Assert.Equal(1, GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNumTotalEnergiasExtraDelNivel());
		// La sombra que esperaba al inicio del puzzle ya se mueve
		Vector3 antes = GameObject.Find(S + "libro").transform.localPosition;
		Motor.Esperar(0.5f);
		Assert.NotEqual(antes, GameObject.Find(S + "libro").transform.localPosition);

		// La energía extra no tapa la pieza de al lado
		Transform zapato = GameObject.Find(P + "zapato").transform;
		Colocar("zapato");
		Assert.Equal("ObjetosOk", zapato.parent.name);
		// Once zapato is placed beside it, the EnergiaExtra object is still active among the room
		// pieces.
		Assert.True(Activo(P + "EnergiaExtra"));
	}

	[Fact]
	public void UnaPiezaEncajaEnSuSombraYEnOtroSitioVuelveALaSala() {
		Sala("6-0-Habitacion", 0);
		Transform taza = GameObject.Find(P + "taza").transform;
		Vector3 enSala = taza.localPosition;
		// Right after a drop away from any shadow the piece is still on layer 9. Two seconds later
		// it is back on layer 0 at the exact position it started from.
		Ordenes.Ejecutar("arrastrar " + P + "taza 700 900");
		Assert.Equal(9, taza.gameObject.layer);
		Motor.Esperar(2);
		Assert.Equal(0, taza.gameObject.layer);
		Assert.Equal(enSala, taza.localPosition);

		Colocar("taza");
		Assert.Equal("ObjetosOk", taza.parent.name);
		Assert.False(Activo(S + "taza"));
		Assert.True(GameObject.Find("/ZonaObjetos/Murcielagos").GetComponent<ParticleSystem>().isPlaying);
		Assert.Contains("[sonido] /Sonidos/PiezaOk", Salida);
		Motor.Esperar(2);
		Assert.True(Activo("/ZonaObjetos/Mano"));
		// After settling, the hand hint is active and the piece sits within 0.003 of (-0.08, 0.04,
		// -1) in its new parent's local space.
		Assert.True(Vector3.Distance(new Vector3(-0.08f, 0.04f, -1), taza.localPosition) < 0.003f);
	}

	[Fact]
	public void UnaSombraGiradaPideGirarLaPiezaConDosDedos() {
		// On level 3 the shadow is rotated. A plain drag of boton-azul leaves it back on layer 0,
		// not placed.
		Sala("6-0-Habitacion", 3);
		Transform boton = GameObject.Find(P + "boton-azul").transform;
		Colocar("boton-azul");
		Motor.Esperar(2);
		Assert.Equal(0, boton.gameObject.layer);

		// Un dedo la levanta, otro gira 40 grados alrededor del primero, y los dos la llevan
		Vector2 desde = Ordenes.PuntoDe(P + "boton-azul");
		Vector2 hasta = Ordenes.PuntoDe(S + "boton-azul");
		int uno = TouchManager.Instance.PonerDedo(desde);
		Motor.Frame();
		int otro = TouchManager.Instance.PonerDedo(desde + new Vector2(80, 0));
		Motor.Frame();
		// The second finger starts 80 px to the right of the first and orbits it in ten 4-degree
		// steps, one frame each, up to 40 degrees.
		for (int grados = 4; grados <= 40; grados += 4) {
			TouchManager.Instance.MoverDedo(otro, desde + (Vector2)(Quaternion.Euler(0, 0, grados) * new Vector3(80, 0, 0)));
			Motor.Frame();
		}
		// brazo is the final 80 px offset turned 40 degrees and kept fixed. Both fingers then move
		// together in 40 equal steps from the piece to the shadow; for example, paso 20 puts the
		// first finger halfway.
		Vector2 brazo = (Vector2)(Quaternion.Euler(0, 0, 40) * new Vector3(80, 0, 0));
		for (int paso = 1; paso <= 40; paso++) {
			Vector2 punto = desde + (hasta - desde) * (paso / 40f);
			TouchManager.Instance.MoverDedo(uno, punto);
			TouchManager.Instance.MoverDedo(otro, punto + brazo);
			Motor.Frame();
		}
		Motor.Esperar(0.2f);
		TouchManager.Instance.LevantarDedo(otro);
		TouchManager.Instance.LevantarDedo(uno);
		Motor.Frame();
		Assert.Equal("ObjetosOk", boton.parent.name);
		Assert.False(Activo(S + "boton-azul"));
	}

	[Fact]
	public void LaEnergiaBajaCadaDiezSegundosYUnaExtraSuma() {
		Sala("6-0-Habitacion", 1);
		Material simbolo = GameObject.Find("/Menu/MenuEnergia/SimboloEnergia").GetComponent<Renderer>().sharedMaterial;
		// At energy 10 the symbol texture offset is (0, 0.5); at 8 it is (0.5, 0.5).
		Assert.Equal(new Vector2(0, 0.5f), simbolo.GetTextureOffset("_MainTex"));
		// One unit is lost every ten seconds: at 9.5 s the counter reads 9 and at 19.5 s it reads
		// 8.
		Motor.Esperar(9.5f);
		Assert.Equal("9", Energia());
		Motor.Esperar(10);
		Assert.Equal("8", Energia());
		Assert.Equal(new Vector2(0.5f, 0.5f), simbolo.GetTextureOffset("_MainTex"));

		Ordenes.Ejecutar("tocar " + P + "EnergiaExtra");
		Assert.Contains("[sonido] /Sonidos/RecogerEnergia", Salida);
		Assert.False(Activo(P + "EnergiaExtra"));
		// The pickup adds one unit within 1.1 s, back to 9, and the collected-extras count becomes
		// 1.
		Motor.Esperar(1.1f);
		Assert.Equal("9", Energia());
		Assert.Equal(1, GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNumEnergiasExtraRecogidas());

		// A 1 la linterna se apaga poco a poco
		Motor.Esperar(79);
		Assert.Equal(1, GameObject.Find("/Menu/MenuEnergia").GetComponent<ControlMenuEnergia>().ObtenerNivelEnergia());
		// The lowest halo alpha over 90 samples taken 0.1 s apart must drop to 0.8 or below. It
		// starts at 1 so that only a sampled value can lower it.
		float minimo = 1;
		for (int i = 0; i < 90; i++) {
			Motor.Esperar(0.1f);
			minimo = Mathf.Min(minimo, GameObject.Find("/ZonaLinterna/Linterna/Linterna_halo").GetComponent<Renderer>().material.color.a);
		}
		Assert.InRange(minimo, 0, 0.8f);
	}

	[Fact]
	public void AlCompletarElPuzzleSeGuardanLasEstrellasYSeVaAlSiguienteOSeRepite() {
		Sala("6-0-Habitacion", 0);
		// All three level-0 pieces are placed at once, and 10 s later the end menu shows three
		// stars and stores 3.
		foreach (string pieza in new[] { "taza", "libro", "pelota" }) {
			Colocar(pieza);
		}
		Motor.Esperar(10);
		Assert.True(Activo("/Menu/MenuFinPuzzle/Contenido/EstrellaLlena2"));
		Assert.True(Activo("/Menu/MenuFinPuzzle/Contenido/SiguienteNivel"));
		GestorPartida gestor = Gestor();
		Assert.Equal(3, gestor.PuntuacionesNivelesEscenarioSel()[0].numEstrellas);

		Ordenes.Ejecutar("tocar /Menu/MenuFinPuzzle/Contenido/RehacerNivel");
		// RehacerNivel keeps level 0, shows its shadows again and hides the end menu.
		Motor.Esperar(1.5f);
		Assert.Equal(0, GestorPartida.nivelSel);
		Assert.True(Activo(S + "taza"));
		Assert.False(Activo("/Menu/MenuFinPuzzle/Contenido"));

		// Tarde: dos estrellas, que no sustituyen a las tres
		Motor.Esperar(20);
		foreach (string pieza in new[] { "taza", "libro", "pelota" }) {
			Colocar(pieza);
		}
		Motor.Esperar(10);
		Assert.False(Activo("/Menu/MenuFinPuzzle/Contenido/EstrellaLlena2"));
		Assert.Equal(3, gestor.PuntuacionesNivelesEscenarioSel()[0].numEstrellas);
		Ordenes.Ejecutar("tocar /Menu/MenuFinPuzzle/Contenido/SiguienteNivel");
		Motor.Esperar(1.5f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
		// SiguienteNivel stays in the room scene and moves to level 1, whose zapato shadow is now
		// active.
		Assert.Equal(1, GestorPartida.nivelSel);
		Assert.True(Activo(S + "zapato"));
	}

	[Fact]
	public void DelTercerNivelAlCuartoPidePremiumYSeQuedaEnElMenu() {
		Sala("6-0-Habitacion", 2);
		GestorPartida gestor = Gestor();
		// Levels 0 and 1 are scored directly. nivelSel is then put back to 2 before its pieces are
		// placed, because ActualizarPuntuacionNivelSel scores the currently selected level.
		GestorPartida.nivelSel = 0;
		gestor.ActualizarPuntuacionNivelSel(3);
		GestorPartida.nivelSel = 1;
		gestor.ActualizarPuntuacionNivelSel(3);
		GestorPartida.nivelSel = 2;
		Colocar("pelota");
		// On this level zapato and boton-azul fit shadows inside Contenedor, and boton-azul starts
		// in a drawer under _ObjetosCajones, so full paths are given.
		Colocar("zapato", "Contenedor/zapato");
		Colocar("_ObjetosCajones/armario-cajon-grande/boton-azul", "Contenedor/boton-azul");
		Motor.Esperar(10);
		Ordenes.Ejecutar("tocar /Menu/MenuFinPuzzle/Contenido/SiguienteNivel");
		Motor.Esperar(1.5f);
		Assert.Contains("[premium] inicio de sesión: rechazado", Salida);
		// After the rejected login nivelSel stays at 2 and the end menu is still showing.
		Assert.Equal(2, GestorPartida.nivelSel);
		Assert.True(Activo("/Menu/MenuFinPuzzle/Contenido"));
	}

	[Fact]
	public void SinEnergiaSaleElMenuDeFallarSinSiguienteYLasPiezasSeApagan() {
		Sala("6-0-Habitacion", 0);
		// Ten units lost at one every ten seconds run out by about 100 s. The fail menu then has
		// no next button, piece colliders are off and no score is stored.
		Motor.Esperar(101);
		Assert.Contains("[sonido] /Sonidos/FinEnergia", Salida);
		Assert.True(Activo("/Menu/MenuFinPuzzle/Contenido"));
		Assert.False(Activo("/Menu/MenuFinPuzzle/Contenido/SiguienteNivel"));
		Assert.False(GameObject.Find(P + "taza/modelo").GetComponent<Collider>().enabled);
		Assert.Empty(Gestor().PuntuacionesNivelesEscenarioSel());
	}

	[Fact]
	public void LaCamaraDeLaSalaGiraConElDedoSinPasarDeSusLimites() {
		Sala("6-0-Habitacion", 0);
		Transform camara = GameObject.Find("/Escenario3D/CamaraEscenario3D").transform;
		Transform halo = GameObject.Find("/ZonaLinterna/Linterna").transform;
		Quaternion linterna = halo.localRotation;
		// Four long leftward drags stop the yaw at 310 (that is, -50). Eight rightward drags stop
		// it at 147.5. The flashlight turns along with the camera.
		for (int i = 0; i < 4; i++) {
			Ordenes.Ejecutar("arrastrar 700 300 60 300");
		}
		Motor.Esperar(2);
		Assert.Equal(360 - 50, camara.eulerAngles.y, 1);
		Assert.NotEqual(linterna, halo.localRotation);
		for (int i = 0; i < 8; i++) {
			Ordenes.Ejecutar("arrastrar 60 300 700 300");
		}
		Motor.Esperar(2);
		Assert.Equal(147.5f, camara.eulerAngles.y, 1);

		// Un bloqueo que la carga del puzzle ya quitó no deja la cámara parada cuando se libera
		ControlMoverCamaraEscenario3D control = camara.GetComponent<ControlMoverCamaraEscenario3D>();
		control.bloquearMovimientoEnEscenario3D();
		GameObject.Find("/CargarPuzzle").GetComponent<ControlCargarPuzzle>().CargarNivelActual();
		control.liberarBloqueoMovimientoEnEscenario3D();
		Motor.Esperar(2);
		// The yaw is read after the wait so that only the next drag's change is measured.
		float giro = camara.eulerAngles.y;
		Ordenes.Ejecutar("arrastrar 700 300 60 300");
		Motor.Esperar(2);
		Assert.NotEqual(giro, camara.eulerAngles.y, 1);
	}

	[Fact]
	public void LasZonasSeAbrenDeUnaEnUnaYLosInterruptoresCambianSuEfecto() {
		Sala("6-1-Cocina", 0);
		Transform cajon = GameObject.Find(Z + "armario-der-fregadero-cajon").transform;
		Transform nevera = GameObject.Find(Z + "nevera-puerta").transform;
		Ordenes.Ejecutar("tocar " + Z + "armario-der-fregadero-cajon");
		Motor.Esperar(1);
		// The open drawer sits at z about 1.5 and the closed one at about 1.9, compared to three
		// decimals.
		Assert.Equal(1.500002f, cajon.localPosition.z, 3);
		Assert.Contains("[sonido] /Sonidos/CajonAbrir", Salida);

		// Otra zona: el cajón se cierra antes y la puerta se abre después
		Ordenes.Ejecutar("tocar " + Z + "nevera-puerta");
		Motor.Esperar(1);
		Assert.Equal(1.900002f, cajon.localPosition.z, 3);
		Assert.True(Quaternion.Angle(Quaternion.Euler(270, 0, 0), nevera.localRotation) > 45);
		Ordenes.Ejecutar("tocar " + Z + "nevera-puerta");
		Motor.Esperar(1);
		Assert.True(Quaternion.Angle(Quaternion.Euler(270, 0, 0), nevera.localRotation) < 1);
		Assert.Contains("[sonido] /Sonidos/NeveraCerrar", Salida);

		Light lampara = GameObject.Find("/Escenario3D/Escenario/kitchen-lights-dinamic/luz-lamapara-mesa").GetComponent<Light>();
		// The switches act without any wait: the lamp light is disabled at once and the tap
		// particles start playing.
		Ordenes.Ejecutar("tocar " + Z + "LamparaMesaCocina-OnOff");
		Assert.False(lampara.enabled);
		Assert.Contains("[sonido] /Sonidos/Off", Salida);
		Ordenes.Ejecutar("tocar " + Z + "Grifo-OnOff");
		Assert.True(GameObject.Find("/Escenario3D/Escenario/Efectos/AguaGrifo").GetComponent<ParticleSystem>().isPlaying);

		// Un cojín se vuelve a cerrar solo
		Sala("6-2-Comedor", 0);
		Motor.Esperar(0.5f);
		// Two drags turn the dining-room camera before the cushion is tapped.
		for (int i = 0; i < 2; i++) {
			Ordenes.Ejecutar("arrastrar 400 300 200 300");
		}
		Motor.Esperar(2);
		Transform cojin = GameObject.Find(Z + "sillon-cojin").transform;
		Vector3 cerrado = cojin.localPosition;
		Ordenes.Ejecutar("tocar " + Z + "sillon-cojin");
		Motor.Esperar(0.6f);
		Assert.NotEqual(cerrado, cojin.localPosition);
		Motor.Esperar(2);
		// The cushion has moved 0.6 s after the tap, and 2 s later it is back at exactly its
		// closed position with no second tap.
		Assert.Equal(cerrado, cojin.localPosition);
	}

	[Fact]
	public void AtrasVuelveALaSeleccionDeMonstruos() {
		Sala("6-2-Comedor", 0);
		Ordenes.Ejecutar("tocar /Menu/Atras");
		Motor.Esperar(0.6f);
		Assert.Equal("5-0-seleccion_monstruo-desmontar", Application.loadedLevelName);
		// Atras from a room keeps escenarioSel at 2 on the desmontar selection screen.
		Assert.Equal(2, GestorPartida.escenarioSel);
	}
}
