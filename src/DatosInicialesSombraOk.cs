/*
 * Records the object's starting local position and rotation on Start. When its parent is named
 * Contenedor, these values are measured relative to the SombrasOk object, and the original parent
 * is then restored.
 */
using UnityEngine;

public class DatosInicialesSombraOk : MonoBehaviour
{
	public Vector3 localPositionInicial;
	public Quaternion localRotationInicial;

	// Use this for initialization
	void Start ()
	{
		bool estabaEnContenedor = false;
		Transform padreOriginal = null;

		if (transform.parent.name == "Contenedor")
		{
			estabaEnContenedor = true;
			padreOriginal = transform.parent;

			// Unity's parent setter keeps the world pose, so the local values read next are
			// relative to SombrasOk.
			transform.parent = GameObject.Find ("/ZonaObjetos/Puzzle/Sombras/SombrasOk").transform;
		}

		localPositionInicial = transform.localPosition;
		localRotationInicial = transform.localRotation;

		if (estabaEnContenedor)
		{
			transform.parent = padreOriginal;
		}
	}

	// Update is called once per frame
	void Update ()
	{	

	}
}
