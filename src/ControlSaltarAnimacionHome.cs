/*
 * Shows the home menu and hides this object after a fixed 10.5-second wait, or sooner when the
 * skip object is tapped. A tap also jumps the home animation to its end and turns off the logo
 * particles.
 */
using UnityEngine;
using System.Collections;

using TouchScript.Gestures;

public class ControlSaltarAnimacionHome : MonoBehaviour
{
    //----------VARIABLES----------
    public GameObject saltarAnimacion;
    public GameObject menuHome;
    public GameObject animacionHome;
    public GameObject particulasLogo;

    //--------------------
    void Awake()
    {
        // Stays hidden until one of the scheduled coroutines enables it.
        menuHome.SetActive(false);
    }

    void Start()
    {
        saltarAnimacion.GetComponent<TapGesture>().Tapped += TappedHandler;
        StartCoroutine(ProgramarActivarMenuHome(10.5F));
    }

    void TappedHandler(object sender, System.EventArgs e)
    {
        TapGesture gesture = (TapGesture)sender;
        if (gesture.gameObject == saltarAnimacion)
        {
            // finalizar animacion
            animacionHome.GetComponent<ControlAnimacionHome>().IrFinAnimacion();
            // lanzar la activacion del menu
            StartCoroutine(ProgramarActivarMenuHome(0.005F));
            particulasLogo.SetActive(false);
        }
    }

    IEnumerator ProgramarActivarMenuHome(float espera)
    {
        yield return new WaitForSeconds(espera);
        menuHome.SetActive(true);
        // Disabling this object stops its remaining coroutines, so whichever wait ends first
        // cancels the other.
        gameObject.SetActive(false);
    }
}
