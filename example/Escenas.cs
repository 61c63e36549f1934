using UnityEngine;

// Plays the engine's part: builds in code the scenes that Unity would load. Scene 0 is the main menu;
// every other name is a level whose layout the level number chooses (intro is level 1).
public static class Escenas
{
	public const string menu = "Menu";
	public const int layouts = 4;

	public static void start()
	{
		// Set before the first scene builds, so every script sees Android from its first frame.
		Application.platform = RuntimePlatform.Android;
		// Must be set before Load, which calls builder to build each scene.
		Host.builder = build;
		// Cleared first so the menu is scene 0; Load appends other names as it meets them.
		Host.scenes.Clear();
		Host.scenes.Add(menu);
		Host.Load(menu);
	}

	public static void build(string name)
	{
		if (name == menu)
		{
			GameObject camara = new GameObject("Main Camera");
			camara.AddComponent<Camera>();
			camara.AddComponent<AudioSource>();
			camara.AddComponent<MainMenu>();
			return;
		}
		WorldUpdater world = nivel();
		// Only the digits count: "Level12" gives 12. A run of digits too long for int makes
		// int.Parse throw OverflowException.
		string digits = new string(System.Array.FindAll(name.ToCharArray(), char.IsDigit));
		int numero = digits == "" ? MainMenu.currentLevel : int.Parse(digits);
		// Level 5 gives (5-1)%4 = 0, the switch layout. Level 0 or below gives a negative
		// remainder and falls to the road layout.
		switch ((numero - 1) % layouts)
		{
			case 0: conAgulla(world); break;
			case 1: conSemaforo(world); break;
			case 2: conRocas(world); break;
			default: conCarretera(world); break;
		}
	}

	// a level's camera, with the level's rules
	public static WorldUpdater nivel()
	{
		GameObject camara = new GameObject("Main Camera");
		camara.transform.position = new Vector3(10, 150, 0);
		camara.AddComponent<Camera>();
		camara.AddComponent<AudioListener>();
		camara.AddComponent<NoiseMovement>();
		WorldUpdater world = camara.AddComponent<WorldUpdater>();
		// Cleared here so only a level that sets one shows a tutorial.
		world.tutorial = "";
		return world;
	}

	// the red train must be switched onto the curve to reach the red station
	static void conAgulla(WorldUpdater world)
	{
		world.tutorial = "TUTORIAL_1";
		world.minClicks = 1;
		// Straights at x -15..10 end at 12.5. The 2x2 switch spans x 12.5-22.5, and its curve
		// leaves up x 20, where the branch continues.
		rectas(-15, 0, 6, 0);
		agulla(17.5f, 2.5f);
		recta(25, 0, 0);
		estacion(30, 0, 0, 2);
		recta(20, 10, 90);
		estacion(20, 15, 90, 1);
		tren("locomotive_red", 1, 2, 0, 0, false);
		tren("wagon_red", 1, -3, 0, 0, true);
	}

	// the green train waits at the light while the red one crosses; opened too soon, they crash
	static void conSemaforo(WorldUpdater world)
	{
		world.minClicks = 1;
		rectas(-5, 0, 5, 0);
		pieza("Railway_1x1_cross", 20, 0, 0).AddComponent<Railway_1x1_cross>();
		rectas(25, 0, 2, 0);
		estacion(35, 0, 0, 1);
		// The green line runs up x 20: straights at z -20 and -15, the light at -10, then -5, the
		// shared crossing at 0, then 5.
		for (int z = -20; z <= -15; z += 5) recta(20, z, 90);
		luz("Railway_semaforo", "via_semaforo", 20, -10, 90);
		recta(20, -5, 90);
		recta(20, 5, 90);
		pieza("Railway_2x2_curve", 22.5f, 12.5f, 90).AddComponent<Railway_2x2_curve>();
		recta(30, 15, 0);
		estacion(35, 15, 0, 2);
		GameObject campana = pieza("campana", 10, 0, 0);
		// A radius of 5 around x 10 plus the train's 3 fires while the train is still at x 2-18,
		// short of the crossing.
		trigger(campana, 5);
		campana.AddComponent<AudioSource>().clip = new AudioClip { name = "campana" };
		campana.AddComponent<PlayAudioOnTrain>();
		vaca(26, -8);
		tren("locomotive_red", 1, 0, 0, 0, false);
		tren("locomotive_green", 2, 20, -20, 90, false);
	}

