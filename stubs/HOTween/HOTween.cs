// Sustituto de HOTween (Holoville.HOTween): tweens de campos y propiedades que avanzan con los frames del anfitrión.
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween.Core;

namespace Holoville.HOTween {

	/// <summary>
	/// Only seven curves here; the library's EaseType also has families such as Sine, Cubic, Expo
	/// and Elastic.
	/// </summary>
	public enum EaseType {
		Linear,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutQuint,
		EaseInOutQuint,
		EaseOutCirc,
		EaseOutBounce
	}

	/// <summary>
	/// No Incremental member, which the library's LoopType has.
	/// </summary>
	public enum LoopType {
		Restart,
		Yoyo,
		YoyoInverse
	}

	/// <summary>
	/// No LateUpdate or FixedUpdate, which the library's UpdateType has.
	/// </summary>
	public enum UpdateType {
		Update,
		TimeScaleIndependentUpdate
	}

	/// <summary>
	/// Carries only parms; the library's TweenEvent also exposes the tween that raised it.
	/// </summary>
	public class TweenEvent {
		public object[] parms { get; internal set; }
	}

	/// <summary>
	/// Los tweens y las secuencias que se reproducen solos (los de una secuencia los mueve ella).
	/// </summary>
	public static class HOTween {
		static List<ABSTweenComponent> activos = new List<ABSTweenComponent>();

		static HOTween() {
			UnityEngine.Motor.TrasCorrutinas += Actualizar;
			UnityEngine.Motor.AlReiniciar += () => activos.Clear();
		}

		/// <summary>
		/// Empieza a reproducirse ya: el valor inicial se toma en su primer avance.
		/// </summary>
		public static Tweener To(object objetivo, float duracion, TweenParms parametros) {
			Tweener tween = new Tweener(objetivo, duracion, parametros);
			activos.Add(tween);
			return tween;
		}

		/// <summary>
		/// Mata los tweens y las secuencias con ese IntId; devuelve cuántos.
		/// </summary>
		public static int Kill(int intId) {
			int muertos = 0;
			foreach (ABSTweenComponent t in activos.ToArray()) {
				if (t.intId == intId) {
					t.Kill();
					muertos++;
				}
			}
			return muertos;
		}

		internal static void Registrar(ABSTweenComponent t) {
			if (!activos.Contains(t)) {
				activos.Add(t);
			}
		}

		internal static void Quitar(ABSTweenComponent t) {
			activos.Remove(t);
		}

		static void Actualizar() {
			foreach (ABSTweenComponent t in activos.ToArray()) {
				if (t.muerto || !t.reproduciendo) {
					continue;
				}
				double delta = t.tipoActualizacion == UpdateType.TimeScaleIndependentUpdate ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
				if (t.AvanzarA(t.transcurrido + delta)) {
					activos.Remove(t);
				}
			}
		}
	}

	public class TweenParms {
		internal List<Tuple<string, object, bool>> propiedades = new List<Tuple<string, object, bool>>();
		/// <summary>
		/// Defaults to EaseOutQuad here, while the library's default ease is EaseOutExpo.
		/// </summary>
		internal EaseType facilidad = EaseType.EaseOutQuad;
		internal float retraso;
		internal int vueltas = 1;
		internal LoopType tipoVuelta = LoopType.Restart;
		internal int id = -1;
		internal Holoville.HOTween.UpdateType actualizacion = Holoville.HOTween.UpdateType.Update;
		internal Llamada alActualizar;
		internal Llamada alCompletar;

		public TweenParms Prop(string nombre, object valorFinal) { return Prop(nombre, valorFinal, false); }

		public TweenParms Prop(string nombre, object valorFinal, bool relativo) {
			propiedades.Add(Tuple.Create(nombre, valorFinal, relativo));
			return this;
		}

