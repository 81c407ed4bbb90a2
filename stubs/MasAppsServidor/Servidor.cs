// Sustituto del servidor del fabricante que da a home el icono y la dirección de su última app: sirve apps/info/<idioma>/ de su carpeta en 127.0.0.1, también como proxy.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace MasAppsServidor {

	/// <summary>
	/// Responde GET con los ficheros de su carpeta. Acepta la petición de un cliente que lo usa como
	/// proxy (http_proxy=http://127.0.0.1:PUERTO), con la dirección completa, y se queda con su ruta.
	/// </summary>
	public static class Servidor {

		public static void Main(string[] argumentos) {
			int puerto = argumentos.Length > 0 ? int.Parse(argumentos[0]) : 8081;
			TcpListener escucha = Iniciar(AppContext.BaseDirectory, puerto);
			Console.WriteLine("Servidor de más apps en http://127.0.0.1:" + ((IPEndPoint)escucha.LocalEndpoint).Port + "/ (http_proxy)");
			Task.Delay(-1).Wait();
		}

		/// <summary>
		/// Escucha en 127.0.0.1 (puerto 0: uno libre) y atiende cada conexión aparte.
		/// </summary>
		public static TcpListener Iniciar(string carpeta, int puerto) {
			TcpListener escucha = new TcpListener(IPAddress.Loopback, puerto);
			escucha.Start();
			Task.Run(async () => {
				while (true) {
					TcpClient cliente;
					try {
						cliente = await escucha.AcceptTcpClientAsync();
					} catch (Exception) {
						return;
					}
					_ = Task.Run(() => Atender(cliente, carpeta));
				}
			});
			return escucha;
		}

		static void Atender(TcpClient cliente, string carpeta) {
			using (cliente)
			using (NetworkStream flujo = cliente.GetStream()) {
				StreamReader lector = new StreamReader(flujo, Encoding.ASCII);
				string[] peticion = (lector.ReadLine() ?? string.Empty).Split(' ');
				while (!string.IsNullOrEmpty(lector.ReadLine())) {
				}
				byte[] cuerpo = null;
				if (peticion.Length == 3 && peticion[0] == "GET") {
					string ruta = peticion[1];
					Uri direccion;
					if (Uri.TryCreate(ruta, UriKind.Absolute, out direccion)) {
						ruta = direccion.AbsolutePath;
					}
					string fichero = Path.GetFullPath(Path.Combine(carpeta, Uri.UnescapeDataString(ruta).TrimStart('/')));
					if (fichero.StartsWith(Path.GetFullPath(carpeta)) && File.Exists(fichero)) {
						cuerpo = File.ReadAllBytes(fichero);
					}
				}
				Console.WriteLine((cuerpo != null ? "200 " : "404 ") + string.Join(" ", peticion));
				string cabecera = (cuerpo != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + (cuerpo != null ? cuerpo.Length : 0) + "\r\nConnection: close\r\n\r\n";
				byte[] bytesCabecera = Encoding.ASCII.GetBytes(cabecera);
				flujo.Write(bytesCabecera, 0, bytesCabecera.Length);
				if (cuerpo != null) {
					flujo.Write(cuerpo, 0, cuerpo.Length);
				}
			}
		}
	}
}
