/*
 * Rotates about the local Y axis at velocidadTren degrees per second.
 */
using UnityEngine;

public class MovimientoGirarTren : MonoBehaviour 
{
	public float velocidadTren;
	
	void Start () 
	{
		
	}

	void Update ()
	{
		transform.Rotate (0f, Time.deltaTime * velocidadTren, 0f);
	}
}
