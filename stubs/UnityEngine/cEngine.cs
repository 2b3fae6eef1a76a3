// Stand-in for the Unity engine: the frame loop that the Unity player runs for the scripts. Each frame
// calls Start of every new behaviour (once, before its first Update), then Update of all, then OnGUI of
// all, once for each GUI event as Unity does (Layout, MouseDown in a click's frame, Repaint); destroyed
// objects leave at the end of the frame, and a LoadLevel replaces the whole scene then.
// The scenes themselves are built by the host program, which registers them in m_scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class cEngine
	{
		public static Dictionary<string, Action> m_scenes = new Dictionary<string, Action>();
		public static List<GameObject> m_scene = new List<GameObject>();
		public static List<string> m_draws = new List<string>(); // the GUI draws of the last frame
		public static string m_level;
		public static bool m_quit;
		public static float m_time;
		internal static List<GameObject> m_dying = new List<GameObject>();
		internal static string m_nextLevel;
		internal static CultureInfo m_culture = CultureInfo.InvariantCulture;

		public static void print(string line)
		{
			Console.WriteLine(line);
		}

		public static void loadLevel(string name)
		{
			foreach (GameObject go in m_scene) go.m_destroyed = true;
			m_scene.Clear();
			m_dying.Clear();
			m_nextLevel = null;
			m_level = name;
			m_scenes[name]();
		}

		public static void frame()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour b in behaviours(false))
				{
					b.m_started = true;
					call(b, "Start");
					again = true;
				}
			}
			foreach (MonoBehaviour b in behaviours(true)) call(b, "Update");
			m_draws.Clear();
			foreach (EventType type in Input.m_click ? new[] { EventType.Layout, EventType.MouseDown, EventType.Repaint } : new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current.type = type;
				foreach (MonoBehaviour b in behaviours(true))
				{
					GUI.color = new Color(1, 1, 1, 1);
					call(b, "OnGUI");
				}
			}
			m_time += Time.deltaTime;
			foreach (GameObject go in m_dying)
			{
				go.m_destroyed = true;
				m_scene.Remove(go);
			}
			m_dying.Clear();
			Input.m_keysDown.Clear();
			Input.m_click = false;
			if (m_nextLevel != null) loadLevel(m_nextLevel);
		}

		static List<MonoBehaviour> behaviours(bool started)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in m_scene)
			{
				foreach (Component c in go.m_components)
				{
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_started == started) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static void call(MonoBehaviour b, string method)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (Exception e)
			{
				// Only the type and message are printed, with no stack trace as Unity logs one.
				print(e.GetType().Name + ": " + e.Message); // as Unity's console: the call stops, the frame goes on
			}
		}
	}
}
