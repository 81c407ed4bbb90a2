using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Anota las llamadas del ciclo de vida que recibe.
/// </summary>
public class Sonda : MonoBehaviour {
	public GameObject referencia;
	public List<string> llamadas = new List<string>();

	void Awake() { llamadas.Add("Awake"); }
	void OnEnable() { llamadas.Add("OnEnable"); }
	void Start() { llamadas.Add("Start"); }
	void Update() { llamadas.Add("Update"); }
	void OnDisable() { llamadas.Add("OnDisable"); }

	public IEnumerator Esperar(float segundos) {
		yield return new WaitForSeconds(segundos);
		llamadas.Add("Esperado");
	}
}

public class ReglasDelMotor : PruebaMotor {

	static GameObject Hijo(GameObject padre, string nombre) {
		GameObject hijo = new GameObject(nombre);
		hijo.transform.parent = padre.transform;
		return hijo;
	}

	[Fact]
	public void FindBuscaDesdeLaRaizOPorRutaYSoloObjetosActivos() {
		GameObject a = new GameObject("A");
		GameObject b = Hijo(a, "B");
		GameObject x = new GameObject("X");
		GameObject otraA = Hijo(x, "A");
		GameObject c = Hijo(otraA, "C");
		GameObject oculto = Hijo(a, "Oculto");
		oculto.SetActive(false);

		Assert.Same(b, GameObject.Find("/A/B"));
		Assert.Null(GameObject.Find("/B"));
		Assert.Same(c, GameObject.Find("A/C"));
		Assert.Null(GameObject.Find("/A/C"));
		Assert.Null(GameObject.Find("Oculto"));
		Assert.Same(oculto.transform, a.transform.Find("Oculto"));
		a.SetActive(false);
		Assert.Null(GameObject.Find("/A/B"));
	}

	[Fact]
	public void DestroySurteEfectoAlFinalDelFrameYEntoncesEsNull() {
		GameObject go = new GameObject("Efimero");
		Object.Destroy(go);
		Assert.True(go != null);
		Assert.NotNull(GameObject.Find("Efimero"));
		Motor.Frame();
		Assert.True(go == null);
		Assert.False(go);
		Assert.Null(GameObject.Find("Efimero"));
	}

	[Fact]
	public void InstantiateCopiaLaJerarquiaYApuntaSusReferenciasAlClon() {
		GameObject plantilla = Motor.ConstruirPlantilla(() => {
			GameObject raiz = new GameObject("Pieza");
			GameObject parte = Hijo(raiz, "Parte");
			parte.transform.localPosition = new Vector3(1, 2, 3);
			raiz.AddComponent<Sonda>().referencia = parte;
			return raiz;
		});
		Assert.Null(GameObject.Find("Pieza"));
		Assert.Empty(plantilla.GetComponent<Sonda>().llamadas);

		GameObject clon = Object.Instantiate(plantilla);
		Sonda sonda = clon.GetComponent<Sonda>();
		Assert.Equal("Pieza(Clone)", clon.name);
		Assert.Same(clon.transform.Find("Parte").gameObject, sonda.referencia);
		Assert.Equal(new Vector3(1, 2, 3), sonda.referencia.transform.localPosition);
		Assert.Equal(new[] { "Awake", "OnEnable" }, sonda.llamadas);
		Assert.NotSame(plantilla.GetComponent<Sonda>().llamadas, sonda.llamadas);
	}

	[Fact]
	public void StartLlegaAntesDelPrimerUpdateYTrasUnaActivacionTardia() {
		Sonda sonda = null;
		Motor.Construir(() => {
			GameObject go = new GameObject("Tardio");
			sonda = go.AddComponent<Sonda>();
			go.SetActive(false);
		});
		Motor.Frame();
		Assert.Empty(sonda.llamadas);

		sonda.gameObject.SetActive(true);
		Assert.Equal(new[] { "Awake", "OnEnable" }, sonda.llamadas);
		Motor.Frame();
		Motor.Frame();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update" }, sonda.llamadas);

		// Uno destruido en el mismo frame no llega a empezar
		Sonda otra = new GameObject("Breve").AddComponent<Sonda>();
		Object.Destroy(otra.gameObject);
		Motor.Frame();
		Assert.DoesNotContain("Start", otra.llamadas);
	}

	[Fact]
	public void UnaCorrutinaEsperaSusSegundosYSeParaAlDesactivarSuObjeto() {
		Sonda sonda = new GameObject("Espera").AddComponent<Sonda>();
		sonda.StartCoroutine(sonda.Esperar(0.5f));
		Motor.Esperar(0.45f);
		Assert.DoesNotContain("Esperado", sonda.llamadas);
		Motor.Esperar(0.1f);
		Assert.Contains("Esperado", sonda.llamadas);

		sonda.llamadas.Clear();
		sonda.StartCoroutine(sonda.Esperar(0.5f));
		Motor.Esperar(0.2f);
		sonda.gameObject.SetActive(false);
		sonda.gameObject.SetActive(true);
		Motor.Esperar(1);
		Assert.DoesNotContain("Esperado", sonda.llamadas);
	}

	[Fact]
	public void CambiarDePadreMantieneLaPoseDelMundo() {
		GameObject padre = new GameObject("Padre");
		padre.transform.position = new Vector3(10, 0, 0);
		padre.transform.rotation = Quaternion.Euler(0, 90, 0);
		padre.transform.localScale = new Vector3(2, 2, 2);
		GameObject hijo = new GameObject("Hijo");
		hijo.transform.position = new Vector3(10, 0, 4);

		hijo.transform.parent = padre.transform;

		Assert.Equal(new Vector3(10, 0, 4), hijo.transform.position);
		Assert.Equal(new Vector3(-2, 0, 0), hijo.transform.localPosition);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), hijo.transform.localScale);
		Assert.True(Quaternion.Angle(Quaternion.identity, hijo.transform.rotation) < 0.01f);
	}

	[Fact]
	public void EulerYEulerAnglesSonInversosConLaConvencionDeUnity() {
		Vector3 angulos = Quaternion.Euler(30, 200, -45).eulerAngles;
		Assert.Equal(new Vector3(30, 200, 315), angulos);
		Assert.Equal(Vector3.right, Quaternion.Euler(0, 90, 0) * Vector3.forward);
		// z se aplica antes que x: un eje x girado en z sigue en el plano horizontal
		Vector3 girado = Quaternion.Euler(90, 0, 90) * Vector3.right;
		Assert.True(Vector3.Distance(new Vector3(0, 0, 1), girado) < 1e-5f);
	}
}
