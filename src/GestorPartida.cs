using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GestorPartida : MonoBehaviour {

//	---------------------------------------------------
//  Funciones FUERA de la clase serializable DatosPartida

	private static int[] numNivelesEscenarios = new int[]{24,24,24};
	/// <summary>
	/// Rows are level index and columns are scenario index, and each value is a play order: the
	/// next level offered is the one with the lowest value. 99 marks levels that are never picked
	/// in preference to a real order value.
	/// </summary>
	private static int[,] ordenNivelesEscenario = new int[,]{ {0, 1, 2}, // para compatibilidad con versiones anteriores no se cambia el orden (antes eran solo 3 niveles)
	 																		  {0, 4, 5},
	 																		  {0, 4, 5},
	 																		  {3, 7, 8},
	 																		  {3, 7, 8},
	 																		  {6, 10, 11},
											  												  {6, 10, 11},
											  												  {9, 13, 14},
											  												  {9, 13, 14},
											  												  {12, 16, 17},
											  												  {12, 16, 17},   	// fin mañ
											  												  {15, 99, 99},
											  												  {15, 99, 99}, 	// fin tarde (entrenador)
											  												  {18, 99, 99},
											  												  {18, 99, 99}, 	// fin noche
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99},
											  												  {99, 99, 99}};
	
//	---------------------------------------------------
//	Funciones FUERA de la clase serializable DatosPartida

	// Se usa en 'SaveArchivoMonstruoUsuarioSel' y 'RecuperarMonstruosUsuarioEscenarioSel'
	[System.Serializable]
	public struct DatosPiezaMonstruoUsuario {
		/// <summary>
		/// Prefab name under Resources; CargarPiezasMonstruoUsuario loads it as
		/// folder/scenario/name, so renaming a prefab orphans saved monsters.
		/// </summary>
		public string name;
		public Vector3 localPosition;
		/// <summary>
		/// Only the Z Euler angle is stored; on load it is rebuilt as Quaternion.Euler(0, 0, z), so
		/// any X or Y tilt is lost.
		/// </summary>
		public float localRotationZ;	// Quaternion.y no funciona para girar los objetos; y si pongo más de un GameObject.Find resulta muy lento
		public Vector3 localScale;
	}

	[System.Serializable]
	public struct PiezasMonstruoUsuario {
		/// <summary>
		/// Order matters: index 0 is the first slot shown, and indiceMonstruoUsuarioSel indexes
		/// into this list.
		/// </summary>
		public List<DatosPiezaMonstruoUsuario> listaPiezasMonstruoUsuario;
	}

