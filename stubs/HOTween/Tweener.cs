// Sustituto de HOTween (Holoville.HOTween.Core y Tweener): la línea de tiempo de un tween, sus curvas y sus llamadas.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {

	public static class TweenDelegate {
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	/// <summary>
	/// Only Play and Kill are public here; the library's tween components also have Pause, Rewind,
	/// Restart and Complete, and state properties such as isPaused and isComplete.
	/// </summary>
	public abstract class ABSTweenComponent {
		internal int intId = -1;
		internal Holoville.HOTween.UpdateType tipoActualizacion = Holoville.HOTween.UpdateType.Update;
		internal bool muerto;
		internal bool reproduciendo = true;
		internal double transcurrido;

		public void Play() {
			if (!muerto) {
				reproduciendo = true;
			}
		}

		/// <summary>
		/// Lo para donde esté, sin OnComplete.
		/// </summary>
		public void Kill() {
			muerto = true;
			Holoville.HOTween.HOTween.Quitar(this);
		}

		internal abstract double DuracionTotal { get; }

		/// <summary>
		/// Pone el tween en ese instante de su línea de tiempo; devuelve si ha terminado.
		/// </summary>
		internal abstract bool AvanzarA(double tiempo);

		/// <summary>
		/// Vuelve al inicio, con los valores iniciales, para otra vuelta de su secuencia.
		/// </summary>
		internal abstract void Rebobinar();
	}

	class Llamada {
		TweenDelegate.TweenCallback sinParametros;
		TweenDelegate.TweenCallbackWParms conParametros;
		object[] parametros;

		public Llamada(TweenDelegate.TweenCallback llamada) { sinParametros = llamada; }

		public Llamada(TweenDelegate.TweenCallbackWParms llamada, object[] parametros) {
			conParametros = llamada;
			this.parametros = parametros;
		}

		public void Llamar() {
			try {
				if (sinParametros != null) {
					sinParametros();
				} else {
					conParametros(new TweenEvent { parms = parametros });
				}
			} catch (Exception e) {
				UnityEngine.Debug.LogException(e);
			}
		}
	}

	static class Curvas {
		public static float Aplicar(Holoville.HOTween.EaseType tipo, float t) {
			switch (tipo) {
			case Holoville.HOTween.EaseType.EaseOutQuad:
				return 1 - (1 - t) * (1 - t);
			case Holoville.HOTween.EaseType.EaseInOutQuad:
				return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
			case Holoville.HOTween.EaseType.EaseOutQuint:
				return 1 - (float)Math.Pow(1 - t, 5);
			case Holoville.HOTween.EaseType.EaseInOutQuint:
				return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
			case Holoville.HOTween.EaseType.EaseOutCirc:
				return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case Holoville.HOTween.EaseType.EaseOutBounce:
				return Rebote(t);
			default:
				return t;
			}
		}

		static float Rebote(float t) {
			const float n = 7.5625f, d = 2.75f;
			if (t < 1 / d) {
				return n * t * t;
			}
			if (t < 2 / d) {
				t -= 1.5f / d;
				return n * t * t + 0.75f;
			}
			if (t < 2.5f / d) {
				t -= 2.25f / d;
				return n * t * t + 0.9375f;
			}
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}

namespace Holoville.HOTween {

	/// <summary>
	/// Mueve campos o propiedades float, Vector3 o Quaternion (un Vector3 para un Quaternion son
	/// ángulos de Euler) desde su valor al empezar hasta el final, o en él si es relativo.
	/// </summary>
	public class Tweener : ABSTweenComponent {
		object objetivo;
		double duracion;
		TweenParms parametros;
		List<Propiedad> propiedades = new List<Propiedad>();
		bool empezado;
		bool completado;

		class Propiedad {
			public FieldInfo campo;
			public PropertyInfo propiedad;
			public object final;
			public bool relativo;
			public object inicio;
			public object cambio;
		}

		internal Tweener(object objetivo, float duracion, TweenParms parametros) {
			this.objetivo = objetivo;
			this.duracion = Math.Max(0, duracion);
			this.parametros = parametros;
			intId = parametros.id;
			tipoActualizacion = parametros.actualizacion;
			Type tipo = objetivo.GetType();
			foreach (Tuple<string, object, bool> p in parametros.propiedades) {
				Propiedad prop = new Propiedad { final = p.Item2, relativo = p.Item3 };
				prop.campo = tipo.GetField(p.Item1, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop.campo == null) {
					prop.propiedad = tipo.GetProperty(p.Item1, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				if (prop.campo == null && prop.propiedad == null) {
					UnityEngine.Debug.LogWarning("HOTween: " + tipo.Name + " no tiene '" + p.Item1 + "'");
					continue;
				}
				propiedades.Add(prop);
			}
		}

		Type TipoDe(Propiedad p) { return p.campo != null ? p.campo.FieldType : p.propiedad.PropertyType; }
		object Leer(Propiedad p) { return p.campo != null ? p.campo.GetValue(objetivo) : p.propiedad.GetValue(objetivo); }

		void Escribir(Propiedad p, object valor) {
			if (p.campo != null) {
				p.campo.SetValue(objetivo, valor);
			} else {
				p.propiedad.SetValue(objetivo, valor);
			}
		}

		bool ObjetivoDestruido {
			get {
				UnityEngine.Object o = objetivo as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		double DuracionVueltas { get { return parametros.vueltas < 0 ? double.PositiveInfinity : duracion * Math.Max(1, parametros.vueltas); } }

		internal override double DuracionTotal { get { return parametros.retraso + DuracionVueltas; } }

		/// <summary>
		/// Only float, Vector3 and Quaternion members get a start value and a change. A member of
		/// any other type, such as Color, Vector2 or int, is never written and raises no warning,
		/// unlike the library, which animates such types through its plugins.
		/// </summary>
		void Empezar() {
			empezado = true;
			foreach (Propiedad p in propiedades) {
				Type tipo = TipoDe(p);
				object inicio = Leer(p);
				if (tipo == typeof(float)) {
					float s = (float)inicio, e = Convert.ToSingle(p.final);
					p.inicio = s;
					p.cambio = p.relativo ? e : e - s;
				} else if (tipo == typeof(Vector3)) {
					Vector3 s = (Vector3)inicio, e = (Vector3)p.final;
					p.inicio = s;
					p.cambio = p.relativo ? e : e - s;
				} else if (tipo == typeof(Quaternion)) {
					Vector3 s = ((Quaternion)inicio).eulerAngles;
					Vector3 e = p.final is Quaternion ? ((Quaternion)p.final).eulerAngles : (Vector3)p.final;
					Vector3 cambio = p.relativo ? e : e - s;
					if (!p.relativo) {
						// El camino más corto en cada eje
						for (int i = 0; i < 3; i++) {
							while (cambio[i] > 180) cambio[i] -= 360;
							while (cambio[i] < -180) cambio[i] += 360;
						}
					}
					p.inicio = s;
					p.cambio = cambio;
				}
			}
		}

		void Aplicar(float fraccion) {
			foreach (Propiedad p in propiedades) {
				if (p.inicio is float) {
					Escribir(p, (float)p.inicio + (float)p.cambio * fraccion);
				} else if (TipoDe(p) == typeof(Quaternion)) {
					Escribir(p, Quaternion.Euler((Vector3)p.inicio + (Vector3)p.cambio * fraccion));
				} else if (p.inicio is Vector3) {
					Escribir(p, (Vector3)p.inicio + (Vector3)p.cambio * fraccion);
				}
			}
		}

		/// <summary>
		/// Cada vuelta dura 'duracion'; en Yoyo las vueltas impares vuelven con la misma curva al
		/// revés en el tiempo, en YoyoInverse con la curva invertida.
		/// </summary>
		float Fraccion(double tiempoVueltas) {
			if (duracion <= 0) {
				return 1;
			}
			int vuelta = (int)Math.Floor(tiempoVueltas / duracion + 1e-9);
			double resto = tiempoVueltas - vuelta * duracion;
			if (parametros.vueltas >= 0 && vuelta >= Math.Max(1, parametros.vueltas)) {
				vuelta = Math.Max(1, parametros.vueltas) - 1;
				resto = duracion;
			}
			float t = (float)Math.Min(1, Math.Max(0, resto / duracion));
			bool deVuelta = parametros.tipoVuelta != LoopType.Restart && vuelta % 2 == 1;
			if (!deVuelta) {
				return Curvas.Aplicar(parametros.facilidad, t);
			}
			if (parametros.tipoVuelta == LoopType.Yoyo) {
				return Curvas.Aplicar(parametros.facilidad, 1 - t);
			}
			return 1 - Curvas.Aplicar(parametros.facilidad, t);
		}

		internal override bool AvanzarA(double tiempo) {
			transcurrido = tiempo;
			if (completado) {
				return true;
			}
			if (ObjetivoDestruido) {
				muerto = true;
				return true;
			}
			double tiempoVueltas = tiempo - parametros.retraso;
			if (tiempoVueltas < 0) {
				return false;
			}
			if (!empezado) {
				Empezar();
			}
			bool termina = tiempoVueltas >= DuracionVueltas - 1e-9;
			Aplicar(Fraccion(termina ? DuracionVueltas : tiempoVueltas));
			if (parametros.alActualizar != null) {
				parametros.alActualizar.Llamar();
			}
			if (termina) {
				completado = true;
				if (parametros.alCompletar != null) {
					parametros.alCompletar.Llamar();
				}
			}
			return termina;
		}

		internal override void Rebobinar() {
			if (empezado && !ObjetivoDestruido) {
				Aplicar(0);
			}
			completado = false;
			transcurrido = 0;
		}
	}
}

namespace Holoville.HOTween.Plugins {

	/// <summary>
	/// Los scripts importan el espacio de nombres; las propiedades se animan por su tipo.
	/// </summary>
	public static class PlugTipos {
	}
}
