// Sustituto de los servicios de Unity (UnityEngine): Time, Screen, Application, PlayerPrefs, Resources, Debug, Input y atributos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		public static float timeScale = 1;

		public static float deltaTime { get { return Motor.delta; } }
		public static float unscaledDeltaTime { get { return Motor.PasoFrame; } }
		public static float time { get { return (float)Motor.tiempo; } }
		public static float realtimeSinceStartup { get { return (float)Motor.tiempoReal; } }
	}

	public static class Screen {
		internal static int ancho = 768;
		internal static int alto = 1024;
		internal static float puntosPorPulgada = 132;

		public static int width { get { return ancho; } }
		public static int height { get { return alto; } }
		public static float dpi { get { return puntosPorPulgada; } }
	}

	public enum SystemLanguage {
		Catalan,
		Spanish,
		French,
		German,
		English
	}

	public enum RuntimePlatform {
		IPhonePlayer
	}

	public static class Application {
		internal static string carpetaDatos = Path.Combine(Path.GetTempPath(), "juego-datos");
		internal static SystemLanguage idioma = SystemLanguage.English;

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(carpetaDatos);
				return carpetaDatos;
			}
		}

		public static SystemLanguage systemLanguage { get { return idioma; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static string loadedLevelName { get { return Motor.escenaActual; } }
		public static int loadedLevel { get { return Motor.indiceEscenaActual; } }
		public static int levelCount { get { return Motor.Escenas.Count; } }

		/// <summary>
		/// La carga ocurre al final del frame.
		/// </summary>
		public static void LoadLevel(string nombre) { Motor.PedirCarga(nombre); }
		public static void LoadLevel(int indice) { Motor.PedirCarga(indice); }

		/// <summary>
		/// No hay navegador: se imprime la dirección que se abriría.
		/// </summary>
		public static void OpenURL(string url) {
			Console.WriteLine("[url] " + url);
		}
	}

	/// <summary>
	/// Se guardan en un fichero de la carpeta de datos, que se vuelve a leer en el siguiente arranque.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> valores;

		static string Fichero { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

		internal static void Recargar() {
			valores = null;
		}

		static Dictionary<string, string> Valores {
			get {
				if (valores == null) {
					valores = new Dictionary<string, string>();
					if (File.Exists(Fichero)) {
						foreach (XElement e in XDocument.Load(Fichero).Root.Elements("pref")) {
							valores[(string)e.Attribute("clave")] = e.Value;
						}
					}
				}
				return valores;
			}
		}

		public static string GetString(string clave, string porDefecto = "") {
			string valor;
			return Valores.TryGetValue(clave, out valor) ? valor : porDefecto;
		}

		public static void SetString(string clave, string valor) {
			Valores[clave] = valor;
		}

		public static void Save() {
			if (valores == null) {
				return;
			}
			new XDocument(new XElement("prefs", valores.Select(par => new XElement("pref", new XAttribute("clave", par.Key), par.Value)))).Save(Fichero);
		}
	}

	public static class Resources {
		/// <summary>
		/// Devuelve la plantilla que el anfitrión definió con esa ruta, o null.
		/// </summary>
		public static Object Load(string ruta) {
			return Motor.CargarRecurso(ruta);
		}
	}

	public static class Debug {
		public static void Log(object mensaje) { Console.WriteLine(mensaje); }
		public static void LogWarning(object mensaje) { Console.WriteLine("[aviso] " + mensaje); }
		public static void LogError(object mensaje) { Console.WriteLine("[error] " + mensaje); }

		public static void LogException(Exception excepcion) {
			Motor.excepciones.Add(excepcion);
			Console.WriteLine("[excepcion] " + excepcion);
		}
	}

	/// <summary>
	/// No hay dispositivo: el giroscopio no gira.
	/// </summary>
	public static class Input {
		static Gyroscope giroscopio = new Gyroscope();

		public static Gyroscope gyro { get { return giroscopio; } }
	}

	public class Gyroscope {
		public bool enabled;

		public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute {
		public MultilineAttribute(int lineas) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menu) { }
	}
}

namespace UnityEngine.SceneManagement {

	/// <summary>
	/// Los scripts solo importan el espacio de nombres; cargan con Application.LoadLevel.
	/// </summary>
	public static class SceneManager {
	}
}
