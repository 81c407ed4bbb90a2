using UnityEngine;

/// <summary>
/// Objeto que hace que sea persistente entre cambios de escena
/// </summary>
public class ObjetoPersistenteEntreEscenas : MonoBehaviour
{
    void Awake()
    {
        // Keeps the whole GameObject, including its children, when a new scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}
