using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	/// <summary>
	/// Los puzzles de cada sala, en blanco: tres piezas por nivel en la sala y sus tres sombras en
	/// el tablero; algunos niveles con una energía extra, una pieza encima de otra, una zona que se
	/// abre al cargar con una pieza dentro, sombras en un contenedor o una sombra girada.
	/// </summary>
	public static class RecursosSala {

		/// <summary>
		/// El tablero de sombras está en (-0.18, -0.33) dentro del puzzle, y la zona de objetos en
		/// y = 1.2: los objetos montados quedan a la altura 0.87.
		/// </summary>
		public static readonly Vector3 PosicionZonaObjetos = new Vector3(0, 1.2f, 0);
		public static readonly Vector3 PosicionSombras = new Vector3(-0.18f, -0.33f, 0);

		/// <summary>
		/// Una pieza levantada queda 0.375 cm por encima del dedo (0.019 en una pantalla de 19.7 cm):
		/// la sala de objetos va así de alta para que su sombra caiga bajo el dedo.
		/// </summary>
		public static readonly Vector3 PosicionObjetosEscenario3D = PosicionSombras + new Vector3(0, 0.375f / 19.704243f, 0);

		/// <summary>
		/// Dónde está cada pieza en la sala (coordenadas del mundo), a la vista de la cámara 3D al
		/// empezar, mirando hacia z.
		/// </summary>
		static readonly Vector3[] EnSala = { new Vector3(-0.6f, 0.6f, 2.5f), new Vector3(0, 0.6f, 2.5f), new Vector3(0.6f, 0.6f, 2.5f) };

		/// <summary>
		/// Una zona que se abre o un interruptor, con su pose cerrada (la de las tablas de
		/// ControlZonasDinamicas) en la sala.
		/// </summary>
		public struct Zona {
			public string nombre;
			public Vector3 posicion;
			public Vector3 giro;

			public Zona(string nombre, float x, float y, float z, float gx = 0, float gy = 0, float gz = 0) {
				this.nombre = nombre;
				posicion = new Vector3(x, y, z);
				giro = new Vector3(gx, gy, gz);
			}
		}

		/// <summary>
		/// De cada sala, una zona de cada clase que su tabla tiene, y todos sus interruptores; la
		/// primera es el cajón que abre el nivel 2.
		/// </summary>
		public static readonly Dictionary<string, Zona[]> Zonas = new Dictionary<string, Zona[]> {
			{ "Habitacion", new Zona[] {
				new Zona("armario-cajon-grande", 2.320333f, 0.4799998f, -1.455629f),
				new Zona("armario-puerta-der", 2.3f, 1.2f, -0.6f, 270),
				new Zona("cojin3", 2.306064f, 0.7093339f, 0.9524159f),
				new Zona("LamparaEscritorio-OnOff", -1.0f, 1.2f, 2.6f),
				new Zona("LamparaMesilla-OnOff", -0.5f, 1.2f, 2.6f)
			} },
			{ "Cocina", new[] {
				new Zona("armario-der-fregadero-cajon", 0.2300448f, 0.6800002f, 1.900002f),
				new Zona("nevera-puerta", 0.5f, 1.1f, 2.4f, 270),
				new Zona("horno-puerta", -0.5f, 1.1f, 2.4f),
				new Zona("Campana-OnOff", -0.7f, 1.5f, 2.6f),
				new Zona("Horno-OnOff", -0.5f, 1.5f, 2.6f),
				new Zona("EncimeraFuego1-OnOff", -0.3f, 1.5f, 2.6f),
				new Zona("EncimeraFuego2-OnOff", -0.1f, 1.5f, 2.6f),
				new Zona("EncimeraFuego3-OnOff", 0.1f, 1.5f, 2.6f),
				new Zona("Grifo-OnOff", 0.3f, 1.5f, 2.6f),
				new Zona("Lavaplatos-OnOff", 0.5f, 1.5f, 2.6f),
				new Zona("LamparaMesaCocina-OnOff", 0.7f, 1.5f, 2.6f)
			} },
			{ "Comedor", new[] {
				new Zona("taula-sofa-cajon", 2.041908f, 0.2410415f, 2.205871f),
				new Zona("mueble-puerta-derecha", -1.2f, 0.9f, 2.2f, 270),
				new Zona("sillon-cojin", -1.374318f, 0.4484810f, 1.924162f, 358, 13),
				new Zona("LamparaMesa-OnOff", -0.3f, 1.5f, 2.6f),
				new Zona("LamparaMesilla-OnOff", 0.3f, 1.5f, 2.6f)
			} }
		};

		/// <summary>
		/// El giro de la cámara que mira al cajón de la sala.
		/// </summary>
		static float GiroHaciaCajon(string sala) {
			Vector3 cajon = Zonas[sala][0].posicion;
			return (float)(Math.Atan2(cajon.x, cajon.z) * 180 / Math.PI);
		}

		public static void Definir() {
			foreach (string sala in Recursos.Salas) {
				string s = sala;
				for (int nivel = -1; nivel < 24; nivel++) {
					int n = nivel;
					Motor.DefinirRecurso("Puzzles/" + s + "/Puzzle" + n, () => Puzzle(s, n));
				}
				foreach (string pieza in Recursos.PiezasSala[s]) {
					string nombre = pieza;
					Motor.DefinirRecurso("MonstruosUsuario/Objetos/" + s + "/" + nombre, () => Pieza(null, nombre, Vector3.zero, 0));
				}
			}
		}

		/// <summary>
		/// Una pieza que se arrastra: su caja propia (que el script deja a cero mientras no se
		/// arrastra) y la de su modelo, por la que se toca en la sala.
		/// </summary>
		public static GameObject Pieza(Transform padre, string nombre, Vector3 posicionLocal, float giroZ) {
			GameObject pieza = Recursos.Modelo(padre, nombre, 0);
			pieza.transform.localPosition = posicionLocal;
			pieza.transform.localRotation = Quaternion.Euler(0, 0, giroZ);
			pieza.transform.Find("modelo").gameObject.AddComponent<BoxCollider>();
			pieza.AddComponent<BoxCollider>();
			pieza.AddComponent<PressGesture>();
			pieza.AddComponent<ReleaseGesture>();
			pieza.AddComponent<SimplePanGesture>();
			pieza.AddComponent<SimpleRotateGesture>();
			ControlPiezaPuzzle control = pieza.AddComponent<ControlPiezaPuzzle>();
			control.simetriasRotacion = nombre.StartsWith("cubo") ? 4 : (nombre.StartsWith("boton") ? 2 : 1);
			return pieza;
		}

		static GameObject Puzzle(string sala, int nivel) {
			GameObject puzzle = Piezas.Objeto("Puzzle" + nivel);
			DatosPuzzle datos = puzzle.AddComponent<DatosPuzzle>();
			datos.mostrarMano = nivel == 0;
			datos.rotacionInicialCamaraEscenario3D = new Vector3(5, nivel == 2 ? GiroHaciaCajon(sala) : 0, 0);
			datos.lavaplatosOn = sala == "Cocina" && nivel == 1;
			if (nivel == 2) {
				datos.zonaDinamicaAbierta = Zonas[sala][0].nombre;
			}

			// El tablero y lo montado, en la capa del puzzle
			GameObject sombras = puzzle.Hijo("Sombras", PosicionSombras.x, PosicionSombras.y);
			sombras.layer = 9;
			GameObject sombrasOk = sombras.Hijo("SombrasOk");
			sombras.Hijo("SombrasKo");
			Recursos.Modelo(sombras.transform, "Foco_luz_1", 9).AddComponent<MeshRenderer>();

			GameObject objetos = puzzle.Hijo("Objetos");
			GameObject escenario3D = objetos.Hijo("ObjetosEscenario3D", PosicionObjetosEscenario3D.x, PosicionObjetosEscenario3D.y);
			GameObject ok = objetos.Hijo("ObjetosOk", PosicionSombras.x, PosicionSombras.y);
			ok.layer = 9;
			// Su caja, apagada, ni se guarda como pieza ni tapa los dedos
			GameObject zonaMovimiento = ok.Hijo("ZonaMovimientoObjetos").Inactivo();
			zonaMovimiento.AddComponent<BoxCollider>().enabled = false;
			Vector3 origen = PosicionZonaObjetos + PosicionObjetosEscenario3D;
			foreach (string contenedor in new[] { "_ObjetosCajones", "_ObjetosPuertas", "_ObjetosCojines" }) {
				escenario3D.Hijo(contenedor);
			}
			if (nivel < 0) {
				// El tablero para montar: todas las piezas de la sala, y ninguna sombra
				string[] todas = Recursos.PiezasSala[sala];
				for (int i = 0; i < todas.Length; i++) {
					Pieza(escenario3D.transform, todas[i], new Vector3(-0.75f + 0.3f * i, 0.6f, 2.5f) - origen, 0);
				}
				return puzzle;
			}

			string[] piezas = Recursos.PiezasNivel(sala, nivel);
			// Desde el nivel 3, la segunda sombra está girada 40 grados: hay que girar la pieza
			float[] giros = { 0, nivel >= 3 ? 40 : 0, 0 };
			Transform[] padresSombras = { sombrasOk.transform, sombrasOk.transform, sombrasOk.transform };
			if (nivel == 2) {
				GameObject grupo = sombrasOk.Hijo("Contenedor");
				padresSombras[1] = padresSombras[2] = grupo.transform;
			}
			for (int i = 0; i < piezas.Length; i++) {
				GameObject sombra = Recursos.Modelo(padresSombras[i], piezas[i], 9);
				sombra.transform.localPosition = Recursos.PosicionesSombras[i];
				sombra.transform.localRotation = Quaternion.Euler(0, 0, giros[i]);
			}
			// Un movimiento que espera al inicio del puzzle, en cada nivel
			if (nivel % 2 == 0) {
				MovimientosAuto respirar = sombrasOk.transform.Find(piezas[0]).gameObject.AddComponent<MovimientosAuto>();
				respirar.movSel = MovimientosAuto.Movimiento.Respirar;
				respirar.EsperarInicioDelPuzzle = true;
			} else {
				MovimientosAutom arribaAbajo = sombrasOk.transform.Find(piezas[0]).gameObject.AddComponent<MovimientosAutom>();
				arribaAbajo.movSel = MovimientosAutom.Movimiento.MoverArribaAbajo;
				arribaAbajo.EsperarInicioDelPuzzle = true;
			}

			GameObject[] enSala = new GameObject[3];
			for (int i = 0; i < piezas.Length; i++) {
				Transform padre = escenario3D.transform;
				Vector3 donde = EnSala[i] - origen;
				if (nivel == 2) {
					// Delante del cajón que el nivel abre al cargar, y la tercera dentro
					donde = Quaternion.Euler(0, GiroHaciaCajon(sala), 0) * EnSala[i] - origen;
					if (i == 2) {
						padre = escenario3D.transform.Find("_ObjetosCajones").gameObject.Hijo(Zonas[sala][0].nombre).transform;
						donde = new Vector3(0, 0.3f, 0);
					}
				}
				enSala[i] = Pieza(padre, piezas[i], donde, 0);
			}
			if (nivel == 1) {
				// La segunda pieza está encima de la primera y cae al levantar la de abajo
				enSala[1].transform.localPosition = enSala[0].transform.localPosition + new Vector3(0, 0.35f, 0);
				ControlPiezaPuzzle abajo = enSala[0].GetComponent<ControlPiezaPuzzle>();
				abajo.afectadosPorGravedad = new[] { enSala[1].GetComponent<ControlPiezaPuzzle>() };
				abajo.nuevaPosInicialPorGravedad = new[] { enSala[0].transform.localPosition };
				abajo.nuevaRotacionInicialPorGravedad = new[] { new Vector3(0, 0, 90) };
				abajo.nuevaRotacionForzada = new[] { 0f };
			}
			if (nivel % 2 == 1) {
				GameObject energia = Recursos.Modelo(escenario3D.transform, "EnergiaExtra", 0);
				energia.transform.localPosition = new Vector3(0.3f, 0.2f, 2.5f) - origen;
				energia.AddComponent<BoxCollider>().size = energia.transform.Find("modelo").localScale;
				energia.AddComponent<PressGesture>();
				energia.AddComponent<ControlEnergiaExtra>();
			}
			return puzzle;
		}
	}
}
