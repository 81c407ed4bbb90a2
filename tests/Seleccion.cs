/*
 * Tests the monster selection screens of both game types. ArrancarConPuntuaciones starts the
 * desmontar scene and resets rooms 0 to 2. It writes the given star counts for levels 0, 1 and so
 * on of one room, saves, starts the scene again and reapplies the selection. GuardarMonstruos
 * prepares user monsters for the montar scene in a similar way: it clears the selected room's
 * list, adds one monster per array with pieces spaced 0.1 apart in x at a fixed scale, and saves
 * the file that the montar test reads back.
 */
using System.Collections.Generic;
using System.IO;
using Anfitrion;
using UnityEngine;
using Xunit;

public class Seleccion : PruebaMotor {
	const string Desmontar = "5-0-seleccion_monstruo-desmontar";
	const string Montar = "5-1-seleccion_monstruo-montar";

	/// <summary>
	/// Arranca en la escena con esas puntuaciones en el escenario dado.
	/// </summary>
	void ArrancarConPuntuaciones(int escenario, int nivelSel, params int[] estrellas) {
		ArrancarJuego(Desmontar);
		// ResetPartida acts on the selected room, so escenarioSel serves as the loop variable for
		// 0, 1 and 2. It ends at 3 and is overwritten just after.
		for (GestorPartida.escenarioSel = 0; GestorPartida.escenarioSel < 3; GestorPartida.escenarioSel++) {
			Gestor().ResetPartida();
		}
		GestorPartida.escenarioSel = escenario;
		for (GestorPartida.nivelSel = 0; GestorPartida.nivelSel < estrellas.Length; GestorPartida.nivelSel++) {
			// nivelSel serves as the index because ActualizarPuntuacionNivelSel scores the
			// selected level. For example, estrellas {3, 1} gives level 0 three stars and level 1
			// one star.
			Gestor().ActualizarPuntuacionNivelSel(estrellas[GestorPartida.nivelSel]);
		}
		GestorPartida.nivelSel = nivelSel;
		Gestor().GuardarDatosPartida();
		// After saving, the scene is started again and the selection is set again before the wait.
		ArrancarJuego(Desmontar);
		GestorPartida.escenarioSel = escenario;
		GestorPartida.nivelSel = nivelSel;
		Motor.Esperar(1);
	}

	[Fact]
	public void LasEstrellasYLosCandadosSalenDeLasPuntuaciones() {
		// With 3 and 1 stars, level 2 is open and unscored (no empty stars, no lock). Level 3 is
		// locked, its collider is off and it carries the pay badge.
		ArrancarConPuntuaciones(0, 0, 3, 1);
		string tira = "/Menu/FondoPaginas/";
		Assert.True(Activo(tira + "Monstruo0/EstrellaLlenaDer"));
		Assert.True(Activo(tira + "Monstruo1/EstrellaLlenaIzq") && !Activo(tira + "Monstruo1/EstrellaLlenaCentro") && Activo(tira + "Monstruo1/EstrellaVaciaCentro"));
		Assert.False(Activo(tira + "Monstruo2/EstrellaVaciaIzq") || Activo(tira + "Monstruo2/Candado"));
		Assert.True(Activo(tira + "Monstruo3/Candado"));
		Assert.False(GameObject.Find(tira + "Monstruo3").GetComponent<Collider>().enabled);
		Assert.True(Activo(tira + "Monstruo3/BugoLock"));
		Assert.True(Activo(tira + "Monstruo2/Sombras/SombrasOk/zapato"));
		Assert.Equal("FondosEscenarioSelMonstruo/0-Habitacion", GameObject.Find("/Menu/Fondo").GetComponent<Renderer>().sharedMaterial.mainTexture.name);

		// En la cocina no hay distintivo de pago
		ArrancarConPuntuaciones(1, 0);
		Assert.False(Activo(tira + "Monstruo3/BugoLock"));
		Assert.True(Activo(tira + "Monstruo0") && !Activo(tira + "Monstruo0/Candado"));
	}

	[Fact]
	public void SeAbreEnLaPaginaDelNivelYSePasaConDeslizarOConLosPuntos() {
		// With nivelSel 7 the strip opens at -768, the second page, with PaginaSel1 lit. A left
		// swipe moves it to -1536, and Pagina0 brings it back to 0.
		ArrancarConPuntuaciones(0, 7, 3, 3, 3, 3, 3, 3, 3);
		Transform tira = GameObject.Find("/Menu/FondoPaginas").transform;
		Assert.Equal(-768, tira.localPosition.x);
		Assert.True(Activo("/Menu/NumPagina/PaginaSel1"));

		Ordenes.Ejecutar("deslizar 384 600 -200 0");
		Motor.Esperar(1);
		Assert.Equal(-1536, tira.localPosition.x);
		Ordenes.Ejecutar("tocar /Menu/NumPagina/Pagina0");
		Motor.Esperar(1);
		Assert.Equal(0, tira.localPosition.x);
		Assert.True(Activo("/Menu/NumPagina/PaginaSel0"));
	}

