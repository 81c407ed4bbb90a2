using System.Collections.Generic;
using System.IO;
using Anfitrion;
using UnityEngine;
using Xunit;

public class Montar : PruebaMotor {
	const string P = "/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/";
	const string O = "/ZonaObjetos/Puzzle/Objetos/ObjetosOk/";

	/// <summary>
	/// Del recibidor a los monstruos del usuario de la habitación, y de la lista al monstruo nuevo
	/// o al de ese botón. El puzzle de montar puede agrandar sus piezas.
	/// </summary>
	void AbrirMonstruo(string boton, float factorEscala = 1) {
		ArrancarJuego("4-Recibidor (seleccion escenario y tipo juego)");
		((GameObject)Resources.Load("Puzzles/Habitacion/Puzzle-1")).GetComponent<DatosPuzzle>().factorIncrementoEscalaEscenarioPuzzle = factorEscala;
		Motor.Esperar(1);
		Ordenes.Ejecutar("tocar /Menu/IrMontarHabitacion");
		Motor.Esperar(1.5f);
		Assert.Equal("5-1-seleccion_monstruo-montar", Application.loadedLevelName);
		Assert.Equal(0, GestorPartida.escenarioSel);
		Assert.Equal(-1, GestorPartida.nivelSel);
		Assert.Equal(-1, GestorPartida.indiceMonstruoUsuarioSel);
		Ordenes.Ejecutar("tocar /Menu/FondoPaginas/" + boton);
		Motor.Esperar(1.5f);
		Assert.Equal("6-0-Habitacion", Application.loadedLevelName);
	}

	List<GestorPartida.PiezasMonstruoUsuario> MonstruosGuardados() {
		GestorPartida gestor = Gestor();
		gestor.RecuperarMonstruosUsuarioEscenarioSel();
		return gestor.MonstruosUsuarioEscenarioSel();
	}

	[Fact]
	public void UnMonstruoNuevoSeMontaSeGuardaAlVolverYSeVuelveAAbrirComoSeDejo() {
		AbrirMonstruo("NuevoMonstruo");
		Assert.Equal(1, GestorPartida.tipoJuegoSel);
		Assert.False(GameObject.Find("/Menu/MenuEnergia") != null);

		Ordenes.Ejecutar("arrastrar " + P + "taza 260 300");
		Motor.Esperar(2);
		// Mientras se sujeta una pieza las demás de la sala se esconden; la copia que queda vuelve a crecer
		int dedo = TouchScript.TouchManager.Instance.PonerDedo(Ordenes.PuntoDe(P + "libro"));
		Motor.Esperar(0.6f);
		Assert.Equal(Vector3.zero, GameObject.Find(P + "pelota").transform.localScale);
		TouchScript.TouchManager.Instance.MoverDedo(dedo, new Vector2(330, 260));
		Motor.Frame();
		TouchScript.TouchManager.Instance.LevantarDedo(dedo);
		Motor.Esperar(2);
		Assert.Equal(Vector3.one, GameObject.Find(P + "pelota").transform.localScale);
		Assert.Equal(Vector3.one, GameObject.Find(P + "taza").transform.localScale);

		// Lejos del monstruo, la pieza se tira
		Ordenes.Ejecutar("arrastrar " + P + "zapato 700 900");
		Motor.Esperar(2);
		Assert.Null(GameObject.Find(O + "zapato"));
		Vector3 taza = GameObject.Find(O + "taza").transform.localPosition;

		Ordenes.Ejecutar("tocar /Menu/Atras");
		Motor.Esperar(1.5f);
		Assert.Equal("5-1-seleccion_monstruo-montar", Application.loadedLevelName);
		Assert.True(File.Exists(Path.Combine(carpeta, "MonstruosUsuario-Habitacion.xml")));
		List<GestorPartida.PiezasMonstruoUsuario> monstruos = MonstruosGuardados();
		Assert.Single(monstruos);
		Assert.Equal(new[] { "taza", "libro" }, monstruos[0].listaPiezasMonstruoUsuario.ConvertAll(p => p.name));

		// Abierto otra vez, sus piezas vuelven donde estaban; una movida se guarda en su sitio
		Ordenes.Ejecutar("tocar /Menu/FondoPaginas/Monstruo1");
		Motor.Esperar(1.5f);
		Assert.Equal(0, GestorPartida.indiceMonstruoUsuarioSel);
		Transform cargada = GameObject.Find(O + "taza").transform;
		Assert.Equal(taza, cargada.localPosition);
		Assert.Equal(9, cargada.gameObject.layer);
		// Volver en cuanto se suelta también guarda
		Ordenes.Ejecutar("arrastrar " + O + "taza 240 340");
		Vector3 movida = cargada.localPosition;
		Assert.NotEqual(taza, movida);
		Ordenes.Ejecutar("tocar /Menu/Atras");
		Motor.Esperar(1.5f);
		monstruos = MonstruosGuardados();
		Assert.Single(monstruos);
		Assert.Equal(movida, monstruos[0].listaPiezasMonstruoUsuario.Find(p => p.name == "taza").localPosition);

		// Con el juego cerrado y abierto otra vez, la pieza sigue donde se dejó y de su tamaño
		Vector3 escala = monstruos[0].listaPiezasMonstruoUsuario[0].localScale;
		ArrancarJuego("5-1-seleccion_monstruo-montar");
		Motor.Frame();
		GestorPartida.DatosPiezaMonstruoUsuario leida = MonstruosGuardados()[0].listaPiezasMonstruoUsuario.Find(p => p.name == "taza");
		Assert.Equal(movida, leida.localPosition);
		Assert.Equal(escala, leida.localScale);
		Assert.NotEqual(Vector3.zero, escala);
	}

