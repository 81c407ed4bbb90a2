/*
 * Replaces the object's Renderer material with newMaterialRef once, at Start.
 */
using UnityEngine;

public class TmpPruebasCambioMaterial : MonoBehaviour
{
    public Material newMaterialRef;

    void Start()
    {
        GetComponent<Renderer>().material = newMaterialRef;
    }
}
