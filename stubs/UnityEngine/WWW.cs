// Sustituto de WWW de Unity (UnityEngine): descargas http(s) con HttpClient (que respeta http_proxy) y lectura de file://.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	public sealed class WWW {
		Task<Tuple<byte[], string>> tarea;

		public WWW(string url) {
			if (url.StartsWith("file://")) {
				tarea = Task.FromResult(LeerFichero(url.Substring("file://".Length)));
			} else {
				tarea = Task.Run(() => Descargar(url));
			}
		}

		static Tuple<byte[], string> LeerFichero(string ruta) {
			try {
				return Tuple.Create(File.ReadAllBytes(ruta), string.Empty);
			} catch (Exception e) {
				return Tuple.Create(new byte[0], "Couldn't open file " + ruta + ": " + e.Message);
			}
		}

		static async Task<Tuple<byte[], string>> Descargar(string url) {
			try {
				using (HttpClient cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
				using (HttpResponseMessage respuesta = await cliente.GetAsync(url)) {
					byte[] datos = await respuesta.Content.ReadAsByteArrayAsync();
					if (!respuesta.IsSuccessStatusCode) {
						return Tuple.Create(datos, (int)respuesta.StatusCode + " " + respuesta.ReasonPhrase);
					}
					return Tuple.Create(datos, string.Empty);
				}
			} catch (Exception e) {
				return Tuple.Create(new byte[0], e.Message);
			}
		}

		/// <summary>
		/// Mientras la descarga sigue, cada consulta dura como mucho un frame de tiempo real, como
		/// en un dispositivo.
		/// </summary>
		public bool isDone {
			get {
				if (!tarea.IsCompleted) {
					tarea.Wait(TimeSpan.FromSeconds(Motor.PasoFrame));
				}
				return tarea.IsCompleted;
			}
		}

		Tuple<byte[], string> Resultado {
			get {
				tarea.Wait();
				return tarea.Result;
			}
		}

		public string error { get { return Resultado.Item2; } }
		public byte[] bytes { get { return Resultado.Item1; } }
		public string text { get { return Encoding.UTF8.GetString(Resultado.Item1); } }

		public Texture2D texture {
			get {
				Texture2D textura = new Texture2D(2, 2);
				textura.LoadImage(bytes);
				return textura;
			}
		}

		/// <summary>
		/// Returns the same readable texture as texture, whereas Unity gives one whose pixels can't
		/// be read back.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }
	}
}
