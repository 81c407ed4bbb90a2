/*
 * Builds the two monster-selection menu scenes in code. One has 24 monster buttons over four
 * pages; the other has 12 user-monster buttons over two pages plus a delete mode. Each scene
 * creates the game manager, menu camera and fade first, then the page strip, then buttons that
 * BotonMonstruo parents to the strip. The control object comes last and has these objects handed
 * to its fields.
 */
using TouchScript.Gestures;
using UnityEngine;

namespace Anfitrion {

	public static partial class Escenas {

		/// <summary>
		/// Un botón de monstruo de la tira de páginas: seis por página en dos columnas, con su
		/// efecto al pulsar.
		/// </summary>
		static GameObject BotonMonstruo(GameObject tira, string nombre, int indice) {
			// For example, index 7 gives page 1, slot 1; index 11 gives page 1, slot 5.
			int pagina = indice / 6, enPagina = indice % 6;
			// Pages sit 768 apart, with two columns at ±180 and three rows at y 250, 0 and -250.
			// Index 7 lands at (948, 250) and index 4 at (-180, -250).
			GameObject boton = tira.Boton(nombre, pagina * 768 + (enPagina % 2 == 0 ? -180 : 180), 250 - 250 * (enPagina / 2), 320, 220, typeof(TapGesture), typeof(PressGesture), typeof(ReleaseGesture));
			boton.AddComponent<BotonComportamientoPressReleaseTap>();
			return boton;
		}

		static void SeleccionMonstruo() {
			Piezas.Gestor();
			Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();
			GameObject menu = Piezas.Objeto("Menu");
			GameObject fondo = menu.Plano("Fondo", 0, 0, 50);
			PaginacionFondoPaginas paginacion = menu.Paginacion(4);
			GameObject[] monstruos = new GameObject[24];
			for (int i = 0; i < monstruos.Length; i++) {
				monstruos[i] = BotonMonstruo(paginacion.gameObject, "Monstruo" + i, i);
				foreach (string parte in new[] { "Candado", "BugoLock", "EstrellaLlenaIzq", "EstrellaLlenaCentro", "EstrellaLlenaDer", "EstrellaVaciaIzq", "EstrellaVaciaCentro", "EstrellaVaciaDer" }) {
					monstruos[i].Plano(parte);
				}
			}

			// Después de la tira, para empezar cuando ella ya ha empezado
			ControlMenuSeleccionMonstruo control = Piezas.Objeto("ControlMenu").AddComponent<ControlMenuSeleccionMonstruo>();
			control.controlFadeInOut = fundido;
			control.fondo = fondo;
			control.atras = menu.BotonTap("Atras", -320, 450, 100, 100).EnEsquina();
			control.paginacionFondoPaginas = paginacion;
			control.monstruos = monstruos;
		}

		static void SeleccionMonstruoUsuario() {
			// Passes 1 as the forced game type for editor testing, where the other scene keeps the
			// default 0.
			Piezas.Gestor(1);
			Piezas.CamaraMenu();
			ControlFadeInOut fundido = Piezas.Fundido();
			Piezas.Objeto("Sonidos").Sonido("Borrar");
			GameObject menu = Piezas.Objeto("Menu");
			menu.Hijo("EfectoBorrar", 0, 0, -20).AddComponent<ParticleSystem>().playOnAwake = false;
			GameObject fondo = menu.Plano("Fondo", 0, 0, 50);
			PaginacionFondoPaginas paginacion = menu.Paginacion(2);
			GameObject[] monstruos = new GameObject[12];
			for (int i = 0; i < monstruos.Length; i++) {
				monstruos[i] = BotonMonstruo(paginacion.gameObject, "Monstruo" + i, i);
				// The delete mark sits at the button's top-right, just in front of it.
				monstruos[i].Plano("Borrar", 120, 80, -1);
				// El primer hijo de Sombras no se borra nunca al rehacer los botones
				monstruos[i].Hijo("IconoMonstruoUsuario").Hijo("Sombras").Hijo("Referencia");
			}

			ControlMenuSeleccionMonstruoUsuario control = Piezas.Objeto("ControlMenu").AddComponent<ControlMenuSeleccionMonstruoUsuario>();
			control.controlFadeInOut = fundido;
			control.taparGestosMenus = Piezas.Boton(null, "TaparGestosMenus", 0, 0, 768, 1024);
			// Replaces the z of -10 set by Boton, so this cover sits in front of the buttons.
			control.taparGestosMenus.transform.localPosition = new Vector3(0, 0, -100);
			// Starts hidden; while shown, its 768 by 1024 box stops touches from reaching the
			// menu.
			control.taparGestosMenus.SetActive(false);
			control.fondo = fondo;
			control.atras = menu.BotonTap("Atras", -320, 450, 100, 100).EnEsquina();
			// The on and off delete buttons share one corner spot.
			control.botonModoBorrarOn = menu.BotonTap("ModoBorrarOn", 320, 450, 100, 100).EnEsquina();
			control.botonModoBorrarOff = menu.BotonTap("ModoBorrarOff", 320, 450, 100, 100).EnEsquina();
			// Takes the same place and size as slot 0 on page 0, where Monstruo0 also sits.
			control.nuevoMonstruo = paginacion.gameObject.BotonTap("NuevoMonstruo", -180, 250, 320, 220);
			control.paginacionFondoPaginas = paginacion;
			control.monstruos = monstruos;
		}
	}
}
