/*
 * Opens and closes the animated drawers, doors, cushions and book groups of the current room, and
 * toggles appliance and lamp effects, in response to AccionEn. At most one zone counts as open. A
 * request for another zone is parked in datosZonaPendienteAbrir, the open one is closed through
 * CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir, and FinCerrarYRevisarSiHayZonaPendienteAbrir
 * then opens the parked one. Per-zone target poses and durations come from lookup tables chosen by
 * the scene name from GestorPartida. Every zone tween carries id 2, so killing that id stops
 * whatever open or close animation is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// A Camera must be on the same GameObject, because ZonaVisible calls GetComponent&lt;Camera&gt;()
/// on it to decide how fast a zone closes.
/// </summary>
public class ControlZonasDinamicas : MonoBehaviour {
	
	/// <summary>
	/// One zone action. zona is the Transform to animate, or null for a plain on/off toggle.
	/// tipoZona picks the branch: "cajon", "puerta", "cojin" or a cambiarEstado... name. The first
	/// vector is the target localPosition for cajon and cojin, or the target Euler angles for
	/// puerta. The second vector holds Euler angles and is only read for cojin.
	/// </summary>
	struct DatosAbrirCerrarZona{
		public Transform zona;
		public float duracionTween;
		public string tipoZona;
		public Vector3 valorFinalPropiedadModificar;
		public Vector3 valorFinalPropiedad2Modificar;
	}


	/// <summary>
	/// Zone treated as open. It is set as soon as an opening tween starts, not when it ends, and is
	/// cleared only in FinCerrarYRevisarSiHayZonaPendienteAbrir, so it still holds a zone while
	/// that zone is closing.
	/// </summary>
	Transform zonaAbierta;
	/// <summary>
	/// True from the first line of a close until its finish routine runs. While it is set, AccionEn
	/// only parks new requests and the cushion timer does nothing.
	/// </summary>
	bool cerrandoZonaAbierta;
	/// <summary>
	/// Single-slot queue in which zona == null means empty. A second request made before the slot
	/// is consumed overwrites the first, so only the latest click is opened.
	/// </summary>
	DatosAbrirCerrarZona datosZonaPendienteAbrir;
	/// <summary>
	/// The automatic close of the last cushion opened. Opening a cushion again replaces it.
	/// </summary>
	Coroutine cerrarCojinProgramado;

	
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Resets the zone system for a freshly loaded scene or save. It drops any queued open, shuts
	/// the open zone without animation, hides all object holders, reopens the zone recorded in the
	/// save and sets the dishwasher foam to its saved state.
	/// </summary>
	public void InicializarZonasDinamicas(){
		// Emptied before the forced close so that the finish routine, which runs synchronously
		// here, finds nothing to open afterwards.
		datosZonaPendienteAbrir.zona=null;
		datosZonaPendienteAbrir.duracionTween=0;
		datosZonaPendienteAbrir.tipoZona=string.Empty;
		datosZonaPendienteAbrir.valorFinalPropiedadModificar=Vector3.zero;
		datosZonaPendienteAbrir.valorFinalPropiedad2Modificar=Vector3.zero;

		// Passing true makes the close duration 0, so the zone snaps to its closed pose and the
		// finish routine runs inside this call, leaving zonaAbierta null before the save is
		// restored.
		if(zonaAbierta!=null)
			CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir(zonaAbierta,true);

		//CONTROL ZONAS DINAMICAS-CAJONES
		//_ObjetosCajones -> a OFF
		GameObject contenedorObjetosCajon=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCajones");
		// Each child is the object holder of one zone, found later by the zone's name when it
		// opens. All start hidden and are shown only while their zone is open; a missing container
		// is simply skipped.
		if(contenedorObjetosCajon!=null){
			foreach (Transform child in contenedorObjetosCajon.transform){
				child.gameObject.SetActive(false);
			}
		}

		//CONTROL ZONAS DINAMICAS-PUERTAS
		//_ObjetosPuertas -> a OFF
		GameObject contenedorObjetosPuerta=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosPuertas");
		if(contenedorObjetosPuerta!=null){
			foreach (Transform child in contenedorObjetosPuerta.transform){
				child.gameObject.SetActive(false);
			}
		}

		//CONTROL ZONAS DINAMICAS-COJINES
		//_ObjetosCojines -> a OFF
		GameObject contenedorObjetosCojines=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCojines");
		if(contenedorObjetosCojines!=null){
			foreach (Transform child in contenedorObjetosCojines.transform){
				child.gameObject.SetActive(false);
			}
		}


		// Holds the saved open-zone name and dishwasher state read below.
		DatosPuzzle dp=GameObject.Find("/ZonaObjetos/Puzzle").GetComponent<DatosPuzzle>();

		
		//CONTROL ZONAS DINAMICAS ACTIVIDAD ELECTRODOMESTICOS (PARA LA CARGA DE PARTIDA) -> NEC
		GameObject zonaDinamica=null;
		// Because the forced close above left zonaAbierta null, AccionEn opens the saved zone
		// directly with its normal opening animation and sound; an OnOff name would instead toggle
		// its effect.
		if(dp.zonaDinamicaAbierta!=string.Empty){//El nombre de la zona dinámica está grabado en el slot
			// búsqueda recursiva
			zonaDinamica=GameObject.Find("/Escenario3D/Escenario/_ZonasDinamicas/"+dp.zonaDinamicaAbierta);
			
			if(zonaDinamica!=null){
				AccionEn(zonaDinamica.transform);
			}
			else{
				Debug.LogError("*** error *** Al inicializar la zona activa abierta, no se ha encontrado /Escenario3D/Escenario/_ZonasDinamicas/"+dp.zonaDinamicaAbierta);
			}
		}

		// The foam is set from the save rather than toggled, so its particles and sound match
		// lavaplatosOn whatever state the scene was in. The block is skipped when the Efectos
		// object or its EspumaLavaplatos child is absent.
		if(GameObject.Find("/Escenario3D/Escenario/Efectos")!=null && GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("EspumaLavaplatos") != null) {
			GameObject lavaplatosEfecto=GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("EspumaLavaplatos").gameObject;
			if(dp.lavaplatosOn){
				lavaplatosEfecto.GetComponent<ParticleSystem>().Play();
				lavaplatosEfecto.GetComponent<AudioSource>().Play();
			}
			else{
				lavaplatosEfecto.GetComponent<ParticleSystem>().Stop();
				lavaplatosEfecto.GetComponent<AudioSource>().Stop();
			}
		}
	}

	/// <summary>
	/// Entry point for a click on a zone. A click on the open zone closes it, and a click on an
	/// animated zone queues it and closes the open one first. A click on an OnOff zone, whose data
	/// has zona null, toggles its effect right away without touching the open zone.
	/// </summary>
	public void AccionEn(Transform zonaSel){
		// Compared against zonaAbierta, which is still set while a close is running, so clicking
		// the zone again mid-close kills that tween and starts a new close of the same zone.
		if(zonaAbierta==zonaSel){
			// The queue is emptied so nothing reopens after this close, and the close runs at the
			// zone's normal speed, since the rushed 0.03 s close only applies when something is
			// queued.
			datosZonaPendienteAbrir.zona=null;
			datosZonaPendienteAbrir.duracionTween=0;
			datosZonaPendienteAbrir.tipoZona=string.Empty;
			datosZonaPendienteAbrir.valorFinalPropiedadModificar=Vector3.zero;
			datosZonaPendienteAbrir.valorFinalPropiedad2Modificar=Vector3.zero;

			CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir(zonaSel);
			return;
		}

		// Returns zona null for toggles, for zones missing from the table and for unknown scenes;
		// all of these fall to the switch below.
		DatosAbrirCerrarZona datosAbrirZona=ObtenerDatosAbrir(zonaSel);
		
		//Se está ejecutando una de las animaciones en otro objeto, hago un mini-pool y se abrirá cuando cierre
		//el actualmente abierto, se mira en la función FinCerrarYRevisarSiHayZonaPendienteAbrir()
		if(datosAbrirZona.zona!=null){
			// Stored before any close starts, because the close reads this slot to pick its rushed
			// duration and its finish routine opens it.
			datosZonaPendienteAbrir=datosAbrirZona;
			
			//Si ya no está la anterior en proceso de cerrar, es el caso en que se le denotó y todavía no me he enterado/ejecutado
			if(!cerrandoZonaAbierta){
				// With nothing open the queued zone opens at once. Otherwise the finish routine of
				// this close opens it, possibly within this same call when the close has duration
				// 0.
				if(zonaAbierta!=null)
					CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir(zonaAbierta);
				else
					AbrirZonaPendienteAbrir();
			}
			else{
				//La que estaba abierta se está cerrando, no abro esta hasta que acabe, basta con haberlo programado
				//en datosZonaPendienteAbrir anteriormente
			}
		}
		else{//tipo zona es: sABC o sIE
			// Toggle actions. Each finds its effect object by a fixed scene path and flips it, and
			// the new state then picks the On or Off click sound.
			switch(datosAbrirZona.tipoZona){
				
			case "cambiarEstadoCampana":
				GameObject campanaLuzEfecto=GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("CampanaLuz").gameObject;

				campanaLuzEfecto.SetActive(!campanaLuzEfecto.activeSelf);
				
				SonidoOnOff(campanaLuzEfecto.activeSelf);
				break;
			case "cambiarEstadoHorno":
				GameObject hornoLuzEfecto=GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("HornoLuz").gameObject;

				hornoLuzEfecto.SetActive(!hornoLuzEfecto.activeSelf);

				// The oven's outer light is shown through the alpha of its renderer's material:
				// 1.0 when on, 0.2 when off, keeping the other colour channels.
				Transform hornoLuzExt=GameObject.Find("/Escenario3D/Escenario/_ZonasDinamicas/horno-puerta").transform.Find("HornoLuzExt");
				Color matColor=hornoLuzExt.GetComponent<Renderer>().material.color;
				if(hornoLuzEfecto.activeSelf){
					matColor.a=1.0f;
				}
				else{
					matColor.a=0.2f;
				}
				hornoLuzExt.GetComponent<Renderer>().material.color=matColor;

				SonidoOnOff(hornoLuzEfecto.activeSelf);
				break;
			// Each burner toggles its own child under EncimeraFuego, so the three are independent.
			case "cambiarEstadoEncimera1":
				GameObject encimera1Efecto=GameObject.Find("/Escenario3D/Escenario/Efectos/EncimeraFuego").transform.Find("EncimeraFuego1").gameObject;

				encimera1Efecto.SetActive(!encimera1Efecto.activeSelf);

				SonidoOnOff(encimera1Efecto.activeSelf);
				break;
			case "cambiarEstadoEncimera2":
				GameObject encimera2Efecto=GameObject.Find("/Escenario3D/Escenario/Efectos/EncimeraFuego").transform.Find("EncimeraFuego2").gameObject;

				encimera2Efecto.SetActive(!encimera2Efecto.activeSelf);

				SonidoOnOff(encimera2Efecto.activeSelf);
				break;
			case "cambiarEstadoEncimera3":
				GameObject encimera3Efecto=GameObject.Find("/Escenario3D/Escenario/Efectos/EncimeraFuego").transform.Find("EncimeraFuego3").gameObject;

				encimera3Efecto.SetActive(!encimera3Efecto.activeSelf);

				SonidoOnOff(encimera3Efecto.activeSelf);
				break;
			case "cambiarEstadoGrifo":
				GameObject grifoAguaEfecto=GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("AguaGrifo").gameObject;

				// Tap and dishwasher use the particle system's isPlaying as their state and start
				// or stop its AudioSource together with it; they play no On/Off click.
				if(grifoAguaEfecto.GetComponent<ParticleSystem>().isPlaying){
					grifoAguaEfecto.GetComponent<ParticleSystem>().Stop();
					grifoAguaEfecto.GetComponent<AudioSource>().Stop();
				}
				else{
					grifoAguaEfecto.GetComponent<ParticleSystem>().Play();
					grifoAguaEfecto.GetComponent<AudioSource>().Play();
				}
				break;
			case "cambiarEstadoLavaplatos":
				GameObject lavaplatosEfecto=GameObject.Find("/Escenario3D/Escenario/Efectos").transform.Find("EspumaLavaplatos").gameObject;

				if(lavaplatosEfecto.GetComponent<ParticleSystem>().isPlaying){
					lavaplatosEfecto.GetComponent<ParticleSystem>().Stop();
					lavaplatosEfecto.GetComponent<AudioSource>().Stop();
				}
				else{
					lavaplatosEfecto.GetComponent<ParticleSystem>().Play();
					lavaplatosEfecto.GetComponent<AudioSource>().Play();
				}
				break;
			case "cambiarEstadoLamparaMesaCocina":
				// Room lamps toggle only when CalidadVisual.lucesHabitacionesActivas is set;
				// otherwise the click does nothing and plays no sound.
				if(CalidadVisual.lucesHabitacionesActivas){
					GameObject lamparaMesa=GameObject.Find("/Escenario3D/Escenario/kitchen-lights-dinamic").transform.Find("luz-lamapara-mesa").gameObject;

					// Only the Light component is enabled or disabled; its GameObject stays
					// active.
					lamparaMesa.GetComponent<Light>().enabled=!lamparaMesa.GetComponent<Light>().enabled;

					SonidoOnOff(lamparaMesa.GetComponent<Light>().enabled);
				}
				break;
			case "cambiarEstadoLamparaEscritorio":
				if(CalidadVisual.lucesHabitacionesActivas){
					GameObject lamparaMesa=GameObject.Find("/Escenario3D/Escenario/bedroom_lights_dinamic").transform.Find("luz-lamapara-mesa").gameObject;

					lamparaMesa.GetComponent<Light>().enabled=!lamparaMesa.GetComponent<Light>().enabled;

					SonidoOnOff(lamparaMesa.GetComponent<Light>().enabled);
				}
				break;
			case "cambiarEstadoLamparaMesilla":
				if(CalidadVisual.lucesHabitacionesActivas){
					GameObject lamparaMesilla=GameObject.Find("/Escenario3D/Escenario/bedroom_lights_dinamic").transform.Find("luz-lampara-mesilla").gameObject;

					lamparaMesilla.GetComponent<Light>().enabled=!lamparaMesilla.GetComponent<Light>().enabled;

					SonidoOnOff(lamparaMesilla.GetComponent<Light>().enabled);
				}
				break;
			case "cambiarEstadoLamparaMesaComedor":
				if(CalidadVisual.lucesHabitacionesActivas){
					// Same child name as in the kitchen and bedroom cases; only the parent object
					// differs per room.
					GameObject lamparaMesa=GameObject.Find("/Escenario3D/Escenario/luz_comedor_dinamic").transform.Find("luz-lamapara-mesa").gameObject;

                    lamparaMesa.GetComponent<Light>().enabled =! lamparaMesa.GetComponent<Light> ().enabled;

					SonidoOnOff(lamparaMesa.GetComponent<Light>().enabled);
				}
				break;
			case "cambiarEstadoLamparaMesillaComedor":
				if(CalidadVisual.lucesHabitacionesActivas){ 
					GameObject lamparaMesilla=GameObject.Find("/Escenario3D/Escenario/luz_comedor_dinamic") .transform.Find("luz-lampara-mesilla").gameObject;

					lamparaMesilla.GetComponent<Light>().enabled=!lamparaMesilla.GetComponent<Light>().enabled;

					SonidoOnOff(lamparaMesilla.GetComponent<Light>().enabled);
				}
				break;
			default:
				// Reached by zones with no table entry, including every zone when the scene name
				// matches none of the three rooms.
				Debug.Log("..$$.. falta comprobar (si las hay) otro tipo de acciones p.ej dar la luz, el agua del grifo...");
				break;
			}
		}
	}

	/// <summary>
	/// Plays the shared On or Off click from the Sonidos object, where encendido is the state after
	/// the toggle.
	/// </summary>
	void SonidoOnOff(bool encendido){
		if(encendido)
			GameObject.Find("Sonidos/On").GetComponent<AudioSource>().Play();
		else
			GameObject.Find("Sonidos/Off").GetComponent<AudioSource>().Play();
	}
	
	/////////////////////
	//
	//ANIMACIONES ABRIR
	void AbrirZonaPendienteAbrir(){
		// Opens the zone in the queue slot. Each branch shows the zone's object holder, plays an
		// opening sound where it has one, and starts a tween with id 2 towards the table's open
		// pose; the slot is then moved into zonaAbierta. Callers must have filled the slot with a
		// non-null zona, since its name is read in every animated branch.
		switch(datosZonaPendienteAbrir.tipoZona){
		case "cajon":
			Transform objetosCajon=null;
			GameObject contenedorObjetosCajon=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCajones");
			if(contenedorObjetosCajon!=null){
				// The holder is the child with the same name as the zone. It may be missing, and
				// then nothing is shown or moved.
				objetosCajon=contenedorObjetosCajon.transform.Find(datosZonaPendienteAbrir.zona.name);
			}
			if(objetosCajon!=null){
				objetosCajon.gameObject.SetActive(true);
			}


			GameObject.Find("Sonidos/CajonAbrir").GetComponent<AudioSource>().Play();

			// Id 2 is shared by all zone tweens, so HOTween.Kill(2) in the close routine can stop
			// this one. The update callback puts the holder's world position on the drawer every
			// frame, so objects inside slide out with it.
			HOTween.To(datosZonaPendienteAbrir.zona, datosZonaPendienteAbrir.duracionTween, new TweenParms().IntId(2).
			           Prop("localPosition", datosZonaPendienteAbrir.valorFinalPropiedadModificar)
			           .Ease(EaseType.EaseInOutQuad)
			           .OnUpdate(
							ActualizarPosicionCajonContenedorObjetosTween,
						    new object[]{objetosCajon,datosZonaPendienteAbrir.zona} 
						)
			           .OnComplete(FinAbrirZona)
			           );
			break;
		case "puerta":
			
			Transform objetosPuerta=null;
			GameObject contenedorObjetosPuerta=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosPuertas");
			if(contenedorObjetosPuerta!=null){
				objetosPuerta=contenedorObjetosPuerta.transform.Find(datosZonaPendienteAbrir.zona.name);
			}
			if(objetosPuerta!=null){
				objetosPuerta.gameObject.SetActive(true);
			}


			// The opening sound is picked by zone name: the two fridge doors share one clip, the
			// oven and dishwasher doors another, and any other door the generic one.
			switch(datosZonaPendienteAbrir.zona.name){
			case "nevera-puerta":
			case "nevera_puerta_congelador":
				GameObject.Find("Sonidos/NeveraAbrir").GetComponent<AudioSource>().Play();
				break;
			case "horno-puerta":
			case "lavaplatos-puerta":
				GameObject.Find("Sonidos/HornoAbrir").GetComponent<AudioSource>().Play();
				break;
			default:
				GameObject.Find("Sonidos/PuertaAbrir").GetComponent<AudioSource>().Play();
				break;
			}


			// Doors only rotate, with the table vector turned into a Quaternion by
			// Quaternion.Euler. For example, armario-puerta-der opens to (270, -100, 0), which
			// differs from its closed (270, 0, 0) only in its y angle, by 100 degrees.
			HOTween.To(datosZonaPendienteAbrir.zona, datosZonaPendienteAbrir.duracionTween, new TweenParms().IntId(2).
			           Prop("localRotation", Quaternion.Euler(datosZonaPendienteAbrir.valorFinalPropiedadModificar))
			           .Ease(EaseType.EaseInOutQuad)
			           .OnComplete(FinAbrirZona)
			           );
			break;
		case "cojin":
			Transform objetosCojin=null;
			GameObject contenedorObjetosCojin=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCojines");
			if(contenedorObjetosCojin!=null){
				objetosCojin=contenedorObjetosCojin.transform.Find(datosZonaPendienteAbrir.zona.name);
			}
			if(objetosCojin!=null){
				objetosCojin.gameObject.SetActive(true);
			}
			
			
			// Cushions and book groups move and rotate together in one tween, and they play no
			// opening sound.
			HOTween.To(datosZonaPendienteAbrir.zona, datosZonaPendienteAbrir.duracionTween, new TweenParms().IntId(2).
			           Prop("localPosition", datosZonaPendienteAbrir.valorFinalPropiedadModificar)
			           .Prop("localRotation", Quaternion.Euler(datosZonaPendienteAbrir.valorFinalPropiedad2Modificar))
			           .Ease(EaseType.EaseInOutQuad)
			           .OnComplete(FinAbrirZona)
			           );
			
			
			//CONTROL ZONAS DINAMICAS-COJINES
			//hago que luego se cierren solos como ocurre con los cajones y puertas
			if(cerrarCojinProgramado!=null)
				StopCoroutine(cerrarCojinProgramado);
			cerrarCojinProgramado=StartCoroutine(ProgramarCerrarZona(datosZonaPendienteAbrir.zona, datosZonaPendienteAbrir.duracionTween+1));
			// Cushions shut on their own after the open time plus one second, e.g. 0.8 + 1 = 1.8 s
			// after the click. The timer of an earlier opening is stopped first, so it cannot shut
			// the cushion once it has been reopened.
			break;
		// Unknown types only log; the zone is still recorded as open below.
		default:
			Debug.Log("*** ERROR *** datosZonaPendienteAbrir.tipoZona="+datosZonaPendienteAbrir.tipoZona+" no esta contemplado");
			break;
		}

		// Runs right after the tween starts, for every branch, so the zone counts as open while it
		// is still opening, and a click on it during that time closes it.
		MarcarZonaPendienteAbrirComoZonaAbierta();
	}
	

	//data.parms sera new object[]{objetosCajon,datosZonaPendienteAbrir.zona} 
	void ActualizarPosicionCajonContenedorObjetosTween(TweenEvent data){
		// parms is the array built when the tween was created: the holder, possibly null, at 0 and
		// the zone at 1.
		Transform objetosCajon=data.parms[0] as Transform;
		Transform zonaSel=data.parms[1] as Transform;
		
		ActualizarPosicionCajonContenedorObjetos(objetosCajon,zonaSel);
	}
	
	/// <summary>
	/// Copies world position, so the holder follows the drawer even if the two have different
	/// parents; a null holder is ignored.
	/// </summary>
	void ActualizarPosicionCajonContenedorObjetos(Transform objetosCajon,Transform zonaSel){
		if(objetosCajon!=null){
			objetosCajon.position=zonaSel.position;//CONTROL ZONAS DINAMICAS-CAJONES (pos cajon cont. objetos en tween)
		}
	}
	
	/// <summary>
	/// Moves the queued zone into zonaAbierta and empties the slot, so the finish routine of a
	/// later close does not open it a second time.
	/// </summary>
	void MarcarZonaPendienteAbrirComoZonaAbierta(){
		zonaAbierta=datosZonaPendienteAbrir.zona;
		
		datosZonaPendienteAbrir.zona=null;
		datosZonaPendienteAbrir.duracionTween=0;
		datosZonaPendienteAbrir.tipoZona=string.Empty;
		datosZonaPendienteAbrir.valorFinalPropiedadModificar=Vector3.zero;
		datosZonaPendienteAbrir.valorFinalPropiedad2Modificar=Vector3.zero;
	}
	
	//
	//
	/////////////////////
	//
	//ANIMACIONES CERRAR
	void FinAbrirZona(){
	}
	
	
	//CONTROL ZONAS DINAMICAS-COJINES
	IEnumerator ProgramarCerrarZona(Transform zonaCerrar, float tiempoEspera) {
		// Waits the cushion's open time plus one second, counted from the start of its opening
		// tween. It then closes only if this cushion is still the open zone and no close is
		// running, so if the player already closed it or opened something else, the timer ends
		// with no effect.
		yield return new WaitForSeconds(tiempoEspera);
		
		//aun sigue abierta o pendiente de abrir y no se está cerrando
		if(zonaAbierta==zonaCerrar && !cerrandoZonaAbierta)
			CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir(zonaAbierta);
	}
	
	/// <summary>
	/// Closes zonaSel towards its table pose and arranges for the finish routine to run at the end,
	/// which clears the open state and opens any queued zone. forzarCerrarDeGolpe makes the close
	/// instant.
	/// </summary>
	void CerrarZonaAbiertaYRevisarSiHayZonaPendienteAbrir(Transform zonaSel,bool forzarCerrarDeGolpe=false){
		// Set first so that clicks arriving during the close are only queued and the cushion timer
		// stays idle.
		cerrandoZonaAbierta=true;
		
		//Empezar a cerrar la zonaSel inmediatamente
		HOTween.Kill(2);
		
		// Returns zona null and an empty type for zones missing from the close table. The default
		// branch below still runs the finish routine, so the flags are reset while the zone stays
		// in its open pose.
		DatosAbrirCerrarZona datosCerrarZona=ObtenerDatosCerrar(zonaSel);

		// Duration rules: a forced close gives 0, and a zone outside the view gives 0 since nobody
		// sees the motion. A visible zone with a queued open gives 0.03 s, so the next zone opens
		// almost at once; otherwise the table value is kept, e.g. 0.3 s for a drawer or 0.5 s for
		// a door.
		if(forzarCerrarDeGolpe){
			datosCerrarZona.duracionTween=0;
		}
		else{
			if(!ZonaVisible(zonaSel)){
				datosCerrarZona.duracionTween=0;
			}
			else{
				if(datosZonaPendienteAbrir.zona!=null){//si hay alguna zona pendiente de abrirse
					//tiempo corto para que cierre lo más rápido posible pero no de golpe
					datosCerrarZona.duracionTween=0.03f;
				}
			}
		}

		
		// In each branch, duration 0 sets the final pose by hand and calls the finish routine
		// synchronously. A positive duration tweens instead, and the finish routine then runs from
		// OnComplete with the zone's object holder.
		switch(datosCerrarZona.tipoZona){
		case "cajon":
			Transform objetosCajon=null;
			GameObject contenedorObjetosCajon=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCajones");
			if(contenedorObjetosCajon!=null){
				objetosCajon=contenedorObjetosCajon.transform.Find(datosCerrarZona.zona.name);
			}
			
			// The closing sound plays only above 0.1 s, so the instant and 0.03 s closes are
			// silent.
			if(datosCerrarZona.duracionTween>0.1f){
				GameObject.Find("Sonidos/CajonCerrar").GetComponent<AudioSource>().Play();
			}
			//Pongo las condiciones en FinCerrarYRevisarSiHayZonaPendienteAbrir para que siempre mire en todas con la frm de abajo
			//
			//Si la duración es 0 no me lo ejecuta. Lo pongo a mano ya que el $!$!&% no tiene llamada
			//de "HOTween.ForceComplete(this);"
			//http://www.holoville.com/hotween/manual/hotween_gtm.html#forceplayer
			if(datosCerrarZona.duracionTween==0){
				// Snaps to the closed position and brings the holder along, then finishes; the
				// finish routine hides the holder.
				datosCerrarZona.zona.localPosition=datosCerrarZona.valorFinalPropiedadModificar;
				
				ActualizarPosicionCajonContenedorObjetos(objetosCajon,datosCerrarZona.zona);//CONTROL ZONAS DINAMICAS-CAJONES (pos cajon cont. objetos en cerrar)
				
				FinCerrarYRevisarSiHayZonaPendienteAbrir(objetosCajon);
			}
			else{
				// Uses the same update callback as opening, so the holder slides back in with the
				// drawer before being hidden at the end.
				HOTween.To(datosCerrarZona.zona, datosCerrarZona.duracionTween, new TweenParms().IntId(2).
				           Prop("localPosition", datosCerrarZona.valorFinalPropiedadModificar)
				           .Ease(EaseType.EaseInOutQuad)
				           .OnUpdate(
							ActualizarPosicionCajonContenedorObjetosTween,
							new object[]{objetosCajon,datosCerrarZona.zona} 
							)
				           .OnComplete(FinCerrarYRevisarSiHayZonaPendienteAbrirTween, new object[]{objetosCajon})
				           );
			}
			break;
		case "puerta":

			Transform objetosPuerta=null;
			GameObject contenedorObjetosPuerta=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosPuertas");
			if(contenedorObjetosPuerta!=null){
				objetosPuerta=contenedorObjetosPuerta.transform.Find(datosCerrarZona.zona.name);
			}

			// Same per-name sound choice as when opening, with the closing clips.
			if(datosCerrarZona.duracionTween>0.1f){
				switch(datosCerrarZona.zona.name){
				case "nevera-puerta":
				case "nevera_puerta_congelador":
					GameObject.Find("Sonidos/NeveraCerrar").GetComponent<AudioSource>().Play();
					break;
				case "horno-puerta":
				case "lavaplatos-puerta":
					GameObject.Find("Sonidos/HornoCerrar").GetComponent<AudioSource>().Play();
					break;
				default:
					GameObject.Find("Sonidos/PuertaCerrar").GetComponent<AudioSource>().Play();
					break;
				}
			}

			
			//Si la duración es 0 no me lo ejecuta. Lo pongo a mano ya que el $!$!&% no tiene llamada
			//de "HOTween.ForceComplete(this);"
			//http://www.holoville.com/hotween/manual/hotween_gtm.html#forceplayer
			if(datosCerrarZona.duracionTween==0){
				// Doors snap by setting localRotation from the closed Euler angles.
				datosCerrarZona.zona.localRotation=Quaternion.Euler(datosCerrarZona.valorFinalPropiedadModificar);
				FinCerrarYRevisarSiHayZonaPendienteAbrir(objetosPuerta);
			}
			else{
				HOTween.To(datosCerrarZona.zona, datosCerrarZona.duracionTween, new TweenParms().IntId(2).
				           Prop("localRotation", Quaternion.Euler(datosCerrarZona.valorFinalPropiedadModificar))
				           .Ease(EaseType.EaseInOutQuad)
				           .OnComplete(FinCerrarYRevisarSiHayZonaPendienteAbrirTween, new object[]{objetosPuerta})
				           );
			}
			break;
		case "cojin":
			Transform objetosCojin=null;
			GameObject contenedorObjetosCojin=GameObject.Find("/ZonaObjetos/Puzzle/Objetos/ObjetosEscenario3D/_ObjetosCojines");
			if(contenedorObjetosCojin!=null){
				objetosCojin=contenedorObjetosCojin.transform.Find(datosCerrarZona.zona.name);
			}

			if(datosCerrarZona.duracionTween>0.1f){
			}



			
			//Si la duración es 0 no me lo ejecuta. Lo pongo a mano ya que el $!$!&% no tiene llamada
			//de "HOTween.ForceComplete(this);"
			//http://www.holoville.com/hotween/manual/hotween_gtm.html#forceplayer
			if(datosCerrarZona.duracionTween==0){
				// Cushions snap both position and rotation, matching the two properties their
				// tween animates.
				datosCerrarZona.zona.localPosition=datosCerrarZona.valorFinalPropiedadModificar;
				datosCerrarZona.zona.localRotation=Quaternion.Euler(datosCerrarZona.valorFinalPropiedad2Modificar);
				FinCerrarYRevisarSiHayZonaPendienteAbrir(objetosCojin);
			}
			else{
				HOTween.To(datosCerrarZona.zona, datosCerrarZona.duracionTween, new TweenParms().IntId(2).
				           Prop("localPosition", datosCerrarZona.valorFinalPropiedadModificar)
				           .Prop("localRotation", Quaternion.Euler(datosCerrarZona.valorFinalPropiedad2Modificar))
				           .Ease(EaseType.EaseInOutQuad)
				           .OnComplete(FinCerrarYRevisarSiHayZonaPendienteAbrirTween, new object[]{objetosCojin})
				           );
			}
			break;
		default:
			Debug.LogWarning ("*** ERROR *** datosCerrarZona.tipoZona="+datosCerrarZona.tipoZona+" no esta contemplado");
			// Called with null so no holder is touched, but the closing flag and zonaAbierta are
			// still reset and a queued zone still opens.
			FinCerrarYRevisarSiHayZonaPendienteAbrir(null);
			break;
		}
	}

	/// <summary>
	/// Tested on the zone's pivot only, not on its bounds, using the Camera on this GameObject.
	/// </summary>
	bool ZonaVisible(Transform zonaComprobar){
		bool visible=false;
		
		Vector3 pos = GetComponent<Camera>().WorldToViewportPoint(zonaComprobar.position);
		                
		// Zona visible
		if(pos.z>0 && pos.x>-0.25f && pos.x<1.25f && pos.y>=0 && pos.y<=1){
			visible=true;
		}
		
		return visible;
	}
	

	//data.parms sera new object[]{objetosCajon} o con objetosPuerta u objetosCojin
	void FinCerrarYRevisarSiHayZonaPendienteAbrirTween(TweenEvent data){
		// parms[0] is the holder of the zone just closed, possibly null.
		Transform contenedorObjetosZonaCerrada=data.parms[0] as Transform;
		FinCerrarYRevisarSiHayZonaPendienteAbrir(contenedorObjetosZonaCerrada);
	}
	
	/// <summary>
	/// Finish step shared by every close: it hides the closed zone's object holder, clears the
	/// closing flag and zonaAbierta, and opens the queued zone if there is one.
	/// </summary>
	void FinCerrarYRevisarSiHayZonaPendienteAbrir(Transform contenedorObjetosZonaCerrada){
		//CONTROL ZONAS DINAMICAS-COJINES (desactivo contenedorObjetosZonaCerrada)
		if(contenedorObjetosZonaCerrada!=null){
			contenedorObjetosZonaCerrada.gameObject.SetActive(false);
		}

		// Both are cleared before opening the queued zone, because AbrirZonaPendienteAbrir sets
		// zonaAbierta again and the next close depends on the flag being false.
		cerrandoZonaAbierta=false;
		zonaAbierta=null;
		
		if(datosZonaPendienteAbrir.zona!=null){
			AbrirZonaPendienteAbrir();
		}
	}
	
	
	
	
	//
	//
	/////////////////////
	//
	//DATOS ANIMACIONES
	DatosAbrirCerrarZona ObtenerDatosAbrir(Transform zonaSel){
		DatosAbrirCerrarZona datos;

		// Chooses the open table by the selected scene's name; only Habitacion, Cocina and Comedor
		// have tables.
		switch(GestorPartida.NombreEscenarioSel()){
		case "Habitacion":
			datos=ObtenerDatosAbrirHabitacion(zonaSel);
			break;
		case "Cocina":
			datos=ObtenerDatosAbrirCocina(zonaSel);
			break;
		case "Comedor":
			datos=ObtenerDatosAbrirComedor(zonaSel);
			break;
		default:
			Debug.Log("*** No definida funcion '"+"ObtenerDatosAbrir"+GestorPartida.NombreEscenarioSel()+"()' *** => Accion en "+zonaSel.name+" (esta zona no se puede abrir)");

			// For any other scene the data holds no zone and an empty type, which AccionEn sends
			// to its logging default.
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			datos.valorFinalPropiedad2Modificar=Vector3.zero;
			break;
		}

		return datos;
	}

	/// <summary>
	/// Open table for the bedroom. zona starts as zonaSel and the second vector as zero, then each
	/// case fills duration, type and target. The OnOff lamps set zona null so AccionEn toggles them
	/// instead of animating.
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosAbrirHabitacion(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "armario-cajon-grande":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			// Drawer targets are local positions. Against the close table's x of 2.320333, this
			// drawer slides about 0.264 units along x in its parent's space, while y and z stay
			// the same.
			datos.valorFinalPropiedadModificar=new Vector3(2.056589f,0.4799998f, -1.455629f);
			break;
		case "armario-cajon-mediano":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.056589f,0.2449998f, -1.270629f);
			break;
		case "armario-cajon-peque":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.056589f,0.2449998f, -1.840629f);
			break;
		case "armario-puerta-der":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270f,-100f,0f);
			break;
		case "armario-puerta-izq":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270f,100f, 0f);
			break;
		case "baul-tapa":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(0f,0f, 50f);
			break;
		case "mesilla_cajon-abajo":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(1.004934f,0.2231311f, 1.989453f);
			break;
		case "mesilla_cajon-arriba":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(1.004934f,0.3937053f, 1.989453f);
			break;
		// Cojin entries give both a position and Euler angles; cojin1-2 rises from y 0.6799719
		// when closed to 1.087284 when open while turning to (344, 338, 300).
		case "cojin1-2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.267095f,1.087284f, 1.568442f);
			datos.valorFinalPropiedad2Modificar=new Vector3(344,338,300);
			break;
		case "cojin3":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.326362f,1.168432f,1.085142f);
			datos.valorFinalPropiedad2Modificar=new Vector3(47,0,290);
			break;
		case "grupo-libros-1":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(1.818267f,1.701948f,1.003778f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,60);
			break;
		case "grupo-libros-2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(1.876814f,1.298880f,-0.6288913f);
			datos.valorFinalPropiedad2Modificar=new Vector3(287.9283f,14.66171f,342.5637f);
			break;
		case "LamparaEscritorio-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			// Type names here must match the cases in AccionEn's switch exactly, or the click only
			// logs.
			datos.tipoZona="cambiarEstadoLamparaEscritorio";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "LamparaMesilla-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoLamparaMesilla";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		// Zones without an entry get zona null and an empty type, so AccionEn treats the click as
		// an unknown action.
		default:
			Debug.Log("Accion en "+zonaSel.name+" (esta zona no se puede abrir)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

	/// <summary>
	/// Kitchen open table. Drawers take 0.8 s and doors 1.2 s, and the appliance OnOff buttons map
	/// to the toggle cases of AccionEn.
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosAbrirCocina(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "armario-der-fregadero-cajon":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			// Kitchen sink-side drawers move 0.4 units; this one goes from z 1.900002 when closed
			// to 1.500002 when open.
			datos.valorFinalPropiedadModificar=new Vector3(0.2300448f,0.6800002f, 1.500002f);
			break;
		case "armario-der-fregadero-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, -100, 0);
			break;
		case "armario-der-horno-cajon":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.499955f,0.6800002f, 1.570001f);
			break;
		case "armario-der-horno-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, -60, 0);
			break;
		case "armario-der-nevera-cajon":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.499955f,0.6800001f, -0.2299989f);
			break;
		case "armario-der-nevera-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 90, 0);
			break;
		case "armario-flotante_puerta-der":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, -140, 0);
			break;
		case "armario-flotante_puerta-izq":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 140, 0);
			break;
		case "armario-izq-fregadero-cajon_1":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.569955f,0.6800002f, 1.500001f);
			break;
		case "armario-izq-fregadero-cajon_2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.577514f,0.4719698f, 1.500001f);
			break;
		case "armario-izq-fregadero-cajon_3":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.569955f,0.2800002f, 1.500001f);
			break;
		case "armario-izq-horno-cajon_1":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.499955f,0.6800001f, 0.370001f);
			break;
		case "armario-izq-horno-cajon_2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.499955f,0.4800002f, 0.370001f);
			break;
		case "armario-izq-horno-cajon_3":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.499955f,0.2800002f, 0.370001f);
			break;
		case "fregadero-puerta-der":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, -110, 0);
			break;
		case "fregadero-puerta-izq":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 110, 0);
			break;
		// The oven and dishwasher doors turn on a different angle from the cabinet doors: z goes
		// to -80 for the oven and x to -80 for the dishwasher, both from a closed (0, 0, 0).
		case "horno-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(0, 0, -80);
			break;
		case "lavaplatos-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(-80.0f, 0, 0);
			break;
		// Both fridge doors use the same angles. Their names also select the fridge sounds in the
		// open and close routines.
		case "nevera-puerta":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,90,0);
			break;
		case "nevera_puerta_congelador":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,90,0);
			break;
		case "Campana-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoCampana";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "Horno-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoHorno";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "EncimeraFuego1-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoEncimera1";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "EncimeraFuego2-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoEncimera2";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "EncimeraFuego3-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoEncimera3";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "Grifo-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoGrifo";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "Lavaplatos-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoLavaplatos";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "LamparaMesaCocina-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoLamparaMesaCocina";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		default:
			Debug.Log("Accion en "+zonaSel.name+" (esta zona no se puede abrir)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

	/// <summary>
	/// Dining room open table, built the same way as the other two.
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosAbrirComedor(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "taula-sofa-cajon":
			datos.duracionTween=0.8f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(1.776907f,0.2410415f, 2.205871f);
			break;
		case "mueble-puerta-derecha":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,-160,0);
			break;
		case "mueble-puerta-izquierda":
			datos.duracionTween=1.2f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 160, 0);
			break;
		// The armchair cushion rises from y 0.4484810 to 0.6 and its x angle goes from 358 to 30.
		case "sillon-cojin":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(-1.374318f,0.6f, 1.924162f);
			datos.valorFinalPropiedad2Modificar=new Vector3(30,13,0);
			break;
		case "sofa-cojin-1":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.063402f,0.6f, 0.3214832f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,330);
			break;
		case "sofa-cojin-2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.063402f,0.6f, 1.128132f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,330);
			break;
		case "LamparaMesa-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoLamparaMesaComedor";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		case "LamparaMesilla-OnOff":
			//pongo a null la zona para que no se buque
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona="cambiarEstadoLamparaMesillaComedor";
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		default:
			Debug.Log("Accion en "+zonaSel.name+" (esta zona no se puede abrir)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

	/// <summary>
	/// Mirror of ObtenerDatosAbrir for the close tables. Every zone that can open needs an entry in
	/// the matching close table, or closing it only logs a warning and leaves it in its open pose.
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosCerrar(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		switch(GestorPartida.NombreEscenarioSel()){
		case "Habitacion":
			datos=ObtenerDatosCerrarHabitacion(zonaSel);
			break;
		case "Cocina":
			datos=ObtenerDatosCerrarCocina(zonaSel);
			break;
		case "Comedor":
			datos=ObtenerDatosCerrarComedor(zonaSel);
			break;
		default:
			Debug.Log("*** No definida funcion '"+"ObtenerDatosCerrar"+GestorPartida.NombreEscenarioSel()+"()' *** => Accion en "+zonaSel.name+" (esta zona no se puede cerrar)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			datos.valorFinalPropiedad2Modificar=Vector3.zero;
			break;
		}
		
		return datos;
	}


	/// <summary>
	/// Bedroom close table. Drawers take 0.3 s, doors 0.5 s and cojin entries 0.5 s except cojin1-2
	/// at 0.8 s, and every cojin rotation returns to (0, 0, 0).
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosCerrarHabitacion(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "armario-cajon-grande":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.320333f,0.4799998f, -1.455629f);
			break;
		case "armario-cajon-mediano":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.320333f,0.2449998f, -1.270629f);
			break;
		case "armario-cajon-peque":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.320333f,0.2449998f, -1.840629f);
			break;
		case "armario-puerta-der":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,0,0);
			break;
		case "armario-puerta-izq":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,0, 0);
			break;
		case "baul-tapa":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(0,0, 0);
			break;
		case "mesilla_cajon-abajo":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(1.004934f,0.2231311f, 2.226706f);
			break;
		case "mesilla_cajon-arriba":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(1.004934f,0.3937053f, 2.226706f);
			break;
		case "cojin1-2":
			datos.duracionTween=0.8f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.267095f,0.6799719f, 1.568442f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		case "cojin3":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.306064f,0.7093339f,0.9524159f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		case "grupo-libros-1":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.12826f, 1.516456f, 1.003778f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		case "grupo-libros-2":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.303107f,1.247186f, -0.5752646f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		// OnOff buttons have no entries here; they never become zonaAbierta, so they are never
		// closed.
		default:
			Debug.LogWarning ("Accion en "+zonaSel.name+" (esta zona no se puede cerrar)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

	/// <summary>
	/// Kitchen close table. Every cabinet door returns to (270, 0, 0), and the oven and dishwasher
	/// doors to (0, 0, 0).
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosCerrarCocina(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "armario-der-fregadero-cajon":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(0.2300448f,0.6800002f, 1.900002f);
			break;
		case "armario-der-fregadero-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "armario-der-horno-cajon":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			// This drawer moves along x instead of z: -1.499955 when open, -1.899955 when closed.
			datos.valorFinalPropiedadModificar=new Vector3(-1.899955f,0.6800002f, 1.570001f);
			break;
		case "armario-der-horno-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "armario-der-nevera-cajon":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.899955f,0.6800001f, -0.2299989f);
			break;
		case "armario-der-nevera-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "armario-flotante_puerta-der":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "armario-flotante_puerta-izq":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "armario-izq-fregadero-cajon_1":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.569955f,0.6800002f, 1.900001f);
			break;
		case "armario-izq-fregadero-cajon_2":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.577514f,0.4719698f, 1.900001f);
			break;
		case "armario-izq-fregadero-cajon_3":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.569955f,0.2800002f, 1.900001f);
			break;
		case "armario-izq-horno-cajon_1":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.899955f,0.6800001f, 0.370001f);
			break;
		case "armario-izq-horno-cajon_2":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.899955f,0.4800002f, 0.370001f);
			break;
		case "armario-izq-horno-cajon_3":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(-1.899955f,0.2800002f, 0.370001f);
			break;
		case "fregadero-puerta-der":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "fregadero-puerta-izq":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "horno-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(0, 0, 0);
			break;
		case "lavaplatos-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(0, 0, 0);
			break;
		case "nevera-puerta":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,0,0);
			break;
		case "nevera_puerta_congelador":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270,0,0);
			break;
		default:
			Debug.LogWarning ("Accion en "+zonaSel.name+" (esta zona no se puede cerrar)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

	/// <summary>
	/// Dining room close table. The armchair cushion keeps its y angle of 13 and returns to an x
	/// angle of 358, and the sofa cushions return to (0, 0, 0).
	/// </summary>
	DatosAbrirCerrarZona ObtenerDatosCerrarComedor(Transform zonaSel){
		DatosAbrirCerrarZona datos;
		
		datos.zona=zonaSel;
		datos.valorFinalPropiedad2Modificar=Vector3.zero;
		
		switch(zonaSel.name){
		case "taula-sofa-cajon":
			datos.duracionTween=0.3f;
			datos.tipoZona="cajon";
			datos.valorFinalPropiedadModificar=new Vector3(2.041908f,0.2410415f, 2.205871f);
			break;
		case "mueble-puerta-derecha":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "mueble-puerta-izquierda":
			datos.duracionTween=0.5f;
			datos.tipoZona="puerta";
			datos.valorFinalPropiedadModificar=new Vector3(270, 0, 0);
			break;
		case "sillon-cojin":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(-1.374318f,0.4484810f, 1.924162f);
			datos.valorFinalPropiedad2Modificar=new Vector3(358,13,0);
			break;
		case "sofa-cojin-1":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.063402f,0.4409016f, 0.3214832f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		case "sofa-cojin-2":
			datos.duracionTween=0.5f;
			datos.tipoZona="cojin";
			datos.valorFinalPropiedadModificar=new Vector3(2.063402f,0.4409016f, 1.128132f);
			datos.valorFinalPropiedad2Modificar=new Vector3(0,0,0);
			break;
		default:
			Debug.LogWarning ("Accion en "+zonaSel.name+" (esta zona no se puede cerrar)");
			
			datos.zona=null;
			datos.duracionTween=0;
			datos.tipoZona=string.Empty;
			datos.valorFinalPropiedadModificar=Vector3.zero;
			break;
		}
		
		return datos;
	}

}