	[Fact]
	public void UnNivelLibreAbreSuSalaYDesdeElCuartoPidePremium() {
		ArrancarConPuntuaciones(0, 0, 3, 3, 3, 3);
		// With four levels scored, tapping Monstruo3 asks for premium and stays on the screen,
		// while Monstruo2 opens the room at level 2.
		Ordenes.Ejecutar("tocar /Menu/FondoPaginas/Monstruo3");
		Motor.Esperar(1);
		Assert.Equal(Desmontar, Application.loadedLevelName);
		Assert.Contains("[premium] inicio de sesión: rechazado", Salida);
		Ordenes.Ejecutar("tocar /Menu/FondoPaginas/Monstruo2");
		Motor.Esperar(0.6f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
		Assert.Equal(2, GestorPartida.nivelSel);

		ArrancarConPuntuaciones(0, 0);
		Ordenes.Ejecutar("tocar /Menu/Atras");
		Motor.Esperar(0.6f);
		Assert.Equal("4-Recibidor (seleccion escenario y tipo juego)", Application.loadedLevelName);
	}

	/// <summary>
	/// Guarda en la carpeta de datos los monstruos del usuario en la habitación; uno vacío.
	/// </summary>
	void GuardarMonstruos(params string[][] monstruos) {
		ArrancarJuego(Montar);
		Motor.Frame();
		// The list returned by MonstruosUsuarioEscenarioSel is edited in place before
		// SaveArchivoMonstruoUsuarioSel. The entries are local structs, so every field is assigned
		// before each Add.
		List<GestorPartida.PiezasMonstruoUsuario> lista = Gestor().MonstruosUsuarioEscenarioSel();
		lista.Clear();
		foreach (string[] piezas in monstruos) {
			GestorPartida.PiezasMonstruoUsuario monstruo;
			monstruo.listaPiezasMonstruoUsuario = new List<GestorPartida.DatosPiezaMonstruoUsuario>();
			float x = -0.05f;
			foreach (string pieza in piezas) {
				GestorPartida.DatosPiezaMonstruoUsuario datos;
				datos.name = pieza;
				datos.localPosition = new Vector3(x, 0.02f, -1);
				datos.localRotationZ = 0;
				datos.localScale = new Vector3(0.19f, 0.19f, 0.19f);
				monstruo.listaPiezasMonstruoUsuario.Add(datos);
				// Pieces are placed at x = -0.05, 0.05, 0.15 and so on, at y 0.02 and z -1.
				x += 0.1f;
			}
			lista.Add(monstruo);
		}
		Gestor().SaveArchivoMonstruoUsuarioSel();
	}

	[Fact]
	public void LosMonstruosDelUsuarioSeAbrenSeCreanYSeBorran() {
		// The middle monster has no pieces and gets no button. Monstruo1 shows the first monster
		// and Monstruo2 the third, and tapping Monstruo2 selects index 1.
		GuardarMonstruos(new[] { "taza", "libro" }, new string[0], new[] { "pelota" });
		ArrancarJuego(Montar);
		Motor.Esperar(1);
		string tira = "/Menu/FondoPaginas/";
		Assert.True(Activo(tira + "NuevoMonstruo"));
		Assert.False(Activo(tira + "Monstruo0"));
		Assert.True(Activo(tira + "Monstruo1/IconoMonstruoUsuario/Sombras/libro"));
		Assert.True(Activo(tira + "Monstruo2/IconoMonstruoUsuario/Sombras/pelota"));
		Assert.False(Activo(tira + "Monstruo3"));
		Assert.NotEqual(Vector3.one, GameObject.Find(tira + "Monstruo1/IconoMonstruoUsuario/Sombras").transform.localScale);

		Ordenes.Ejecutar("tocar " + tira + "Monstruo2");
		Motor.Esperar(0.6f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
		Assert.Equal(1, GestorPartida.indiceMonstruoUsuarioSel);

		// Borrar: los botones tiemblan, el tocado se va y la lista se guarda sin él
		ArrancarJuego(Montar);
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/ModoBorrarOn");
		Motor.Esperar(0.1f);
		Assert.True(Activo(tira + "Monstruo1/Borrar"));
		Assert.NotEqual(0, GameObject.Find(tira + "Monstruo1").transform.localEulerAngles.z);
		// In delete mode the tapped button plays its sound and particles, and Monstruo2 stops
		// tilting at once. After 2 s the pelota monster has moved into Monstruo1 and the saved
		// file no longer contains libro.
		Ordenes.Ejecutar("tocar " + tira + "Monstruo1");
		Assert.Contains("[sonido] /Sonidos/Borrar", Salida);
		Assert.True(GameObject.Find("/Menu/EfectoBorrar").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(0, GameObject.Find(tira + "Monstruo2").transform.localEulerAngles.z);
		Motor.Esperar(2);
		Assert.True(Activo(tira + "Monstruo1/IconoMonstruoUsuario/Sombras/pelota"));
		Assert.False(Activo(tira + "Monstruo1/IconoMonstruoUsuario/Sombras/libro"));
		Assert.False(Activo(tira + "Monstruo2"));
		Assert.DoesNotContain("libro", File.ReadAllText(Path.Combine(carpeta, "MonstruosUsuario-Habitacion.xml")));

		Ordenes.Ejecutar("tocar " + tira + "NuevoMonstruo");
		Motor.Esperar(0.6f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
		// NuevoMonstruo opens the room with both indiceMonstruoUsuarioSel and nivelSel at -1.
		Assert.Equal(-1, GestorPartida.indiceMonstruoUsuarioSel);
		Assert.Equal(-1, GestorPartida.nivelSel);
	}
}
