// Sustituto de los componentes de Unity (UnityEngine): cámara, física de cajas, render, sonido, partículas, luz y textos.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;

		/// <summary>
		/// La primera cámara habilitada y activa con la etiqueta "MainCamera".
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in Motor.TodosEnOrden()) {
					if (go.tag == "MainCamera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) {
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras {
			get {
				List<Camera> lista = new List<Camera>();
				foreach (GameObject go in Motor.TodosEnOrden()) {
					if (go.activeInHierarchy) {
						foreach (Camera c in go.GetComponents<Camera>()) {
							if (c.enabled) {
								lista.Add(c);
							}
						}
					}
				}
				return lista.ToArray();
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float MedioAlto(float distancia) {
			return orthographic ? orthographicSize : distancia * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float medioAlto = MedioAlto(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2 * medioAlto * aspect, (v.y - 0.5f) * 2 * medioAlto, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 punto) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (punto - transform.position);
			float medioAlto = MedioAlto(local.z);
			if (Math.Abs(medioAlto) < 1e-9f) {
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (2 * medioAlto * aspect) + 0.5f, local.y / (2 * medioAlto) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 punto) {
			Vector3 v = WorldToViewportPoint(punto);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 origen = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 direccion = orthographic ? transform.forward : origen - transform.position;
			return new Ray(origen, direccion);
		}
	}

	public static class Physics {
		public static bool Raycast(Ray rayo, out RaycastHit impacto, float distanciaMaxima, int mascaraCapas) {
			impacto = new RaycastHit();
			bool hay = false;
			foreach (GameObject go in Motor.TodosEnOrden()) {
				if (!go.activeInHierarchy || (mascaraCapas & (1 << go.layer)) == 0) {
					continue;
				}
				// Only BoxCollider components are tested, so objects that carry any other collider
				// type are never hit here, unlike Unity, where Physics.Raycast tests every
				// collider type.
				foreach (BoxCollider caja in go.GetComponents<BoxCollider>()) {
					float distancia;
					if (caja.enabled && caja.Cortar(rayo, out distancia) && distancia <= distanciaMaxima && (!hay || distancia < impacto.distance)) {
						hay = true;
						impacto.collider = caja;
						impacto.distance = distancia;
						impacto.point = rayo.GetPoint(distancia);
					}
				}
			}
			return hay;
		}
	}

	public class Collider : Component {
		bool habilitado = true;

		public bool enabled { get { return habilitado; } set { habilitado = value; } }
	}

	public sealed class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		/// <summary>
		/// Corta la caja orientada en el espacio local del objeto; la distancia es la del mundo.
		/// </summary>
		internal bool Cortar(Ray rayo, out float distancia) {
			distancia = 0;
			Vector3 escala = transform.lossyScale;
			if (Math.Abs(escala.x) < 1e-9f || Math.Abs(escala.y) < 1e-9f || Math.Abs(escala.z) < 1e-9f) {
				return false;
			}
			Quaternion inversa = Quaternion.Inverse(transform.rotation);
			Vector3 o = inversa * (rayo.origin - transform.position);
			Vector3 d = inversa * rayo.direction;
			o = new Vector3(o.x / escala.x, o.y / escala.y, o.z / escala.z);
			d = new Vector3(d.x / escala.x, d.y / escala.y, d.z / escala.z);
			Vector3 minimo = center - size * 0.5f;
			Vector3 maximo = center + size * 0.5f;
			float entrada = float.NegativeInfinity, salida = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) {
					if (o[i] < minimo[i] || o[i] > maximo[i]) {
						return false;
					}
					continue;
				}
				float t1 = (minimo[i] - o[i]) / d[i];
				float t2 = (maximo[i] - o[i]) / d[i];
				entrada = Math.Max(entrada, Math.Min(t1, t2));
				salida = Math.Min(salida, Math.Max(t1, t2));
			}
			if (entrada > salida || entrada < 0) {
				return false;
			}
			distancia = entrada;
			return true;
		}
	}

	public class Renderer : Component {
		bool habilitado = true;
		Material compartido;
		[NonSerialized] bool esPropio;

		public bool enabled { get { return habilitado; } set { habilitado = value; } }

		public Material sharedMaterial {
			get { return compartido; }
			set { compartido = value; esPropio = false; }
		}

		/// <summary>
		/// Leerlo da a este renderer su propia copia del material, como en Unity; un clon copia
		/// esa copia la primera vez que lee el suyo.
		/// </summary>
		public Material material {
			get {
				if (!esPropio) {
					compartido = compartido != null ? new Material(compartido) : new Material((Shader)null);
					esPropio = true;
				}
				return compartido;
			}
			set { compartido = value; esPropio = false; }
		}

		public Material[] materials { get { return new Material[] { material }; } }

		/// <summary>
		/// Una caja unidad a través del transform.
		/// </summary>
		public Bounds bounds {
			get {
				Bounds caja = new Bounds(transform.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					caja.Encapsulate(transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
				}
				return caja;
			}
		}
	}

	public sealed class MeshRenderer : Renderer {
	}

	public sealed class Shader : Object {
	}

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		Dictionary<string, Vector2> desplazamientos = new Dictionary<string, Vector2>();

		/// <summary>
		/// The shader argument is ignored and not stored, unlike Unity, where the material keeps
		/// its shader.
		/// </summary>
		public Material(Shader shader) { }

		public Material(Material origen) {
			name = origen.name;
			color = origen.color;
			mainTexture = origen.mainTexture;
			renderQueue = origen.renderQueue;
			desplazamientos = new Dictionary<string, Vector2>(origen.desplazamientos);
		}

		public void SetTextureOffset(string propiedad, Vector2 desplazamiento) { desplazamientos[propiedad] = desplazamiento; }

		public Vector2 GetTextureOffset(string propiedad) {
			Vector2 desplazamiento;
			return desplazamientos.TryGetValue(propiedad, out desplazamiento) ? desplazamiento : Vector2.zero;
		}
	}

	public class Texture : Object {
	}

	/// <summary>
	/// Guarda los bytes con los que se creó; no decodifica la imagen.
	/// </summary>
	public sealed class Texture2D : Texture {
		internal byte[] datos = new byte[0];

		public Texture2D(int ancho, int alto) { }

		/// <summary>
		/// Does nothing here, so pixels are never stored and Apply has nothing to upload, unlike
		/// Unity, which sets the pixel and uploads it on Apply.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }

		public void Apply() { }

		public bool LoadImage(byte[] datos) {
			this.datos = datos;
			// Any non-empty array counts as success here, with no decoding, unlike Unity, which
			// returns false when the bytes are not a valid image.
			return datos.Length > 0;
		}

		/// <summary>
		/// Returns the very array given to LoadImage, or an empty array, without encoding anything,
		/// unlike Unity, which encodes the texture's pixels to PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return datos; }
	}

	public sealed class AudioClip : Object {
		float duracion;

		public float length { get { return duracion; } }

		public static AudioClip Create(string nombre, int muestras, int canales, int frecuencia, bool continuo) {
			AudioClip clip = new AudioClip();
			clip.name = nombre;
			clip.duracion = (float)muestras / frecuencia;
			return clip;
		}
	}

	/// <summary>
	/// Imprime lo que sonaría: la ruta del objeto y el clip.
	/// </summary>
	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] double inicio = -1;

		public bool isPlaying {
			get { return inicio >= 0 && (loop || clip == null || Motor.tiempo - inicio < clip.length); }
		}

		public void Play() {
			inicio = Motor.tiempo;
			Console.WriteLine("[sonido] " + Motor.Ruta(gameObject) + (clip != null ? " (" + clip.name + ")" : string.Empty) + (AudioListener.volume <= 0 ? " [sin volumen]" : string.Empty));
		}

		public void Stop() { inicio = -1; }
	}

	public sealed class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public sealed class Animator : Behaviour {
		[NonSerialized] Dictionary<string, bool> valores = new Dictionary<string, bool>();

		public void SetBool(string nombre, bool valor) { valores[nombre] = valor; }

		public bool GetBool(string nombre) {
			bool valor;
			return valores.TryGetValue(nombre, out valor) && valor;
		}
	}

	/// <summary>
	/// No dibuja partículas: guarda si emite. Con playOnAwake empieza al activarse su objeto, y
	/// para al desactivarse; Play con hijos pone también los de sus hijos.
	/// </summary>
	public sealed class ParticleSystem : Component {
		public bool playOnAwake = true;
		public float duration = 5;
		public float startRotation;
		public float startSize = 1;
		public bool enableEmission = true;
		[NonSerialized] bool reproduciendo;

		public bool isPlaying { get { return reproduciendo; } }

		public void Play(bool conHijos = true) {
			reproduciendo = true;
			if (conHijos) {
				foreach (ParticleSystem particulas in GetComponentsInChildren<ParticleSystem>()) {
					particulas.reproduciendo = true;
				}
			}
		}
		/// <summary>
		/// Stops only this system, unlike Unity, whose Stop also stops child systems by default.
		/// </summary>
		public void Stop() { reproduciendo = false; }
		public void Clear() { }
		public void Simulate(float tiempo, bool conHijos, bool reiniciar) { }
	}

	public sealed class Light : Behaviour {
		public float intensity = 1;
		public Color color = Color.white;
	}

	public sealed class TextMesh : Component {
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public sealed class GUIText : Behaviour {
		public string text = string.Empty;
	}
}
