/*
 * Each frame, rotates this object toward a target angle derived from the local yaw of
 * selectorPuerta. Inside a window of offsetAnguloAbierto either side of anguloHorizontalAbierto,
 * the target's Y angle rises toward 80 as the yaw gets closer; outside the window it is 0. The
 * rotation eases toward the target instead of snapping to it. selectorPuerta must be assigned,
 * because Update reads it with no check.
 */
using UnityEngine;

public class ControlAberturaPuertaRecibidor : MonoBehaviour {

    public GameObject selectorPuerta;
    public float offsetAnguloAbierto = 40.0f;
	public float anguloHorizontalAbierto;
    public float suavizadoRotacion = 1.5f;
    public float anguloCorteHorizontalParaConsiderarNegativos = 180.0f;

    private float anguloSelectorPuerta;
    private float anguloCorrectorAbertura;
    private Quaternion rotacionObjetivo;

	void Start () {
	
	}

	void Update () {
        anguloSelectorPuerta = selectorPuerta.transform.localRotation.eulerAngles.y;
        // eulerAngles.y lies in 0 to 360. Values above the cut, 180 by default, are shifted down
        // by 360, so 350 becomes -10 and angles on either side of zero compare continuously.
        if (anguloSelectorPuerta > anguloCorteHorizontalParaConsiderarNegativos) {
            anguloSelectorPuerta -= 360.0f;
        }

        if (anguloHorizontalAbierto - offsetAnguloAbierto < anguloSelectorPuerta && anguloSelectorPuerta < anguloHorizontalAbierto + offsetAnguloAbierto) { // si se acerca a la puerta se abre un poco
            // Worked example with offset 40: a gap of 5 gives 10, which is clamped to 0, so Y is
            // 80. A gap of 20 gives 40, so Y is 40. A gap of 30 gives 60, which is raised to 80,
            // so Y is 0.
            anguloCorrectorAbertura = Mathf.Abs(anguloSelectorPuerta - anguloHorizontalAbierto) * (80.0f / offsetAnguloAbierto);
            if (anguloCorrectorAbertura < 20.0f) {
                anguloCorrectorAbertura = 0.0f;
            }
            if (anguloCorrectorAbertura > 50.0f) {
                anguloCorrectorAbertura = 80.0f;
            }
            rotacionObjetivo = Quaternion.Euler(270, 80 - anguloCorrectorAbertura, 0);
        }
        else {
            rotacionObjetivo = Quaternion.Euler(270, 0, 0);
        }

        // Each frame covers a fraction of the remaining gap, deltaTime × suavizadoRotacion; at
        // 0.02 s and 1.5 that is 3%. This sets the world rotation, while the selector's rotation
        // is read in local space.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotacionObjetivo, Time.deltaTime * suavizadoRotacion);
    }
}
