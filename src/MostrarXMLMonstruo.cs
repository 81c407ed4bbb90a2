/*
 * Shows the current monster layout as editable XML when this object is tapped, only while the game
 * type is 1. Each tap flips a visibility flag, and turning it on captures a fresh snapshot. The
 * snapshot reads the active pieces with enabled colliders under ObjetosOk and serializes them in
 * the same structure GestorPartida saves. OnGUI draws the text while the flag is set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine;

public class MostrarXMLMonstruo : MonoBehaviour 
{
	private GameObject obtenerXML;
	/// <summary>
	/// Both fields are static, so the visibility and text are shared by every instance.
	/// </summary>
	private static bool verXML = false;
	private static string textoConsolaXML = string.Empty;
	
	void Start () 
	{
		obtenerXML = this.gameObject;
		
		// Si no es la edición de monstruos se inhabilita
		if (GestorPartida.tipoJuegoSel != 1)
		{
			obtenerXML.SetActive (false);
		}
		
		obtenerXML.GetComponent <TouchScript.Gestures.TapGesture> ().Tapped += TappedHandler;
	}
	
	void TappedHandler (object sender, System.EventArgs e)
	{
		TouchScript.Gestures.TapGesture tapGesture = (TouchScript.Gestures.TapGesture) sender;
		if (tapGesture.gameObject == obtenerXML)
		{
			// The first tap captures and shows, the second hides; showing again captures anew.
			verXML = !verXML;
			if (verXML)
			{
				XMLMonstruoUsuarioSel ();
			}
		}
	}
	
	public void XMLMonstruoUsuarioSel ()
	{
		// Recorremos las piezas activas y las serializamos
		GestorPartida.PiezasMonstruoUsuario piezasMonstruoUsuario;
		piezasMonstruoUsuario.listaPiezasMonstruoUsuario = new List<GestorPartida.DatosPiezaMonstruoUsuario>();
		
		Transform objetosOk = GameObject.Find ("/ZonaObjetos/Puzzle/Objetos/ObjetosOk").transform;
		foreach (Transform objetoOk in objetosOk)
		{
			// solo interesan las piezas que ahora están activas y visibles
			if ((objetoOk.gameObject.activeSelf) && (objetoOk.GetComponent <Collider> ().enabled))
			{
				GestorPartida.DatosPiezaMonstruoUsuario datosPiezaMonstruoUsuario;
				
				datosPiezaMonstruoUsuario.name = objetoOk.name;
				datosPiezaMonstruoUsuario.localPosition = objetoOk.localPosition;
				// Only the Z rotation is kept, matching the saved format.
				datosPiezaMonstruoUsuario.localRotationZ = objetoOk.localRotation.eulerAngles.z;
				datosPiezaMonstruoUsuario.localScale = objetoOk.localScale;
				
				piezasMonstruoUsuario.listaPiezasMonstruoUsuario.Add (datosPiezaMonstruoUsuario);
			}
		}
		
		// Serializamos
		XmlSerializer serializer = new XmlSerializer(piezasMonstruoUsuario.GetType());
		StringWriter writer = new StringWriter();
		
		serializer.Serialize(writer, piezasMonstruoUsuario);

		textoConsolaXML = writer.ToString ();
	}
	
	void OnGUI()
	{
		if (verXML)
		{
			// Mostramos el resultado serializado
			textoConsolaXML = GUI.TextArea(new Rect (20, Screen.height*0.15f, Screen.width-40, Screen.height - (Screen.height*0.15f) - 20), textoConsolaXML);
		}
	}
}