//  ---------------------------------------------------	

	// Definición de estructuras

	[System.Serializable]
	public struct PuntuacionNivel	// hasta tenerla no se admite superar el nivel n+1
	{
		public int numEstrellas;
	}

	[System.Serializable]
	public struct PuntuacionesEscenario
	{
		public int escenario;
		/// <summary>
		/// Level n has a score only once levels 0 to n-1 have one, so Count is the first unscored
		/// level and the level list never has gaps.
		/// </summary>
		public List<PuntuacionNivel> puntuacionesNiveles;
	}

	[System.Serializable]
	public struct DatosPartida
	{
		public string versionDatosPartida;
		/// <summary>
		/// Element i must have escenario == i; PuntuacionesNivelesEscenarioSel logs an error when
		/// that order is broken.
		/// </summary>
		public List<PuntuacionesEscenario> puntuacionesEscenarios;
	}


	//	Varibles
	public int tipoJuegoFORZADO;
	public int escenarioFORZADO;
	public int nivelFORZADO;
	/// <summary>
	/// -1 means a new monster that is not yet in the list; it is copied into
	/// indiceMonstruoUsuarioSel in Awake.
	/// </summary>
	public int indiceMonstruoUsuarioFORZADO = -1;

	public static int tipoJuegoSel = 0;
	private static int numEscenarios = 3;
	public static int escenarioSel = 0;
	public static int nivelSel = 0;
	public static int indiceMonstruoUsuarioSel = -1;
	public static bool animacionEntradaEscenarioPorEstarFuera = false;


	private DatosPartida datosPartida;
	/// <summary>
	/// Written into every save; the default assigned in Start is replaced whenever a slot file
	/// deserializes.
	/// </summary>
	private string versionDatosPartida = "1.0";
	private List<PuntuacionesEscenario> puntuacionesEscenarios = new List<PuntuacionesEscenario> ();  // para guardar en los 'puntuacionEscenario' los valores del 'escenario' en numEstrellas
	/// <summary>
	/// Selects the file SlotN.xml in persistentDataPath for both load and save.
	/// </summary>
	private static int numSlotSeleccionado = 0;                                                        // hay 3 ranuras/slots de guardar partidas
	
	private List<PiezasMonstruoUsuario> monstruosUsuario = new List<PiezasMonstruoUsuario>();
	
	/// <summary>
	/// Captures the pieces that are active and have an enabled collider, stores them at the
	/// selected index, and rewrites the scenario file at once.
	/// </summary>
	public void GuardarMonstruoUsuarioSel()     // Se guarda es esquema general de partida y las posiciones de los objetos del 'monstruoUsuarioSel'
	{
		// Recorremos la lista indicada en 'indiceMonstruoUsuarioSel' y la guardaremos
		PiezasMonstruoUsuario piezasMonstruoUsuario;
		piezasMonstruoUsuario.listaPiezasMonstruoUsuario = new List<DatosPiezaMonstruoUsuario>();
		
		Transform objetosOk = GameObject.Find ("/ZonaObjetos/Puzzle/Objetos/ObjetosOk").transform;
		foreach (Transform objetoOk in objetosOk)
		{
			// solo interesan las piezas que ahora están activas y visibles
			if ((objetoOk.gameObject.activeSelf) && (objetoOk.GetComponent <Collider> ().enabled))
			{
				DatosPiezaMonstruoUsuario datosPiezaMonstruoUsuario;
				
				datosPiezaMonstruoUsuario.name = objetoOk.name;
				datosPiezaMonstruoUsuario.localPosition = objetoOk.localPosition;
				datosPiezaMonstruoUsuario.localRotationZ = objetoOk.localRotation.eulerAngles.z;
				datosPiezaMonstruoUsuario.localScale = objetoOk.localScale;
				
				piezasMonstruoUsuario.listaPiezasMonstruoUsuario.Add (datosPiezaMonstruoUsuario);
			}
		}
		
		// A negative index inserts at 0, so every existing index shifts up by one. The selected
		// index is not updated here.
		if (indiceMonstruoUsuarioSel < 0)	// no se edita todavia: se incluye por si el jugador 'pasa' de salvar la partida
		{
			// se coloca al principio, para que el primero salga en la botonera
			monstruosUsuario.Insert (0, piezasMonstruoUsuario);
		}
		else if (indiceMonstruoUsuarioSel < monstruosUsuario.Count)
		{
			monstruosUsuario[indiceMonstruoUsuarioSel] = piezasMonstruoUsuario;
		}
		else
		{
			Debug.LogError ("***error*** GuardarMonstruoUsuarioSel () ==> indiceMonstruoUsuarioSel=" + indiceMonstruoUsuarioSel + " monstruosUsuario.Count=" + monstruosUsuario.Count);
		}
		
		// Guardamos
		SaveArchivoMonstruoUsuarioSel ();
	}
	
	/// <summary>
	/// One file per scenario, named from escenarioSel, so escenarioSel must not change between
	/// loading and saving.
	/// </summary>
	public void SaveArchivoMonstruoUsuarioSel()
	{
		XmlSerializer serializer = new XmlSerializer(monstruosUsuario.GetType());
		StringWriter writer = new StringWriter();
		
		serializer.Serialize(writer, monstruosUsuario);
		
		SaveArchivoXML ("MonstruosUsuario-" + GestorPartida.NombreEscenarioSel (), writer.ToString());
	}
	
	/// <summary>
	/// A negative index does nothing; an index past the end only logs an error.
	/// </summary>
	public void CargarPiezasMonstruoUsuario (int indiceMonstruo, string nombreCarpetaOrigenPrefabs, Transform transformDestinoCarga)
	{
		if (indiceMonstruo < 0)
		{
		}
		else if (indiceMonstruo < monstruosUsuario.Count)
		{
			// Colocamos las piezas para poderlas recorrer
			int layerObjeto = 9;
			int numPiezasMonstruoUsuario = (monstruosUsuario[indiceMonstruo].listaPiezasMonstruoUsuario.Count);
			for (int indicePieza = 0; indicePieza < numPiezasMonstruoUsuario; indicePieza++)
			{
				// El resto de datos
				DatosPiezaMonstruoUsuario datosPiezaMonstruoUsuario = monstruosUsuario[indiceMonstruo].listaPiezasMonstruoUsuario[indicePieza];
				
				GameObject pieza = Instantiate (Resources.Load (nombreCarpetaOrigenPrefabs + "/" + GestorPartida.NombreEscenarioSel () + "/" + datosPiezaMonstruoUsuario.name) as GameObject);
				pieza.name = pieza.name.Replace("(Clone)", string.Empty);
				Transform piezaTransform = pieza.transform;
				
				// Lo coloco en el layer y todos sus 'hijos'
				pieza.layer = layerObjeto;    // no funciona si no se establece antes del 'SetParent' //
				foreach (Transform hijo in piezaTransform)
				{
					hijo.gameObject.layer = layerObjeto;
					foreach (Transform hijoHijo in hijo)
					{
						hijoHijo.gameObject.layer = layerObjeto;
					}
				}
				
				piezaTransform.parent = transformDestinoCarga;   // MUY IMPORTANTE poner esta instrucción despues de establecer layer, si no se hace no aparecera al estar programado
				// el switch de camaras ** con key **, el layer de los 'objetos no piso' y de las 'sombras' esta a 9
				
				// No utilizar Vector3.y por que si no cada vez se va bajando; varía un poco y es debido al 'marco' que entra a componer las posición de la pieza junto con el monstruo en crisis
				if (nombreCarpetaOrigenPrefabs.Contains ("Sombras"))
				{
					piezaTransform.localPosition = new Vector3 (datosPiezaMonstruoUsuario.localPosition.x, datosPiezaMonstruoUsuario.localPosition.y, 0f);
				}
				else
				{
					piezaTransform.localPosition = datosPiezaMonstruoUsuario.localPosition;
				}
				piezaTransform.localRotation = Quaternion.Euler (0f, 0f, datosPiezaMonstruoUsuario.localRotationZ);
				piezaTransform.localScale = datosPiezaMonstruoUsuario.localScale;
				if (nombreCarpetaOrigenPrefabs.Contains ("Objetos"))
				{
					// se detectaba que los moviemientos al soltar colisionaba con la misma sombra que seguia activado
					// y es que el Awake de la pieza del puzzle ya se inicia y se encuentra el objeto con la sombra activado y por tanto no se elimina al cargar la partida
					pieza.GetComponent <ControlPiezaPuzzle> ().ForzarMostrarSombraKoObjetoAlIniciarControlPiezaPuzzle ();
					// The reposition coroutine runs on the first piece only; one pass covers the
					// whole monster.
					if (indicePieza == 0)    // con este chequeo evitamos lanzar la coroutine 'ProgramarRevisionReposicionarObjetosOkSegunObjetosMontarMonstruo' varias veces cuando solo es necesario hacerlo 1 vez
					{
						StartCoroutine (pieza.GetComponent <ControlPiezaPuzzle> ().ProgramarRevisionReposicionarObjetosOkSegunObjetosMontarMonstruo ()); // con el posicionado inicial de la pieza se mueven las piezas, y así queda al final
					}
				}
			}
		}
		else
		{
			Debug.LogError ("***error*** CargarMonstruoUsuarioSel () ==> indiceMonstruo=" + indiceMonstruo + " monstruosUsuario.Count=" + monstruosUsuario.Count);
		}
	}
	
	public void RecuperarMonstruosUsuarioEscenarioSel()
	{
		string sPath = Application.persistentDataPath;
		string sFileName = "MonstruosUsuario-" + GestorPartida.NombreEscenarioSel () + ".xml";
		// LoadArchivoXML throws when the file is missing, so existence is checked first.
		FileInfo previo = new FileInfo (sPath + "/" + sFileName);
		if (previo.Exists)
		{
			XmlSerializer serializer = new XmlSerializer (typeof(List<PiezasMonstruoUsuario>));
			StringReader reader = new StringReader (LoadArchivoXML ("MonstruosUsuario-" + GestorPartida.NombreEscenarioSel ()));
			monstruosUsuario = (List<PiezasMonstruoUsuario>) serializer.Deserialize (reader);
		}
		else
		{
			monstruosUsuario = new List<PiezasMonstruoUsuario> ();
		}
	}
	
	public void LimpiarMonstruosUsuarioVacios ()
	{
		// Iterating backwards keeps the indices of unvisited items valid after RemoveAt.
		for (int i = monstruosUsuario.Count -1; i >= 0; i--)
		{
			if (monstruosUsuario[i].listaPiezasMonstruoUsuario.Count == 0)
			{
				monstruosUsuario.RemoveAt (i);
			}
		}
	}
	
	public void BorrarMonstruoUsuario (int indiceMonstruo)
	{
		// Throws if the index is out of range; there is no check here.
		monstruosUsuario.RemoveAt (indiceMonstruo);
		
		// Guardamos los cambios
		SaveArchivoMonstruoUsuarioSel ();
	}
	
	public List<PiezasMonstruoUsuario> MonstruosUsuarioEscenarioSel ()
	{
		return monstruosUsuario;
	}
	
	/// <summary>
	/// Singleton by tag: extra copies destroy themselves, so their FORZADO inspector values are
	/// ignored. The surviving instance always overwrites the static selection with its FORZADO
	/// values.
	/// </summary>
	void Awake()
	{
		GameObject[] objetosGestorPartida = GameObject.FindGameObjectsWithTag ("GestorPartida");
		if (objetosGestorPartida.Length > 1)
		{
			Destroy(this.gameObject);
		}
		else
		{
			// Evitamos si se ha entrado en la escena (directamente desde el editor) sin tener habilitado el gestorPartida  // Controlamos si la escena se ha iniciado
			Debug.Log ("..$$.. se fuerza el inicio de GestorPartida con escenarioSel=" + escenarioFORZADO + " nivelSel=" + nivelFORZADO + " (tipoJuegoSel=" + tipoJuegoSel + ") indiceMonstruoUsuarioSel=" + indiceMonstruoUsuarioFORZADO);
			tipoJuegoSel = tipoJuegoFORZADO;
			escenarioSel = escenarioFORZADO;
			nivelSel = nivelFORZADO;
			indiceMonstruoUsuarioSel = indiceMonstruoUsuarioFORZADO;
			if (Application.loadedLevelName.StartsWith ("6-"))        // Se supone que si se empieza desde una escena de juego (de Escenario) se hace cuando se prueba desde el editor el propio nivel
			{
				Debug.Log ("..$$.. Como se ha empezado directamente en " + Application.loadedLevelName + ", se desactiva el sonido (se supone que se hacen pruebas en el editor).");
				AudioListener.volume = 0f;
			}
		}
	}
	
	void Start()
	{
		// Se incluye la versión de defecto para los ficheros que no la disponían; Si el .XML se pudo leer perfectamente sustituira estos datos sin problemas
		datosPartida.versionDatosPartida = versionDatosPartida;
		
		RecuperarEstado ();
		
		RecuperarMonstruosUsuarioEscenarioSel ();
	}
	
	void OnApplicationQuit()
	{
		// Guardamos el estado
		GuardarEstado (); 
	}
	
	/// <summary>
	/// Saves only on entering pause, as mobile apps may be killed without OnApplicationQuit.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus)
		{
			// Guardamos el estado
			GuardarEstado (); 
		}
	}

	public void GuardarDatosPartida ()
	{
		// Guardamos el estado
		GuardarEstado ();
	}

	public string ObtenerVersionDatosPartidaActual ()
	{
		return datosPartida.versionDatosPartida;
	}
	
	private void GuardarEstado()
	{
		// Cambio de versión de Datos Partida, hay que indicarlo
		datosPartida.versionDatosPartida = versionDatosPartida;
		
		// Guardamos en el serializable (en 'puntuacionesEscenarios')
		datosPartida.puntuacionesEscenarios = puntuacionesEscenarios;
		
		XmlSerializer serializer = new XmlSerializer(datosPartida.GetType());
		StringWriter writer = new StringWriter();
		
		serializer.Serialize(writer, datosPartida);
		
		SaveArchivoXML ("Slot" + numSlotSeleccionado, writer.ToString());
	}

	private void RecuperarEstado()
	{
		string sPath = Application.persistentDataPath;
		string sFileName = "Slot" + numSlotSeleccionado + ".xml";
		FileInfo previo = new FileInfo (sPath + "/" + sFileName);
		if (previo.Exists)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(DatosPartida));
			StringReader reader = new StringReader(LoadArchivoXML ("Slot" + numSlotSeleccionado));
			datosPartida = (DatosPartida)serializer.Deserialize(reader);
			
			// A slot with no scenario entries is rebuilt as an empty game, avoiding index errors
			// later.
			if (datosPartida.puntuacionesEscenarios.Count == 0)
			{
				CrearDatosPartidaVacia ();
			}
			else
			{
				MaterializarDatosPartida ();
			}
		}
		else
		{
			CrearDatosPartidaVacia ();
		}
	}
	
	/// <summary>
	/// Appends one empty entry per scenario without clearing first, so callers must start from an
	/// empty list.
	/// </summary>
	private void CrearDatosPartidaVacia()
	{
		// Es la creación inicial
		PuntuacionesEscenario puntuacionesEscenario;
		for (int indiceEscenario = 0; indiceEscenario < numEscenarios; indiceEscenario++)
		{
			puntuacionesEscenario.escenario = indiceEscenario;
			puntuacionesEscenario.puntuacionesNiveles = new List<PuntuacionNivel> ();
			puntuacionesEscenarios.Add (puntuacionesEscenario);
		}
	}
	
	private void MaterializarDatosPartida()
	{
		// Rescatamos la información del serializable (en 'puntuacionesEscenarios')
		puntuacionesEscenarios = datosPartida.puntuacionesEscenarios;
	}
	
