// A plain stand-in for the Unity engine, which can't be had here: only the members that the
// project calls. GUI.Label and Gizmos.DrawLine print a line instead of drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute {}
	public class RequireComponent : Attribute { public Type type; public RequireComponent (Type type) { this.type = type; } }
	public class RangeAttribute : Attribute { public RangeAttribute (float min, float max) {} }
	public class SpaceAttribute : Attribute { public SpaceAttribute (float height) {} }
	public class HeaderAttribute : Attribute { public HeaderAttribute (string header) {} }

	public class GameObject
	{
		public string name;
		List<Component> m_components = new List<Component>();

		public GameObject (string name) { this.name = name; }

		//! Adds T after the components its RequireComponent names, then sends it OnEnable
		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			m_components.Add(c);
			// Only OnEnable is sent here, while Unity also calls Awake on a new component before
			// OnEnable.
			Send(c, "OnEnable");
			return c;
		}

		public T GetComponent<T> () where T : class { return GetComponent(typeof(T)) as T; }
		Component GetComponent (Type type) { return m_components.Find(type.IsInstanceOfType); }

		/// <summary>
		/// Components without the method are skipped without notice, whereas Unity's SendMessage,
		/// with its default options, reports an error when no component on the object has it.
		/// </summary>
		public void SendMessage (string methodName) { foreach (var c in m_components) Send(c, methodName); }

		static void Send (Component c, string methodName)
		{
			c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		/// <summary>
		/// This only mirrors enabled, while in Unity it is also false when the GameObject is
		/// inactive.
		/// </summary>
		public bool isActiveAndEnabled { get { return enabled; } }
	}

	public class MonoBehaviour : Behaviour {}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color operator * (Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
		public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Clamp01 (float f) { return Math.Clamp(f, 0, 1); }
	}

	/// <summary>
	/// Fixed at 1280 by 720 in this stub; Unity reports the real size of the game view.
	/// </summary>
	public static class Screen { public static int width = 1280, height = 720; }

	public class Font {}
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle { public Font font; public int fontSize; public GUIStyleState normal = new GUIStyleState(); }

	public static class GUI
	{
		public static void Label (Rect position, string text, GUIStyle style)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "label at ({0}, {1}) size {2}", position.x, position.y, style.fontSize));
			Console.WriteLine(text);
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine (Vector3 from, Vector3 to) { Console.WriteLine("gizmo {0} {1} {2}", from, to, color); }
	}
}
