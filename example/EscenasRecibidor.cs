/*
 * Builds the scenes around the receiver: the timed demo animation, the two choice menus, and the
 * 3D receiver where a camera pivot turns between three doors. Each controller receives the fade
 * and the buttons made next to it. In Recibidor the menu controller and the camera mover are
 * linked both ways.
 */
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Anfitrion {

	public static partial class Escenas {

		/// <summary>
		/// La capa de las puertas del recibidor y de las zonas de las habitaciones, que la cámara 3D
		/// pinta y los scripts buscan con su rayo.
		/// </summary>
		public const int CapaZonas = 12;

		static void RecibidorDemo() {
			Piezas.Gestor();
			Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();
			GameObject animacion = Piezas.Objeto("AnimacionRecibidorDemo");
			animacion.AddComponent<ControlAnimacionRecibidorDemo>().controlFadeInOut = fundido;
			// After 8 seconds AnimacionClip sends FinAnimacion to this object, where the demo
			// controller was added.
			animacion.AddComponent<AnimacionClip>().duracion = 8;
		}

		static void DistribuidorTipoJuego() {
			ControlFadeInOut fundido;
			GameObject menu = Menu(out fundido);
			ControlMenuDistribuidorTipoJuego control = menu.AddComponent<ControlMenuDistribuidorTipoJuego>();
			control.controlFadeInOut = fundido;
			control.home = menu.BotonTap("Home", -320, 450, 100, 100).EnEsquina();
			control.playDesmonta = menu.BotonTap("PlayDesmonta", 0, 150, 300, 200);
			control.literalDesmonta = control.playDesmonta.Texto("LiteralDesmonta");
			control.playMonta = menu.BotonTap("PlayMonta", 0, -150, 300, 200);
			control.literalMonta = control.playMonta.Texto("LiteralMonta");
		}

		static void SeleccionEscenario() {
			ControlFadeInOut fundido;
			GameObject menu = Menu(out fundido);
			ControlMenuSeleccionEscenario control = menu.AddComponent<ControlMenuSeleccionEscenario>();
			control.controlFadeInOut = fundido;
			control.atras = menu.BotonTap("Atras", -320, 450, 100, 100).EnEsquina();
			// The three scene buttons stand in a column at y 250, 0 and -250, in the sala order 0,
			// 1, 2.
			control.escenarios = new GameObject[] {
				menu.BotonTap("Escenario-0-Habitacion", 0, 250, 400, 200),
				menu.BotonTap("Escenario-1-Cocina", 0, 0, 400, 200),
				menu.BotonTap("Escenario-2-Comedor", 0, -250, 400, 200)
			};
		}

		/// <summary>
		/// El recibidor en 3D: una cámara que gira sobre su eje entre las tres puertas (la habitación
		/// a -90 grados, la cocina a 0 y el comedor a 90), y delante, los menús y un envoltorio de
		/// toda la pantalla que recibe los gestos del escenario.
		/// </summary>
		static void Recibidor() {
			Piezas.Gestor();
			Piezas.CamaraMenu("MenuCamera", 10, 1);
			ControlFadeInOut fundido = Piezas.Fundido();

			GameObject escenario = Piezas.Objeto("Escenario3D");
			GameObject giro = escenario.Hijo("GiroCamara");
			Camera camara = giro.Hijo("CamaraEscenario3D").AddComponent<Camera>();
			camara.depth = 0;
			// Only layer 12 is drawn by this camera, so PuntoDe resolves a door path through it.
			camara.cullingMask = 1 << CapaZonas;
			string[] salas = { "Ir-0-Habitacion", "Ir-1-Cocina", "Ir-2-Comedor" };
			for (int i = 0; i < salas.Length; i++) {
				// Angles -90, 0 and 90 turn Vector3.forward into (-1,0,0), (0,0,1) and (1,0,0), so
				// the doors stand 10 units left, ahead and right of the origin, each turned to its
				// angle.
				float angulo = -90 + 90 * i;
				Vector3 direccion = Quaternion.Euler(0, angulo, 0) * Vector3.forward;
				GameObject puerta = escenario.Hijo(salas[i], direccion.x * 10, 0, direccion.z * 10);
				puerta.layer = CapaZonas;
				puerta.transform.rotation = Quaternion.Euler(0, angulo, 0);
				puerta.AddComponent<BoxCollider>().size = new Vector3(4, 8, 0.5f);
				ControlAberturaPuertaRecibidor abertura = puerta.Hijo("Hoja").AddComponent<ControlAberturaPuertaRecibidor>();
				abertura.selectorPuerta = giro;
				// Each leaf is given the same pivot, giro, and its own door's angle.
				abertura.anguloHorizontalAbierto = angulo;
			}

			GameObject menu = Piezas.Objeto("Menu");
			// The wrapper covers the 768 by 1024 screen with press, release, pan, flick and tap
			// gestures, and the camera mover receives it as envoltorioEscenario3D.
			GameObject envoltorio = menu.Boton("Envoltorio3D", 0, 0, 768, 1024, typeof(PressGesture), typeof(ReleaseGesture), typeof(SimplePanGesture), typeof(FlickGesture), typeof(TapGesture));
			envoltorio.transform.localPosition = new Vector3(0, 0, 100);
			ControlMenuRecibidor control = menu.AddComponent<ControlMenuRecibidor>();
			control.controlFadeInOut = fundido;
			control.irDer = menu.BotonTap("IrDer", 320, 0, 100, 150).EnEsquina();
			control.irIzq = menu.BotonTap("IrIzq", -320, 0, 100, 150).EnEsquina();
			// Six buttons in three columns at x -250, 0 and 250, with the take-apart row at y -350
			// and the build row at -460.
			control.irDesmontarHabitacion = menu.BotonTap("IrDesmontarHabitacion", -250, -350, 100, 100);
			control.irMontarHabitacion = menu.BotonTap("IrMontarHabitacion", -250, -460, 100, 100);
			control.irDesmontarCocina = menu.BotonTap("IrDesmontarCocina", 0, -350, 100, 100);
			control.irMontarCocina = menu.BotonTap("IrMontarCocina", 0, -460, 100, 100);
			control.irDesmontarComedor = menu.BotonTap("IrDesmontarComedor", 250, -350, 100, 100);
			control.irMontarComedor = menu.BotonTap("IrMontarComedor", 250, -460, 100, 100);
			menu.BotonIrHome(fundido, -320, 450);

			ControlMoverCamaraRecibidor3D mover = giro.AddComponent<ControlMoverCamaraRecibidor3D>();
			mover.envoltorioEscenario3D = envoltorio;
			mover.irDer = control.irDer;
			mover.irIzq = control.irIzq;
			mover.camaraEscenario = camara;
			mover.controlMenuRecibidor = control;
			// Mover and menu controller now reference each other, and the mover also holds the
			// same IrDer and IrIzq buttons as the menu.
			control.controlMoverCamaraRecibidor3D = mover;
		}
	}
}
