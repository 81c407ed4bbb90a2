/*
 * Animates its own transform with a HOTween Sequence selected by movSel. The loop count, ease,
 * step duration and optional waits before, between and after the steps all come from fields. Awake
 * starts the motion unless EsperarInicioDelPuzzle is set, and in that case other code has to call
 * AplicarMovimiento. Each builder stores its sequence in sequenceMovimiento so a later
 * AplicarMovimiento can kill it first. The 2Fases variants give the second step its own duration,
 * size and ease instead of mirroring the first. Rotations tween auxAnguloGirar, which
 * ActualizarAnguloGirar copies onto localRotation every update.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
public class MovimientosAutom : MonoBehaviour
{
    public enum Movimiento
    {
        Ninguno = 0,
        Respirar = 1,
        MoverArribaAbajo = 2,
        MoverDerechaIzquierda = 3,
        LineasAleatorias = 4,
        Girar = 5,
        Pendulo = 6,
        Pendulo2Fases = 7,
        MoverArribaAbajo2Fases = 8,
        Respirar2Fases = 9,
    }

    public Movimiento movSel;
    public bool EsperarInicioDelPuzzle;
    /// <summary>
    /// This value goes to Sequence Loops, where -1 repeats forever. LineasAleatorias instead treats
    /// it as a count of remaining hops and decrements it. After those hops it stays at 0, so a
    /// later AplicarMovimiento with that selection schedules nothing.
    /// </summary>
    public int loopsTween = -1;
    public EaseType easeTypeTween = EaseType.EaseOutQuad;
    public float tiempoMovimiento = 1f;
    /// <summary>
    /// This sets the size of each step: 0.02 × factor of scale for Respirar and 0.002 × factor of
    /// position for the moves. It is the range of the random targets for LineasAleatorias and the
    /// degrees for Pendulo, and Girar uses only its sign.
    /// </summary>
    public float factorMovimiento = 1f;
    /// <summary>
    /// Each of the three waits is appended only when it is above zero, so zero or a negative value
    /// adds no interval. Girar uses only the start and end waits.
    /// </summary>
    public float esperaInicioTween;
    public float esperaMedioTween;
    public float esperaFinTween;

    /// <summary>
    /// Only the 2Fases variants read these three fields, for their second step.
    /// </summary>
    public EaseType easeTypeTweenFase2 = EaseType.EaseOutQuad;
    public float tiempoMovimientoFase2 = 1f;
    public float factorMovimientoFase2 = 1f;

    /// <summary>
    /// Only LineasAleatorias reads this array. Index 0 is the wait before the first hop and index 1
    /// the wait before each later one. An array shorter than two throws IndexOutOfRangeException.
    /// </summary>
    public float[] parmetrosFloatAux;

    /// <summary>
    /// Pendulo, Pendulo2Fases and Girar tween this field through its name string, so a rename must
    /// also change those Prop strings.
    /// </summary>
    [HideInInspector]
    public float auxAnguloGirar;
    Sequence sequenceMovimiento;

    // Use this for initialization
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
        // Killing first makes a repeated call replace the current motion rather than stack a
        // second one.
        if (sequenceMovimiento != null)
        {
            sequenceMovimiento.Kill();
        }
        switch (movSel)
        {
            case Movimiento.Ninguno:
                break;
            case Movimiento.Respirar:
                Respirar();
                break;
            case Movimiento.Respirar2Fases:
                Respirar2Fases();
                break;
            case Movimiento.MoverArribaAbajo:
                MoverArribaAbajo();
                break;
            case Movimiento.MoverArribaAbajo2Fases:
                MoverArribaAbajo2Fases();
                break;
            case Movimiento.MoverDerechaIzquierda:
                MoverDerechaIzquierda();
                break;
            case Movimiento.LineasAleatorias:
                LineasAleatorias(parmetrosFloatAux[0], parmetrosFloatAux[1]);
                break;
            case Movimiento.Girar:
                Girar();
                break;
            case Movimiento.Pendulo:
                Pendulo();
                break;
            case Movimiento.Pendulo2Fases:
                Pendulo2Fases();
                break;
            default:
                if (movSel != Movimiento.Ninguno)
                {
                    Debug.LogWarning("*** ERROR *** No hay aciones preparadas para el movimiento " + movSel);
                }
                break;
        }
    }

    void Respirar()
    {
        // With factor 1 and tiempoMovimiento 1, x and y scale grow by 0.02 over 1 s and then
        // shrink by the same amount. Each pass therefore ends at the starting scale, plus any
        // waits.
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localScale", new Vector3(0.02f * factorMovimiento, 0.02f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localScale", new Vector3(-0.02f * factorMovimiento, -0.02f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void Respirar2Fases()
    {
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localScale", new Vector3(0.02f * factorMovimiento, 0.02f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        // Both steps are relative, and this one uses factorMovimientoFase2 with its own sign. One
        // pass changes the scale by 0.02 × (factorMovimiento + factorMovimientoFase2): with 1 and
        // -1 it grows and shrinks back, while with 1 and 1 it grows 0.04 in total.
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimientoFase2, new TweenParms().
            Prop("localScale", new Vector3(0.02f * factorMovimientoFase2, 0.02f * factorMovimientoFase2, 0f), true).
            Ease(easeTypeTweenFase2)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void MoverArribaAbajo()
    {
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        // The object moves up by 0.002 × factor and then down by the same amount, so a negative
        // factor dips first.
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localPosition", new Vector3(0f, 0.002f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localPosition", new Vector3(0f, -0.002f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void MoverArribaAbajo2Fases()
    {
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localPosition", new Vector3(0f, 0.002f * factorMovimiento, 0f), true).
            Ease(easeTypeTween)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        // As in Respirar2Fases, the second step is not mirrored. One pass moves y by 0.002 ×
        // (factorMovimiento + factorMovimientoFase2).
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimientoFase2, new TweenParms().
            Prop("localPosition", new Vector3(0f, 0.002f * factorMovimientoFase2, 0f), true).
            Ease(easeTypeTweenFase2)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void MoverDerechaIzquierda()
    {
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localPosition", new Vector3(0.002f * factorMovimiento, 0f, 0f), true).
            Ease(easeTypeTween)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
            Prop("localPosition", new Vector3(-0.002f * factorMovimiento, 0f, 0f), true).
            Ease(easeTypeTween)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void LineasAleatorias(float esperaPrimerMovimiento, float esperaSiguientesMovimientos)
    {
        // The targets are absolute local positions in [-factor, factor] on x and y around the
        // parent's origin. z is kept from the current position.
        float xDestino = Random.Range(-factorMovimiento, factorMovimiento);
        float yDestino = Random.Range(-factorMovimiento, factorMovimiento);
        float currentZ = transform.localPosition.z;

        // A value of 0 means no hops remain. A negative value is never decremented, so hops go on
        // indefinitely. With 2, the first call schedules a hop and drops it to 1, and the second
        // schedules one and drops it to 0. The third call does nothing, so there are two hops in
        // all.
        if (loopsTween != 0)
        {
            // The sequence plays once. The next hop is chained from OnComplete, which carries the
            // later wait as its single event parameter.
            sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(1));
            sequenceMovimiento.AppendInterval(esperaPrimerMovimiento);
            sequenceMovimiento.Append(HOTween.To(this.transform, tiempoMovimiento, new TweenParms().
                IntId(1).
                Prop("localPosition", new Vector3(xDestino, yDestino, currentZ), false).
                Ease(easeTypeTween).
                OnComplete(ContinuarLineasAleatorias, esperaSiguientesMovimientos)));
            sequenceMovimiento.Play();
        }
        if (loopsTween > 0)
        {
            loopsTween--;
        }
    }

    void ContinuarLineasAleatorias(TweenEvent data)
    {
        if (data != null && data.parms != null)
        {
            float esperaSiguientesMovimientos = (float)data.parms[0];
            // Both waits get the later value, so only the first hop uses parmetrosFloatAux[0].
            LineasAleatorias(esperaSiguientesMovimientos, esperaSiguientesMovimientos);
        }
    }

    void Girar()
    {
        // The spin starts at the current z angle. Each loop turns a full 360 degrees over
        // tiempoMovimiento: positive for a zero or positive factor, negative otherwise. There is
        // no middle wait because this motion has a single step.
        auxAnguloGirar = transform.localRotation.eulerAngles.z;
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("auxAnguloGirar", (360f * Mathf.Sign(factorMovimiento)), true).
            Ease(easeTypeTween).
            OnUpdate(ActualizarAnguloGirar)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void Pendulo()
    {
        auxAnguloGirar = transform.localRotation.eulerAngles.z;
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        // The angle swings factorMovimiento degrees one way and the same amount back. With 20 and
        // tiempoMovimiento 0.5, a pass goes from z to z+20 and back in 1 s, plus any waits.
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("auxAnguloGirar", factorMovimiento, true).
            Ease(easeTypeTween).
            OnUpdate(ActualizarAnguloGirar)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("auxAnguloGirar", -factorMovimiento, true).
            Ease(easeTypeTween).
            OnUpdate(ActualizarAnguloGirar)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    void Pendulo2Fases()
    {
        auxAnguloGirar = transform.localRotation.eulerAngles.z;
        sequenceMovimiento = new Sequence(new SequenceParms().IntId(1).Loops(loopsTween));
        if (esperaInicioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaInicioTween);
        }
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimiento, new TweenParms().
            Prop("auxAnguloGirar", factorMovimiento, true).
            Ease(easeTypeTween).
            OnUpdate(ActualizarAnguloGirar)));
        if (esperaMedioTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaMedioTween);
        }
        // The second swing uses factorMovimientoFase2 with its own sign. With 20 and -20 the pass
        // returns to the start angle, while 20 and -10 leaves it 10 degrees past the start.
        sequenceMovimiento.Append(HOTween.To(this, tiempoMovimientoFase2, new TweenParms().
            Prop("auxAnguloGirar", factorMovimientoFase2, true).
            Ease(easeTypeTweenFase2).
            OnUpdate(ActualizarAnguloGirar)));
        if (esperaFinTween > 0f)
        {
            sequenceMovimiento.AppendInterval(esperaFinTween);
        }
        sequenceMovimiento.Play();
    }

    //Necesario para el hot tween de la rotacion de objetos
    void ActualizarAnguloGirar()
    {
        // Only z is written, so any x or y rotation becomes zero while a spin or swing runs.
        transform.localRotation = Quaternion.Euler(0f, 0f, auxAnguloGirar);
    }
}
