/*
 * Checks level 4's road: cars keep their lane, stop at the red light and behind the Parachoques
 * bumper, and are wrecked leaving the road or hit by a train. It also checks that a Road_curve
 * registers its cells in ViasIndex and gives car wheels its curve. Tests use Nivel(4) or an Escena
 * built from pieces.
 */
using UnityEngine;
using Xunit;
using static Juego;

public class RoadTests
{
	static CarMovement Car(string name) { return Get<CarMovement>(name); }

	[Fact]
	public void CarsDriveOnTheRoadStopAtTheRedLightAndGoWhenItOpens()
	{
		Nivel(4);
		Play("click 640 360");
		CarMovement first = Car("car_1");
		Vector3 last = first.transform.position;
		for (int i = 0; i < 150; i++)
		{
			Host.Step();
			// Over 150 frames car_1 moves at most 0.4 per frame, keeps x at 17.5 and ends stopped
			// with its front wheel between z -12.5 and -2.5.
			Assert.InRange(Vector3.Distance(last, first.transform.position), 0, 0.4f);
			Assert.Equal(17.5f, first.transform.position.x, 2);
			last = first.transform.position;
		}
		Assert.Equal(0, first.vel_act);
		Assert.InRange(first.transform.Find("TrainPointDel").position.z, -12.5f, -2.5f);

		Play("tap carretera_semaforo", "wait 1");
		Assert.True(first.vel_act > 0);
		Assert.Equal(1, WorldUpdater.num_clicks);
	}

	[Fact]
	public void CarBehindStopsAtItsBumperAndDrivesOnWhenTheOneAheadHasGone()
	{
		Nivel(4);
		Play("click 640 360", "wait 6");
		CarMovement first = Car("car_1"), second = Car("car_2");
		Assert.Equal(0, second.vel_act);
		// The second car waits with its bumper touching, 3 to 6.5 behind, and starts between 0.5
		// and 2 seconds after the light opens.
		Assert.True(second.transform.Find("Parachoques").GetComponent<Parachoques>().chocando);
		Assert.InRange(first.transform.position.z - second.transform.position.z, 3, 6.5f);

		Play("tap carretera_semaforo", "wait 0.5");
		Assert.Equal(0, second.vel_act);
		Play("wait 1.5");
		Assert.True(second.vel_act > 0);
	}

	[Fact]
	public void CarLeavingTheRoadOrHitByATrainIsWreckedAndTheTrainLosesTheLevel()
	{
		Nivel(4);
		// Opening the light after 7 seconds ends with car_1 wrecked near z 15; opening at once
		// puts it in the train's path, and both are lost.
		Play("click 640 360", "wait 7", "tap carretera_semaforo", "wait 6");
		CarMovement first = Car("car_1");
		Assert.Equal(1, first.descarrilado);
		Assert.True(first.transform.Find("explosion").active);
		Assert.InRange(first.transform.position.z, 12.5f, 17.5f);

		Nivel(4);
		Play("click 640 360", "tap carretera_semaforo", "wait 5");
		Assert.Equal(1, Car("car_1").descarrilado);
		Assert.Equal("derailed", State(Get<TrainMovement>("locomotive_red")));
		Play("wait 3");
		Assert.True(Shows(Text("TRY_AGAIN")));
	}

	[Fact]
	public void RoadCurveRegistersItsCellsAndHandsTheWheelsItsCurve()
	{
		Escena(() =>
		{
			Escenas.pieza("curva", 17.5f, 2.5f, 0).AddComponent<Road_curve>();
			Escenas.pieza("curva_359", 47.5f, 2.5f, 359).AddComponent<Road_curve>();
			Escenas.coche("car", 10, -30, 0);
		});
		Road_curve curve = Get<Road_curve>("curva");
		GameObject wheel = Car("car").transform.Find("TrainPointDel").gameObject;
		// The curve at (17.5, 2.5) answers these seven cells but not (3,1), and the one at 359
		// degrees answers (9,-1).
		foreach (int[] cell in new[] { new[] { 3, 0 }, new[] { 4, 0 }, new[] { 4, 1 }, new[] { 3, -1 }, new[] { 4, -1 }, new[] { 5, 0 }, new[] { 5, 1 } })
			Assert.Same(curve, ViasIndex.getInstance().checkRoadIndex(cell[0], cell[1], wheel, curve));
		Assert.Null(ViasIndex.getInstance().checkRoadIndex(3, 1, wheel, curve));
		Road_curve turned = Get<Road_curve>("curva_359");
		Assert.Same(turned, ViasIndex.getInstance().checkRoadIndex(9, -1, wheel, turned));

		// After moving the wheel and updatepos, a first lookup with no previous piece hands it the
		// curve, and its next target lies 7.85 from the curve's centre.
		wheel.transform.position = new Vector3(17.5f, 4.4f, -2.4f);
		wheel.GetComponent<CarWheelsMove>().updatepos();
		Assert.Same(curve, ViasIndex.getInstance().checkRoadIndex(3, 0, wheel, null));
		CarWheelsMove w = wheel.GetComponent<CarWheelsMove>();
		Assert.Equal(7.85f, Vector2.Distance(new Vector2(w.nextx, w.nextz), new Vector2(curve.cx, curve.cz)), 2);
	}
}