	/// <summary>
	/// Pone un dedo en la pieza y devuelve el tamaño que tiene levantada; el dedo sigue puesto.
	/// </summary>
	static Vector3 Levantar(Transform pieza, out int dedo) {
		dedo = TouchScript.TouchManager.Instance.PonerDedo(Ordenes.PuntoDe(Motor.Ruta(pieza.gameObject)));
		Motor.Frame();
		return pieza.localScale;
	}

	[Fact]
	public void LaCopiaQueQuedaEnLaSalaSeLevantaDelTamañoDeLaPieza() {
		AbrirMonstruo("NuevoMonstruo", 1.5f);
		int dedo;
		Vector3 levantada = Levantar(GameObject.Find(P + "taza").transform, out dedo);
		Assert.Equal(0.285f, levantada.x, 3);
		TouchScript.TouchManager.Instance.MoverDedo(dedo, new Vector2(260, 300));
		Motor.Frame();
		TouchScript.TouchManager.Instance.LevantarDedo(dedo);
		Motor.Esperar(2);
		Assert.Equal(levantada, Levantar(GameObject.Find(P + "taza").transform, out dedo));
		TouchScript.TouchManager.Instance.LevantarDedo(dedo);
	}

	[Fact]
	public void ElBotonXmlEnseñaElMonstruoYOtroToqueLoOculta() {
		AbrirMonstruo("NuevoMonstruo");
		Ordenes.Ejecutar("arrastrar " + P + "taza 260 300");
		Motor.Esperar(2);
		Ordenes.Ejecutar("tocar /Menu/ObtenerXML");
		Assert.Contains("<name>taza</name>", Salida);
		Ordenes.Ejecutar("tocar /Menu/ObtenerXML");
		int antes = Salida.Length;
		Motor.Frame();
		Ordenes.Ejecutar("arrastrar " + P + "libro 330 260");
		Assert.DoesNotContain("[gui]", Salida.Substring(antes));

		// Al desmontar no está
		ArrancarJuego("6-0-Habitacion");
		Motor.Esperar(1);
		Assert.Null(GameObject.Find("/Menu/ObtenerXML"));
	}
}
