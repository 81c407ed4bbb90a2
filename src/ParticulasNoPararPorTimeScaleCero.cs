/*
 * Keeps particles moving while Time.timeScale is 0 by simulating with real elapsed time. The first
 * paused frame only records the time. When time resumes, Play is called and the flag is cleared.
 */
using UnityEngine;



public class ParticulasNoPararPorTimeScaleCero : MonoBehaviour {
	ParticleSystem pSystem;
	bool simulInicializada = false;
	float lastInterval;
	float deltaTime;
	
	public void Awake()	{
		pSystem = gameObject.GetComponent<ParticleSystem>();
	}
	
	public void Update()
	{
		if (Time.timeScale == 0) {
			if (simulInicializada) {
				deltaTime = Time.realtimeSinceStartup - lastInterval;
				lastInterval = Time.realtimeSinceStartup;
				// The system advances from its current state, including child systems, without
				// restarting.
				pSystem.Simulate(deltaTime, true, false);	
			} else {
				lastInterval = Time.realtimeSinceStartup;
				simulInicializada = true;
			}
		} else if (simulInicializada) {
			pSystem.Play(true);	
			simulInicializada = false;
		}
	}
}
