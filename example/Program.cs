/*
 * Runs the game without a screen, driven by text commands. Main fixes the culture, picks the save
 * folder (the first argument, or a folder under local application data), points PlayerPrefs at its
 * file and lets Escenas build scene 0. Each line from standard input goes through Read, which
 * turns unreadable words into a message, and then Command, which sets one of Host's one-frame
 * inputs (click, key or typed text) and runs frames with Host.Step. The loop ends at the end of
 * input, on the quit command, or when the game sets Host.quit through Application.Quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: loads scene 0 and reads the player's commands from standard input, one a line
public static class Program
{
	public static void Main(string[] args)
	{
		// With the invariant culture, float.Parse takes a dot as the decimal mark and the 0.0
		// formats print one, whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TrainCrisisChristmas");
		Directory.CreateDirectory(Application.persistentDataPath);
		PlayerPrefs.path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		Escenas.start();
		string line;
		// Host.quit is tested before each read, so a quit made during the last command's frames
		// ends the loop without waiting for another line.
		while (!Host.quit && (line = Console.ReadLine()) != null && Read(line)) { }
		if (Host.quit) Console.WriteLine("the game quit");
	}

	// a command whose words cannot be read is said so, and the game goes on
	static bool Read(string line)
	{
		// A missing word gives IndexOutOfRangeException from w[1] or w[2], a bad number gives
		// FormatException or OverflowException, and an unknown key name gives ArgumentException
		// from Enum.Parse.
		try { return Command(line); }
		catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Console.WriteLine("cannot read: " + line);
			return true;
		}
	}

	// one command of the player; false for quit
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(' ');
		// rest is everything after the first word with its inner spaces kept, so tap, key and type
		// can take names that contain spaces.
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "wait":
				// Seconds become frames at 30 a second, so wait 1.5 runs 45 steps; a quit during
				// them stops early, and zero or less runs none.
				for (int i = (int)Math.Round(float.Parse(w[1]) * 30); i > 0 && !Host.quit; i--) Host.Step();
				break;
			case "click":
				Click(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "press":
				int n = w.Length > 2 ? int.Parse(w[2]) : 1;
				// Picks the nth enabled button, counted from 1 in drawing order, whose texture
				// name or text matches. drawn holds only the last frame's OnGUI calls, so the
				// button must have been drawn in that frame.
				Drawn b = Host.drawn.Where(d => d.kind == "button" && d.enabled && (d.texture == w[1] || d.text == w[1])).Skip(n - 1).FirstOrDefault();
				if (b == null) Console.WriteLine("no button " + w[1]);
				else Click(b.rect.x + b.rect.width / 2, b.rect.y + b.rect.height / 2);
				break;
			case "tap":
				GameObject o = GameObject.Find(rest);
				if (o == null) Console.WriteLine("nothing to tap called " + rest);
				else o.SendMessage("OnMouseUp");
				Host.Step();
				break;
			case "key":
				Host.key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
				Host.Step();
				break;
			case "type":
				Host.typed = rest;
				Host.Step();
				break;
			case "show":
				Show();
				break;
			case "prefs":
				foreach (KeyValuePair<string, string> p in PlayerPrefs.all) Console.WriteLine(p.Key + "=" + p.Value);
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
		}
		return true;
	}

	static void Click(float x, float y)
	{
		Host.click = new Vector2(x, y);
		// The click lasts one frame: Step clears it after OnGUI, and only the first enabled button
		// under it takes it.
		Host.Step();
	}

	/// <summary>
	/// Gives the ground position as (x, z) and leaves out the height.
	/// </summary>
	static string At(Vector3 p) { return string.Format("({0:0.0}, {1:0.0})", p.x, p.z); }

	// what the player would see
	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + (AudioListener.pause ? " (sound off)" : ""));
		// last skips a label whose text repeats the label drawn just before it; any other kind of
		// call in between resets it.
		string last = null;
		foreach (Drawn d in Host.drawn)
		{
			if (d.kind == "label" && d.text != "" && d.text != last)
				Console.WriteLine("  label \"" + d.text.Replace("\n", " ") + "\"");
			if (d.kind == "field")
				Console.WriteLine("  field \"" + d.text + "\"");
			if (d.kind == "button" && d.enabled && (d.texture != null || d.text != ""))
				Console.WriteLine(string.Format("  button {0} at ({1:0}, {2:0})", d.texture ?? d.text, d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2));
			last = d.kind == "label" ? d.text : null;
		}
		foreach (string s in Host.sounds) Console.WriteLine("  sound " + s);
		foreach (string u in Host.urls) Console.WriteLine("  url " + u);
		foreach (int s in Gamecenter.scoresSent) Console.WriteLine("  score sent " + s);
		// These are emptied after printing, so the next show lists only what was added since.
		Host.sounds.Clear();
		Host.urls.Clear();
		Gamecenter.scoresSent.Clear();
		foreach (GameObject o in Host.Objects().Where(o => o.active))
		{
			TrainMovement t = o.GetComponent<TrainMovement>();
			CarMovement c = o.GetComponent<CarMovement>();
			HighlightPlane h = o.GetComponent<HighlightPlane>();
			Semaforo s = o.GetComponent<Semaforo>();
			NoiseMovement noise = o.GetComponent<NoiseMovement>();
			// An object counts as tappable when it has a collider and its first behaviour has a
			// public OnMouseUp, declared or inherited.
			if (o.GetComponent<Collider>() != null && o.GetComponent<MonoBehaviour>() != null && o.GetComponent<MonoBehaviour>().GetType().GetMethod("OnMouseUp") != null)
				Console.WriteLine("  tap " + o.name);
			if (t != null)
				Console.WriteLine(string.Format("  {0} {1} colour {2} at {3} speed {4:0.0} {5}{6}", t.is_wagon ? "wagon" : "train", o.name, t.color, At(o.transform.position), t.vel_act,
					t.descarrilado == 1 ? "derailed" : t.finalizado ? (t.finalizado_ok ? "done" : "failed") : t.vel_act > 0 ? "running" : "stopped",
					string.Concat(o.transform.Cast<Transform>().Where(e => e.active && e.GetComponent<TrainWheelsMove>() == null && e.name != "contact_shadow").Select(e => " +" + e.name))
					+ (t.renderer.material.mainTexture != null ? " texture " + t.renderer.material.mainTexture.name : "")));
			if (c != null)
				Console.WriteLine(string.Format("  car {0} at {1} speed {2:0.0} {3}", o.name, At(o.transform.position), c.vel_act, c.descarrilado == 1 ? "derailed" : c.vel_act > 0 ? "running" : "stopped"));
			if (h != null)
				Console.WriteLine("  highlight " + (!h.renderer.enabled ? "hidden" : h.renderer.material.color.g == 0 ? "red" : h.renderer.material.color.r == 0 ? "green" : "shown"));
			if (s != null)
				Console.WriteLine("  " + o.name + (s.rojo ? " red" : " green"));
			if (o.GetComponent<Cow>() != null)
				Console.WriteLine(string.Format("  cow {0} at {1} height {2:0.0}", o.name, At(o.transform.position), o.transform.position.y));
			if (noise != null && noise.useNoiseInPosition)
				Console.WriteLine("  camera shaking");
		}
	}
}
