// Test helper: starts the game as the start program does, in a folder of its own, and feeds it input-script lines.
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class cPlay
{
	static StringWriter m_out;

	public static void start(int seed)
	{
		string dir = Path.Combine(Path.GetTempPath(), "bombermario-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		m_out = new StringWriter();
		System.Console.SetOut(m_out);
		UnityEngine.Random.InitState(seed);
		cEngine.m_quit = false;
		cStart.startGame();
	}

	public static void run(params string[] lines)
	{
		foreach (string line in lines) cStart.step(line);
	}

	public static string printed { get { return m_out.ToString(); } }
}
