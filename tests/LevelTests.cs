/*
 * Plays levels of the first world through Juego's command strings and checks the outcome rules:
 * arrivals, wrong stations, derailments and collisions, switches, lights and rocks, stars and kept
 * results, next, skip, pause and Escape. Nivel resets MainMenu's static fields and points
 * PlayerPrefs at a fresh temp file, so a test can call it again midway for a second scenario.
 * Movement checks step one frame at a time with Host.Step and bound each frame's move to catch
 * jumps. Other checks wait whole seconds and read State, which turns descarrilado, finalizado,
 * finalizado_ok and vel_act into a word.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Juego;

public class LevelTests
{
	static TrainMovement Train(string name) { return Get<TrainMovement>(name); }
	/// <summary>
	/// transform.Find with a plain name searches only the train's direct children, such as its flag
	/// or explosion effect.
	/// </summary>
	static Transform Effect(TrainMovement t, string name) { return t.transform.Find(name); }

	[Fact]
	public void LevelOneFromTheStartToLevelComplete()
	{
		Nuevo();
		// wait 7 outlasts both three-second splash screens, and each wait 1.1 outlasts the fade
		// after a button, so the next press finds the new screen.
		Play("wait 7", "press playbg", "wait 1.1", "press levelbg", "wait 1.1");
		Assert.True(Shows(Text("TUTORIAL_1")));
		Play("press play", "wait 0.1");
		Assert.True(Shows("READY?") && Shows("Level 1"));
		Play("wait 1");
		// Trains keep speed 0 until the click at 640 360 that answers READY.
		Assert.Equal(0, Train("locomotive_red").vel_act);

		// Flipping the switch once sends the red train to its own station, and 12 seconds cover
		// the whole run.
		Play("click 640 360", "tap palanca", "wait 12");
		TrainMovement red = Train("locomotive_red");
		Assert.Equal("done", State(red));
		Assert.True(Effect(red, "flag").active && Effect(red, "fireworks").active);
		Assert.Contains("tren llega destino antes", Host.sounds);
		Assert.True(Shows("LEVEL COMPLETE!"));
		// The stored value is the stars plus one, so 0 can mean unfinished: this one-click win
		// stores 4 while 3 is sent to Gamecenter.
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1", 0));
		Assert.Equal(new[] { 3 }, Gamecenter.scoresSent);
	}

	[Fact]
	public void TrainsFollowStraightCrossingCurveAndSwitchWithoutJumps()
	{
		Nivel(2);
		// The light is opened at 6 seconds, late enough that the green train meets no other train,
		// unlike the crash test that opens it at once.
		Play("click 640 360", "wait 6", "tap via_semaforo");
		TrainMovement green = Train("locomotive_green");
		TrainWheelsMove front = green.transform.Find("TrainPointDel").GetComponent<TrainWheelsMove>();
		Railway_2x2_curve curve = Get<Railway_2x2_curve>("Railway_2x2_curve");
		Vector3 last = green.transform.position;
		// Over 240 frames the front wheel's next target keeps x at 20 on the straight part, stays
		// 7.8 to 7.9 from the curve's centre, then keeps z at 15.
		for (int i = 0; i < 240; i++)
		{
			Host.Step();
			Assert.InRange(Vector3.Distance(last, green.transform.position), 0, 0.5f);
			last = green.transform.position;
			if (front.nextz < 7.5f) Assert.Equal(20, front.nextx, 2);
			else if (front.nextx < 27.5f) Assert.InRange(Vector2.Distance(new Vector2(front.nextx, front.nextz), new Vector2(curve.cx, curve.cz)), 7.8f, 7.9f);
			else Assert.Equal(15, front.nextz, 1);
		}
		Assert.Equal("done", State(green));

		// Level one is run with the switch left and flipped; the red train's end, rounded to the
		// 5-unit grid, is (30,0) or (20,15).
		foreach (bool flip in new[] { false, true })
		{
			Nivel(1);
			Play("press play", "click 640 360", flip ? "tap palanca" : "wait 0");
			TrainMovement red = Train("locomotive_red");
			last = red.transform.position;
			for (int i = 0; i < 300; i++)
			{
				Host.Step();
				Assert.InRange(Vector3.Distance(last, red.transform.position), 0, 0.5f);
				last = red.transform.position;
			}
			Assert.Equal(flip ? new Vector2(20, 15) : new Vector2(30, 0), new Vector2(Mathf.Round(red.transform.position.x / 5) * 5, Mathf.Round(red.transform.position.z / 5) * 5));
		}
	}

	[Fact]
	public void TrainRunningOffTheRailsDerailsBlowsTheCowAwayAndLosesThreeSecondsLater()
	{
		Nivel(3);
		// With the switch flipped and the level's single TNT spent on rocas_2, the red train
		// derails within 7 seconds, scorches its texture and frees the vaca rigidbody.
		Play("click 640 360", "tap palanca", "tap rocas_2", "wait 7");
		TrainMovement red = Train("locomotive_red");
		Assert.Equal("derailed", State(red));
		Assert.Equal("burned", red.renderer.material.mainTexture.name);
		Assert.True(Effect(red, "explosion").active && Effect(red, "fum").active);
		Assert.False(Get<Rigidbody>("vaca").isKinematic);
		Assert.Contains("Vaca explosion", Host.sounds);

		Nivel(3);
		Play("click 640 360", "tap palanca", "tap rocas_2");
		// Stepping frame by frame, capped at 300 frames, times the later waits from the
		// derailment: the camera shake stops and TRY_AGAIN appears between 2.9 and 3.1 seconds
		// after it.
		for (int i = 0; i < 300 && Train("locomotive_red").descarrilado == 0; i++) Host.Step();
		Assert.True(GameObject.Find("Main Camera").GetComponent<NoiseMovement>().useNoiseInPosition);
		Play("wait 2.9");
		Assert.False(Shows(Text("TRY_AGAIN")));
		Assert.False(GameObject.Find("Main Camera").GetComponent<NoiseMovement>().useNoiseInPosition);
		Play("wait 0.2");
		Assert.True(Shows(Text("TRY_AGAIN")));
	}

	[Fact]
	public void TrainEnteringACurveFromTheWrongSideTurnsTooSharplyAndDerails()
	{
		Escena(() =>
		{
			Escenas.rectas(-5, 0, 3, 0);
			// The straight pieces lead into this curve from its wrong side, so the train derails
			// before leaving the straight line's z range of -1 to 3.
			Escenas.pieza("curva", 12.5f, 2.5f, 0).AddComponent<Railway_2x2_curve>();
			Escenas.tren("locomotive_red", 1, 2, 0, 0, false);
		});
		Play("click 640 360", "wait 4");
		Assert.Equal("derailed", State(Train("locomotive_red")));
		Assert.InRange(Train("locomotive_red").transform.position.z, -1, 3);
	}

	[Fact]
	public void SwitchFlipsOnceItIsFreeAndTurnsRedOtherwise()
	{
		Nivel(1);
		Play("press play", "click 640 360", "tap palanca");
		HighlightPlane high = Get<HighlightPlane>("hilight_plane");
		// An accepted flip counts one click, plays both animations and turns the highlight green.
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Get<Animation>("agulla_anim").isPlaying && Get<Animation>("palanca").isPlaying);
		Assert.Equal(Color.green, high.renderer.material.color);

		// A tap while the switch animation still runs is refused: no click is counted, and the
		// highlight turns red, then yellow about a second later.
		Play("tap agulla");
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.Equal(Color.red, high.renderer.material.color);
		Play("wait 1.1");
		Assert.Equal(new Color(1, 1, 0, 1), high.renderer.material.color);

		// Once the highlight hides, a tap is still refused and the flipped route holds: the train
		// finishes with its front wheel between z 12.5 and 17.5.
		TrainMovement red = Train("locomotive_red");
		while (high.renderer.enabled) Host.Step();
		Play("tap agulla");
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.Equal(Color.red, high.renderer.material.color);
		Play("wait 10");
		Assert.Equal("done", State(red));
		Assert.InRange(red.transform.Find("TrainPointDel").position.z, 12.5f, 17.5f);

		Nivel(1);
		// The train runs on the unflipped route until its front wheel passes x 23; a tap then is
		// refused and no click is counted.
		Play("press play", "click 640 360");
		while (Train("locomotive_red").transform.Find("TrainPointDel").position.x < 23) Host.Step();
		Play("wait 0.1", "tap agulla");
		Assert.Equal(0, WorldUpdater.num_clicks);
		Assert.Equal(Color.red, Get<HighlightPlane>("hilight_plane").renderer.material.color);

		// This switch is rotated 90 degrees, and it answers cell (2,1) but not (3,-1), so its
		// cells turn with it.
		Escena(() => Escenas.agulla(17.5f, 2.5f, 3, 90));
		Railway_2x2_bifurc turned = Get<Railway_2x2_bifurc>("agulla");
		GameObject wheel = new GameObject("rueda");
		Assert.Same(turned, ViasIndex.getInstance().checkViaIndex(2, 1, wheel, turned));
		Assert.Null(ViasIndex.getInstance().checkViaIndex(3, -1, wheel, turned));
	}

	[Fact]
	public void TrainWaitsAtARedLightUntilItIsOpened()
	{
		Nivel(2);
		// With the light left red, the green train stops near z -13.5 and the level is not lost;
		// one tap opens the light.
		Play("click 640 360", "wait 10");
		TrainMovement green = Train("locomotive_green");
		Assert.Equal("stopped", State(green));
		Assert.InRange(green.transform.position.z, -14.5f, -12.5f);
		Assert.False(Shows(Text("TRY_AGAIN")));

		Play("tap via_semaforo", "wait 1");
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.Equal("running", State(green));
		Play("wait 6");
		Assert.Equal("done", State(green));
		Assert.True(Shows("LEVEL COMPLETE!"));
	}

	[Fact]
	public void RocksTakeOneTntAndWithoutTntTheTrainWaitsAndLoses()
	{
		Nivel(3);
		// Level 3 starts with one TNT, shown as 1 beside the bomb icon, and spending it on rocas
		// clears the way.
		Play("click 640 360", "wait 0.1");
		Assert.True(Shows("1") && Shows("bomb"));
		Play("tap rocas", "wait 0.1");
		Assert.Equal(0, WorldUpdater.num_tnt_restantes);
		Assert.True(Shows("0"));
		Play("wait 8");
		Assert.Equal("done", State(Train("locomotive_red")));

		Nivel(3);
		// With the TNT spent on rocas_2, the train halts at x 15 to 17.5, the tap on rocas counts
		// a click but semaforo_rocas stays red, and the level is lost.
		Play("click 640 360", "tap rocas_2", "wait 4");
		TrainMovement red = Train("locomotive_red");
		Assert.InRange(red.transform.position.x, 15, 17.5f);
		Play("tap rocas");
		Assert.True(Get<Semaforo>("semaforo_rocas").rojo);
		Assert.Equal(1, WorldUpdater.num_clicks);
		Play("wait 1");
		Assert.Equal("failed", State(red));
		Assert.True(Shows(Text("TRY_AGAIN")));
	}

	[Fact]
	public void TrainAtAStationOfAnotherColourLosesAndItsWagonKeepsItsSpeed()
	{
		Nivel(1);
		Play("press play", "click 640 360", "wait 3");
		// The wagon is a TrainMovement that shares the locomotive's speed; at the wrong station
		// only the locomotive fails and the wagon stays on the rails.
		TrainMovement red = Train("locomotive_red"), wagon = Train("wagon_red");
		Assert.True(red.vel_act > 0);
		Assert.Equal(red.vel_act, wagon.vel_act);
		Play("wait 8");
		Assert.Equal("failed", State(red));
		Assert.Equal(0, wagon.descarrilado);
		Assert.True(Shows(Text("TRY_AGAIN")));
	}

	[Fact]
	public void TrainsThatTouchCrashAndTheLevelIsLost()
	{
		Nivel(2);
		// Opening the light at once sends the green train into the red one, both derail, and
		// TRY_AGAIN follows about three seconds later.
		Play("click 640 360", "tap via_semaforo", "wait 5");
		Assert.Equal("derailed", State(Train("locomotive_red")));
		Assert.Equal("derailed", State(Train("locomotive_green")));
		Play("wait 3");
		Assert.True(Shows(Text("TRY_AGAIN")));
	}

	[Fact]
	public void StarsComeFromTheClicksAndTheKeptResultIsNeverLowered()
	{
		Nivel(1);
		// Three accepted flips earn 1 star, which is below the preset 4 (3 stars); the kept value
		// stays 4 and nothing is sent to Gamecenter.
		PlayerPrefs.SetInt("LevelComplete_0_1", 4);
		Play("press play", "click 640 360", "tap palanca", "wait 1.1", "tap palanca", "wait 1.1", "tap palanca", "wait 0.1");
		Assert.True(Shows("1") && Shows("star"));
		Play("wait 10");
		Assert.Equal(1, Host.drawn.Count(d => d.texture == "star" && d.rect.y > 200));
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1", 0));
		Assert.Empty(Gamecenter.scoresSent);

		// Six taps on level 4 still win, but store 1, which means finished with no stars.
		Nivel(4);
		Play("click 640 360");
		for (int i = 0; i < 6; i++) Play("tap carretera_semaforo");
		Play("wait 8");
		Assert.True(Shows("LEVEL COMPLETE!"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelComplete_0_4", 0));
	}

	[Fact]
	public void NextGoesToTheNextLevelOrToTheMenuOrToTheUnlockScreen()
	{
		Nivel(1);
		// After a win, next loads the following level's scene.
		Play("press play", "click 640 360", "tap palanca", "wait 12", "press next", "wait 0.1");
		Assert.Equal("Levels01/02", Application.loadedLevelName);

		Nivel(3);
		PlayerPrefs.SetInt("LevelComplete_0_1", 1);
		PlayerPrefs.SetInt("LevelComplete_0_2", 1);
		// With levels 1 and 2 stored at 1, next after winning level 3 returns to Menu instead of
		// loading level 4.
		Play("click 640 360", "tap palanca", "wait 1.1", "tap palanca", "tap rocas", "wait 8", "press next", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);

		Nivel(4);
		Play("click 640 360", "wait 8", "press next", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shows(Text("unlock_to_continue")));
	}

	[Fact]
	public void LostLevelCanBeSkippedWhileSkipsAreLeft()
	{
		// A loss offers a skip while 3 are left; using it stores 2 skips, marks level one as 1 and
		// loads level 2.
		Nivel(1);
		Play("press play", "click 640 360", "wait 11");
		Assert.True(Shows(Text("SKIP_LEVEL", "skips_left", "3")));
		Play("press next", "wait 0.1");
		Assert.Equal(2, PlayerPrefs.GetInt("NumberSkipsLeft", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelComplete_0_1", 0));
		Assert.Equal("Levels01/02", Application.loadedLevelName);

		Nivel(1);
		// With no skips left, reload restarts the same scene, and the loss screen draws no next
		// button.
		PlayerPrefs.SetInt("NumberSkipsLeft", 0);
		Play("press play", "click 640 360", "wait 11");
		Play("press reload", "wait 0.1");
		Assert.Equal("Levels01/01", Application.loadedLevelName);
		Play("press play", "click 640 360", "wait 11");
		Assert.True(Shows(Text("TRY_AGAIN")) && !Shows("next"));
	}

	[Fact]
	public void PauseStopsTimeAndTheBackKeyPausesOrLeaves()
	{
		Nivel(2);
		// The pause button is not drawn 0.4 seconds after the click but is by 0.6 seconds.
		Play("click 640 360", "wait 0.4");
		Assert.False(Shows("pause"));
		Play("wait 0.2", "press pause", "wait 1");
		float x = Train("locomotive_red").transform.position.x;
		Assert.True(Shows("PAUSED"));
		Play("wait 1");
		// While paused, the train's x does not change.
		Assert.Equal(x, Train("locomotive_red").transform.position.x);
		Play("press play", "wait 1");
		Assert.True(Train("locomotive_red").transform.position.x > x);
		Play("key Escape", "key Escape", "wait 0.1");
		Assert.True(Shows("PAUSED"));
		Play("key Escape", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);

		Nivel(2);
		// Escape before READY is clicked leaves for Menu at once.
		Play("key Escape", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Nivel(2);
		Play("click 640 360", "wait 1", "press pause", "wait 0.1", "press backlevels", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void BellTutorialStripClinkAndGiftsAnswerTheirCalls()
	{
		Nivel(2);
		Play("click 640 360", "wait 3");
		Assert.Contains("campana", Host.sounds);
		// A tutorial text made mid-level shows for between 4.9 and 5.1 seconds.
		WorldUpdater.createTutorialText("Open the light");
		Play("wait 4.9");
		Assert.True(Shows("Open the light"));
		Play("wait 0.2");
		Assert.False(Shows("Open the light"));

		Nivel(4);
		Play("wait 0.1");
		Host.sounds.Clear();
		Get<CoinsAnim>("monedas").PlayClink();
		Assert.Equal(new[] { "Rail banco" }, Host.sounds);

		Nivel(1);
		// Turning off the locomotive's gift leaves the wagon with its one active gift_01 child.
		Train("locomotive_red").desactivarRegalo();
		TrainMovement wagon = Train("wagon_red");
		Assert.Equal(1, wagon.regalos_activos);
		Assert.Equal(1, wagon.transform.Cast<Transform>().Count(c => c.name == "gift_01" && c.active));
	}
}
