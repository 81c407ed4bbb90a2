/*
 * On Start, sets the header title TextMesh to its localized text from Idioma.
 */
using UnityEngine;

public class PadresTextosCabecera : MonoBehaviour
{
	public TextMesh literalTitulo;

	void Start ()
	{
		literalTitulo.text = Idioma.Texto("PadresTextosCabecera-Titulo");
	}
}
