/*
 * Drives the game from text. Main points PlayerPrefs at a file, builds the scene, then passes each
 * stdin line to Run until input ends, a command returns false or Engine.quit is set. Run turns
 * each command into zero or more Frame calls, each one Engine.Step of FrameTime with an optional
 * key and at most one touch. The held field keeps the pressed object between press and release, so
 * key and wait frames keep touching it as Stationary.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: plays the engine's part. Loads the scene, then reads commands from standard input, one a
// line, and runs frames of 1/30 s.
public static class Program
{
	public const float FrameTime = 1 / 30f;
	static GameObject held;

	public static void Main()
	{
		PlayerPrefs.file = "PlayerPrefs.txt";
		Scene.Load();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && Run(line)) { }
	}

	// Runs one command; false when it is quit.
	public static bool Run(string command)
	{
		string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w[0])
		{
			case "": break;
			case "quit": return false;
			// Key names match KeyCode members with case ignored, so "key escape" works; the frame
			// also keeps any held touch going as Stationary.
			case "key": Frame((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), held, TouchPhase.Stationary); break;
			case "tap":
				Frame(null, GameObject.Find(w[1]), TouchPhase.Began);
				Frame(null, GameObject.Find(w[1]), TouchPhase.Ended);
				break;
			case "press":
				held = GameObject.Find(w[1]);
				Frame(null, held, TouchPhase.Began);
				break;
			case "release":
				Frame(null, held, TouchPhase.Ended);
				held = null;
				break;
			case "wait":
				// Seconds are rounded to whole frames: "wait 1" runs 30 frames and "wait 0.1" runs
				// 3.
				for (int i = (int)Math.Round(Number(w[1]) / FrameTime); i > 0; i--)
					Frame(null, held, TouchPhase.Stationary);
				break;
			case "move": GameObject.Find(w[1]).transform.position = new Vector2(Number(w[2]), Number(w[3])); break;
			case "push": GameObject.Find(w[1]).GetComponent<Rigidbody2D>().velocity = new Vector2(Number(w[2]), Number(w[3])); break;
			case "send":
				GameObject target = GameObject.Find(w[1]), other = GameObject.Find(w[3]);
				// Messages whose name contains Collision get a Collision2D carrying the other
				// object's transform and the target's velocity; any other message gets the other
				// object's Collider2D.
				if (w[2].Contains("Collision"))
					target.SendMessage(w[2], new Collision2D { transform = other.transform, relativeVelocity = target.GetComponent<Rigidbody2D>().velocity });
				else
					target.SendMessage(w[2], other.GetComponent<Collider2D>());
				break;
			default: Console.WriteLine("unknown command: " + command); break;
		}
		return true;
	}

	static void Frame(KeyCode? key, GameObject finger, TouchPhase phase)
	{
		if (finger == null)
			Engine.Step(FrameTime, key);
		else
			Engine.Step(FrameTime, key, new Touch { position = new Vector2(finger.GetInstanceID(), 0), phase = phase });
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
