/*
 * Drives the game from its start as a player would, through the intro, the home menu, the config
 * page and the music. Each test starts the host through the base class, advances the engine with
 * Motor.Esperar or Motor.Frame, sends input with Ordenes.Ejecutar and checks the loaded scene by
 * name. Progress is read and written through the static selection fields of GestorPartida and the
 * instance Gestor() returns. Starting again within a test keeps the same data folder, so what one
 * run saves is what the next run reads.
 */
using System.Threading;
using Anfitrion;
using UnityEngine;
using Xunit;

public class Arranque : PruebaMotor {

	void Arrancar(string escena = null) {
		ArrancarJuego(escena);
	}

	/// <summary>
	/// En home, salta la animación para que se vea el menú.
	/// </summary>
	static void VerMenuHome() {
		// Waits a second before touching /SaltarAnimacionHome, then half a second more before the
		// menu is used.
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /SaltarAnimacionHome");
		Motor.Esperar(0.5f);
	}

	[Fact]
	public void LaIntroPasaAHomeAlTocarlaOPasadosCincoSegundos() {
		Arrancar();
		Assert.Equal("0-intro", Application.loadedLevelName);
		// The touch comes at 1 s, and 0.6 s more are enough to reach home, well before the timed
		// change.
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/SaltarIntro");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("/Sonidos/GUI_In"));

		Arrancar();
		// The timed path: at 4.9 s the intro is still showing, and by 4.9 + 0.7 = 5.6 s it has
		// moved on, so the switch must fall between those two times.
		Motor.Esperar(4.9f);
		Assert.Equal("0-intro", Application.loadedLevelName);
		Motor.Esperar(0.7f);
		Assert.Equal("2-home", Application.loadedLevelName);
	}

	[Fact]
	public void EnPausaLaIntroNoAvanzaHastaQueLaAplicacionVuelve() {
		Arrancar();
		// Six seconds in pause would pass that limit, so the intro staying put shows that the time
		// is not counted. After "reanudar", another 6 s are enough.
		Ordenes.Ejecutar("pausa");
		Motor.Esperar(6);
		Assert.Equal("0-intro", Application.loadedLevelName);
		Ordenes.Ejecutar("reanudar");
		Motor.Esperar(6);
		Assert.Equal("2-home", Application.loadedLevelName);
	}

	[Fact]
	public void JugarVaALaDemoSinProgresoYAlRecibidorConElSiguienteNivel() {
		Arrancar("2-home");
		VerMenuHome();
		Ordenes.Ejecutar("tocar /Menu/Play");
		Motor.Esperar(0.6f);
		Assert.Equal("3-Recibidor (ir demo)", Application.loadedLevelName);
		// With no stars anywhere, Play leads to the demo hall and the selected level is 0.
		Assert.Equal(0, GestorPartida.nivelSel);

		// Con los tres primeros niveles de la habitación hechos, lo siguiente es la cocina
		GestorPartida.escenarioSel = 0;
		// The loop runs on GestorPartida.nivelSel itself because ActualizarPuntuacionNivelSel
		// scores whichever level is selected. It gives 3 to levels 0, 1 and 2 of scenario 0 and
		// leaves nivelSel at 3, so the later assert on 0 expects Play to pick the level again.
		for (GestorPartida.nivelSel = 0; GestorPartida.nivelSel < 3; GestorPartida.nivelSel++) {
			Gestor().ActualizarPuntuacionNivelSel(3);
		}
		// Reloading home without restarting makes the menu read the new scores.
		Motor.CargarEscena("2-home");
		VerMenuHome();
		Ordenes.Ejecutar("tocar /Menu/Play");
		Motor.Esperar(0.6f);
		Assert.Equal("4-Recibidor (seleccion escenario y tipo juego)", Application.loadedLevelName);
		Assert.Equal(1, GestorPartida.escenarioSel);
		Assert.Equal(0, GestorPartida.nivelSel);
	}

