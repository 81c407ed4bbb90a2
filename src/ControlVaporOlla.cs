using UnityEngine;

/// <summary>
/// Has no behaviour; the component only marks the object it sits on.
/// </summary>
public class ControlVaporOlla : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
