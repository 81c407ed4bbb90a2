/*
 * Checks GestorPartida's saved scores and its level ordering, building each manager with
 * CrearGestorPartida and steering it through the static fields escenarioSel and nivelSel.
 * ActualizarPuntuacionNivelSel scores whatever level those statics name when it is called, so each
 * test sets them before every call. The tests cover three things: scores surviving a restart
 * through Slot0.xml, SiguienteEscenarioNivel following the order table, and a second manager
 * leaving the first one and the selection untouched.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class Partida : PruebaMotor {

	[Fact]
	public void LasPuntuacionesSeGuardanEnSlot0YSeLeenAlVolverAEmpezar() {
		GestorPartida gestor = CrearGestorPartida();
		GestorPartida.escenarioSel = 0;
		GestorPartida.nivelSel = 0;
		gestor.ActualizarPuntuacionNivelSel(3);
		GestorPartida.nivelSel = 1;
		gestor.ActualizarPuntuacionNivelSel(2);
		gestor.GuardarDatosPartida();
		Assert.True(File.Exists(Path.Combine(carpeta, "Slot0.xml")));

		// Al salir se guarda sin llamar a nada
		GestorPartida.nivelSel = 2;
		// This score is set after the explicit save. Reading back 3, 2, 1 after Motor.Salir shows
		// that quitting stores it too.
		gestor.ActualizarPuntuacionNivelSel(1);
		Motor.Salir();

		Reiniciar(SystemLanguage.English);
		GestorPartida otro = CrearGestorPartida();
		List<GestorPartida.PuntuacionNivel> puntuaciones = otro.PuntuacionesNivelesEscenarioSel();
		Assert.Equal(new[] { 3, 2, 1 }, puntuaciones.ConvertAll(p => p.numEstrellas));
		// Levels 0, 1 and 2 of the room hold scores, so the first unscored room level is 3.
		Assert.Equal(3, otro.PrimerNivelSinPuntuarHabitacion());
	}

	[Fact]
	public void ElSiguienteNivelSigueLaTablaDeOrden() {
		GestorPartida gestor = CrearGestorPartida();
		int escenario, nivel;

		// Sin nada puntuado, tras el nivel 0 de la habitación va el 1
		GestorPartida.escenarioSel = 0;
		GestorPartida.nivelSel = 0;
		gestor.ActualizarPuntuacionNivelSel(3);
		Assert.True(gestor.SiguienteEscenarioNivel(out escenario, out nivel));
		Assert.Equal(0, escenario);
		Assert.Equal(1, nivel);

		// Con tres niveles en la habitación y uno en la cocina, el orden 2 del comedor gana al 3
		for (GestorPartida.nivelSel = 1; GestorPartida.nivelSel < 3; GestorPartida.nivelSel++) {
			gestor.ActualizarPuntuacionNivelSel(3);
		}
		GestorPartida.escenarioSel = 1;
		GestorPartida.nivelSel = 0;
		gestor.ActualizarPuntuacionNivelSel(3);
		GestorPartida.escenarioSel = 0;
		GestorPartida.nivelSel = 2;
		// The selection is back on room level 2, the last scored one there, so the expected answer
		// leaves the room for escenario 2, level 0.
		Assert.True(gestor.SiguienteEscenarioNivel(out escenario, out nivel));
		Assert.Equal(2, escenario);
		Assert.Equal(0, nivel);

		// Con todo desbloqueado no queda siguiente nivel
		gestor.DesbloquearTodosLosNiveles();
		GestorPartida.escenarioSel = 2;
		GestorPartida.nivelSel = 23;
		Assert.False(gestor.SiguienteEscenarioNivel(out escenario, out nivel));
	}

	[Fact]
	public void UnSegundoGestorSeDestruyeYNoTocaLaSeleccion() {
		GestorPartida primero = CrearGestorPartida();
		GestorPartida.escenarioSel = 2;
		GestorPartida.nivelSel = 5;

		GestorPartida segundo = CrearGestorPartida(1);

		// Unity's overloaded == on a UnityEngine.Object is true both for no reference and for a
		// destroyed object, so this check accepts either outcome.
		Assert.True(segundo == null);
		Assert.Same(primero, Gestor());
		Assert.Equal(2, GestorPartida.escenarioSel);
		Assert.Equal(5, GestorPartida.nivelSel);
	}
}
