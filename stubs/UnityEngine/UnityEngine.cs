// Stand-in for the Unity engine, which no registry serves: not Unity itself, only the members that
// BomberMario's scripts call. It draws nothing and plays nothing: it prints, one line each, what the
// screen, the speakers and the browser would get (Debug.Log text, LoadLevel, OpenURL, Quit, Play CLIP),
// and keeps each frame's GUI draws for the start program to show. The frame loop is in cEngine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public override string ToString() { return string.Format(cEngine.m_culture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double half = angle*Math.PI/360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion { x = axis.x*s, y = axis.y*s, z = axis.z*s, w = (float)Math.Cos(half) };
		}
	}

	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random
	{
		static System.Random m_random = new System.Random();

		/// <summary>
		/// Values run from 0 up to but not including 1, as System.Random.NextDouble gives; Unity's
		/// Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)m_random.NextDouble(); } }

		public static void InitState(int seed) { m_random = new System.Random(seed); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }

		public override string ToString() { return string.Format(cEngine.m_culture, "({0}, {1}, {2}, {3})", x, y, width, height); }
	}

	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		internal virtual bool isDestroyed() { return m_destroyed; }

		// As in Unity: an Object that was destroyed is taken as null.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.isDestroyed(); }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Clones the whole object that original is or belongs to, with all its components, into the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				Component k = (Component)c.MemberwiseClone();
				k.m_gameObject = copy;
				copy.m_components.Add(k);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (original is GameObject) return copy;
			return copy.m_components[source.m_components.IndexOf((Component)original)];
		}

		// The object leaves the scene at the end of the frame.
		public static void Destroy(Object o)
		{
			// Only GameObjects can be destroyed here: a Component fails the cast with
			// InvalidCastException, where Unity would remove just that component.
			cEngine.m_dying.Add((GameObject)o);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			cEngine.m_scene.Add(this);
		}

		public Transform transform { get { return GetComponent<Transform>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
			{
				if (c is T) return (T)c;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public AudioSource audio { get { return m_gameObject.GetComponent<AudioSource>(); } }
		public Animation animation { get { return m_gameObject.GetComponent<Animation>(); } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		internal override bool isDestroyed() { return m_gameObject.m_destroyed; }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion { w = 1 };

		public void Translate(Vector3 v) { position = position + v; }
	}

	public class MonoBehaviour : Component
	{
		internal bool m_started;
	}

	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in cEngine.m_scene)
				{
					// Returns the first scene object with any Camera; Unity's Camera.main returns
					// the first enabled camera tagged MainCamera.
					if (go.GetComponent<Camera>()) return go.GetComponent<Camera>();
				}
				return null;
			}
		}
	}

	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play()
		{
			if (clip) cEngine.print("Play " + clip.name);
		}
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : Component
	{
		public string m_playing;
		Dictionary<string, AnimationState> m_states;

		public AnimationState this[string name]
		{
			get
			{
				if (m_states == null) m_states = new Dictionary<string, AnimationState>();
				if (!m_states.ContainsKey(name)) m_states[name] = new AnimationState();
				return m_states[name];
			}
		}

		public bool Play(string name)
		{
			// Only records the name and always returns true; Unity plays the clip, and returns
			// false when there is no clip of that name.
			m_playing = name;
			return true;
		}

		public void Blend(string name) { m_playing = name; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds, so game time advances by exactly that much per cEngine.frame; in
		/// Unity, deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Input
	{
		internal static Dictionary<string, float> m_axes = new Dictionary<string, float>();
		internal static HashSet<string> m_buttons = new HashSet<string>();
		internal static HashSet<string> m_keysDown = new HashSet<string>();
		internal static bool m_click;

		public static Vector3 mousePosition;

		public static bool GetKeyDown(string name) { return m_keysDown.Contains(name); }
		public static bool GetButton(string name) { return m_buttons.Contains(name) || GetAxis(name) != 0; }
		public static float GetAxis(string name) { return m_axes.ContainsKey(name) ? m_axes[name] : 0; }
		/// <summary>
		/// Only the left button (0) can be down here; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && m_click; }
	}

	public enum FontStyle { Normal, Bold }

	public enum EventType { MouseDown, Repaint, Layout }

	// The GUI event that OnGUI is called for; cEngine.frame sets it.
	public class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = new Color(1, 1, 1, 1);
		static Vector3 m_origin;

		public static void Label(Rect r, Texture2D image) { draw("Label", image ? image.name : "null", r); }
		public static void Label(Rect r, string text) { draw("Label", "\"" + text + "\"", r); }
		public static void DrawTexture(Rect r, Texture2D image) { draw("DrawTexture", image ? image.name : "null", r); }

		// True for the MouseDown event of a click inside r.
		public static bool Button(Rect r, string text)
		{
			Rect a = draw("Button", "\"" + text + "\"", r);
			Vector3 mouse = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
			return Event.current.type == EventType.MouseDown && a.Contains(mouse);
		}

		// Inside func the rects are relative to the window.
		public static Rect Window(int id, Rect r, WindowFunction func, string title)
		{
			draw("Window", "\"" + title + "\"", r);
			m_origin = new Vector3(r.x, r.y, 0);
			func(id);
			m_origin = new Vector3();
			return r;
		}

		static Rect draw(string what, string content, Rect r)
		{
			Rect a = new Rect(r.x + m_origin.x, r.y + m_origin.y, r.width, r.height);
			if (Event.current.type == EventType.Repaint) cEngine.m_draws.Add(string.Format(cEngine.m_culture, "{0} {1} {2} alpha {3:0.00}", what, content, a, color.a));
			return a;
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			cEngine.print("LoadLevel " + name);
			cEngine.m_nextLevel = name;
		}

		public static void OpenURL(string url) { cEngine.print("OpenURL " + url); }

		public static void Quit()
		{
			cEngine.print("Quit");
			cEngine.m_quit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { cEngine.print(message.ToString()); }
	}
}
