/*
 * Starts the host with a final true argument and expects the example scenes: the opening jump to
 * Input, the "Next >>" round trip, touch-spawned balls and sprite colors.
 */
using Anfitrion;
using UnityEngine;
using Xunit;

public class Ejemplos : PruebaMotor {

	void Arrancar() {
		Programa.Arrancar(carpeta, SystemLanguage.English, 768, 1024, 132, null, true);
		// Two frames let the first scene hand over to Input, so every test starts there.
		Motor.Frame();
		Motor.Frame();
	}

	[Fact]
	public void ExamplesPasaALaSiguienteEscenaYNextDaLaVuelta() {
		Arrancar();
		Assert.Equal("Input", Application.loadedLevelName);
		Assert.Null(GameObject.Find("/Examples").GetComponent<Example>());
		Assert.Contains("[gui] Every touch spawns a ball that flies away.", Salida);
		Assert.DoesNotContain("TouchScript examples", Salida);

		// "Next >>" arriba a la derecha: Layers, y después vuelta a _Examples, que salta a Input
		Ordenes.Ejecutar("tocar 698 989");
		Assert.Equal("Layers", Application.loadedLevelName);
		Ordenes.Ejecutar("tocar 698 989");
		Assert.Equal("Input", Application.loadedLevelName);
		// After the round trip exactly one root is named Examples, so passing through _Examples
		// again leaves no second copy.
		Assert.Single(Motor.Raices(), r => r.name == "Examples");
	}

	[Fact]
	public void CadaToqueLanzaUnaBolaQueSeVaYSeDestruye() {
		Arrancar();
		// 384, 512 is the middle of the 768 × 1024 screen.
		Ordenes.Ejecutar("tocar 384 512");
		GameObject bola = GameObject.Find("/Ball(Clone)");
		Assert.InRange(bola.transform.position.z, 0, 3);
		Motor.Esperar(4);
		Assert.True(bola.transform.position.z > 80);
		Motor.Esperar(1.5f);
		// Assert.True with == rather than Assert.Null, because the variable still holds the
		// object. Only the engine's overloaded equality, as in Unity, reports a destroyed one as
		// null.
		Assert.True(bola == null);
	}

	[Fact]
	public void CadaToqueDaAlSpriteOtroColor() {
		Arrancar();
		// The first touch goes to Layers, where the sprites are.
		Ordenes.Ejecutar("tocar 698 989");
		Renderer sprite = GameObject.Find("/Sprite1").GetComponent<Renderer>();
		Color antes = sprite.material.color;
		for (int i = 0; i < 10; i++) {
			Ordenes.Ejecutar("tocar /Sprite1");
			Assert.NotEqual(antes, sprite.material.color);
			antes = sprite.material.color;
		}
		// Only the touched sprite changes, and Sprite0 stays white.
		Assert.Equal(Color.white, GameObject.Find("/Sprite0").GetComponent<Renderer>().material.color);
	}
}