//	---------------------------------------------------

	static void SaveArchivoXML(string nombreXML, string _data)  // Guardar texto en un fichero
	{
		string sPath = Application.persistentDataPath;
		string sFileName = nombreXML + ".xml";
		
		StreamWriter writer;
		FileInfo info = new FileInfo (sPath + "/" + sFileName);
		if (!info.Exists)
		{
			writer = info.CreateText();
		}
		else
		{
			// Deleting before CreateText truncates any longer old contents; CreateText alone would
			// also overwrite.
			info.Delete();
			writer = info.CreateText();
		}

		writer.Write(_data);
		writer.Close();
	}
	
	public static string LoadArchivoXML(string nombreXML)   // Retornar el texto guardado en un fichero
	{
		string sPath = Application.persistentDataPath;
		string sFileName = nombreXML + ".xml"; 
		
		StreamReader reader = File.OpenText (sPath + "/" + sFileName); //si no existe lanza una excepción
		string contenido = reader.ReadToEnd ();
		
		reader.Close ();
		return contenido;
	}
	
	public static void BorrarArchivoXML (string nombreXML)     // Borrar el fichero
	{
		string sPath = Application.persistentDataPath;
		string sFileName = nombreXML + ".xml"; 
		
		FileInfo previo = new FileInfo (sPath + "/" + sFileName);
		if (previo.Exists)
		{
			previo.Delete ();
		}
	}
	
