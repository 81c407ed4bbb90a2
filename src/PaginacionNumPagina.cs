/*
 * The page indicator keeps parallel arrays of normal and selected marks, one pair per slot. Unused
 * slots are hidden and the row is recentred. A tapped mark asks PaginacionFondoPaginas to go to
 * its page.
 */
using UnityEngine;
using TouchScript.Gestures;


public class PaginacionNumPagina : MonoBehaviour {
	public PaginacionFondoPaginas paginacionFondoPaginas;
	public GameObject[] paginas;
	public GameObject[] paginasSel;
	int numPaginas;
	int numPagActual;
	// Use this for initialization
	void Start () {
		foreach (GameObject pag in paginas) {
			pag.GetComponent<TapGesture>().Tapped += TappedHandler;
		}
	}
	
	public void InicializarPaginacion(int numTotalPaginas, int numPaginaActual) {
		// With fewer than 2 pages the whole indicator is hidden.
		if (numTotalPaginas < 2) {
			gameObject.SetActive (false);
		} else {
			// Spacing comes from the first two marks. With 5 slots, 3 pages and a spacing of 40,
			// the row shifts by 2 * 40 / 2 = 40.
			float separacion = paginas[1].transform.localPosition.x - paginas[0].transform.localPosition.x;
			
			numPaginas = numTotalPaginas;
			numPagActual = numPaginaActual;
			
			for (int i = numPaginas; i < paginas.Length; i++) {
				paginas[i].SetActive (false); 
				paginasSel[i].SetActive (false); 
			}
			int numPagOcultas = paginas.Length - numPaginas;
			transform.localPosition = new Vector3(numPagOcultas * separacion / 2, transform.localPosition.y, transform.localPosition.z);
			
			ActualizarPagActual(numPagActual);
		}
	}
	
	public void ActualizarPagActual(int numPaginaActual) {
		numPagActual = numPaginaActual;
		for (int i = 0; i <numPaginas; i++) {
			// The current page shows only its selected mark, and every other page shows only its
			// normal mark.
			if (i == numPagActual) {
				paginas[i].SetActive (false); 
				paginasSel[i].SetActive (true); 
			} else {
				paginas[i].SetActive (true); 
				paginasSel[i].SetActive (false); 
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void TappedHandler(object sender, System.EventArgs e)
	{
		var gesture = (TapGesture)sender;
		for (int i  = 0; i < paginas.Length; i ++) {
			if (gesture.gameObject == paginas[i]) {
				paginacionFondoPaginas.IrPagina(i);
			}
		}


	}
}
