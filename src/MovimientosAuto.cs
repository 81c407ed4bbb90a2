/*
 * Animates its own transform with a HOTween Sequence chosen by movSel: a scale-and-shift pulse, a
 * vertical bob, endless hops to random points, a full spin or a swing. Awake starts the motion
 * unless EsperarInicioDelPuzzle is set, and in that case other code has to call AplicarMovimiento.
 * Each builder stores its sequence in sequenceMovimiento so the next AplicarMovimiento can kill it
 * first. Spins and swings tween the anguloGirar field rather than the transform, and
 * ActualizarAnguloGirar copies that angle onto localRotation on every update.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MovimientosAuto : MonoBehaviour
{
    public enum Movimiento
    {
        Ninguno = 0,
        Respirar = 1,
        MoverArribaAbajo = 2,
        LineasAleatorias = 3,
        Girar = 4,
        Pendulo = 5,

    }
    public Movimiento movSel;
    public bool EsperarInicioDelPuzzle;
    /// <summary>
    /// Its meaning depends on movSel. It is a scale for Respirar and MoverArribaAbajo, where a
    /// negative value reverses the direction, and the hop duration in seconds for LineasAleatorias.
    /// Girar uses only its sign, and Pendulo reads it as the swing in degrees.
    /// </summary>
    public float factorMovimiento = 1f;

    /// <summary>
    /// LineasAleatorias reads three entries: radius, first wait and later waits. Girar and Pendulo
    /// read one, the step duration in seconds. A shorter array throws IndexOutOfRangeException
    /// inside AplicarMovimiento.
    /// </summary>
    public float[] parmetrosFloatAux;

    /// <summary>
    /// When true, easeTypeForzado replaces each builder's default ease, which is Linear for
    /// Respirar, Girar and Pendulo and EaseOutQuad for the others.
    /// </summary>
    public bool forzarEaseType;
    public EaseType easeTypeForzado;
    /// <summary>
    /// Girar and Pendulo tween this field through its name string, so renaming it means changing
    /// those Prop strings too. It is reset from the current rotation whenever either of them
    /// starts.
    /// </summary>
    [HideInInspector]
    public float anguloGirar;
    Sequence sequenceMovimiento;

    void Awake()
    {
        if (!EsperarInicioDelPuzzle)
        {
            AplicarMovimiento();
            return;
        }
    }


    public void AplicarMovimiento()
    {
        // Killing the running sequence first means a second call replaces the current motion
        // instead of stacking another tween on the same transform.
        if (sequenceMovimiento != null)
        {
            sequenceMovimiento.Kill();
        }
        switch (movSel)
        {
            case Movimiento.Ninguno:
                break;
            case Movimiento.Respirar:
                Respirar(factorMovimiento);
                break;
            case Movimiento.MoverArribaAbajo:
                MoverArribaAbajo(factorMovimiento);
                break;
            case Movimiento.LineasAleatorias:
                LineasAleatorias(factorMovimiento, parmetrosFloatAux[0], parmetrosFloatAux[1], parmetrosFloatAux[2]);
                break;
            case Movimiento.Girar:
                Girar(factorMovimiento, parmetrosFloatAux[0]);
                break;
            case Movimiento.Pendulo:
                Pendulo(factorMovimiento, parmetrosFloatAux[0]);
                break;
            default:
                if (movSel != Movimiento.Ninguno)
                {
                    Debug.LogWarning("*** ERROR *** No hay aciones preparadas para el movimiento " + movSel);
                }
                break;
        }

    }

    void Respirar(float factorYDirecionMovimiento)
    {

        EaseType easeParaMovimiento = EaseType.Linear;//* Linear *
        if (forzarEaseType)
        {
            easeParaMovimiento = easeTypeForzado;
        }
        // The two relative steps cancel each other. With factor 2, the object grows 0.02 in x and
        // y and shifts 0.004 left over 2 s, then returns over the next 2 s, and this repeats
        // forever.
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(-1));
        sequenceMovimiento.Append(HOTween.To(this.transform, 2f, new TweenParms().
            Prop("localScale", new Vector3(0.01f * factorYDirecionMovimiento, 0.01f * factorYDirecionMovimiento, 0f), true).
            Prop("localPosition", new Vector3(-0.002f * factorYDirecionMovimiento, 0f, 0f), true).
            Ease(easeParaMovimiento)));
        sequenceMovimiento.Append(HOTween.To(this.transform, 2f, new TweenParms().
            Prop("localScale", new Vector3(-0.01f * factorYDirecionMovimiento, -0.01f * factorYDirecionMovimiento, 0f), true).
            Prop("localPosition", new Vector3(0.002f * factorYDirecionMovimiento, 0f, 0f), true).
            Ease(easeParaMovimiento)));
        sequenceMovimiento.Play();
    }

    void MoverArribaAbajo(float factorYDirecionMovimiento)
    {
        EaseType easeParaMovimiento = EaseType.EaseOutQuad;
        if (forzarEaseType)
        {
            easeParaMovimiento = easeTypeForzado;
        }
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(-1));
        sequenceMovimiento.Append(HOTween.To(this.transform, 1f, new TweenParms().
            Prop("localPosition", new Vector3(0f, -0.002f * factorYDirecionMovimiento, 0f), true).
            Ease(easeParaMovimiento)));
        sequenceMovimiento.Append(HOTween.To(this.transform, 1f, new TweenParms().
            Prop("localPosition", new Vector3(0f, 0.002f * factorYDirecionMovimiento, 0f), true).
            Ease(easeParaMovimiento)));
        sequenceMovimiento.Play();
    }

    void LineasAleatorias(float tiempoMovimiento, float radioMaxMovimiento, float esperaPrimerMovimiento, float esperaSiguientesMovimientos)
    {
        EaseType easeParaMovimiento = EaseType.EaseOutQuad;
        if (forzarEaseType)
        {
            easeParaMovimiento = easeTypeForzado;
        }
        // The target is absolute (relative false), so x and y fall in [-radio, radio] around the
        // parent's origin, not around the current spot. z is kept as it is.
        float xDestino = Random.Range(-radioMaxMovimiento, radioMaxMovimiento);
        float yDestino = Random.Range(-radioMaxMovimiento, radioMaxMovimiento);
        float currentZ = transform.localPosition.z;
        // The sequence plays once. OnComplete starts the next hop and passes time, radius and
        // later wait as event parameters, in the order ContinuarLineasAleatorias reads them.
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(1));
        sequenceMovimiento.AppendInterval(esperaPrimerMovimiento);
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            IntId(1).
            Prop("localPosition", new Vector3(xDestino, yDestino, currentZ), false).
            Ease(easeParaMovimiento).
            OnComplete(ContinuarLineasAleatorias, tiempoMovimiento, radioMaxMovimiento, esperaSiguientesMovimientos)));

        sequenceMovimiento.Play();
    }

    void ContinuarLineasAleatorias(TweenEvent data)
    {
        if (data != null && data.parms != null)
        {
            float tiempoMovimiento = (float)data.parms[0];
            float radioMaxMovimiento = (float)data.parms[1];
            float esperaSiguientesMovimientos = (float)data.parms[2];
            // Both waits get the later value, so only the first hop uses esperaPrimerMovimiento.
            LineasAleatorias(tiempoMovimiento, radioMaxMovimiento, esperaSiguientesMovimientos, esperaSiguientesMovimientos);
        }


    }

    void Girar(float signoMovimiento, float tiempoMovimiento)
    {
        EaseType easeParaMovimiento = EaseType.Linear;
        if (forzarEaseType)
        {
            easeParaMovimiento = easeTypeForzado;
        }
        // Starting at the current z angle keeps the spin continuous. Mathf.Sign gives +1 for zero
        // or positive and -1 for negative, so each loop is one full turn.
        anguloGirar = transform.localRotation.eulerAngles.z;
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(-1));
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("anguloGirar", (360f * Mathf.Sign(signoMovimiento)), true).
            Ease(easeParaMovimiento).
            OnUpdate(ActualizarAnguloGirar)));
        sequenceMovimiento.Play();
    }

    void Pendulo(float gradosMovimiento, float tiempoMovimiento)
    {
        EaseType easeParaMovimiento = EaseType.Linear;
        if (forzarEaseType)
        {
            easeParaMovimiento = easeTypeForzado;
        }
        anguloGirar = transform.localRotation.eulerAngles.z;
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(-1));
        // The angle goes out by gradosMovimiento and then back by the same amount. With 30 and 1
        // s, z goes to z+30 and back in 2 s.
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("anguloGirar", gradosMovimiento, true).
            Ease(easeParaMovimiento).
            OnUpdate(ActualizarAnguloGirar)));
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("anguloGirar", -gradosMovimiento, true).
            Ease(easeParaMovimiento).
            OnUpdate(ActualizarAnguloGirar)));
        sequenceMovimiento.Play();
    }

    //Necesario para el hot tween de la rotacion de objetos
    void ActualizarAnguloGirar()
    {
        // Only z is set, so any x or y rotation becomes zero while a spin or swing runs.
        transform.localRotation = Quaternion.Euler(0f, 0f, anguloGirar);
    }
}