		public TweenParms Ease(EaseType tipo) { facilidad = tipo; return this; }
		public TweenParms Delay(float segundos) { retraso = segundos; return this; }
		public TweenParms Loops(int numero) { vueltas = numero; return this; }
		public TweenParms Loops(int numero, LoopType tipo) { vueltas = numero; tipoVuelta = tipo; return this; }
		public TweenParms IntId(int valor) { id = valor; return this; }
		public TweenParms UpdateType(UpdateType tipo) { actualizacion = tipo; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback llamada) { alActualizar = new Llamada(llamada); return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms llamada, params object[] parametros) { alActualizar = new Llamada(llamada, parametros); return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback llamada) { alCompletar = new Llamada(llamada); return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms llamada, params object[] parametros) { alCompletar = new Llamada(llamada, parametros); return this; }
	}

	public class SequenceParms {
		internal int vueltas = 1;
		internal int id = -1;
		internal Holoville.HOTween.UpdateType actualizacion = Holoville.HOTween.UpdateType.Update;
		internal Llamada alCompletar;

		/// <summary>
		/// No LoopType overload here, so every sequence loop restarts; the library's SequenceParms
		/// also has Loops(int, LoopType).
		/// </summary>
		public SequenceParms Loops(int numero) { vueltas = numero; return this; }
		public SequenceParms IntId(int valor) { id = valor; return this; }
		public SequenceParms UpdateType(UpdateType tipo) { actualizacion = tipo; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback llamada) { alCompletar = new Llamada(llamada); return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms llamada, params object[] parametros) { alCompletar = new Llamada(llamada, parametros); return this; }
	}

	/// <summary>
	/// Una secuencia, creada en pausa hasta Play: sus partes van una tras otra, y cada tween toma
	/// su valor inicial cuando le llega el turno.
	/// </summary>
	public class Sequence : ABSTweenComponent {
		List<ABSTweenComponent> partes = new List<ABSTweenComponent>();
		List<double> inicios = new List<double>();
		double duracionVuelta;
		int vueltas;
		Llamada alCompletar;

		public Sequence(SequenceParms parametros) {
			vueltas = parametros.vueltas;
			intId = parametros.id;
			tipoActualizacion = parametros.actualizacion;
			alCompletar = parametros.alCompletar;
			reproduciendo = false;
			HOTween.Registrar(this);
		}

		public float Append(ABSTweenComponent parte) {
			HOTween.Quitar(parte);
			partes.Add(parte);
			inicios.Add(duracionVuelta);
			duracionVuelta += parte.DuracionTotal;
			return (float)duracionVuelta;
		}

		public float AppendInterval(float segundos) {
			duracionVuelta += Math.Max(0, segundos);
			return (float)duracionVuelta;
		}

		internal override double DuracionTotal { get { return vueltas < 0 ? double.PositiveInfinity : duracionVuelta * vueltas; } }

		internal override bool AvanzarA(double tiempo) {
			transcurrido = tiempo;
			int vuelta = duracionVuelta > 0 ? (int)Math.Floor(tiempo / duracionVuelta + 1e-9) : vueltas;
			bool termina = vueltas >= 0 && vuelta >= vueltas;
			if (termina) {
				vuelta = vueltas - 1;
			}
			while (vueltaActual < vuelta) {
				// Acaba la vuelta en curso y rebobina para la siguiente
				AplicarVuelta(duracionVuelta);
				for (int i = partes.Count - 1; i >= 0; i--) {
					partes[i].Rebobinar();
				}
				vueltaActual++;
			}
			AplicarVuelta(termina ? duracionVuelta : tiempo - vuelta * duracionVuelta);
			if (termina) {
				muerto = true;
				if (alCompletar != null) {
					alCompletar.Llamar();
				}
			}
			return termina;
		}

		int vueltaActual;

		void AplicarVuelta(double tiempoEnVuelta) {
			for (int i = 0; i < partes.Count; i++) {
				if (tiempoEnVuelta >= inicios[i] - 1e-9 && !partes[i].muerto) {
					partes[i].AvanzarA(Math.Min(tiempoEnVuelta - inicios[i], partes[i].DuracionTotal));
				}
			}
		}

		internal override void Rebobinar() {
			for (int i = partes.Count - 1; i >= 0; i--) {
				partes[i].Rebobinar();
			}
			vueltaActual = 0;
		}
	}
}
