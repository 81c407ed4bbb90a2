/*
 * Checks the home menu and the pages it opens, with several screen sizes and languages passed to
 * the host. The tests cover the entry animation, the parents button and page, the corner buttons
 * on phones, the download of the "more apps" data through a local server, and the parents page's
 * scroll limits. Each Arrancar call starts the host again over the same data folder. The captured
 * console output (Salida) is where opened addresses and printed XML show up.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Anfitrion;
using UnityEngine;
using Xunit;

public class Home : PruebaMotor {

	void Arrancar(string escena, SystemLanguage idioma = SystemLanguage.English, int ancho = 768, int alto = 1024, float dpi = 132) {
		ArrancarJuego(escena, idioma, ancho, alto, dpi);
	}

	[Fact]
	public void LaAnimacionDeEntradaDaPasoAlMenuSolaOAlTocarla() {
		Arrancar("2-home");
		// The animation object is off at 0.2 s and on by 0.5 s. Left alone, the menu appears
		// between 10.5 s and 11 s.
		Motor.Esperar(0.2f);
		Assert.False(Activo("/AnimacionHome"));
		Motor.Esperar(0.3f);
		Assert.True(Activo("/AnimacionHome"));
		Motor.Esperar(10);
		Assert.False(Activo("/Menu"));
		Motor.Esperar(0.5f);
		Assert.True(Activo("/Menu"));
		Assert.True(Activo("/LogoDismonster/ParticulasLogo"));
		Assert.False(Activo("/SaltarAnimacionHome"));

		Arrancar("2-home");
		Motor.Esperar(1);
		// Touching skip shows the menu at once, without the logo particles, and sets the Fin flag
		// on both animators.
		Ordenes.Ejecutar("tocar /SaltarAnimacionHome");
		Assert.True(Activo("/Menu"));
		Assert.False(Activo("/LogoDismonster/ParticulasLogo"));
		Assert.True(GameObject.Find("/AnimacionHome/Boca").GetComponent<Animator>().GetBool("Fin"));
		Assert.True(GameObject.Find("/AnimacionHome/LogoTer").GetComponent<Animator>().GetBool("Fin"));
	}

	static void VerMenu() {
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /SaltarAnimacionHome");
		// Waits 2 s after skipping, longer than Arranque's half second, before the tests touch or
		// measure the menu.
		Motor.Esperar(2);
	}

	[Fact]
	public void ParaPadresEnseñaSusInstruccionesYSuPulsacionLargaAbreLaPaginaDePadres() {
		Arrancar("2-home", SystemLanguage.Spanish);
		VerMenu();
		Assert.Equal("para padres", GameObject.Find("/Menu/ForParents/LiteralTitulo").GetComponent<TextMesh>().text);
		Assert.Equal(new Vector3(0, 484, -10), GameObject.Find("/Menu/ForParents").transform.localPosition);

		Ordenes.Ejecutar("tocar /Menu/ForParents");
		Motor.Esperar(1);
		Transform instrucciones = GameObject.Find("/Menu/ForParentsInstrucciones").transform;
		Assert.Equal(new Vector3(0, 370, -9), instrucciones.localPosition);
		Assert.Equal("presiona este botón\ndurante 3 segundos", instrucciones.GetComponentsInChildren<TextMesh>()[0].text);
		// Five seconds later the instructions are expected to have been shrunk to zero scale.
		Motor.Esperar(5);
		Assert.Equal(Vector3.zero, instrucciones.localScale);

		// Holding the button for 3 s on the default 768 × 1024 screen at 132 dpi opens the iPad
		// page.
		Ordenes.Ejecutar("mantener /Menu/ForParents 3");
		Motor.Esperar(0.6f);
		Assert.Equal("98-0-pares-iPad", Application.loadedLevelName);
	}

	[Fact]
	public void EnUnTelefonoLosBotonesDeLasEsquinasSiguenEnLaPantalla() {
		// En un teléfono, para padres abre su página de teléfono
		Arrancar("2-home", SystemLanguage.Spanish, 640, 1136, 326);
		VerMenu();
		Ordenes.Ejecutar("mantener /Menu/ForParents 3");
		Motor.Esperar(0.6f);
		// On 640 × 1136 at 326 dpi, the same hold opens the iPhone page instead.
		Assert.Equal("98-1-pares-iPhone", Application.loadedLevelName);
		Motor.Esperar(0.5f);
		Ordenes.Ejecutar("tocar /Cabecera/Home");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
		VerMenu();
		Ordenes.Ejecutar("mantener /Menu/Config 3");
		Motor.Esperar(1.5f);
		Assert.Equal("99-config", Application.loadedLevelName);
		Ordenes.Ejecutar("tocar /Menu/Home");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);

		// En uno alto, los de los menús y las flechas del recibidor
		const string Hall = "4-Recibidor (seleccion escenario y tipo juego)";
		// Each case gives the scene to start, the button under /Menu to touch and the scene
		// expected 1.6 s later, all on a 1080 × 1920 screen at 400 dpi.
		foreach (string[] caso in new[] {
				new[] { "3-distribuidor_tipo_juego", "Home", "2-home" },
				new[] { "4-seleccion_escenario", "Atras", "3-distribuidor_tipo_juego" },
				new[] { "5-0-seleccion_monstruo-desmontar", "Atras", Hall },
				new[] { "5-1-seleccion_monstruo-montar", "Atras", Hall } }) {
			Arrancar(caso[0], SystemLanguage.English, 1080, 1920, 400);
			Motor.Esperar(1);
			Ordenes.Ejecutar("tocar /Menu/" + caso[1]);
			Motor.Esperar(1.6f);
			Assert.Equal(caso[2], Application.loadedLevelName);
		}
		// Uses the hall loaded by the last case.
		Transform giro = GameObject.Find("/Escenario3D/GiroCamara").transform;
		Ordenes.Ejecutar("tocar /Menu/IrDer");
		Motor.Esperar(2);
		// The precision argument compares after rounding to one decimal. Turning left from 0 is
		// expected to read 270, not -90.
		Assert.Equal(0, giro.eulerAngles.y, 1);
		Ordenes.Ejecutar("tocar /Menu/IrIzq");
		Motor.Esperar(2);
		Assert.Equal(270, giro.eulerAngles.y, 1);

		// El modo borrar se enciende y se apaga, y en la sala se ven la energía y el XML
		Arrancar("5-1-seleccion_monstruo-montar", SystemLanguage.English, 1080, 1920, 400);
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/ModoBorrarOn");
		Assert.True(Activo("/Menu/ModoBorrarOff"));
		Ordenes.Ejecutar("tocar /Menu/ModoBorrarOff");
		Assert.True(Activo("/Menu/ModoBorrarOn"));
		Ordenes.Ejecutar("tocar /Menu/FondoPaginas/NuevoMonstruo");
		Motor.Esperar(1.5f);
		// The XML is printed to the console, so the test looks for it in Salida.
		Ordenes.Ejecutar("tocar /Menu/ObtenerXML");
		Assert.Contains("<PiezasMonstruoUsuario", Salida);
		Ordenes.Ejecutar("tocar /Menu/ObtenerXML");
		Arrancar("6-0-Habitacion", SystemLanguage.English, 1080, 1920, 400);
		Motor.Esperar(8);
		Ordenes.PuntoDe("/Menu/MenuEnergia/SimboloEnergia");
		// In the room scene, after 8 s, the energy shows 10.
		Assert.Equal("10", GameObject.Find("/Menu/MenuEnergia/LiteralEnergia").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void MasAppsDescargaGuardaUsaLaCopiaUnaSemanaYSinNadaNoSale() {
		// The fake server's files live under the test's data folder, so Dispose removes them along
		// with it.
		string servidor = Path.Combine(carpeta, "servidor");
		Directory.CreateDirectory(Path.Combine(servidor, "apps/info/en"));
		// The icon is four bytes, and the test checks that the same bytes are saved.
		File.WriteAllBytes(Path.Combine(servidor, "apps/info/en/icono.png"), new byte[] { 137, 80, 78, 71 });
		File.WriteAllText(Path.Combine(servidor, "apps/info/en/url.txt"), "http://primera.example/");
		// Port 0 lets the system pick a free port, read back from LocalEndpoint. Making the
		// listener the default HTTP proxy sends the game's HttpClient downloads to it instead of
		// the network.
		TcpListener escucha = MasAppsServidor.Servidor.Iniciar(servidor, 0);
		IWebProxy proxyOriginal = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)escucha.LocalEndpoint).Port);
		try {
			// Descarga: el icono a la carpeta de datos, la dirección a PlayerPrefs, y el botón entra
			Arrancar("2-home");
			VerMenu();
			Motor.Esperar(2);
			// -413 is the button's position once it has data. -600, checked at the end, is where
			// it stays without any.
			Assert.Equal(new Vector3(0, -413, -10), GameObject.Find("/Menu/InfoMasApps").transform.localPosition);
			// The icon is saved in the data folder with the language in its name.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(carpeta, "InfoMasAppsIcono-en.png")));
			Ordenes.Ejecutar("mantener /Menu/InfoMasApps 3");
			Assert.Contains("[url] http://primera.example/", Salida);
			// Motor.Salir ends this run before the server data changes.
			Motor.Salir();

			// Antes de una semana no pregunta: usa la copia aunque el servidor tenga otra
			File.WriteAllText(Path.Combine(servidor, "apps/info/en/url.txt"), "http://segunda.example/");
			Arrancar("2-home");
			VerMenu();
			Assert.Equal("http://primera.example/", PlayerPrefs.GetString("InfoMasAppsUrl"));
			Assert.Equal(new Vector3(0, -413, -10), GameObject.Find("/Menu/InfoMasApps").transform.localPosition);

			// Pasada la semana vuelve a descargar
			Arrancar("2-home");
			// The date is set after the start but before the menu appears. It is eight days back,
			// past the one-week limit, and written in the current culture's DateTime format.
			PlayerPrefs.SetString("InfoMasAppsFechaDatosServidor-en", DateTime.Now.AddDays(-8).ToString());
			VerMenu();
			Assert.Equal("http://segunda.example/", PlayerPrefs.GetString("InfoMasAppsUrl"));
		} finally {
			// Restoring the proxy and stopping the listener keeps them from reaching later tests.
			HttpClient.DefaultProxy = proxyOriginal;
			escucha.Stop();
		}

		// Sin servidor ni copia, el botón se queda fuera
		Directory.Delete(carpeta, true);
		Arrancar("2-home");
		VerMenu();
		Assert.Equal(new Vector3(0, -600, -10), GameObject.Find("/Menu/InfoMasApps").transform.localPosition);
		Assert.Equal("", PlayerPrefs.GetString("InfoMasAppsUrl"));
	}

	[Fact]
	public void LaPaginaDePadresTieneSusTextosYCadaBotonAbreSuDireccion() {
		Arrancar("98-0-pares-iPad", SystemLanguage.Catalan);
		Motor.Esperar(1);
		Assert.Equal("Per a pares", GameObject.Find("/Cabecera/LiteralTitulo").GetComponent<TextMesh>().text);
		Assert.Equal("Privacitat", GameObject.Find("/Contenido/Pagina/LiteralAPrivacitatTitulo").GetComponent<TextMesh>().text);
		foreach (string boton in new[] { "BotonValoraEnAppStore", "BotonComparte", "BotonDallelor", "BotonTwitter", "BotonFacebook", "BotonBrabera", "BotonMoms", "BotonPrivacidad" }) {
			Ordenes.Ejecutar("tocar /Contenido/Pagina/" + boton);
		}
		// Eight buttons each print one "[url] " line, and splitting on that marker gives 8 + 1 = 9
		// pieces.
		Assert.Equal(9, Salida.Split("[url] ").Length);
		Assert.Contains("[url] http://itunes.apple.com/app/id000000001", Salida);
		Assert.Contains("[url] http://dabadugames.example/ca/dismonster-privacy/", Salida);
		Assert.DoesNotContain("[error]", Salida);

		Ordenes.Ejecutar("tocar /Cabecera/Home");
		Motor.Esperar(0.6f);
		Assert.Equal("2-home", Application.loadedLevelName);
	}

	[Fact]
	public void LaPaginaDePadresNoPasaDeSusLimitesYVuelveDentroAlSoltar() {
		// En un teléfono alto la página se ajusta al ancho con su borde de arriba en su sitio
		Arrancar("98-1-pares-iPhone", SystemLanguage.English, 1080, 1920, 400);
		Motor.Esperar(1);
		Transform pagina = GameObject.Find("/Contenido/Pagina").transform;
		// On 1080 × 1920 at 400 dpi the page rests at y 128, compared to one decimal.
		Assert.Equal(128, pagina.position.y, 1);

		// Hacia abajo desde el principio cede poco y vuelve al principio
		Ordenes.Ejecutar("arrastrar 384 700 384 200");
		// The drag covers 500 pixels, but the page only reaches 50 to 80, and a second later it is
		// back at 128.
		Assert.InRange(pagina.position.y, 50, 80);
		Motor.Esperar(1);
		Assert.Equal(128, pagina.position.y, 1);

		// Un deslizamiento la lanza hacia arriba, hasta el final del contenido, donde se ve el último texto
		Ordenes.Ejecutar("deslizar 384 100 0 800");
		Motor.Esperar(1);
		// The fling stops at 1054, the end of the content, where the last text lies between -512
		// and -300.
		Assert.Equal(1054, pagina.position.y, 1);
		Assert.InRange(GameObject.Find("/Contenido/Pagina/LiteralAPrivacitatBoton").transform.position.y, -512, -300);
		Ordenes.Ejecutar("arrastrar 384 200 384 900");
		// Dragging past the end lets the page move by at most 410 before release, and it then
		// returns to 1054.
		Assert.InRange(pagina.position.y, 1054, 1054 + 410);
		Motor.Esperar(1);
		Assert.Equal(1054, pagina.position.y, 1);
	}
}
