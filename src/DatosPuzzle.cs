/*
 * Holds per-puzzle settings set in the Inspector, with defaults of starting energy 10, zero
 * initial camera rotation, scale factor 1 and an empty zonaDinamicaAbierta.
 */
using UnityEngine;

public class DatosPuzzle : MonoBehaviour
{
	public bool forzarAngulosMovimientoHorizontal;
	public float minAnguloHorizontalForzado;
	public float maxAnguloHorizontalForzado;
	public bool mostrarMano;
	public bool lavaplatosOn;
	public int nivelEnergiaInicial = 10;
	public Vector3 rotacionInicialCamaraEscenario3D = Vector3.zero;
	public float factorIncrementoEscalaEscenarioPuzzle = 1f;
	public string zonaDinamicaAbierta = string.Empty;
}