	[Fact]
	public void ConfigDesbloqueaYBorraElProgresoQueSeGuardaAlSalir() {
		Arrancar("2-home");
		VerMenuHome();
		Ordenes.Ejecutar("mantener /Menu/Config 3");
		Motor.Esperar(1.5f);
		Assert.Equal("99-config", Application.loadedLevelName);
		// 1024 px at 132 dpi is 7.7576 inches, and times 2.54 that gives 19.704243 cm. The comma
		// is replaced so that the check also passes when the current culture writes a decimal
		// comma.
		Assert.Equal("19.704243 cm", GameObject.Find("AltoCm").GetComponent<GUIText>().text.Replace(",", "."));
		Ordenes.Ejecutar("tocar /Menu/Desbloquear");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
		// "salir" comes before the restart so that the unlocked progress is saved and the next
		// start can read it.
		Ordenes.Ejecutar("salir");

		Arrancar("2-home");
		Motor.Frame();
		GestorPartida.escenarioSel = 2;
		// After unlocking, scenario 2 is expected to have level 24 as its first unscored level,
		// while every level there still shows zero stars.
		Assert.Equal(24, Gestor().PrimerNivelSinPuntuar());
		Assert.All(Gestor().PuntuacionesNivelesEscenarioSel(), p => Assert.Equal(0, p.numEstrellas));

		VerMenuHome();
		Ordenes.Ejecutar("mantener /Menu/Config 3");
		Motor.Esperar(1.5f);
		Ordenes.Ejecutar("tocar /Menu/Reset");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
		Assert.Equal(0, Gestor().PrimerNivelSinPuntuarHabitacion());
		// The restart after "pausa" checks that the reset progress was already stored by pausing,
		// without going through "salir".
		Ordenes.Ejecutar("pausa");
		Arrancar("2-home");
		Motor.Frame();
		Assert.Equal(0, Gestor().PrimerNivelSinPuntuarHabitacion());
	}

	[Fact]
	public void SalirEnCuantoSeVuelveDeConfigGuardaLaPartidaQueHabia() {
		Arrancar("2-home");
		Motor.Frame();
		GestorPartida.escenarioSel = 0;
		GestorPartida.nivelSel = 0;
		Gestor().ActualizarPuntuacionNivelSel(3);
		VerMenuHome();
		Ordenes.Ejecutar("mantener /Menu/Config 3");
		Motor.Esperar(1.5f);
		Ordenes.Ejecutar("tocar /Menu/Home");
		// Frames are stepped until home has loaded, rather than waiting a fixed time, so "salir"
		// is sent on the first frame back from config.
		while (Application.loadedLevelName != "2-home") {
			Motor.Frame();
		}
		Ordenes.Ejecutar("salir");

		Arrancar("2-home");
		Motor.Frame();
		// Level 0 of scenario 0 got three stars before config, so the first unscored level is 1.
		Assert.Equal(1, Gestor().PrimerNivelSinPuntuarHabitacion());
	}

	[Fact]
	public void LaMusicaDeHomeSeFundeAlIrALaDemoYCambiaDePistaCuandoAcaba() {
		// Starts from 1-inicializaciones, and 0.1 s later the general music object is expected to
		// be playing the home track.
		Arrancar("1-inicializaciones");
		Motor.Esperar(0.1f);
		AudioSource musica = GameObject.Find("/Sonidos/MusicaGeneral").GetComponent<AudioSource>();
		Assert.Equal("MusicaHome", musica.clip.name);
		VerMenuHome();
		Ordenes.Ejecutar("tocar /Menu/Play");
		Motor.Esperar(0.3f);
		// 0.3 s after Play the volume is mid-fade, between 0.1 and 0.95. By 0.6 s the game track
		// has replaced it at volume 0.6.
		Assert.InRange(musica.volume, 0.1f, 0.95f);
		Motor.Esperar(0.3f);
		Assert.Equal("MusicaJuego1", musica.clip.name);
		Assert.Equal(0.6f, musica.volume);

		// Mientras suena no cambia; cuando ha acabado se pone otra
		ControlMusicaGeneral control = musica.GetComponent<ControlMusicaGeneral>();
		// The clips are built with 0.05. The second check comes after a 100 ms Thread.Sleep of
		// wall-clock time without advancing the engine, so the switch it expects depends on real
		// elapsed time.
		control.musicaJuego = new AudioClip[] { Piezas.Clip("Corta1", 0.05f), Piezas.Clip("Corta2", 0.05f) };
		control.PlayMusicaJuego();
		AudioClip sonando = musica.clip;
		control.RevisarCambioMusicaJuego();
		// The first check comes right after the track starts, so the same clip must still be set.
		Assert.Same(sonando, musica.clip);
		Thread.Sleep(100);
		control.RevisarCambioMusicaJuego();
		Assert.NotSame(sonando, musica.clip);
	}
}
