using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the host does: a start of the host's scene, then host commands. Each returns what
// a player would have seen and heard.
static class Play
{
	// a first run: nothing saved yet
	public static string Start(params string[] commands)
	{
		PlayerPrefs.file = null;
		return Load(null, commands);
	}

	// a new start that keeps what was saved
	public static string Restart(params string[] commands)
	{
		return Load(null, commands);
	}

	public static string Load(Action beforeLoad, params string[] commands)
	{
		Engine.Reset();
		beforeLoad?.Invoke();
		MultiplayerController.Instance.gmListener = null;
		return Printed(() =>
		{
			Scene.Load();
			Run(commands);
		});
	}

	public static string Do(params string[] commands)
	{
		return Printed(() => Run(commands));
	}

	static void Run(string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
	}

	public static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	public static GameMaster Gm { get { return GameObject.Find("GameMaster").GetComponent<GameMaster>(); } }
	public static GlobalMaster Global { get { return GameObject.Find("GlobalMaster").GetComponent<GlobalMaster>(); } }
	public static Controls Controls { get { return Gm.controls; } }
}
