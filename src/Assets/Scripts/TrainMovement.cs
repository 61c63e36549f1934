/*
 * Moves a train's locomotive or wagon along grid rail pieces by steering two wheel points and
 * placing the body between them. In each FixedUpdate, TrainMovement updates the speed: a
 * locomotive accelerates toward maxSpeed, or brakes while its front point reports frenando, and a
 * wagon copies its locomotive's vel_act. It then has both TrainWheelsMove points advance, and sets
 * the body's position to their midpoint and its heading from the vector between them. Each
 * TrainWheelsMove finds its rail cell from its grid position, and setTipoVia loads that piece's
 * straight or curved geometry before calculateNextPoint and moveNextPoint walk along it.
 * Derailment comes from losing the track, a turn sharper than 20 degrees or a collision, and
 * switches the train to a burned, gravity-driven state with effects, sounds and pushed cows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class TrainMovement:MonoBehaviour
{
	public TrainMovement()
	{
		this.maxSpeed = 10;
		this.walkingSnappyness = 2;
		this.y_pos = 4.4f;
		this.estado_tren = TrainMovement.ESTADO_PARADO;
		this.estado_tren_anterior = TrainMovement.ESTADO_PARADO;
		// -100000 marks that no previous heading exists, so the first FixedUpdate skips the
		// sharp-turn check.
		this.last_ang = -100000;
		this.audioPrimerArranque = true;
	}
	
	
	public float maxSpeed;
	public float walkingSnappyness;
	[HideInInspector]
	public int descarrilado;
	[HideInInspector]
	public float tiempo_descarrilado;
	[HideInInspector]
	public bool finalizado;
	[HideInInspector]
	public bool finalizado_ok;
	[HideInInspector]
	public float vel_act;
	int sentido;
	/// <summary>
	/// Fixed height given to the body every step; the body is placed by setting the transform, not
	/// by physics, until it derails.
	/// </summary>
	float y_pos;
	TrainWheelsMove train_del;
	TrainWheelsMove train_tras;
	public Texture burn_text;
	public int color;
	public bool is_wagon;
	/// <summary>
	/// For a wagon, set in Start to a Player-tagged train; FixedUpdate copies its speed, and
	/// collision handling reads its derail state.
	/// </summary>
	TrainMovement locomotive;
	/// <summary>
	/// Captured in descarrilar; each derailed step puts burned_floor back here so the scorch stays
	/// where the crash began while the body falls.
	/// </summary>
	Vector3 position_explosion;
	Vector3 position_explosion_rot;
	NoiseMovement camera_noise;
	/// <summary>
	/// Makes the arrival flag, fireworks and success sound happen once per train.
	/// </summary>
	bool ha_sonado;
	Transform shadow;
	float time_remaining;
	/// <summary>
	/// The static clips are shared by every instance; the first locomotive's Start loads them while
	/// success_clip is still null.
	/// </summary>
	[NonSerialized]
	static AudioClip success_clip;
	[NonSerialized]
	static AudioClip fireworks_clip;
	[NonSerialized]
	static AudioClip cow_clip;
	[NonSerialized]
	static AudioClip explosion_clip;
	/// <summary>
	/// Chosen per locomotive in Start from its object name.
	/// </summary>
	AudioClip starting_clip1;
	[NonSerialized]
	static AudioClip stopping_clip1;
	[NonSerialized]
	static AudioClip running_clip1;
	const int ESTADO_PARADO = 0;
	const int ESTADO_ARRANCANDO = 1;
	const int ESTADO_CORRIENDO = 2;
	const int ESTADO_FRENANDO = 3;
	int estado_tren;
	int estado_tren_anterior;
	/// <summary>
	/// Heading of the previous step in radians, as returned by Atan2.
	/// </summary>
	float last_ang;
	/// <summary>
	/// When false, playArranqueDelayed skips one start sound and then sets it back to true.
	/// </summary>
	public bool audioPrimerArranque;
	/// <summary>
	/// Wagon children named gift_01; regalos_activos counts how many have not yet been taken.
	/// </summary>
	Transform[] gifts;
	public int regalos_activos;
	
	/// <summary>
	/// Locomotive setup calls SetActiveRecursively on each Find result without a null check, so
	/// each named effect child must exist. A wagon scans its children twice: once to size the gifts
	/// array and once to fill it.
	/// </summary>
	public virtual void  Start()
	{
		shadow = transform.FindChild("contact_shadow");
		camera_noise = GameObject.Find("Main Camera").GetComponent<NoiseMovement>();
		Transform trans;
		if (!this.is_wagon)
		{
			trans = transform.Find("flag");
			trans.gameObject.SetActiveRecursively(false);
			trans = transform.Find("explosion");
			trans.gameObject.SetActiveRecursively(false);
			trans = transform.Find("fum");
			trans.gameObject.SetActiveRecursively(false);
			trans = transform.Find("explode_plane");
			trans.gameObject.SetActiveRecursively(false);
			trans = transform.Find("burned_floor");
			trans.gameObject.SetActiveRecursively(false);
			trans = transform.Find("fireworks");
			trans.gameObject.SetActiveRecursively(false);
			
			if (TrainMovement.success_clip == null)
			{
				TrainMovement.success_clip = (AudioClip)Resources.Load("Audio/Trenes/tren llega destino antes", typeof(AudioClip));
				TrainMovement.fireworks_clip = (AudioClip)Resources.Load("Audio/Varios/petardos1", typeof(AudioClip));
				TrainMovement.cow_clip = (AudioClip)Resources.Load("Audio/Varios/Vaca explosion", typeof(AudioClip));
				
				TrainMovement.stopping_clip1 = (AudioClip)Resources.Load("Audio/Trenes/tren1 freno big", typeof(AudioClip));
			}
			// The name "locomotive_ave" is tested before "locomotive_mod"; any other name gets the
			// default start sound.
			if (transform.name.IndexOf("locomotive_ave") != -1)
			{
				this.starting_clip1 = (AudioClip)Resources.Load("Audio/Modern/AVE arrencada", typeof(AudioClip));
			}
			else
			{
				if (transform.name.IndexOf("locomotive_mod") != -1)
				{
					this.starting_clip1 = (AudioClip)Resources.Load("Audio/Modern/AVE arrencada2", typeof(AudioClip));
				}
				else
				{
					this.starting_clip1 = (AudioClip)Resources.Load("Audio/Trenes/tren arranca nuevo fade out", typeof(AudioClip));
				}
			}
		}
		else
		{
			var num_gifts = 0;
			foreach (Transform child in transform)
			{
				if (child.name == "gift_01")
				{
					num_gifts++;
				}
			}
			this.gifts = new Transform[num_gifts];
			var index_gifts = 0;
			this.regalos_activos = 0;
			foreach (Transform child in transform)
			{
				if (child.name == "gift_01")
				{
					this.regalos_activos++;
					this.gifts[index_gifts] = child;
					index_gifts++;
					// Gifts ride the wagon kinematically and without gravity until descarrilar
					// hands them to physics.
					child.rigidbody.useGravity = false;
					child.rigidbody.isKinematic = true;
				}
			}
		}
		TrainMovement.explosion_clip = (AudioClip)Resources.Load("Audio/Trenes/Choque un tren", typeof(AudioClip));
		// The Rigidbody starts at rest because the body is moved by setting its transform.
		this.rigidbody.velocity = Vector3.zero;
		this.position_explosion = new Vector3();
		Transform del = transform.Find("TrainPointDel");
		this.train_del = del.GetComponent<TrainWheelsMove>();
		Transform tras = transform.Find("TrainPointTras");
		this.train_tras = tras.GetComponent<TrainWheelsMove>();
		// Each point needs the other so that setTipoVia can tell which way the train faces.
		this.train_del.setOtherWheels(this.train_tras);
		this.train_tras.setOtherWheels(this.train_del);
		this.vel_act = 0;
		this.sentido = 1;
		this.descarrilado = 0;
		if (this.is_wagon)
		{
			// The loop stops at the first non-wagon Player of the same color. If there is none,
			// locomotive keeps the last component it examined, and it stays null when no Player
			// exists.
			GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
			for (var i = 0; i < gos.Length; i++)
			{
				this.locomotive = gos[i].GetComponent<TrainMovement>();
				if (!this.locomotive.is_wagon)
				{
					if (this.color == this.locomotive.color)
					{
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The fireworks appear at once, and their sound plays one second later.
	/// </summary>
	public virtual IEnumerator playFireworks()
	{
		Transform exp = transform.Find("fireworks");
		exp.gameObject.SetActiveRecursively(true);
		yield return new WaitForSeconds(1);
		AudioSource.PlayClipAtPoint(TrainMovement.fireworks_clip, transform.position);
	}
	
	/// <summary>
	/// Only locomotives make a crash sound, after a random 0 to 0.2 s delay that staggers trains
	/// crashing together. Engine audio stops first, and the intro level stays silent.
	/// </summary>
	public virtual IEnumerator playExplosionDelayed()
	{
		if (!this.is_wagon)
		{
			yield return new WaitForSeconds(UnityEngine.Random.value / 5);
			audio.Stop();
			if (Application.loadedLevelName != "intro_level")
			{
				AudioSource.PlayClipAtPoint(TrainMovement.explosion_clip, transform.position, 0.7f);
			}
		}
	}
	
	/// <summary>
	/// In the intro level only the train of color 1 plays a start sound.
	/// </summary>
	public virtual IEnumerator playArranqueDelayed()
	{
		if (Application.loadedLevelName == "intro_level" && this.color != 1)
		{
			yield break;
		}
		if (this.audioPrimerArranque)
		{
			audio.Stop();
			yield return new WaitForSeconds(UnityEngine.Random.value);
			audio.volume = 1;
			audio.clip = this.starting_clip1;
			audio.loop = false;
			audio.Play();
		}
		this.audioPrimerArranque = true;
	}
	
	public virtual void  playCorriendoDelayed()
	{
	}
	
	/// <summary>
	/// The braking sound plays at once at 0.6 volume and replaces any current clip.
	/// </summary>
	public virtual void  playFrenandoDelayed()
	{
		audio.volume = 0.6f;
		audio.Stop();
		audio.clip = TrainMovement.stopping_clip1;
		audio.loop = false;
		audio.Play();
	}
	
	/// <summary>
	/// estado_tren_anterior is captured first so that the sound triggers below compare this step's
	/// state with the last one. Wagons never change estado_tren, so only locomotives trigger these
	/// sounds.
	/// </summary>
	public virtual void  FixedUpdate()
	{
		Transform trans = null;
		this.estado_tren_anterior = this.estado_tren;
		if (this.descarrilado == 0)
		{
			if (this.is_wagon)
			{
				if (this.locomotive != null)
				{
					this.vel_act = this.locomotive.vel_act;
				}
			}
			else
			{
				// Speed changes by walkingSnappyness per second. With the defaults and a 0.02 s
				// step, that is 0.04 per step, so reaching 10 takes 250 steps. Braking removes 5.5
				// times as much scaled by frenado_velocidad: 0.22 per step, so a train at 10 stops
				// in about 46 steps.
				float vel_wal = this.walkingSnappyness * Time.deltaTime;
				if (this.train_del.frenando)
				{
					this.estado_tren = TrainMovement.ESTADO_FRENANDO;
					this.vel_act -= 5.5f * vel_wal * this.train_del.frenado_velocidad;
					if (this.vel_act <= 0)
					{
						this.vel_act = 0;
						this.estado_tren = TrainMovement.ESTADO_PARADO;
						// Trains of color 0 never finish; otherwise, stopping on a track of the
						// train's own color is a success.
						if (this.color > 0)
						{
							if (this.train_del.color_via == this.color)
							{
								this.finalizado = true;
								this.finalizado_ok = true;
								if (!this.ha_sonado)
								{
									trans = transform.Find("flag");
									trans.gameObject.SetActiveRecursively(true);
									StartCoroutine("playFireworks");
									AudioSource.PlayClipAtPoint(TrainMovement.success_clip, transform.position);
									this.ha_sonado = true;
								}
							}
							else
							{
								// Stopping elsewhere is a failed finish, except at a semaphore. A
								// semaphore point that is also rocks fails only once no TNT
								// remains and the last bomb is over 2 s old.
								if (!this.train_del.is_semaf || (this.train_del.is_rocks && WorldUpdater.num_tnt_restantes == 0 && Time.realtimeSinceStartup - WorldUpdater.time_last_bomb > 2))
								{
									this.finalizado = true;
									this.finalizado_ok = false;
									if (!this.ha_sonado)
									{
										this.ha_sonado = true;
									}
								}
							}
						}
					}
				}
				else
				{
					// Each non-braking step counts as ARRANCANDO until the speed passes maxSpeed;
					// it is then clamped and marked CORRIENDO, which repeats every step at full
					// speed.
					this.estado_tren = TrainMovement.ESTADO_ARRANCANDO;
					this.vel_act += vel_wal;
					if (this.vel_act > this.maxSpeed)
					{
						this.estado_tren = TrainMovement.ESTADO_CORRIENDO;
						this.vel_act = this.maxSpeed;
					}
				}
			}
			// Both points advance by the same speed so that the distance between them stays
			// roughly fixed along the track.
			this.train_del.moveNextPoint(this.vel_act);
			this.train_tras.moveNextPoint(this.vel_act);
			if (this.estado_tren_anterior == TrainMovement.ESTADO_PARADO && this.estado_tren == TrainMovement.ESTADO_ARRANCANDO)
			{
				StartCoroutine("playArranqueDelayed");
			}
			else
			{
				if (this.estado_tren_anterior == TrainMovement.ESTADO_ARRANCANDO && this.estado_tren == TrainMovement.ESTADO_CORRIENDO)
				{
					StartCoroutine("playCorriendoDelayed");
				}
				else
				{
					if (this.estado_tren_anterior == TrainMovement.ESTADO_CORRIENDO || this.estado_tren_anterior == TrainMovement.ESTADO_ARRANCANDO)
					{
						if (this.estado_tren == TrainMovement.ESTADO_FRENANDO)
						{
							StartCoroutine("playFrenandoDelayed");
						}
					}
				}
			}
			// Lost-track flags from the points derail only locomotives; wagons derail through the
			// turn check or through collisions.
			if (!this.is_wagon && (this.train_del.descarrilar || this.train_tras.descarrilar))
			{
				this.descarrilar();
			}
			else
			{
				this.train_del.lastx = this.train_del.nextx;
				this.train_del.lastz = this.train_del.nextz;
				this.train_tras.lastx = this.train_tras.nextx;
				this.train_tras.lastz = this.train_tras.nextz;
				// The body sits midway between the points; for example, front at (10, 0) and rear
				// at (0, 0) give position (5, y_pos, 0).
				float nx = (this.train_del.nextx + this.train_tras.nextx) / 2;
				float nz = (this.train_del.nextz + this.train_tras.nextz) / 2;
				transform.position = new Vector3(nx, this.y_pos, nz);
				// The heading points from the rear point to the front point.
				float angle = Mathf.Atan2(this.train_del.nextz - this.train_tras.nextz, this.train_del.nextx - this.train_tras.nextx);
				if (this.last_ang != -100000)
				{
					// The turn is in whole degrees. A value of 341 or more is reduced by 360 to
					// handle wrap at plus or minus pi: 179 to -179 degrees gives 358, then -2,
					// then 2. A turn over 20 degrees derails the train and keeps the old heading.
					float ang = Mathf.Abs(angle - this.last_ang);
					ang = Mathf.Round(ang * 180 / Mathf.PI);
					while (ang >= 341)
					{
						ang -= 360;
					}
					ang = Mathf.Abs(ang);
					if (ang > 20)
					{
						this.descarrilar();
						angle = this.last_ang;
					}
				}
				// Yaw is -angle plus pi/2 around the up axis, combined with a fixed 270-degree
				// tilt about x; Quaternion.AxisAngle takes radians.
				transform.rotation = Quaternion.AxisAngle(Vector3.up, -angle + Mathf.PI / 2) * Quaternion.AxisAngle(Vector3.right, 3 * Mathf.PI / 2);
				this.last_ang = angle;
			}
		}
		else
		{
			// A derailed train accumulates time since the crash, keeps its scorch pinned and hides
			// its contact shadow every step.
			this.tiempo_descarrilado += Time.fixedDeltaTime;
			if (!this.is_wagon)
			{
				trans = transform.Find("burned_floor");
				trans.transform.position = this.position_explosion;
			}
			this.shadow.active = false;
		}
	}
	
	public virtual void  stopTrain()
	{
		this.vel_act = 0;
	}
	
	/// <summary>
	/// Repeat calls do nothing once descarrilado is 1. The body gains gravity and a velocity along
	/// its rotated down axis scaled by the current speed.
	/// </summary>
	public virtual void  descarrilar()
	{
		if (this.descarrilado == 1)
		{
			return;
		}
		this.tiempo_descarrilado = 0;
		this.descarrilado = 1;
		renderer.material.SetTexture("_MainTex", this.burn_text);
		StartCoroutine("playExplosionDelayed");
		this.rigidbody.useGravity = true;
		this.rigidbody.velocity = this.rigidbody.rotation * Vector3.down * this.vel_act;
		Transform trans = transform.Find("explosion");
		if (trans != null)
		{
			trans.gameObject.SetActiveRecursively(true);
		}
		trans = transform.Find("fum");
		if (trans != null)
		{
			trans.gameObject.SetActiveRecursively(true);
		}
		trans = transform.Find("Particle System");
		if (trans != null)
		{
			trans.gameObject.SetActiveRecursively(false);
		}
		trans = transform.Find("explode_plane");
		if (trans != null)
		{
			trans.gameObject.SetActiveRecursively(true);
		}
		// The cow sound plays at most once, for the first cow within 25 units. Every cow is pushed
		// away with a force of 5000 divided by the distance squared; a cow at 10 units gets a push
		// of 50.
		GameObject[] cows = GameObject.FindGameObjectsWithTag("cow");
		bool sound_played = false;
		for (var i = 0; i < cows.Length; i++)
		{
			var distance = Vector3.Distance(cows[i].transform.position, transform.position);
			if (!sound_played)
			{
				if (distance < 25)
				{
					AudioSource.PlayClipAtPoint(TrainMovement.cow_clip, transform.position);
					sound_played = true;
				}
			}
			var strength = 5000 / (distance * distance);
			var pos = new Vector3();
			pos.x = cows[i].transform.position.x - transform.position.x;
			pos.y = cows[i].transform.position.y - transform.position.y;
			pos.z = cows[i].transform.position.z - transform.position.z;
			pos.Normalize();
			cows[i].GetComponent<Cow>().blow(pos * strength);
		}
		if (!this.is_wagon)
		{
			// The scorch's current world position is saved before it is shown, so FixedUpdate can
			// hold it there.
			trans = transform.Find("burned_floor");
			this.position_explosion.x = trans.transform.position.x;
			this.position_explosion.y = trans.transform.position.y;
			this.position_explosion.z = trans.transform.position.z;
			trans.gameObject.SetActiveRecursively(true);
		}
		else
		{
			// A wagon releases its gifts to physics so that they fall away.
			foreach (Transform child in transform)
			{
				if (child.name == "gift_01")
				{
					child.rigidbody.useGravity = true;
					child.rigidbody.isKinematic = false;
				}
			}
		}
		if (this.camera_noise != null)
		{
			this.camera_noise.StartNoise(true);
		}
	}
	
	/// <summary>
	/// Hitting a Player train, a car or another train's trainpoint derails both objects. Trains of
	/// the same color, such as a locomotive and its wagons, ignore each other unless the wagon's
	/// locomotive has already derailed. Cars are always derailed, with no color check.
	/// </summary>
	public virtual void  OnCollisionEnter(Collision collision)
	{
		var cld = collision.collider;
		TrainMovement tm;
		if (cld.tag == "Player" || cld.tag == "car")
		{
			if (cld.tag == "Player")
			{
				tm = cld.GetComponent<TrainMovement>();
				if (this.color == tm.color)
				{
					if (this.is_wagon)
					{
						if (this.locomotive.descarrilado != 1)
						{
							return;
						}
					}
					if (tm.is_wagon)
					{
						if (tm.locomotive.descarrilado != 1)
						{
							return;
						}
					}
				}
				tm.descarrilar();
			}
			else
			{
				var car = cld.GetComponent<CarMovement>();
				car.descarrilar();
			}
			this.descarrilar();
		}
		else
		{
			if (cld.tag == "trainpoint")
			{
				// A trainpoint collider belongs to a wheel point, so its parent holds the train's
				// TrainMovement.
				tm = cld.transform.parent.GetComponent<TrainMovement>();
				if (this.color == tm.color)
				{
					if (this.is_wagon)
					{
						if (this.locomotive.descarrilado != 1)
						{
							return;
						}
					}
					if (tm.is_wagon)
					{
						if (tm.locomotive.descarrilado != 1)
						{
							return;
						}
					}
				}
				tm.descarrilar();
				this.descarrilar();
			}
		}
	}
	
	/// <summary>
	/// The count drops even if no gift is still active; the first active gift in array order is
	/// hidden.
	/// </summary>
	public virtual void  desactivarRegaloWagon()
	{
		this.regalos_activos--;
		for (var i = 0; i < this.gifts.Length; i++)
		{
			if (this.gifts[i].active)
			{
				this.gifts[i].active = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Takes one gift from the first wagon of this train's color that still has any; nothing
	/// happens if none does.
	/// </summary>
	public virtual void  desactivarRegalo()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
		foreach (var pgo in gos)
		{
			var tm = pgo.GetComponent<TrainMovement>();
			if (tm.is_wagon)
			{
				if (this.color == tm.color)
				{
					if (tm.regalos_activos > 0)
					{
						tm.desactivarRegaloWagon();
						break;
					}
				}
			}
		}
	}
}

/// <summary>
/// Tracks one wheel point along the current rail piece. Pieces of type 1 are straights reaching 2.5
/// each side of the center, and type 4 reach 5. Type 3 becomes a type 1 straight that keeps the
/// current angle. Types 2 and 6 are quarter arcs of radius 7.85, with type 6 turned a further pi/2.
/// Type 0 keeps moving at the last velocity.
/// </summary>
[Serializable]
public class TrainWheelsMove:MonoBehaviour
{
	public TrainWheelsMove()
	{
		this.radius = 7.85f;
		this.frenado_velocidad = 1;
		this.starting = true;
		// These values never equal a real cell, so the first Update always looks up a piece.
		this.currentViaX = -1000000;
		this.currentViaZ = -1000000;
	}
	
	public int tipo_rueda;
	int tipo_via;
	/// <summary>
	/// Distance travelled from the entry end of the current piece.
	/// </summary>
	float distance;
	float radius;
	float cx;
	float cz;
	float ang;
	float last_vx;
	float last_vz;
	public bool descarrilar;
	public int sentido;
	public float nextx;
	public float nextz;
	public float lastx;
	public float lastz;
	public bool frenando;
	public float frenado_velocidad;
	TrainWheelsMove other_wheels;
	/// <summary>
	/// Output of calculateNextPoint, with x in x and the world z in y.
	/// </summary>
	Vector2 result;
	Vector2 other;
	Vector2 s0;
	Vector2 s1;
	bool starting;
	
	public int color_via;
	public bool is_semaf;
	public bool is_rocks;
	
	Railway currentVia;
	int currentViaX;
	int currentViaZ;
	
	
	public virtual void  setOtherWheels(TrainWheelsMove other)
	{
		this.other_wheels = other;
	}
	
	public virtual void  Start()
	{
		this.result = new Vector2();
		this.s0 = new Vector2();
		this.s1 = new Vector2();
		this.other = new Vector2();
		this.starting = true;
		this.updatepos();
	}
	
	/// <summary>
	/// The cell is the position divided by 5 and rounded: x = 12.4 gives 2. A lookup happens only
	/// when the cell differs from the stored one, and the stored cell changes only when the piece
	/// does. A null piece sets descarrilar, which the locomotive reads.
	/// </summary>
	public virtual void  Update()
	{
		int nx = (int)(Mathf.Round((transform.position.x/5)));
		int nz = (int)(Mathf.Round((transform.position.z/5)));
		
		if ((nx != this.currentViaX) || (nz != this.currentViaZ))
		{
			Railway nextVia = ViasIndex.getInstance().checkViaIndex(nx, nz, transform.gameObject, this.currentVia);
			if (nextVia != this.currentVia)
			{
				this.currentVia = nextVia;
				this.currentViaX = nx;
				this.currentViaZ = nz;
			}
			
			if (this.currentVia == null)
			{
				this.descarrilar = true;
			}
		}

		
	}
	
	/// <summary>
	/// Starts both the next and last points at the current position, so setTipoVia has a point to
	/// measure from.
	/// </summary>
	public virtual void  updatepos()
	{
		this.nextx = transform.position.x;
		this.nextz = transform.position.z;
		this.lastx = this.nextx;
		this.lastz = this.nextz;
	}
	
	/// <summary>
	/// The step's new distance is the stored one plus the speed times the frame time. On a straight
	/// piece, the point is the entry end plus that distance. For example, with cx = 10, ang 0,
	/// sentido 1, distance 1, speed 10 and a 0.02 s step, the distance becomes 1.2 and x = 10 - 2.5
	/// + 1.2 = 8.7. On an arc, the distance divided by the radius is the swept angle; sentido 1
	/// measures it back from pi/2.
	/// </summary>
	public virtual void  calculateNextPoint(float vel_act, int sentido)
	{
		float dt = 0;
		float dt2 = 2.5f;
		float distance2 = 0;
		if (this.tipo_via == 1 || this.tipo_via == 4)
		{
			if (this.tipo_via == 4)
			{
				dt2 = 5;
			}
			dt = this.distance + vel_act * Time.deltaTime;
			if (this.ang == 0)
			{
				if (sentido != 0)
				{
					this.result.x = this.cx - dt2 + dt;
					this.result.y = this.cz;
				}
				else
				{
					this.result.x = this.cx + dt2 - dt;
					this.result.y = this.cz;
				}
			}
			else
			{
				if (sentido != 0)
				{
					this.result.x = this.cx;
					this.result.y = this.cz - dt2 + dt;
				}
				else
				{
					this.result.x = this.cx;
					this.result.y = this.cz + dt2 - dt;
				}
			}
		}
		else
		{
			if (this.tipo_via == 2)
			{
				dt = this.distance + vel_act * Time.deltaTime;
				distance2 = dt / this.radius;
				if (sentido == 1)
				{
					distance2 = Mathf.PI / 2 - distance2;
				}
				this.result.x = this.cx + this.radius * Mathf.Cos(distance2 + Mathf.PI - this.ang);
				this.result.y = this.cz + this.radius * Mathf.Sin(distance2 + Mathf.PI - this.ang);
			}
			else
			{
				if (this.tipo_via == 6)
				{
					dt = this.distance + vel_act * Time.deltaTime;
					distance2 = dt / this.radius;
					if (sentido == 1)
					{
						distance2 = Mathf.PI / 2 - distance2;
					}
					this.result.x = this.cx + this.radius * Mathf.Cos(distance2 + Mathf.PI - this.ang + Mathf.PI / 2);
					this.result.y = this.cz + this.radius * Mathf.Sin(distance2 + Mathf.PI - this.ang + Mathf.PI / 2);
				}
			}
		}
	}
	
	public virtual void  moveNextPoint(float vel_act)
	{
		// calculateNextPoint already adds this step's advance, so adding norm to distance
		// afterward keeps the stored distance in line with the new point.
		float norm = vel_act * Time.deltaTime;
		if (this.tipo_via == 0)
		{
			// Off any piece, the point keeps drifting with the last estimated velocity.
			this.nextx += this.last_vx * Time.deltaTime;
			this.nextz += this.last_vz * Time.deltaTime;
		}
		else
		{
			this.last_vx = this.nextx;
			this.last_vz = this.nextz;
			this.calculateNextPoint(vel_act, this.sentido);
			this.nextx = this.result.x;
			this.nextz = this.result.y;
			this.distance += norm;
			// The displacement is divided by twice the frame time, so the stored velocity is half
			// the measured one.
			this.last_vx = (this.nextx - this.last_vx) / (Time.deltaTime * 2);
			this.last_vz = (this.nextz - this.last_vz) / (Time.deltaTime * 2);
		}
	}
	
	public virtual void  setFrenadoVelocidad(float vel)
	{
		this.frenado_velocidad = vel;
	}
	
	/// <summary>
	/// A new piece resets the semaphore and rock flags and the braking state; starting to brake
	/// sets the braking rate back to 1.
	/// </summary>
	public virtual void  setTipoVia(int tipo, Vector3 dir, float cx0, float cz0, float ang0, bool freno)
	{
		this.is_semaf = false;
		this.is_rocks = false;
		this.frenando = freno;
		if (this.frenando)
		{
			this.frenado_velocidad = 1;
		}
		this.cx = cx0;
		this.cz = cz0;
		if (tipo != 3)
		{
			this.ang = ang0;
		}
		else
		{
			ang0 = this.ang;
			tipo = 1;
		}
		this.tipo_via = tipo;
		float cx1 = 0;
		float cz1 = 0;
		float cx2 = 0;
		float cz2 = 0;
		float dist1 = 0;
		float dist2 = 0;
		Vector3 vec1 = new Vector3();
		Vector3 vec2 = new Vector3();
		float dot = 0;
		float dt = 2.5f;
		float end_ang = 0;
		float start_ang = 0;
		float dist_ang = 0;
		if (this.tipo_via == 1 || this.tipo_via == 3 || this.tipo_via == 4)
		{
			// The straight's angle is taken modulo pi. Any result below 0.2, including negatives,
			// counts as lying along x; anything else lies along z.
			this.ang = this.ang % Mathf.PI;
			if (this.ang < 0.2f)
			{
				this.ang = 0;
			}
			if (this.tipo_via == 4)
			{
				dt = 5;
			}
			else
			{
				if (this.tipo_via == 3)
				{
					this.tipo_via = 1;
				}
			}
			if (this.ang != 0)
			{
				cx1 = this.cx;
				cz1 = this.cz - dt;
				cx2 = this.cx;
				cz2 = this.cz + dt;
			}
			else
			{
				cx1 = this.cx - dt;
				cz1 = this.cz;
				cx2 = this.cx + dt;
				cz2 = this.cz;
			}
			dist1 = Vector2.Distance(new Vector2(cx1, cz1), new Vector2(this.nextx, this.nextz));
			dist2 = Vector2.Distance(new Vector2(cx2, cz2), new Vector2(this.nextx, this.nextz));
			vec1 = new Vector3(cx2 - cx1, 0, cz2 - cz1);
			// The point's facing vector runs from the other point to this one for tipo_rueda 0,
			// and the reverse otherwise. Its dot product with the segment's vector picks the
			// direction: when it is not negative, the train enters at the first end with sentido
			// 1.
			if (this.tipo_rueda == 0)
			{
				vec2 = new Vector3(this.nextx - this.other_wheels.nextx, 0, this.nextz - this.other_wheels.nextz);
			}
			else
			{
				vec2 = new Vector3(this.other_wheels.nextx - this.nextx, 0, this.other_wheels.nextz - this.nextz);
			}
			dot = Vector3.Dot(vec1, vec2);
			if (!(dot < 0))
			{
				this.sentido = 1;
				this.distance = dist1;
			}
			else
			{
				this.sentido = 0;
				this.distance = dist2;
			}
		}
		else
		{
			if (this.tipo_via == 2)
			{
				// The arc's ends lie at angles pi - ang and 3pi/2 - ang around the center. Both
				// are shifted to at least the start angle, so the arc distances to each end can be
				// compared.
				cx1 = this.cx + this.radius * Mathf.Cos(Mathf.PI - this.ang);
				cz1 = this.cz + this.radius * Mathf.Sin(Mathf.PI - this.ang);
				cx2 = this.cx + this.radius * Mathf.Cos(3 * Mathf.PI / 2 - this.ang);
				cz2 = this.cz + this.radius * Mathf.Sin(3 * Mathf.PI / 2 - this.ang);
				start_ang = Mathf.Atan2(cz1 - this.cz, cx1 - this.cx);
				end_ang = Mathf.Atan2(cz2 - this.cz, cx2 - this.cx);
				dist_ang = Mathf.Atan2(this.nextz - this.cz, this.nextx - this.cx);
				if (!(end_ang >= start_ang))
				{
					end_ang += 2 * Mathf.PI;
				}
				if (!(dist_ang >= start_ang))
				{
					dist_ang += 2 * Mathf.PI;
				}
				start_ang = Mathf.Abs(dist_ang - start_ang);
				end_ang = Mathf.Abs(dist_ang - end_ang);
				dist1 = this.radius * start_ang;
				dist2 = this.radius * end_ang;
				// The nearer end becomes the entry: the start end gives sentido 0, and the far end
				// gives sentido 1, counting down from pi/2.
				if (!(dist1 >= dist2))
				{
					this.sentido = 0;
					this.distance = dist1;
				}
				else
				{
					this.sentido = 1;
					this.distance = dist2;
				}
				dist_ang = this.distance / this.radius;
				if (this.sentido == 1)
				{
					dist_ang = Mathf.PI / 2 - dist_ang;
				}
				// The point is snapped onto the arc so later steps start exactly on the curve.
				this.nextx = this.cx + this.radius * Mathf.Cos(dist_ang + Mathf.PI - this.ang);
				this.nextz = this.cz + this.radius * Mathf.Sin(dist_ang + Mathf.PI - this.ang);
			}
			else
			{
				if (this.tipo_via == 6)
				{
					// The same as type 2, with every angle turned a further pi/2.
					cx1 = this.cx + this.radius * Mathf.Cos(Mathf.PI - this.ang + Mathf.PI / 2);
					cz1 = this.cz + this.radius * Mathf.Sin(Mathf.PI - this.ang + Mathf.PI / 2);
					cx2 = this.cx + this.radius * Mathf.Cos(3 * Mathf.PI / 2 - this.ang + Mathf.PI / 2);
					cz2 = this.cz + this.radius * Mathf.Sin(3 * Mathf.PI / 2 - this.ang + Mathf.PI / 2);
					start_ang = Mathf.Atan2(cz1 - this.cz, cx1 - this.cx);
					end_ang = Mathf.Atan2(cz2 - this.cz, cx2 - this.cx);
					dist_ang = Mathf.Atan2(this.nextz - this.cz, this.nextx - this.cx);
					if (!(end_ang >= start_ang))
					{
						end_ang += 2 * Mathf.PI;
					}
					if (!(dist_ang >= start_ang))
					{
						dist_ang += 2 * Mathf.PI;
					}
					start_ang = Mathf.Abs(dist_ang - start_ang);
					end_ang = Mathf.Abs(dist_ang - end_ang);
					dist1 = this.radius * start_ang;
					dist2 = this.radius * end_ang;
					if (!(dist1 >= dist2))
					{
						this.sentido = 0;
						this.distance = dist1;
					}
					else
					{
						this.sentido = 1;
						this.distance = dist2;
					}
					dist_ang = this.distance / this.radius;
					if (this.sentido == 1)
					{
						dist_ang = Mathf.PI / 2 - dist_ang;
					}
					this.nextx = this.cx + this.radius * Mathf.Cos(dist_ang + Mathf.PI - this.ang + Mathf.PI / 2);
					this.nextz = this.cz + this.radius * Mathf.Sin(dist_ang + Mathf.PI - this.ang + Mathf.PI / 2);
				}
			}
		}
	}
	
	//pasa angulo a positivo
	public virtual float normalizarAngulo(float ang)
	{
		// Adds 2pi until the angle is not negative, so -pi/2 becomes 3pi/2; positive angles, even
		// above 2pi, are returned unchanged.
		while (ang < 0)
		{
			ang += 2 * Mathf.PI;
		}
		return ang;
	}
}
