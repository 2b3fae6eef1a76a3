// The start program: does the Unity host's part for BomberMario. It builds the game's three scenes in code,
// with blank placeholder art and sound named after the field (and index) they fill, loads the first one and
// runs the frames on an input script read from standard input (its format is in README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class cStart
{
	public static void Main(string[] args)
	{
		// An argument, when given, must be an integer and seeds Unity's random generator, so the
		// same seed and script replay the same run.
		if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
		startGame();
		string line;
		// Reading stops at the end of standard input or as soon as cEngine.m_quit is set, even if
		// script lines remain.
		while (!cEngine.m_quit && (line = Console.ReadLine()) != null)
		{
			step(line);
		}
	}

	public static void startGame()
	{
		// Each scene's builder is registered under its name before loadLevel is called with one of
		// those names.
		cEngine.m_scenes["SplashScreen"] = buildSplashScreen;
		cEngine.m_scenes["MainMenu"] = buildMainMenu;
		cEngine.m_scenes["GameLevel"] = buildGameLevel;
		cEngine.loadLevel("SplashScreen");
	}

	// One line of the input script: a time in seconds, then the inputs held for that time.
	public static void step(string line)
	{
		// A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty words
		// between repeated spaces.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped: no inputs change and no frames run.
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		// Axes and buttons are reset on every line, so a direction or fire button is released
		// unless the next line repeats it.
		Input.m_axes.Clear();
		Input.m_buttons.Clear();
		bool show = false;
		for (int i = 1; i < words.Length; i++)
		{
			string w = words[i];
			// If both words appear, the later one wins: "left right" leaves Horizontal at 1.
			if (w == "left" || w == "right") Input.m_axes["Horizontal"] = w == "left" ? -1 : 1;
			else if (w == "down" || w == "up") Input.m_axes["Vertical"] = w == "down" ? -1 : 1;
			else if (w == "fire1" || w == "fire2") Input.m_buttons.Add(w == "fire1" ? "Fire1" : "Fire2");
			else if (w.StartsWith("key:")) Input.m_keysDown.Add(w.Substring(4));
			else if (w.StartsWith("mouse:"))
			{
				// A word "mouse:120.5,40" sets the position (120.5, 40, 0); invariant culture
				// keeps '.' as the decimal point whatever the locale.
				string[] xy = w.Substring(6).Split(',');
				Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
			}
			else if (w == "click") Input.m_click = true;
			else if (w == "show") show = true;
			else throw new FormatException("unknown input '" + w + "' in: " + line);
		}
		// The time is turned into whole frames: if Time.deltaTime were 0.02, "0.5" would give 25
		// frames. A time of 0 runs no frames, but "show" still prints.
		int frames = (int)Math.Round(double.Parse(words[0], CultureInfo.InvariantCulture)/Time.deltaTime);
		// A quit raised inside a frame ends the line at once.
		for (int f = 0; f < frames && !cEngine.m_quit; f++)
		{
			cEngine.frame();
		}
		if (show) showScreen();
	}

	static void showScreen()
	{
		cEngine.print(string.Format(CultureInfo.InvariantCulture, "== screen at {0:0.00} s, scene {1}", cEngine.m_time, cEngine.m_level));
		// Prefabs taken out of cEngine.m_scene by create are not listed here.
		foreach (GameObject go in cEngine.m_scene)
		{
			cEngine.print("object " + go.name + " " + go.transform.position);
		}
		foreach (string d in cEngine.m_draws)
		{
			cEngine.print("draw " + d);
		}
	}

	static void buildSplashScreen()
	{
		add<cSplashScreen>(new GameObject("SplashScreen"));
	}

	static void buildMainMenu()
	{
		add<cGlobal>(new GameObject("Global"));
		new GameObject("Main Camera").AddComponent<Camera>();
		// The name and length pairs give m_btnTextures 8 placeholder textures and m_cursorTexture
		// 2.
		cMainMenu menu = add<cMainMenu>(create("MainMenu", true, true, false), "m_btnTextures", 8, "m_cursorTexture", 2);
		menu.m_boomPref = boomPrefab().transform;
	}

	static void buildGameLevel()
	{
		add<cGlobal>(new GameObject("Global"));
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		add<cCamera>(camera);

		// m_worldPref gets a Transform array of length 3 whose slots stay null, because
		// placeholder fills only textures and sounds, so the loop below fills them.
		cGame game = add<cGame>(create("Game", true, true, false), "m_snd", 6, "m_worldPref", 3);
		for (int i = 0; i < 3; i++)
		{
			game.m_worldPref[i] = create("m_worldPref[" + i + "]", false, false, false).transform;
		}
		game.groundBlock_pref = create("groundBlock_pref", false, false, false).transform;
		game.undestBlock_pref = create("undestBlock_pref", false, false, false).transform;
		game.portal_pref = create("portal_pref", false, false, false).transform;
		game.wallBlock_pref = add<cBrick>(create("wallBlock_pref", false, true, true));
		game.bonus_pref = add<cBonus>(create("bonus_pref", false, false, false));
		game.portalMark_pref = add<cPortalMark>(create("portalMark_pref", false, false, false));
		// enemy_pref is not among the pairs passed to add, so the array is created here before its
		// five prefabs are filled in.
		game.enemy_pref = new cEnemy[5];
		for (int i = 0; i < 5; i++)
		{
			game.enemy_pref[i] = add<cEnemy>(create("enemy_pref[" + i + "]", false, true, true));
		}
		cPlayer player = add<cPlayer>(create("player_pref", false, true, true));
		cBomb bomb = add<cBomb>(create("m_bombPref", false, true, false));
		bomb.m_boomPref = boomPrefab();
		player.m_bombPref = bomb;
		player.m_starPref = add<cStarMark>(create("m_starPref", false, false, false));
		game.player_pref = player;

		add<cGameGUI>(create("GameGUI", true, true, false), "m_btnTextures", 6, "m_bonusMess", 10, "m_bonusIcons", 22, "m_digitTextures", 10, "m_cursorTexture", 2);
	}

	static cBoom boomPrefab()
	{
		return add<cBoom>(create("m_boomPref", false, false, false));
	}

	// An object of the scene, or a prefab (kept out of the scene), with the AudioSource and Animation its script uses.
	static GameObject create(string name, bool inScene, bool sound, bool animated)
	{
		GameObject go = new GameObject(name);
		// Prefabs are removed from cEngine.m_scene so they stay out of the scene list and are only
		// templates.
		if (!inScene) cEngine.m_scene.Remove(go);
		if (sound) go.AddComponent<AudioSource>().clip = new AudioClip { name = name + ".audio" };
		if (animated) go.AddComponent<Animation>();
		return go;
	}

	// Adds a behaviour and fills its art and sound with placeholders; arrays gives each array field's length.
	static T add<T>(GameObject go, params object[] arrays) where T : Component, new()
	{
		T c = go.AddComponent<T>();
		// GetFields returns only public fields, so private fields get no placeholders.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			// The arrays list alternates field names and lengths, so the length sits just after
			// the matching name; "m_snd", 6 gives m_snd the clips m_snd[0] to m_snd[5].
			int i = Array.IndexOf(arrays, f.Name);
			object value = placeholder(f.FieldType, f.Name);
			if (i >= 0)
			{
				Array a = Array.CreateInstance(f.FieldType.GetElementType(), (int)arrays[i + 1]);
				for (int k = 0; k < a.Length; k++)
				{
					a.SetValue(placeholder(f.FieldType.GetElementType(), f.Name + "[" + k + "]"), k);
				}
				value = a;
			}
			// Fields of any other type get null from placeholder and keep their existing value
			// instead of being cleared.
			if (value != null) f.SetValue(c, value);
		}
		return c;
	}

	static UnityEngine.Object placeholder(Type type, string name)
	{
		// Every placeholder is named after its field, with its index for array slots, so it can be
		// identified in the output.
		if (type == typeof(Texture2D)) return new Texture2D(64, 64) { name = name };
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		return null;
	}
}