	// one TNT for the rocks on the red train's way; spent on the rocks of the siding, the level is lost;
	// switched onto the siding, the train runs off its end
	static void conRocas(WorldUpdater world)
	{
		world.minClicks = 1;
		world.numTNT = 1;
		rectas(-5, 0, 3, 0);
		agulla(12.5f, 2.5f);
		luz("Railway_rocks", "rocas", 20, 0, 0);
		recta(25, 0, 0);
		estacion(30, 0, 0, 1);
		luz("Railway_rocks", "rocas_2", 15, 10, 90);
		vaca(18, 17);
		tren("locomotive_red", 1, 0, 0, 0, false);
	}

	// the cars wait at the road light; let go while the red train crosses, a car is hit
	static void conCarretera(WorldUpdater world)
	{
		world.minClicks = 0;
		rectas(-5, 0, 7, 0);
		estacion(30, 0, 0, 1);
		// Six road pieces at z -37.5..12.5. Steps of 10 stay exact in float, so the == on -7.5
		// picks the light's piece.
		for (float z = -37.5f; z <= 12.5f; z += 10)
			pieza(z == -7.5f ? "carretera_semaforo" : "Road_01", 17.5f, z, 90).AddComponent<Road_01>();
		GameObject semaforo = pieza("semaforo_carretera", 21, -7.5f, 0);
		// Found by name, so this must follow the loop that builds it.
		semaforo.AddComponent<Semaforo>().via = GameObject.Find("carretera_semaforo");
		trigger(GameObject.Find("carretera_semaforo"), 0.5f);
		pieza("barrera", 14, -3, 0).AddComponent<BarrierClicker>();
		pieza("monedas", 5, 10, 0).AddComponent<CoinsAnim>();
		coche("car_1", 17.5f, -20, 90);
		coche("car_2", 17.5f, -30, 90);
		tren("locomotive_red", 1, 0, 0, 0, false);
	}

	// a switch, by default of tipo 2 (the straight way along its bottom row, the curve up its right column), with its lever
	public static void agulla(float x, float z, int tipo = 2, float deg = 0)
	{
		GameObject cruce = pieza("cruce_agulla", x, z, 0);
		GameObject plano = pieza("hilight_plane", x, z, 0, cruce);
		plano.AddComponent<Renderer>().material.color = new Color(1, 1, 0, 1);
		plano.AddComponent<HighlightPlane>();
		GameObject anim = pieza("agulla_anim", x, z, 0, cruce);
		anim.AddComponent<Animation>();
		// Only the switch piece takes deg; the lever and the highlight stay unrotated.
		GameObject agulla = pieza("agulla", x, z, deg, anim);
		agulla.AddComponent<Railway_2x2_bifurc>().tipo_bifurcacion = tipo;
		trigger(agulla, 0.5f);
		pieza("railways_bifurc_a_01", x, z, 0, agulla).AddComponent<Renderer>();
		pieza("railways_bifurc_b_01", x, z, 0, agulla).AddComponent<Renderer>();
		GameObject palanca = pieza("palanca", x - 5, z + 4, 0);
		palanca.AddComponent<Animation>();
		trigger(palanca, 0.5f);
		// The lever gets the root cruce, not the switch piece under it.
		palanca.AddComponent<Agulles>().bifurcacion = cruce;
	}

	// what a tap reaches, or what the trains set off
	static void trigger(GameObject o, float radius)
	{
		Collider c = o.AddComponent<Collider>();
		c.isTrigger = true;
		c.radius = radius;
	}

	static void vaca(float x, float z)
	{
		GameObject vaca = pieza("vaca", x, z, 0);
		vaca.tag = "cow";
		// Kinematic, so the physics step never moves the cow.
		vaca.AddComponent<Rigidbody>().isKinematic = true;
		vaca.AddComponent<Cow>();
	}

