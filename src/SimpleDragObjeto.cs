/*
 * Lets a touch pull a scene object into a 2D puzzle view, drag and rotate it there with a shadow
 * copy following it, then snap it onto a matching target shadow or send it back. Start gathers
 * this object's target shadows, builds the shadow copy and subscribes to four gestures. A press
 * saves the scene pose and moves the object into the puzzle layer; pan and rotate move it and test
 * for a match; a release starts the eased return in Update unless it snapped. Snapping runs a
 * timed coroutine, and hiding the last target triggers the finish.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class SimpleDragObjeto : MonoBehaviour
{
    /// <summary>
    /// Layer 9 marks objects currently in the puzzle view. ObjetoDeEscenarioAPuzzle checks it to
    /// tell whether the object has already been moved there.
    /// </summary>
    private int numLayerObjetosPuzzle = 9, numLayerObjetosEscenario;
    /// <summary>
    /// Depth in local space at which a piece rests in the puzzle, both while dragged and once
    /// placed.
    /// </summary>
    private float zDestinoOK=-0.5f;
    public bool comprobarRotacion=true;

    /// <summary>
    /// Copy of this object that follows it during drags as a shadow; its position is what gets
    /// compared against the targets.
    /// </summary>
    private Transform sombraKoObjeto;
    /// <summary>
    /// Active target shadows under Puzzle/Sombras/SombrasOk whose name matches this object's name;
    /// there may be zero, one or several.
    /// </summary>
    private Transform[] sombrasOkObjeto;
    private Transform sombraOkObjeto;
    private Vector3 destinoOk;
    /// <summary>
    /// Set on a snap so the remaining pan updates of the same drag stop moving the piece; it is
    /// cleared at the next pan Began.
    /// </summary>
    private bool forzarFinPan=false;
    public float factorEscalaEscenarioPuzzle=1;
    private bool objetoEstaColocadoOk = false;
    private bool revisarVolverDestinoOk=false;
    private float suavizadoVolverDestinoOk = 6;
    private bool revisarVolverEscenario3D = false;
    /// <summary>
    /// The return speed starts at 0.15 each time and grows every frame in Update, so the trip back
    /// speeds up as it goes.
    /// </summary>
    private float suavizadoVolverEscenario3D, suavizadoInicialVolverEscenario3D = 0.15f;
    private Vector3 posLocalDestinoVolverEscenario3D;
    private Vector3 escenario3D_PosInicial;
    private Quaternion escenario3D_RotacionInicial;
    private Vector3 escenario3D_EscalaInicial;
    private BoxCollider colliderParaRotacionObjeto;


    /// <summary>
    /// Blocks a second press from lifting the object again until a release with no touches left
    /// clears it.
    /// </summary>
    private bool gestoActivo = false;
    private Camera camaraPuzzle;

    private Vector3 panSobreElPrimerToquePositionActualObjeto,
                    panSobreElPrimerToquePositionAnteriorObjeto,
                    panSobreElPrimerToqueWorldDeltaPosition;

    /// <summary>
    /// Scale of the container of scene objects, used to turn world-space drag deltas into local
    /// ones.
    /// </summary>
    private float zoomObjetosEscenario3D;
    private bool reposicionandoPuzzle = false;
    private ControlMoverCamaraEscenario3D controlMoverCamaraEscenario3D;
    private ParticleSystem murcielagos;
    void Awake()
    {
        camaraPuzzle = GameObject.Find("CamaraPuzzle").GetComponent<Camera>();
        controlMoverCamaraEscenario3D = GameObject.Find("CamaraEscenario3D").GetComponent<ControlMoverCamaraEscenario3D>();        
    }

    void Start()
    {
        // Only the x scale is read, so the container is assumed to be scaled evenly.
        zoomObjetosEscenario3D = GameObject.Find("Puzzle/Objetos/ObjetosEscenario3D").transform.localScale.x;
        int contSombrasOkObjeto = 0;
        // The same filter runs twice, first to size the array and then to fill it, so both loops
        // must keep the same condition.
        foreach (Transform sombraOkActual in GameObject.Find("Puzzle/Sombras/SombrasOk").transform)
        {
            if (sombraOkActual.gameObject.name == name && sombraOkActual.gameObject.activeSelf)
            {
                contSombrasOkObjeto++;
            }
        }
        sombrasOkObjeto = new Transform[contSombrasOkObjeto];
        contSombrasOkObjeto = 0;
        foreach (Transform sombraOkActual in GameObject.Find("Puzzle/Sombras/SombrasOk").transform)
        {
            if (sombraOkActual.gameObject.name == name && sombraOkActual.gameObject.activeSelf)
            {
                sombrasOkObjeto[contSombrasOkObjeto]=sombraOkActual;
                contSombrasOkObjeto++;
            }
        }

        // The shadow must exist and sit under the piece before ComprobarPiezaPosOk reads its
        // position, and murcielagos must be found first because a snap here plays it. A piece that
        // starts on its target snaps at startup.
        GenerarSombraKoObjeto();        
        ColocarSombraKoObjetoRespectoContenedorObjetosOk();
        murcielagos = GameObject.Find("Murcielagos").GetComponent<ParticleSystem>();
        ComprobarPiezaPosOk();
        // The shadow is only shown during drags and rotations; it starts hidden.
        sombraKoObjeto.gameObject.SetActive(false);

        GetComponent<PressGesture>().StateChanged += onPress;
        GetComponent<ReleaseGesture>().StateChanged += onRelease;
        GetComponent<SimplePanGesture>().StateChanged += SimplePanOnStateChanged;
        GetComponent<SimpleRotateGesture>().StateChanged += onSimpleRotateStateChanged;

        // The extra collider starts at zero size and is enlarged only during a pan.
        colliderParaRotacionObjeto = gameObject.AddComponent<BoxCollider>();
        colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
    }

    private void GenerarSombraKoObjeto()
    {
        // The clone copies this object with all its components and children, its script included.
        GameObject sombraKoObjetoAux = Instantiate(gameObject);
        sombraKoObjeto = sombraKoObjetoAux.transform;
        sombraKoObjeto.parent = GameObject.Find("Puzzle/Sombras/SombrasKo").transform;
        Component[] componentsAEliminar = sombraKoObjetoAux.GetComponents<Component>();

        foreach(Component componentActual in componentsAEliminar)
        {
            // Every component except the Transform is removed from the clone's root, so it cannot
            // react to gestures itself. Children keep their components, but their material is
            // replaced below.
            if(componentActual.GetType().ToString()!="UnityEngine.Transform")
            {

                Destroy(componentActual);
            }
        }


        sombraKoObjetoAux.layer = numLayerObjetosPuzzle;

        foreach (Transform hijosSombraKoObjetoActual in sombraKoObjetoAux.transform)
        {
            hijosSombraKoObjetoActual.gameObject.layer = numLayerObjetosPuzzle;
            // Each direct child needs a Renderer; a child without one makes this line throw.
            hijosSombraKoObjetoActual.GetComponent<Renderer>().material = Resources.Load("Materials/sombrasKo") as Material;
        }


        sombraKoObjeto.localPosition = new Vector3(0, 0, 0);
        sombraKoObjeto.rotation = Quaternion.Euler(0, 0, 0);
        // 0.19 is the same scale a piece gets in the puzzle view, so the shadow matches the
        // dragged piece's size.
        sombraKoObjeto.localScale = new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle);
    }

    private void ColocarSombraKoObjetoRespectoContenedorObjetosOk()
    {
        // The shadow copies the piece's local x and y but stays at z 0, in the shadow container's
        // own space.
        sombraKoObjeto.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }


    void Update()
    {
        // Once placed, the piece is eased towards destinoOk and its target shadow is kept under
        // it. Vector3 equality in Unity allows a tiny tolerance, so the test can end the easing.
        if (objetoEstaColocadoOk)
        {
            if(revisarVolverDestinoOk)
            {
                transform.localPosition = Vector3.Slerp(transform.localPosition, destinoOk, Time.deltaTime * suavizadoVolverDestinoOk);
                sombraOkObjeto.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
                if(transform.localPosition==destinoOk)
                {
                    revisarVolverDestinoOk = false;
                }
            }
            
        }
        if (revisarVolverEscenario3D)
        {
            // Vector3.Slerp clamps its factor to 1. At 60 fps the first factor is about 0.15/60 =
            // 0.0025, and the speed then grows by about 11.7% a frame.
            transform.localPosition = Vector3.Slerp(transform.localPosition, posLocalDestinoVolverEscenario3D, Time.deltaTime * suavizadoVolverEscenario3D);
            suavizadoVolverEscenario3D = suavizadoVolverEscenario3D + suavizadoVolverEscenario3D * 7 * Time.deltaTime;
            // Within 0.01 units of the drop point the piece jumps back to the saved scene pose and
            // layer, and camera movement is unlocked.
            if (Vector3.Distance(transform.localPosition, posLocalDestinoVolverEscenario3D) < 0.01f)
            {
                // The saved position is a world position, while rotation and scale are local
                // values, matching how they were stored.
                transform.position = escenario3D_PosInicial;
                transform.localRotation = escenario3D_RotacionInicial;
                transform.localScale = escenario3D_EscalaInicial;
                gameObject.layer = numLayerObjetosEscenario;
                foreach (Transform childTransform in transform)
                {
                    childTransform.gameObject.layer = numLayerObjetosEscenario;
                }

                controlMoverCamaraEscenario3D.liberarBloqueoMovimientoEnEscenario3D(0);
                ReposicionarPuzzleModoBuscarObjetos();
                revisarVolverEscenario3D = false;
            }
        }
    }

    private void onPress(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        PressGesture pressGesture = (PressGesture)sender;
        
        // Acts only on recognition while no gesture is active. A press during the trip back
        // cancels it and keeps the piece in the puzzle; otherwise the piece is pulled from the
        // scene.
        if (gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Recognized&&!gestoActivo)
        {
            gestoActivo = true;
            if (revisarVolverEscenario3D)
            {
                revisarVolverEscenario3D = false;
                sombraKoObjeto.gameObject.SetActive(true);
                ColocarSombraKoObjetoRespectoContenedorObjetosOk();
            }
            else
            {
                ObjetoDeEscenarioAPuzzle(pressGesture.ScreenPosition);
            }
            
        }
    }
    private void onRelease(object sender, GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        ReleaseGesture releaseGesture = (ReleaseGesture)sender;
        // Only the release of the last remaining touch ends the gesture, so lifting one finger of
        // several does nothing.
        if (gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Recognized && releaseGesture.ActiveTouches.Count==0)
        {            
            ObjetoDePuzzleAEscenario();
            gestoActivo = false;
        }
    }


    private void SimplePanOnStateChanged(object sender, GestureStateChangeEventArgs e)
    {
        switch (e.State)
        {
            case Gesture.GestureState.Began:
            case Gesture.GestureState.Changed:
                SimplePanGesture panGesture = (SimplePanGesture)sender;
                if(e.State==Gesture.GestureState.Began)
                {
                    forzarFinPan = false;
                    // While panning, the collider is enlarged to 20 by 20, so touches stay on the
                    // piece as it moves; it shrinks back to zero when the pan ends or fails.
                    colliderParaRotacionObjeto.size= new Vector3(20, 20, 0.01f);
                }
                

                panSobreElPrimerToquePositionActualObjeto = panGesture.ActiveTouches[0].Position;
                panSobreElPrimerToquePositionAnteriorObjeto = panGesture.ActiveTouches[0].PreviousPosition;

                

                // Both touch points are projected through the puzzle camera at the same depth, so
                // their difference is the world-space movement of the first touch over the last
                // frame.
                panSobreElPrimerToqueWorldDeltaPosition = camaraPuzzle.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionActualObjeto.x, panSobreElPrimerToquePositionActualObjeto.y, 0))
                                            - camaraPuzzle.ScreenToWorldPoint(new Vector3(panSobreElPrimerToquePositionAnteriorObjeto.x, panSobreElPrimerToquePositionAnteriorObjeto.y, 0));
                if(!forzarFinPan)
                {
                    // Dividing by the container scale turns the world delta into local units: with
                    // a scale of 2, a world move of 0.2 moves the piece 0.1.
                    transform.localPosition = transform.localPosition + panSobreElPrimerToqueWorldDeltaPosition/ zoomObjetosEscenario3D;
                    if (objetoEstaColocadoOk)
                    {                        
                        // A placed piece can still be dragged, and each move restarts the easing
                        // back to destinoOk in Update; the target shadow follows it.
                        revisarVolverDestinoOk = true;
                        sombraOkObjeto.localPosition= new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
                    }
                    else
                    {
                        // While not yet placed, every move updates the shadow and tests for a
                        // match, which may snap the piece during the drag.
                        if(!reposicionandoPuzzle)
                        {
                            sombraKoObjeto.gameObject.SetActive(true);
                            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
                            ComprobarPiezaPosOk();
                        }

                    }
                }
                

                break;
            case Gesture.GestureState.Ended:
            case Gesture.GestureState.Failed:
                sombraKoObjeto.gameObject.SetActive(false);
                colliderParaRotacionObjeto.size = new Vector3(0, 0, 0);
                break;
        }
    }

    private void onSimpleRotateStateChanged(object sender, GestureStateChangeEventArgs e)
    {
        switch (e.State)
        {
            case Gesture.GestureState.Began:
            case Gesture.GestureState.Changed:
                // Placed pieces can't be rotated.
                if (!objetoEstaColocadoOk)
                {
                    SimpleRotateGesture simpleRotateGesture = (SimpleRotateGesture)sender;

                    if (!reposicionandoPuzzle)
                    {
                        sombraKoObjeto.gameObject.SetActive(true);                        
                        // Changes of 0.01 degrees or less are ignored, which skips the match test
                        // on jitter.
                        if (Mathf.Abs(simpleRotateGesture.DeltaRotation) > 0.01f)
                        {
                            // The piece turns in place about the world z axis, and the shadow
                            // copies its local rotation so the angle check compares the same
                            // values.
                            transform.RotateAround(transform.position, Vector3.forward, simpleRotateGesture.DeltaRotation);                            
                            sombraKoObjeto.localRotation = transform.localRotation;
                            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
                            ComprobarPiezaPosOk();
                        }
                    }
                }

                break;
        }
    }

    private void ObjetoDeEscenarioAPuzzle(Vector2 posDelToqueEnPantalla)
    {
        // Runs only for a piece not yet in the puzzle layer, so a piece already in the puzzle
        // isn't lifted again.
        if (gameObject.layer != numLayerObjetosPuzzle)
        {
            controlMoverCamaraEscenario3D.bloquearMovimientoEnEscenario3D();
            // This saved pose is what Update restores when the piece returns to the scene.
            escenario3D_PosInicial = transform.position;
            escenario3D_RotacionInicial = transform.localRotation;
            escenario3D_EscalaInicial = transform.localScale;
            gameObject.layer = numLayerObjetosPuzzle;
            foreach (Transform childTransform in transform)
            {
                childTransform.gameObject.layer = numLayerObjetosPuzzle;
            }
            // The piece is placed at the touch point as seen through the puzzle camera. The point
            // without the lift becomes the return target, and the piece itself sits 0.02 times the
            // scale factor higher.
            transform.position = camaraPuzzle.ScreenToWorldPoint(new Vector3(posDelToqueEnPantalla.x, posDelToqueEnPantalla.y, 0));
            posLocalDestinoVolverEscenario3D = new Vector3(transform.localPosition.x, transform.localPosition.y, zDestinoOK);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.02f * factorEscalaEscenarioPuzzle, zDestinoOK);
            transform.rotation = Quaternion.Euler(0, 0, 0);
            transform.localScale = new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle);
            
            sombraKoObjeto.gameObject.SetActive(true);
            ColocarSombraKoObjetoRespectoContenedorObjetosOk();
            sombraKoObjeto.rotation=transform.rotation;
            ReposicionarPuzzleModoColocarObjetos();

        }        
    }

    private void ReposicionarPuzzleModoColocarObjetos()
    {
        Transform sombras = GameObject.Find("Puzzle/Sombras").transform;
        // HOTween moves the shadows container to a fixed spot over 1.2 seconds with ease-in-out.
        HOTween.To(sombras, 1.2f, new TweenParms()
                            .Prop("localPosition", new Vector3(-0.18f, -0.33f, 0))      // Tween the position
                            .Ease(EaseType.EaseInOutQuad));
    }

    private void ActualizarSombra()
    {
        ColocarSombraKoObjetoRespectoContenedorObjetosOk();
        sombraKoObjeto.rotation = transform.rotation;
    }
    private void ReposicionarPuzzleModoBuscarObjetos()
    {
    }

    private void ObjetoDePuzzleAEscenario()
    {
        // A placed piece stays in the puzzle; only pieces that are not placed start the trip back.
        if (!objetoEstaColocadoOk)
        {
            suavizadoVolverEscenario3D = suavizadoInicialVolverEscenario3D;            
            sombraKoObjeto.gameObject.SetActive(false);
            revisarVolverEscenario3D = true;                     
        }
    }


    private void ComprobarPiezaPosOk()
    {
        if (sombrasOkObjeto.Length>0)
        {
            // Matching only runs when the targets' parent has an x scale of exactly 1.3; at any
            // other scale nothing can snap.
            if (sombrasOkObjeto[0].parent.localScale.x == 1.3f)
            {                    
                // The loop stops at the first match, and once sombraOkObjeto is set, later calls
                // skip the loop, so a piece snaps only once.
                for (int i = 0; i < sombrasOkObjeto.Length && sombraOkObjeto == null; i++)
                {
                    // A match needs the shadow within 0.003 local units of an active target and,
                    // when rotation is checked, under 12 degrees from its rotation.
                    if (sombrasOkObjeto[i].gameObject.activeSelf && Vector3.Distance(sombraKoObjeto.localPosition, sombrasOkObjeto[i].localPosition) < 0.003f)
                    {                            
                        if (Quaternion.Angle(sombrasOkObjeto[i].localRotation, sombraKoObjeto.localRotation) < 12 || !comprobarRotacion)
                        {
                            sombraOkObjeto = sombrasOkObjeto[i];
                            destinoOk = new Vector3(sombraOkObjeto.localPosition.x, sombraOkObjeto.localPosition.y, zDestinoOK);
                            transform.localPosition = destinoOk;
                            if(comprobarRotacion)
                            {
                                transform.localRotation = sombraOkObjeto.localRotation;
                            }
                            // Setting parent keeps the world pose, so the local position set above
                            // is recomputed for ObjetosOk; the later easing in Update moves it to
                            // destinoOk in that space.
                            transform.parent = GameObject.Find("Puzzle/Objetos/ObjetosOk").transform;
                            sombraKoObjeto.localPosition = sombraOkObjeto.localPosition;
                            if (comprobarRotacion)
                            {
                                sombraKoObjeto.localRotation = sombraOkObjeto.localRotation;
                            }
                            objetoEstaColocadoOk = true;
                            // A match can happen during a pan, and this flag stops the rest of
                            // that drag from pulling the piece off its target.
                            forzarFinPan = true;                            
                            sombraKoObjeto.gameObject.SetActive(false);
                            GameObject.Find("Sonidos/PiezaOk").GetComponent<AudioSource>().Play();
                            OcultarSombraOk();
                            // Finish sequence: sound, hidden target and bat burst now, then the
                            // timed steps in the coroutine.
                            StartCoroutine(ProgramarColocarOk());
                        }

                    }
                }
                    

            }
        }
        
    }

    private void OcultarSombraOk()
    {
        // The particles play at the target's world position before it is hidden.
        murcielagos.transform.position = sombraOkObjeto.position;
        murcielagos.Play();
        // The hidden target also marks this piece as placed for the finish count in
        // ComprobarFinPuzzle.
        sombraOkObjeto.gameObject.SetActive(false);
    }

    /// <summary>
    /// After one second the scale tween starts, 0.5 seconds later the easing to destinoOk begins,
    /// and 0.5 seconds after that camera movement is unlocked, two seconds in total.
    /// </summary>
    IEnumerator ProgramarColocarOk()
    {
        yield return new WaitForSeconds(1);
        AdaptarTamanoColocadoOk();
        yield return new WaitForSeconds(0.5f);
        revisarVolverDestinoOk = true;
        yield return new WaitForSeconds(0.5f);        
        controlMoverCamaraEscenario3D.liberarBloqueoMovimientoEnEscenario3D(0);
        ReposicionarPuzzleModoBuscarObjetos();
    }

    private void AdaptarTamanoColocadoOk()
    {        
        // After the one-second ease-out tween, HOTween calls ComprobarFinPuzzle, so the finish is
        // checked once for each placed piece.
        HOTween.To(transform, 1f, new TweenParms()
                            .Prop("localScale", new Vector3(0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle, 0.19f * factorEscalaEscenarioPuzzle))      
                            .Ease(EaseType.EaseOutQuad).OnComplete(new TweenDelegate.TweenCallback(ComprobarFinPuzzle)));
    }

    void ComprobarFinPuzzle()
    {
        int contadorObjetos = 0;
        // Every placed piece hides its target, so no active children left under SombrasOk means
        // the puzzle is done.
        foreach (Transform sombraOkActual in GameObject.Find("Puzzle/Sombras/SombrasOk").transform)
        {
            if (sombraOkActual.gameObject.activeSelf)
            {
                contadorObjetos++;
            }
        }
        if(contadorObjetos==0)
        {
            GameObject.Find("Sonidos/Ambiente").GetComponent<AudioSource>().Stop();
            GameObject.Find("Sonidos/PuzzleOk").GetComponent<AudioSource>().Play();
            // The completion notice is found by name among the children of _tmpMaqueta and
            // switched on.
            foreach (Transform objetoTmpActual in GameObject.Find("_tmpMaqueta").transform)
            {
                if (objetoTmpActual.gameObject.name == "AvisoTmpNivelCompletado")
                {
                    objetoTmpActual.gameObject.SetActive(true);
                }
            }
        }
    }
    
}
