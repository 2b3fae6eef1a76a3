// Test helper: starts the game as the start program does, in a folder of its own, feeds it input-script lines
// and reads what the game's objects hold.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The methods share the engine's static scene, so tests must run one at a time, as the assembly
/// attribute above sets.
/// </summary>
static class cPlay
{
	static StringWriter m_out;

	public static void start(int seed)
	{
		string dir = Path.Combine(Path.GetTempPath(), "bombermario-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		// Each start gets a new empty folder, so the save.txt the game reads and writes belongs to
		// this test alone.
		Directory.SetCurrentDirectory(dir);
		m_out = new StringWriter();
		// Everything cEngine.print writes after this start lands in m_out, which printed and count
		// then read.
		Console.SetOut(m_out);
		UnityEngine.Random.InitState(seed);
		cEngine.m_quit = false;
		Input.mousePosition = new Vector3();
		cGlobal.resetPlayerData();
		cStart.startGame();
	}

	public static void newGame(int seed)
	{
		start(seed);
		// The first 7.2 seconds pass the splash, and the click at mouse y 468 hits the New Game
		// button.
		run("7.2", "0.02 mouse:500,468 click", "1.1");
	}

	// save: the lines of save.txt, separated by spaces (name level score lives bombs blast control wallwalk bombwalk fireshield)
	public static void loadGame(int seed, string save)
	{
		start(seed);
		File.WriteAllText("save.txt", save.Replace(' ', '\n') + "\n");
		run("7.2", "0.02 mouse:500,388 click", "1.1");
	}

	public static void run(params string[] lines)
	{
		foreach (string line in lines) cStart.step(line);
	}

	public static void until(Func<bool> done, float seconds)
	{
		// Steps 0.02-second frames until done holds or the time runs out, then fails if done still
		// does not hold.
		for (float t = 0; t < seconds && !done(); t += 0.02f) run("0.02");
		Xunit.Assert.True(done());
	}

	public static string printed { get { return m_out.ToString(); } }

	/// <summary>
	/// Counts non-overlapping occurrences: "a b a" split on "a" gives three pieces, so the count is
	/// 2.
	/// </summary>
	public static int count(string text) { return printed.Split(text).Length - 1; }

	public static bool drawn(string draw) { return cEngine.m_draws.Exists(d => d.StartsWith(draw)); }

	public static cPlayer player { get { return cGame.getPlayerPointer(); } }

	/// <summary>
	/// Rounds world x and z and adds 8, so position (−1, 0, 0) is cell (7, 8).
	/// </summary>
	public static (int, int) cell(Component c) { return ((int)Math.Round(c.transform.position.x) + 8, (int)Math.Round(c.transform.position.z) + 8); }

	public static List<GameObject> objects(string name) { return cEngine.m_scene.FindAll(g => g.name.StartsWith(name)); }

	public static List<(int, int)> cells(string name)
	{
		List<(int, int)> list = objects(name).ConvertAll(g => cell(g.transform));
		list.Sort();
		return list;
	}

	public static List<cEnemy> enemies()
	{
		List<cEnemy> list = new List<cEnemy>();
		for (int i = 0; i < cGame.getMaxEnemies(); i++)
		{
			if (cGame.getEnemyPointer(i)) list.Add(cGame.getEnemyPointer(i));
		}
		return list;
	}

	public static void killEnemies()
	{
		for (int i = 0; i < cGame.getMaxEnemies(); i++) cGame.enemyDie(i);
	}

	public static void walk(string line, int x, int y)
	{
		run(line);
		Xunit.Assert.Equal((x, y), (player.getMatrixX(), player.getMatrixY()));
	}
}
