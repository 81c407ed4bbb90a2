using System;
using System.IO;
using UnityEngine;
using Xunit;

// El motor sustituto es un único estado global, como Unity: las pruebas van de una en una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Cada prueba empieza con el motor reiniciado, una carpeta de datos vacía y la salida capturada.
/// </summary>
public abstract class PruebaMotor : IDisposable {
	protected readonly string carpeta;
	readonly StringWriter salida = new StringWriter();
	readonly TextWriter salidaOriginal = Console.Out;

	protected PruebaMotor() {
		carpeta = Path.Combine(Path.GetTempPath(), "pruebas-juego-" + Guid.NewGuid().ToString("N"));
		Reiniciar(SystemLanguage.English);
		Console.SetOut(salida);
	}

	/// <summary>
	/// Como cerrar y volver a abrir el juego: la carpeta de datos sigue.
	/// </summary>
	protected void Reiniciar(SystemLanguage idioma) {
		Motor.Reiniciar();
		Motor.DefinirAplicacion(carpeta, idioma);
		Motor.DefinirPantalla(768, 1024, 132);
		BugoSDK.BugoHelper.FijarPremiumSoloPruebas(false);
	}

	/// <summary>
	/// Arranca el anfitrión como un proceso nuevo: también los textos se leen otra vez.
	/// </summary>
	protected void ArrancarJuego(string escena = null, SystemLanguage idioma = SystemLanguage.English, int ancho = 768, int alto = 1024, float dpi = 132) {
		Anfitrion.Programa.Arrancar(carpeta, idioma, ancho, alto, dpi, escena);
		Idioma.ForzarSystemLanguageActual("");
	}

	protected string Salida { get { return salida.ToString(); } }

	protected static bool Activo(string ruta) {
		return GameObject.Find(ruta) != null;
	}

	/// <summary>
	/// El GestorPartida que el juego guarda entre escenas.
	/// </summary>
	protected static GestorPartida Gestor() {
		return GameObject.Find("/GestorPartida").GetComponent<GestorPartida>();
	}

	/// <summary>
	/// La copia de GestorPartida que lleva una escena, como la pone el anfitrión.
	/// </summary>
	protected static GestorPartida CrearGestorPartida(int escenarioForzado = 0) {
		GestorPartida gestor = null;
		Motor.Construir(() => gestor = Anfitrion.Piezas.Gestor(0, escenarioForzado));
		Motor.Frame();
		return gestor;
	}

	public void Dispose() {
		Console.SetOut(salidaOriginal);
		Assert.Empty(Motor.excepciones);
		if (Directory.Exists(carpeta)) {
			Directory.Delete(carpeta, true);
		}
	}
}
