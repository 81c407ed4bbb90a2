/*
 * Writes today's day of the month into the TextMesh, e.g. "7".
 */
using System;
using UnityEngine;

public class InicializarDiaCalendarioCocina : MonoBehaviour 
{
	void Start () 
	{
		GetComponent <TextMesh> ().text = DateTime.Now.Day.ToString ();
	}

	void Update () 
	{

	}
}
