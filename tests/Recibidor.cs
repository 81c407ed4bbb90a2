/*
 * Drives the scenes around the hall. Each test starts a scene, sends "tocar", "arrastrar" or
 * "deslizar" orders through Ordenes and advances simulated time with Motor.Esperar, then checks
 * the loaded level name and the GestorPartida statics. Several tests set a static such as
 * tipoJuegoSel or escenarioSel right after starting a scene and before the first wait. Giro reads
 * the hall camera's yaw in signed form so that the three views can be compared as -90, 0 and 90.
 */
using Anfitrion;
using UnityEngine;
using Xunit;

public class Recibidor : PruebaMotor {
	const string Hall = "4-Recibidor (seleccion escenario y tipo juego)";

	/// <summary>
	/// Unity reports eulerAngles in the range 0 to 360. Angles above 180 are shifted down by 360,
	/// so 270 reads as -90 while 90 stays 90.
	/// </summary>
	static float Giro() {
		float y = GameObject.Find("/Escenario3D/GiroCamara").transform.eulerAngles.y;
		return y > 180 ? y - 360 : y;
	}

	[Fact]
	public void AlAcabarLaDemoSeEntraEnLaHabitacion() {
		ArrancarJuego("3-Recibidor (ir demo)");
		// At 7.9 s the demo scene is still loaded, and 0.7 s later (8.6 s in all) the room has
		// replaced it. This brackets the moment of the change.
		Motor.Esperar(7.9f);
		Assert.Equal("3-Recibidor (ir demo)", Application.loadedLevelName);
		Motor.Esperar(0.7f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
	}

	[Fact]
	public void ElDistribuidorEligeElTipoDeJuego() {
		// Spanish is requested so that the TextMesh labels can be compared with the Spanish words.
		ArrancarJuego("3-distribuidor_tipo_juego", SystemLanguage.Spanish);
		Motor.Esperar(1);
		Assert.Equal("desmontar", GameObject.Find("/Menu/PlayDesmonta/LiteralDesmonta").GetComponent<TextMesh>().text);
		Assert.Equal("montar", GameObject.Find("/Menu/PlayMonta/LiteralMonta").GetComponent<TextMesh>().text);
		Assert.DoesNotContain("[error]", Salida);
		Ordenes.Ejecutar("tocar /Menu/PlayMonta");
		Motor.Esperar(0.6f);
		Assert.Equal("4-seleccion_escenario", Application.loadedLevelName);
		Assert.Equal(1, GestorPartida.tipoJuegoSel);

		ArrancarJuego("3-distribuidor_tipo_juego");
		// Setting tipoJuegoSel to 1 first lets the test see the PlayDesmonta tap change it back to
		// 0.
		GestorPartida.tipoJuegoSel = 1;
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/PlayDesmonta");
		Motor.Esperar(0.6f);
		Assert.Equal(0, GestorPartida.tipoJuegoSel);
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/Atras");
		Motor.Esperar(1.6f);
		Assert.Equal("3-distribuidor_tipo_juego", Application.loadedLevelName);
		Ordenes.Ejecutar("tocar /Menu/Home");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
	}

	[Fact]
	public void LaSeleccionDeEscenarioVaALosMonstruosOAlEscenarioSegunElTipo() {
		ArrancarJuego("4-seleccion_escenario");
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/Escenario-1-Cocina");
		Motor.Esperar(0.6f);
		Assert.Equal("5-0-seleccion_monstruo-desmontar", Application.loadedLevelName);
		Assert.Equal(1, GestorPartida.escenarioSel);
		Assert.Equal(0, GestorPartida.nivelSel);

		ArrancarJuego("4-seleccion_escenario");
		// With tipoJuegoSel at 1, choosing a room skips monster selection and opens the room with
		// nivelSel -1. The first half, which does not set it, ends in desmontar selection with
		// nivelSel 0.
		GestorPartida.tipoJuegoSel = 1;
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/Escenario-2-Comedor");
		Motor.Esperar(0.6f);
		Assert.Equal("6-2-Comedor", Application.loadedLevelName);
		Assert.Equal(-1, GestorPartida.nivelSel);
	}

	[Fact]
	public void ElRecibidorGiraEntreSusTresVistasSinPasarDeLosLimites() {
		ArrancarJuego(Hall);
		// escenarioSel 2 opens the hall at the +90 view, the end where only the left arrow is
		// active.
		GestorPartida.escenarioSel = 2;
		Motor.Esperar(1);
		Assert.Equal(90, Giro(), 2);
		Assert.True(Activo("/Menu/IrIzq"));
		Assert.False(Activo("/Menu/IrDer"));

		Ordenes.Ejecutar("tocar /Menu/IrIzq");
		// The left arrow is already inactive right after the tap, before the two-second wait.
		Assert.False(Activo("/Menu/IrIzq"));
		Motor.Esperar(2);
		Assert.Equal(0, Giro(), 2);
		Assert.True(Activo("/Menu/IrIzq") && Activo("/Menu/IrDer"));
		// La puerta de la vista abierta, las otras cerradas
		Assert.True(Quaternion.Angle(Quaternion.Euler(270, 0, 0), GameObject.Find("/Escenario3D/Ir-1-Cocina/Hoja").transform.rotation) > 60);
		Assert.True(Quaternion.Angle(Quaternion.Euler(270, 0, 0), GameObject.Find("/Escenario3D/Ir-2-Comedor/Hoja").transform.rotation) < 10);

		// Arrastrar mucho hacia la derecha no pasa de -95, y al soltar va a la vista más cercana
		Ordenes.Ejecutar("arrastrar 200 500 760 500");
		// Right after the long drag the yaw lies between -95.5 and -60. After 3 s it settles at
		// -90, and the left arrow turns off as it does at the other end.
		Assert.InRange(Giro(), -95.5f, -60);
		Motor.Esperar(3);
		Assert.Equal(-90, Giro(), 1);
		Assert.False(Activo("/Menu/IrIzq"));

		// Un deslizamiento pasa a la vista siguiente
		Ordenes.Ejecutar("deslizar 500 500 -300 0");
		Motor.Esperar(3);
		Assert.Equal(0, Giro(), 1);

		// Y desde el recibidor se vuelve a home
		Ordenes.Ejecutar("tocar /Menu/Home");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
	}

	[Fact]
	public void LasPuertasLlevanAlPrimerNivelSinHacerYLasDePagoPidenPremium() {
		ArrancarJuego("1-inicializaciones");
		// The hall is loaded through Motor.CargarEscena after 1-inicializaciones rather than
		// started directly, and the game-music line is checked once the room is entered.
		Motor.CargarEscena(Hall);
		Motor.Esperar(1);
		GestorPartida gestor = Gestor();
		GestorPartida.escenarioSel = 0;
		GestorPartida.nivelSel = 0;
		gestor.ActualizarPuntuacionNivelSel(2);
		Ordenes.Ejecutar("tocar /Escenario3D/Ir-0-Habitacion");
		Motor.Esperar(0.6f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
		// Level 0 holds 2 stars, so the room door opens level 1, the first level without a score.
		Assert.Equal(1, GestorPartida.nivelSel);
		Assert.Contains("[sonido] /Sonidos/MusicaGeneral (MusicaJuego", Salida);

		// La cocina: el inicio de sesión dice que no y no se va a ninguna parte
		GestorPartida.escenarioSel = 1;
		Motor.CargarEscena(Hall);
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Escenario3D/Ir-1-Cocina");
		Motor.Esperar(1);
		Assert.Equal(Hall, Application.loadedLevelName);
		// Premium is not set, so the hall stays loaded and the rejected login shows up in Salida.
		Assert.Contains("[premium] inicio de sesión: rechazado", Salida);

		// Con todo hecho, la puerta lleva a la selección de monstruos
		BugoSDK.BugoHelper.FijarPremiumSoloPruebas(true);
		gestor.DesbloquearTodosLosNiveles();
		GestorPartida.escenarioSel = 2;
		Motor.CargarEscena(Hall);
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Escenario3D/Ir-2-Comedor");
		Motor.Esperar(0.6f);
		Assert.Equal("5-0-seleccion_monstruo-desmontar", Application.loadedLevelName);
		// With every level unlocked the dining-room door goes to monster selection with nivelSel
		// 0.
		Assert.Equal(0, GestorPartida.nivelSel);
	}
}
