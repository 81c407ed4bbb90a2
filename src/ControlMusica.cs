using UnityEngine;

public class ControlMusica : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        // Only logs the parent transform at start.
        Debug.Log(this.transform.parent);
    }
	
	// Update is called once per frame
	void Update () 
	{
    }
}
