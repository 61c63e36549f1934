using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts the game afresh, as the example does, and plays it with the example's commands
public static class Juego
{
	public static void Nuevo(string prefs = null)
	{
		// A fresh prefs file per start; passing the previous path keeps saved choices across a
		// simulated restart.
		PlayerPrefs.path = prefs ?? Path.GetTempFileName();
		// Every static of MainMenu goes back to its type default so nothing leaks between tests.
		// Constants are skipped because they cannot be set.
		foreach (FieldInfo f in typeof(MainMenu).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		// These two start from values other than the type default.
		typeof(MainMenu).GetField("unlocking_level", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -1);
		typeof(MainMenu).GetField("firstTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		InAppPayments.storePaysForTest = false;
		Host.quit = false;
		Host.sounds.Clear();
		Host.urls.Clear();
		Gamecenter.scoresSent.Clear();
		Escenas.start();
		// One short wait lets the first frames run before a test looks at anything.
		Play("wait 0.1");
	}

	// the main menu after the splash screens, and level selection
	public static void Menu() { Nuevo(); Play("wait 7"); }
	public static void Seleccion() { Menu(); Play("press playbg", "wait 1.1"); }

	// level n of the first world, loaded as the game loads it, READY not yet clicked
	public static WorldUpdater Nivel(int n)
	{
		Nuevo();
		MainMenu.currentLevel = n;
		MainMenu.loadLevel();
		Play("wait 0.1");
		return GameObject.Find("Main Camera").GetComponent<WorldUpdater>();
	}

	// a scene of the test's own, built with the example's pieces
	public static WorldUpdater Escena(Action build)
	{
		Nuevo();
		// The load name is ignored, so any scene loaded through Host from now on builds the level
		// setup plus the test's pieces.
		Host.builder = name => { Escenas.nivel(); build(); };
		Host.Load("prueba");
		Play("wait 0.1");
		return GameObject.Find("Main Camera").GetComponent<WorldUpdater>();
	}

	public static void Play(params string[] commands)
	{
		foreach (string c in commands) Program.Command(c);
	}

	public static bool Shows(string textOrTexture)
	{
		return Host.drawn.Any(d => d.text == textOrTexture || d.texture == textOrTexture);
	}

	public static string Text(string key, string name = null, string value = null)
	{
		return name == null ? LocaleManager.getLiteral(key) : LocaleManager.getLiteral(key, name, value);
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static string State(TrainMovement t)
	{
		// Derailment is checked first, so a derailed train that also counts as finished still
		// reads "derailed"; a finished train reads done or failed whatever its speed.
		return t.descarrilado == 1 ? "derailed" : t.finalizado ? (t.finalizado_ok ? "done" : "failed") : t.vel_act > 0 ? "running" : "stopped";
	}
}
