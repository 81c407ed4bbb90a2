/*
 * Drives touch input through TouchManager and checks the results. A button shrinks while pressed,
 * comes back when released and plays its sound on tap. An opaque fade veil in front of the button
 * takes the tap until it has faded out. A page strip follows a dragged finger and, once released,
 * settles back on a page.
 */
using Anfitrion;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class Toques : PruebaMotor {

	/// <summary>
	/// Builds a menu camera, a Sonidos object holding the GUI_In sound and a 200x100 button with
	/// press, release and tap gestures plus its behaviour. One frame is run before returning, so
	/// the scene is built before any finger is placed.
	/// </summary>
	static GameObject BotonConSonido() {
		GameObject boton = null;
		Motor.Construir(() => {
			Piezas.CamaraMenu();
			Piezas.Objeto("Sonidos").Sonido("GUI_In");
			boton = Piezas.Boton(null, "Boton", 100, 100, 200, 100, typeof(PressGesture), typeof(ReleaseGesture), typeof(TapGesture));
			boton.AddComponent<BotonComportamientoPressReleaseTap>();
		});
		Motor.Frame();
		return boton;
	}

	[Fact]
	public void UnBotonEncogeAlPulsarSeRestauraAlSoltarYSuenaAlTocar() {
		GameObject boton = BotonConSonido();
		BoxCollider caja = boton.GetComponent<BoxCollider>();

		int dedo = TouchManager.Instance.PonerDedo(Ordenes.PuntoDe("/Boton"));
		Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), boton.transform.localScale);
		// The collider grows by 1/0.9 while the button is scaled to 0.9, so its world-space size
		// stays 200x100: 200/0.9 ≈ 222.2, and 222.2 × 0.9 = 200.
		Assert.Equal(new Vector3(200, 100, 1) / 0.9f, caja.size);
		Motor.Frame();
		TouchManager.Instance.LevantarDedo(dedo);
		Assert.Equal(Vector3.one, boton.transform.localScale);
		Assert.Equal(new Vector3(200, 100, 1), caja.size);
		Assert.Contains("[sonido] /Sonidos/GUI_In", Salida);
	}

	[Fact]
	public void UnVeloDelanteSeQuedaElToque() {
		GameObject boton = BotonConSonido();
		ControlFadeInOut fundido = null;
		Motor.Construir(() => fundido = Piezas.Fundido(false));
		// The Tweens tests show that forcing -150 leaves the veil at alpha 1, so the first tap
		// never reaches the button.
		fundido.ForzarAlphaTaparGestosCapasInferiores(-150);

		Ordenes.Ejecutar("tocar /Boton");
		Assert.DoesNotContain("GUI_In", Salida);

		fundido.RealizarFadeOut(0, 0.2f);
		// Waiting 0.3 s for a 0.2 s fade-out leaves a margin, so the veil has finished before the
		// second tap.
		Motor.Esperar(0.3f);
		Ordenes.Ejecutar("tocar /Boton");
		Assert.Contains("[sonido] /Sonidos/GUI_In", Salida);
	}

	[Fact]
	public void LaTiraDePaginasSigueAlDedoYVuelveALaMasCercana() {
		PaginacionFondoPaginas paginas = null;
		Motor.Construir(() => {
			Piezas.CamaraMenu();
			paginas = Piezas.Objeto("Menu").Paginacion(4);
			paginas.numPaginas = 3;
		});
		Motor.Esperar(0.1f);
		Assert.Equal(0, paginas.transform.localPosition.x);
		Assert.True(GameObject.Find("/Menu/NumPagina/PaginaSel0").activeSelf);
		// With numPaginas set to 3, no indicator with index 3 exists, even though Paginacion was
		// given 4.
		Assert.False(GameObject.Find("/Menu/NumPagina/Pagina3") != null);

		// Arrastrada 200 píxeles a la izquierda, la sigue y al soltar vuelve a la más cercana
		int dedo = TouchManager.Instance.PonerDedo(new Vector2(384, 600));
		// Twenty steps of 10 px each drag the finger 200 px left from x=384, with one frame per
		// step.
		for (int i = 1; i <= 20; i++) {
			TouchManager.Instance.MoverDedo(dedo, new Vector2(384 - 10 * i, 600));
			Motor.Frame();
		}
		// The range lets the strip trail the full 200 px drag by up to 30 px.
		Assert.InRange(paginas.transform.localPosition.x, -195, -170);
		Motor.Esperar(0.3f);
		TouchManager.Instance.LevantarDedo(dedo);
		// One second after release, the strip is back at x 0, on page 0.
		Motor.Esperar(1);
		Assert.Equal(0, paginas.transform.localPosition.x);
	}
}