	public static GameObject pieza(string name, float x, float z, float deg, GameObject parent = null)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		// Children take the parent's height (4.4 under a vehicle); top-level pieces sit at y 0.
		o.transform.position = new Vector3(x, parent == null ? 0 : parent.transform.position.y, z);
		o.transform.rotation = Quaternion.AxisAngle(Vector3.up, deg * Mathf.PI / 180);
		return o;
	}

	static Railway_1x1 recta(float x, float z, float deg, GameObject parent = null)
	{
		return pieza("Railway_1x1", x, z, deg, parent).AddComponent<Railway_1x1>();
	}

	public static void rectas(float x, float z, int n, float deg)
	{
		for (int i = 0; i < n; i++) recta(x + 5 * i, z, deg);
	}

	static void estacion(float x, float z, float deg, int color)
	{
		Railway_1x1 r = recta(x, z, deg);
		r.name = "estacion_" + color;
		// A station is a braking straight named after its colour, e.g. estacion_1.
		r.frenando = true;
		r.velocidadFrenado = 2;
		r.color = color;
	}

	// a light guards the rail under Railway_semaforo; rocks are a light whose rail is under Railway_rocks
	static void luz(string parent, string name, float x, float z, float deg)
	{
		GameObject grupo = pieza(parent, x, z, deg);
		Railway_1x1 via = recta(x, z, deg, grupo);
		via.name = name;
		trigger(via.gameObject, 0.5f);
		// The signal stands 3 units off on both axes, unrotated, and guards the group, not the
		// rail.
		pieza("semaforo_" + name, x + 3, z + 3, 0).AddComponent<Semaforo>().via = grupo;
	}

	// front wheel TrainPointDel and back wheel TrainPointTras, 2 units ahead and behind, in TrainMovement's frame
	public static void tren(string name, int color, float x, float z, float deg, bool wagon)
	{
		GameObject t = vehiculo(name, "Player", x, 4.4f, z, deg, 3, Quaternion.AxisAngle(Vector3.right, 3 * Mathf.PI / 2));
		TrainMovement tm = t.AddComponent<TrainMovement>();
		tm.color = color;
		tm.is_wagon = wagon;
		tm.burn_text = new Texture2D(1, 1) { name = "burned" };
		t.AddComponent<AudioSource>();
		t.AddComponent<Renderer>();
		rueda<TrainWheelsMove>(t, "TrainPointDel", 0, 2, deg).gameObject.AddComponent<Collider>();
		rueda<TrainWheelsMove>(t, "TrainPointTras", 1, -2, deg).gameObject.AddComponent<Collider>();
		pieza("contact_shadow", x, z, 0, t);
		// Wagons carry no effect children; only locomotives get the flag, the explosion and the
		// rest.
		foreach (string efecto in wagon ? new string[0] : new[] { "flag", "explosion", "fum", "explode_plane", "burned_floor", "fireworks" })
			pieza(efecto, x, z, 0, t);
		if (wagon)
			for (int i = 0; i < 2; i++) pieza("gift_01", x, z, 0, t).AddComponent<Rigidbody>();
	}

	public static void coche(string name, float x, float z, float deg)
	{
		GameObject c = vehiculo(name, "car", x, 4.4f, z, deg, 1.5f, Quaternion.identity);
		c.AddComponent<CarMovement>();
		rueda<CarWheelsMove>(c, "TrainPointDel", 0, 1.5f, deg);
		rueda<CarWheelsMove>(c, "TrainPointTras", 1, -1.5f, deg);
		float a = deg * Mathf.PI / 180;
		GameObject bumper = pieza("Parachoques", x + 2.5f * Mathf.Cos(a), z + 2.5f * Mathf.Sin(a), 0, c);
		trigger(bumper, 2.5f);
		bumper.AddComponent<Parachoques>();
		pieza("explosion", x, z, 0, c).active = false;
	}

	// heading deg: 0 runs along +x, 90 along +z
	static GameObject vehiculo(string name, string tag, float x, float y, float z, float deg, float radius, Quaternion frame)
	{
		GameObject v = new GameObject(name);
		v.tag = tag;
		v.transform.position = new Vector3(x, y, z);
		// Unity's yaw θ turns +z into (sin θ, 0, cos θ). With θ = 90° - deg, deg 0 gives +x and
		// deg 90 gives +z.
		v.transform.rotation = Quaternion.AxisAngle(Vector3.up, -deg * Mathf.PI / 180 + Mathf.PI / 2) * frame;
		v.AddComponent<Rigidbody>().useGravity = false;
		v.AddComponent<Collider>().radius = radius;
		return v;
	}

	static T rueda<T>(GameObject v, string name, int tipo, float d, float deg) where T : TrainWheelsMove
	{
		float a = deg * Mathf.PI / 180;
		// The wheel is offset d along the heading: deg 90 with d 2 puts it at (x, z + 2).
		GameObject w = pieza(name, v.transform.position.x + d * Mathf.Cos(a), v.transform.position.z + d * Mathf.Sin(a), 0, v);
		w.tag = "trainpoint";
		T wheels = w.AddComponent<T>();
		wheels.tipo_rueda = tipo;
		return wheels;
	}
}