//	---------------------------------------------------
	
	public static string NombreEscenarioSel ()
	{
		string resultado = string.Empty;
		
		switch (escenarioSel)
		{
		case 0:
			resultado = "Habitacion";
			break;
		case 1:
			resultado = "Cocina";
			break;
		case 2:
			resultado = "Comedor";
			break;
		// An unknown scenario yields an empty name, giving file names such as
		// "MonstruosUsuario-.xml".
		default:
			Debug.LogWarning ("*** ERROR *** Valor no esperado, escenarioSel=" + escenarioSel);
			break;
		}
		
		return resultado;
	}
	
	public static int NumEscenarios ()
	{
		return numEscenarios;
	}
	
	public static int NumNivelesEscenarioSel ()
	{
		return numNivelesEscenarios [escenarioSel];
	}
	
//	---------------------------------------------------
//	Para consultar/añadir/modificar los 'PuntuacionesNivel' del escenario seleccionado
	
	public List <PuntuacionNivel> PuntuacionesNivelesEscenarioSel ()
	{
		// Comprobamos que el array sigue respetando el orden de los escenarios
		if (puntuacionesEscenarios[escenarioSel].escenario != escenarioSel)
		{
			Debug.LogError ("*** ERROR *** El orden de los escenarios en 'this.puntuacionesEscenarios' no es el esperado");
		}
		
		return puntuacionesEscenarios[escenarioSel].puntuacionesNiveles;
	}
	
	public void ActualizarPuntuacionNivelSel (int numEstrellas)
	{
		// Saving level n when the scenario holds fewer than n scores appends it at the end, so its
		// index no longer matches n.
		if (nivelSel >= puntuacionesEscenarios[escenarioSel].puntuacionesNiveles.Count)
		{
			if (nivelSel > puntuacionesEscenarios[escenarioSel].puntuacionesNiveles.Count)
			{
				Debug.LogError ("*** ERROR *** El nivelSel " + nivelSel + "es mayor del esperado (teoricamente deberia estar bloqueado)" );
			}

			// No hay datos guardados para ese nivel
			PuntuacionNivel puntuacionNivel;
			puntuacionNivel.numEstrellas = numEstrellas;
			
			puntuacionesEscenarios[escenarioSel].puntuacionesNiveles.Add (puntuacionNivel);

		}
		else if (numEstrellas > puntuacionesEscenarios[escenarioSel].puntuacionesNiveles[nivelSel].numEstrellas)
		{
			// Solo actualizamos el número de estrellas si es mayor del que había (si es igual no varía, y si es menor no interesa)
			PuntuacionNivel puntuacionNivel = puntuacionesEscenarios[escenarioSel].puntuacionesNiveles[nivelSel];
			puntuacionNivel.numEstrellas = numEstrellas;
			puntuacionesEscenarios[escenarioSel].puntuacionesNiveles[nivelSel] = puntuacionNivel;
		}
	}
	
	public void ResetPartida ()
	{
		Debug.LogWarning ("..$$.. RESET TEMPORAL");
		
		// Para eliminar todas las puntuaciones
		puntuacionesEscenarios.Clear ();
		CrearDatosPartidaVacia ();
	}
	
	public void DesbloquearTodosLosNiveles ()
	{
		Debug.LogWarning ("..$$.. DESBLOQUEAR NIVELES TEMPORAL");
		
		// This leaves escenarioSel and nivelSel past their ranges afterwards; callers must reset
		// them. It fills every missing level with 0 stars.
		for (escenarioSel = 0; escenarioSel < numEscenarios; escenarioSel++)
		{
			for (nivelSel = puntuacionesEscenarios[escenarioSel].puntuacionesNiveles.Count; nivelSel < numNivelesEscenarios[escenarioSel]; nivelSel++)
			{
				ActualizarPuntuacionNivelSel (0);
			}
		}
	}
	
	// Para establecer el próximo nivel (val.defecto)
	public int PrimerNivelSinPuntuar ()
	{
		return puntuacionesEscenarios[escenarioSel].puntuacionesNiveles.Count;
	}
	
	public int PrimerNivelSinPuntuarHabitacion ()
	{
		return puntuacionesEscenarios[0].puntuacionesNiveles.Count;
	}

	/// <summary>
	/// Returns false only when no scenario has an unscored level and the next level in the current
	/// scenario does not exist. Example: escenarioSel 0 and nivelSel 2 give order row 3 = 3; if
	/// scenario 1 has one score, row 1 value 4 is not lower, so the result stays scenario 0, level
	/// 3.
	/// </summary>
	public bool SiguienteEscenarioNivel (out int sigEscenario, out int sigNivel)
	{
		// Los 'escenarioSel' y 'nivelSel' son valores temporales (se protegen dejando el escenarioSel y nivelSel que tocan "reales")
		int ordenSiguiente = Int32.MaxValue;
		
		sigEscenario = escenarioSel;	// si no se encuentra el nivel siguiente en los escenarios sigEscenario y sigNivel se guardan los que toca (los que se estaban usando)
		sigNivel = nivelSel+1;
		
		if (sigNivel < NumNivelesEscenarioSel()) 	// no hace falta buscar mas si el siguiente nivel existe en el mismo escenario (pueste que ordenNivelesEscenario ya es el mínimo en este tipo)
		{
			ordenSiguiente = ordenNivelesEscenario[sigNivel, escenarioSel];
		}
		
		for (int indiceEscenario = 0; indiceEscenario < GestorPartida.NumEscenarios (); indiceEscenario++)	// no llamamos a PuntuacionesNivelesEscenarioSel ()
		{
			// A completed scenario would index past the order table, so it is skipped.
			if (puntuacionesEscenarios[indiceEscenario].puntuacionesNiveles.Count < numNivelesEscenarios[indiceEscenario])
			{
				// Strict less-than means on ties the current scenario or the earlier one wins.
				if (ordenNivelesEscenario[puntuacionesEscenarios[indiceEscenario].puntuacionesNiveles.Count, indiceEscenario] < ordenSiguiente)
				{
					sigEscenario = indiceEscenario;
					sigNivel = puntuacionesEscenarios[indiceEscenario].puntuacionesNiveles.Count; 
					ordenSiguiente = ordenNivelesEscenario[sigNivel, sigEscenario];
				}
			}
		}
		
		return (ordenSiguiente != Int32.MaxValue);
	}
}
