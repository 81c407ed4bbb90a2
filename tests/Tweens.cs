/*
 * Checks timed animations against Motor's simulated clock. A fade raises the veil's alpha to 1 and
 * copies it to the veil material. A later fade-out replaces a running fade-in, then hides the
 * veil. With timeScale at 0, only time-independent fades move, and only after their delay. Two
 * MovimientosAuto modes are also covered: a pendulum swing that repeats, and random-line moves
 * that pause and then continue.
 */
using Anfitrion;
using UnityEngine;
using Xunit;

public class Tweens : PruebaMotor {

	static ControlFadeInOut Fundido() {
		ControlFadeInOut fundido = null;
		Motor.Construir(() => fundido = Piezas.Fundido(false));
		return fundido;
	}

	/// <summary>
	/// Reads alpha from the renderer's shared material, so the tests can check that the tween
	/// writes to the veil as well as to the field.
	/// </summary>
	static float AlfaDelVelo(ControlFadeInOut fundido) {
		return fundido.taparGestosCapasInferiores.GetComponent<Renderer>().sharedMaterial.color.a;
	}

	[Fact]
	public void ElFundidoSubeElAlfaHastaUnoYElDeSalidaLoMataYOcultaElVelo() {
		ControlFadeInOut fundido = Fundido();
		GameObject velo = fundido.taparGestosCapasInferiores;
		Assert.False(velo.activeSelf);

		// 0.1 s into a 0.5 s fade-in, alpha is partway up, and the wide range allows for frame
		// timing.
		fundido.RealizarFadeIn(-150, 0, 0.5f, true, 1);
		Motor.Esperar(0.1f);
		float alfa = fundido.alphaTaparGestosCapasInferiores;
		Assert.InRange(alfa, 0.2f, 0.9f);
		Assert.Equal(alfa, AlfaDelVelo(fundido));
		Motor.Esperar(0.45f);
		// At 0.55 s, past the 0.5 s duration, alpha is exactly 1 and the veil's collider is
		// enabled.
		Assert.Equal(1, fundido.alphaTaparGestosCapasInferiores);
		Assert.Equal(1, AlfaDelVelo(fundido));
		Assert.True(velo.GetComponent<BoxCollider>().enabled);

		// El de salida, pedido a mitad de otro de entrada, manda solo él
		fundido.RealizarFadeIn(-150, 0, 2f, true, 1);
		// The 2 s fade-in starts and is replaced at once by a 0.5 s fade-out. Alpha is partway
		// down at 0.25 s and 0 at 0.55 s, and waiting 2 s more shows the fade-in never resumes.
		fundido.RealizarFadeOut(0, 0.5f, true);
		Motor.Esperar(0.25f);
		Assert.InRange(fundido.alphaTaparGestosCapasInferiores, 0.05f, 0.5f);
		Motor.Esperar(0.3f);
		Assert.Equal(0, fundido.alphaTaparGestosCapasInferiores);
		Assert.False(velo.activeSelf);
		Motor.Esperar(2);
		Assert.Equal(0, fundido.alphaTaparGestosCapasInferiores);
	}

	[Fact]
	public void UnaSecuenciaEsperaSuIntervaloYElTiempoIndependienteSigueConLaEscalaACero() {
		ControlFadeInOut fundido = Fundido();
		fundido.ForzarAlphaTaparGestosCapasInferiores(-150);
		// timeScale 0 freezes scaled time. The fade-out with false makes no progress in 1 s, while
		// the one with true still runs.
		Time.timeScale = 0;

		// Con tiempo escalado no avanza
		fundido.RealizarFadeOut(0, 0.5f, false);
		Motor.Esperar(1);
		Assert.Equal(1, fundido.alphaTaparGestosCapasInferiores);

		// Con tiempo independiente espera su intervalo y luego baja
		fundido.RealizarFadeOut(0.3f, 0.5f, true);
		Motor.Esperar(0.25f);
		Assert.Equal(1, fundido.alphaTaparGestosCapasInferiores);
		Motor.Esperar(0.3f);
		Assert.InRange(fundido.alphaTaparGestosCapasInferiores, 0.05f, 0.9f);
		Motor.Esperar(0.3f);
		Assert.False(fundido.taparGestosCapasInferiores.activeSelf);
	}

	/// <summary>
	/// Adds MovimientosAuto to a Sombra object and sets its mode, factor and parameters inside the
	/// same Construir callback.
	/// </summary>
	static MovimientosAuto Movimiento(MovimientosAuto.Movimiento tipo, float factor, params float[] parametros) {
		MovimientosAuto movimiento = null;
		Motor.Construir(() => {
			movimiento = Piezas.Objeto("Sombra").AddComponent<MovimientosAuto>();
			movimiento.movSel = tipo;
			movimiento.factorMovimiento = factor;
			movimiento.parmetrosFloatAux = parametros;
		});
		return movimiento;
	}

	[Fact]
	public void ElPenduloVaYVuelveSinFin() {
		// Factor 20 with parameter 1 gives an angle of about 10 at 0.5 s, 20 at 1 s and near 0 at
		// 2 s. At 7.5 s, 1.5 s into a 2 s cycle, it is back near 10.
		MovimientosAuto pendulo = Movimiento(MovimientosAuto.Movimiento.Pendulo, 20, 1);
		Motor.Esperar(0.5f);
		Assert.InRange(pendulo.anguloGirar, 9, 11);
		Motor.Esperar(0.5f);
		Assert.InRange(pendulo.anguloGirar, 19.5f, 20);
		// The rotation's z angle matches the field, so the swing is applied to the transform.
		Assert.InRange(pendulo.transform.localEulerAngles.z, 19.5f, 20);
		Motor.Esperar(1);
		Assert.InRange(pendulo.anguloGirar, 0, 0.5f);
		Motor.Esperar(5.5f);
		Assert.InRange(pendulo.anguloGirar, 9, 11);
	}

	[Fact]
	public void OnCompleteEntregaSusParametrosYLasLineasAleatoriasSiguen() {
		// Position is unchanged at 0.15 s and has moved by 0.75 s. It stays still for the next 0.2
		// s and has moved again by 1.65 s, so each move is followed by another.
		MovimientosAuto lineas = Movimiento(MovimientosAuto.Movimiento.LineasAleatorias, 0.5f, 0.1f, 0.2f, 0.3f);
		Motor.Esperar(0.15f);
		Assert.Equal(Vector3.zero, lineas.transform.localPosition);
		Motor.Esperar(0.6f);
		Vector3 primero = lineas.transform.localPosition;
		Assert.NotEqual(Vector3.zero, primero);
		Assert.InRange(primero.x, -0.1f, 0.1f);
		Motor.Esperar(0.2f);
		Assert.Equal(primero, lineas.transform.localPosition);
		Motor.Esperar(0.7f);
		Assert.NotEqual(primero, lineas.transform.localPosition);
	}
}
