/*
 * Starts the home music if the MusicaGeneral object exists, then after a short wait shows the home
 * animation, the logo and the skip object, which begin hidden.
 */
using UnityEngine;
using System.Collections;

using TouchScript.Gestures;

public class ControlSincronizarMusica : MonoBehaviour
{
    //------- Variables --------
    public GameObject animacionHome;
    public GameObject logoDismonster;
    public GameObject saltarAnimacionHome;
    /// <summary>
    /// Seconds between starting the music and showing the animation objects.
    /// </summary>
    float esperaAnimacion = 0.35F;
    //--------------------

    void Start()
    {
        // Inicializar botones
        animacionHome.SetActive(false);
        logoDismonster.SetActive(false);
        saltarAnimacionHome.SetActive(false);
        // iniciar sonido
        GameObject musica = null;
        musica = GameObject.Find("/Sonidos/MusicaGeneral");
        // When no such object is found, the music step is skipped and the animation is still
        // scheduled.
        if (musica != null)
        {
            musica.GetComponent<ControlMusicaGeneral>().PlayMusicaHome();
        }
        StartCoroutine(ProgramarInicioAnimacion());
    }

    IEnumerator ProgramarInicioAnimacion()
    {
        yield return new WaitForSeconds(esperaAnimacion);
        animacionHome.SetActive(true);
        logoDismonster.SetActive(true);
        saltarAnimacionHome.SetActive(true);
    }
}
