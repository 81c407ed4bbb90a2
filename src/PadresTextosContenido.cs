/*
 * On Start, fills the parents' page TextMeshes with localized strings from Idioma, one key per
 * field, in four groups. In English, the AgradaTitulo mesh is first moved up to leave room for its
 * longer text.
 */
using UnityEngine;

public class PadresTextosContenido : MonoBehaviour
{
	public TextMesh literalComTitulo;
	public TextMesh literalCom1;
	public TextMesh literalCom2;
	public TextMesh literalCom3;
	public TextMesh literalCom4;
	public TextMesh literalCom5;

	public TextMesh literalPerQueTitulo;
	public TextMesh literalPerQueTexto;

	public TextMesh literalAgradaTitulo;
	public TextMesh literalAgrada1;
	public TextMesh literalAgrada2;
	public TextMesh literalAgrada3;
	public TextMesh literalAgrada4;

	public TextMesh literalAPrivacitatTitulo;
	public TextMesh literalAPrivacitat1;
	public TextMesh literalAPrivacitat2;
	public TextMesh literalAPrivacitat3;
	public TextMesh literalAPrivacitat4;
	public TextMesh literalAPrivacitat5;
	public TextMesh literalAPrivacitatBoton;

	void Start ()
	{
		// Every field must be assigned in the Inspector. An unassigned one makes Start stop at
		// that line, and every text after it stays unset.
		literalComTitulo.text = Idioma.Texto("PadresTextosContenido-ComTitulo");
		literalCom1.text = Idioma.Texto("PadresTextosContenido-Com1");
		literalCom2.text = Idioma.Texto("PadresTextosContenido-Com2");
		literalCom3.text = Idioma.Texto("PadresTextosContenido-Com3");
		literalCom4.text = Idioma.Texto("PadresTextosContenido-Com4");
		literalCom5.text = Idioma.Texto("PadresTextosContenido-Com5");

		literalPerQueTitulo.text = Idioma.Texto("PadresTextosContenido-PerQueTitulo");
		literalPerQueTexto.text = Idioma.Texto("PadresTextosContenido-PerQueTexto");

		// Esto es porque el texto de PadresTextosContenido-AgradaTitulo en tres lineas en inlges en vez de dos
		// desplaza el titulo y hasta el cartel del vegetán que es el que estando en la vertical del texto anterior no se mira bien
		if (Idioma.SystemLanguageActual() == SystemLanguage.English)
		{
			// Translate defaults to the object's own space, so this moves the title 0.3 units
			// along its local up axis. It runs once per Start, so it is not repeated.
			literalAgradaTitulo.transform.Translate(0.0f,0.3f,0.0f);
		}

		// Only the position depends on the language; the key lookup is the same for every
		// language, and Idioma picks the text.
		literalAgradaTitulo.text = Idioma.Texto("PadresTextosContenido-AgradaTitulo");
		literalAgrada1.text = Idioma.Texto("PadresTextosContenido-Agrada1");
		literalAgrada2.text = Idioma.Texto("PadresTextosContenido-Agrada2");
		literalAgrada3.text = Idioma.Texto("PadresTextosContenido-Agrada3");
		literalAgrada4.text = Idioma.Texto("PadresTextosContenido-Agrada4");

		literalAPrivacitatTitulo.text = Idioma.Texto("PadresTextosContenido-PrivacitatTitulo");
		literalAPrivacitat1.text = Idioma.Texto("PadresTextosContenido-Privacitat1");
		literalAPrivacitat2.text = Idioma.Texto("PadresTextosContenido-Privacitat2");
		literalAPrivacitat3.text = Idioma.Texto("PadresTextosContenido-Privacitat3");
		literalAPrivacitat4.text = Idioma.Texto("PadresTextosContenido-Privacitat4");
		literalAPrivacitat5.text = Idioma.Texto("PadresTextosContenido-Privacitat5");
		literalAPrivacitatBoton.text = Idioma.Texto("PadresTextosContenido-PrivacitatBoton");
	}
}
