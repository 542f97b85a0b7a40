using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and preferences file for each test; the game starts as the host starts it.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest()
	{
		PlayerPrefs.path = prefs;
		Unibiller.reset();
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		Unibiller.reset();
		File.Delete(prefs);
	}

	/// <summary>Starts the program and waits until the menu's main panel shows.</summary>
	protected void Start()
	{
		Host.Start();
		Host.Wait(3);
	}

	/// <summary>Ends the program and starts it again on the same preferences.</summary>
	protected void Restart()
	{
		Engine.Reset();
		Unibiller.reset();
		Start();
	}

	/// <summary>Runs typed commands and returns what the last one printed.</summary>
	protected string Run(params string[] lines)
	{
		string reply = "";
		foreach (string line in lines) reply = Host.Run(line);
		return reply;
	}

	protected static T Find<T>() where T : Component
	{
		foreach (GameObject o in Engine.sceneObjects) {
			T c = o.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	protected static GameObject Named(string name)
	{
		foreach (GameObject o in Engine.sceneObjects) {
			if (o.name == name) return o;
		}
		return null;
	}
}
