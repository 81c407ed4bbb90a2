/*
 * Destroys the object after the particle system's duration, counted in scaled seconds from Start.
 */
using UnityEngine;
using System.Collections;

public class ParticulasDestruirAlFinalizar : MonoBehaviour {
	ParticleSystem pSystem;


	public void Awake()	{
		pSystem = gameObject.GetComponent<ParticleSystem>();
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(DestruirAlFinalizar());
	}
	
	IEnumerator DestruirAlFinalizar()
	{
		yield return new WaitForSeconds(pSystem.duration);
		Destroy(gameObject);
	}
}
