/*
 * Shows and hides the hand hint and moves the flashlight camera with HOTween sequences. Both
 * methods act only when the current puzzle's DatosPuzzle.mostrarMano is set. MostrarMano eases the
 * camera to an offset, turned pose. OcultarMano triggers the Animator's hide flag and eases the
 * camera back to centre. One sequence field is shared, so each new move kills whichever one is
 * still running.
 */
using UnityEngine;
using Holoville.HOTween;

public class ControlMano : MonoBehaviour {
		
	private Transform linterna;
	private Sequence sequenceMoverLinterna;

	void Awake() {		
		linterna= GameObject.Find("/ZonaLinterna/CameraLinterna").transform;
	}
		
	public void MostrarMano() {
		
		if (GameObject.Find("/ZonaObjetos/Puzzle").GetComponent<DatosPuzzle>().mostrarMano) {
			
			gameObject.SetActive(true);
			
			//solo la 1a vez al comenzar el nivel => mover la cam poco a poco para q el usuario entienda la secuencia de la mano y la linterna
			if (sequenceMoverLinterna!=null) {
				// Kills any running move so two tweens don't fight over the same position and
				// rotation.
				sequenceMoverLinterna.Kill();
			}
			sequenceMoverLinterna= new Sequence(new SequenceParms().Loops(1));
			{
				sequenceMoverLinterna.AppendInterval(0.4f);			

				// The false argument makes the values absolute targets, not offsets. The camera
				// moves after a 0.4 s pause and takes 1.1 s.
				sequenceMoverLinterna.Append(HOTween.To(linterna, 1.1f, new TweenParms()
				                                        .Prop("localPosition", new Vector3( -0.14f, 0.22f, -0.381f), false)
				                                        .Prop("localRotation", Quaternion.Euler(0,11.00f, 0), false)
				                                        .Ease(EaseType.EaseOutQuad)
				                                        .Loops(1)
				                                        ));

			}
			sequenceMoverLinterna.Play();
		}
	}
	
	public void OcultarMano() {
		
		if (GameObject.Find("/ZonaObjetos/Puzzle").GetComponent<DatosPuzzle>().mostrarMano) {
		
			// Only acts while the hand is visible, so hiding without a prior show does nothing.
			if (gameObject.activeInHierarchy) {
				
				gameObject.GetComponent<Animator>().SetBool("esconderMano", true);
				
				if (sequenceMoverLinterna!=null) {
					sequenceMoverLinterna.Kill();
				}
				sequenceMoverLinterna= new Sequence(new SequenceParms().Loops(1));
				{
					sequenceMoverLinterna.AppendInterval(0.5f);			
					// Returns the camera to the centred pose with zero yaw over 1.5 s after a 0.5
					// s pause.
					sequenceMoverLinterna.Append(HOTween.To(linterna, 1.5f, new TweenParms()
					                                        .Prop("localPosition", new Vector3( 0f, 0.22f, -0.387f), false)
					                                        .Prop("localRotation", Quaternion.Euler(0,0.00f, 0), false)
					                                        .Ease(EaseType.EaseOutQuad)
					                                        .Loops(1)
					                                        ));
				}
				sequenceMoverLinterna.Play();
			}
		}
	}
}
