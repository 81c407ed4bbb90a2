// Sustituto de las matemáticas de Unity (UnityEngine): vectores, cuaterniones, colores y cajas, con sus convenciones.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		/// <summary>
		/// Ángulo sin signo en grados, de 0 a 180.
		/// </summary>
		public static float Angle(Vector2 desde, Vector2 hasta) {
			float denominador = desde.magnitude * hasta.magnitude;
			if (denominador < 1e-15f) {
				return 0;
			}
			return (float)(Math.Acos(Mathf.Clamp(Dot(desde, hasta) / denominador, -1, 1)) * Mathf.Rad2Deg);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override bool Equals(object otro) { return otro is Vector2 && this == (Vector2)otro; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(Cultura.Invariante, "({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public float this[int indice] {
			// Any index other than 0 or 1 reads or writes z here, unlike Unity, which throws
			// IndexOutOfRangeException outside 0 to 2.
			get { return indice == 0 ? x : (indice == 1 ? y : z); }
			set { if (indice == 0) x = value; else if (indice == 1) y = value; else z = value; }
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		/// <summary>
		/// Interpola dirección y longitud por separado, como Unity.
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f) {
				return Lerp(a, b, t);
			}
			Vector3 na = a / ma, nb = b / mb;
			float coseno = Mathf.Clamp(Dot(na, nb), -1, 1);
			float angulo = (float)Math.Acos(coseno);
			Vector3 direccion;
			if (angulo < 1e-5f) {
				direccion = Lerp(na, nb, t).normalized;
			} else {
				Vector3 eje = Cross(na, nb);
				if (eje.magnitude < 1e-6f) {
					eje = Math.Abs(na.x) < 0.9f ? Cross(na, right) : Cross(na, up);
				}
				direccion = Quaternion.AngleAxis(angulo * t * Mathf.Rad2Deg, eje) * na;
			}
			return direccion * (ma + (mb - ma) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object otro) { return otro is Vector3 && this == (Vector3)otro; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(Cultura.Invariante, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	/// <summary>
	/// Rotaciones con la convención de Unity: Euler(x, y, z) gira z, después x y después y.
	/// </summary>
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float grados, Vector3 eje) {
			Vector3 n = eje.normalized;
			double medio = grados * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin(medio);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(medio));
		}

		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 angulos) { return Euler(angulos.x, angulos.y, angulos.z); }

		public Vector3 eulerAngles {
			get {
				Quaternion q = Normalizar(this);
				double m02 = 2 * (q.x * q.z + q.w * q.y);
				double m12 = 2 * (q.y * q.z - q.w * q.x);
				double m22 = 1 - 2 * (q.x * q.x + q.y * q.y);
				double m10 = 2 * (q.x * q.y + q.w * q.z);
				double m11 = 1 - 2 * (q.x * q.x + q.z * q.z);
				double m00 = 1 - 2 * (q.y * q.y + q.z * q.z);
				double m20 = 2 * (q.x * q.z - q.w * q.y);
				double ax, ay, az;
				if (m12 < -0.999999) {
					ax = Math.PI / 2;
					ay = Math.Atan2(-m20, m00);
					az = 0;
				} else if (m12 > 0.999999) {
					ax = -Math.PI / 2;
					ay = Math.Atan2(-m20, m00);
					az = 0;
				} else {
					ax = Math.Asin(-m12);
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(m10, m11);
				}
				return new Vector3(Angulo360(ax), Angulo360(ay), Angulo360(az));
			}
			set { this = Euler(value); }
		}

		static float Angulo360(double radianes) {
			double grados = radianes * 180.0 / Math.PI;
			grados = grados % 360.0;
			if (grados < 0) {
				grados += 360.0;
			}
			if (grados >= 359.9999) {
				grados = 0;
			}
			// Sin el cero negativo
			return (float)grados + 0f;
		}

		static Quaternion Normalizar(Quaternion q) {
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (m < 1e-12f) {
				return identity;
			}
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse(Quaternion q) {
			Quaternion n = Normalizar(q);
			return new Quaternion(-n.x, -n.y, -n.z, n.w);
		}

		public static float Angle(Quaternion a, Quaternion b) {
			float d = Math.Min(Math.Abs(Dot(Normalizar(a), Normalizar(b))), 1f);
			return d > 0.9999999f ? 0f : (float)(2.0 * Math.Acos(d) * 180.0 / Math.PI);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			return Normalizar(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		/// <summary>
		/// La rotación cuyo eje z mira hacia 'adelante' y cuyo eje y se acerca a 'arriba'.
		/// </summary>
		public static Quaternion LookRotation(Vector3 adelante, Vector3 arriba) {
			Vector3 f = adelante.normalized;
			if (f.sqrMagnitude < 1e-10f) {
				return identity;
			}
			Vector3 r = Vector3.Cross(arriba, f).normalized;
			if (r.sqrMagnitude < 1e-10f) {
				r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f).normalized;
			}
			Vector3 u = Vector3.Cross(f, r);
			// Matriz de columnas r, u, f a cuaternión
			double traza = r.x + u.y + f.z;
			Quaternion q;
			if (traza > 0) {
				double s = Math.Sqrt(traza + 1.0) * 2;
				q = new Quaternion((float)((u.z - f.y) / s), (float)((f.x - r.z) / s), (float)((r.y - u.x) / s), (float)(0.25 * s));
			} else if (r.x > u.y && r.x > f.z) {
				double s = Math.Sqrt(1.0 + r.x - u.y - f.z) * 2;
				q = new Quaternion((float)(0.25 * s), (float)((u.x + r.y) / s), (float)((f.x + r.z) / s), (float)((u.z - f.y) / s));
			} else if (u.y > f.z) {
				double s = Math.Sqrt(1.0 + u.y - r.x - f.z) * 2;
				q = new Quaternion((float)((u.x + r.y) / s), (float)(0.25 * s), (float)((f.y + u.z) / s), (float)((f.x - r.z) / s));
			} else {
				double s = Math.Sqrt(1.0 + f.z - r.x - u.y) * 2;
				q = new Quaternion((float)((f.x + r.z) / s), (float)((f.y + u.z) / s), (float)(0.25 * s), (float)((r.y - u.x) / s));
			}
			return Normalizar(q);
		}

		public static Quaternion LookRotation(Vector3 adelante) { return LookRotation(adelante, Vector3.up); }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object otro) { return otro is Quaternion && this == (Quaternion)otro; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ w.GetHashCode(); }
		public override string ToString() { return string.Format(Cultura.Invariante, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1f : -1f; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }

		public static bool operator ==(Color x, Color y) {
			return Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a) < 1e-5f;
		}
		public static bool operator !=(Color x, Color y) { return !(x == y); }

		public override bool Equals(object otro) { return otro is Color && this == (Color)otro; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ a.GetHashCode(); }
		public override string ToString() { return string.Format(Cultura.Invariante, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Bounds {
		public Vector3 center;
		/// <summary>
		/// Private here, so callers cannot read or set it, unlike Unity, whose Bounds exposes
		/// extents as a public property.
		/// </summary>
		Vector3 extents;

		public Bounds(Vector3 centro, Vector3 tamano) {
			center = centro;
			extents = tamano * 0.5f;
		}

		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 punto) {
			Vector3 nuevoMin = Vector3.Min(min, punto);
			Vector3 nuevoMax = Vector3.Max(max, punto);
			center = (nuevoMin + nuevoMax) * 0.5f;
			extents = (nuevoMax - nuevoMin) * 0.5f;
		}

		public void Encapsulate(Bounds otra) {
			Encapsulate(otra.min);
			Encapsulate(otra.max);
		}

		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float ancho, float alto) { this.x = x; this.y = y; width = ancho; height = alto; }

		/// <summary>
		/// Coordenadas de GUI: y crece hacia abajo desde el borde superior de la pantalla.
		/// </summary>
		public bool Contains(Vector2 punto) {
			return punto.x >= x && punto.x < x + width && punto.y >= y && punto.y < y + height;
		}

		public override string ToString() { return string.Format(Cultura.Invariante, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origen, Vector3 direccion) {
			origin = origen;
			direction = direccion.normalized;
		}

		public Vector3 GetPoint(float distancia) { return origin + direction * distancia; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask {
		public int value;

		public static implicit operator int(LayerMask mascara) { return mascara.value; }
		public static implicit operator LayerMask(int valor) { return new LayerMask { value = valor }; }
	}

	public static class Random {
		static System.Random generador = new System.Random();

		/// <summary>
		/// Los dos extremos entran; el orden de los extremos da igual.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (float)generador.NextDouble() * (max - min);
		}

		/// <summary>
		/// El máximo queda fuera; con min igual a max devuelve min.
		/// </summary>
		public static int Range(int min, int max) {
			return max <= min ? min : generador.Next(min, max);
		}
	}

	static class Cultura {
		public static readonly IFormatProvider Invariante = System.Globalization.CultureInfo.InvariantCulture;
	}
}
