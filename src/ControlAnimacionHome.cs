/*
 * Sets the "Fin" bool on all nine animators at once so their controllers react together. Every
 * field must be assigned, since each one is used without a null check.
 */
using UnityEngine;

public class ControlAnimacionHome : MonoBehaviour {

	public Animator animatorCamara, animatorBoca, animatorParpados, animatorOjo, animatorSudorDer, animatorSudorIzq, animatorLogoDis, animatorLogoMons, animatorLogoTer;

	public void IrFinAnimacion() {
		animatorCamara.SetBool("Fin", true);
		animatorBoca.SetBool("Fin", true);
		animatorParpados.SetBool("Fin", true);
		animatorOjo.SetBool("Fin", true);
		animatorSudorDer.SetBool("Fin", true);
		animatorSudorIzq.SetBool("Fin", true);
		animatorLogoDis.SetBool("Fin", true);
		animatorLogoMons.SetBool("Fin", true);
		animatorLogoTer.SetBool("Fin", true);
	}
}
