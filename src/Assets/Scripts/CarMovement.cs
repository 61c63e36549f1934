/*
 * Each physics step moves the car's front and rear wheel points by the current speed. It then
 * places the car midway between them, at its own height, and turns it along the line from rear to
 * front. Speed grows to maxSpeed, and falls faster but not below zero while the front wheel brakes
 * or the bumper reports chocando. Start links the two wheels to each other and must run first.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Rigidbody))]
public class CarMovement : MonoBehaviour {

	public float maxSpeed = 10;
	public float walkingSnappyness = 2;
	[HideInInspector]
	public float vel_act;
	[HideInInspector]
	public int descarrilado;

	private CarWheelsMove train_del;
	private CarWheelsMove train_tras;
	private Parachoques parachoques;

	public virtual void Start () {
		train_del = transform.Find("TrainPointDel").GetComponent<CarWheelsMove>();
		train_tras = transform.Find("TrainPointTras").GetComponent<CarWheelsMove>();
		train_del.setOtherWheels(train_tras);
		train_tras.setOtherWheels(train_del);
		parachoques = transform.Find("Parachoques").GetComponent<Parachoques>();
		rigidbody.velocity = Vector3.zero;
	}

	public virtual void FixedUpdate () {
		if (descarrilado == 1)
			return;

		// With walkingSnappyness 2 and a 0.02 s step, vel_wal is 0.04, so speed gains 0.04 per
		// step or loses 0.22 times frenado_velocidad.
		float vel_wal = walkingSnappyness * Time.deltaTime;
		if (train_del.frenando || parachoques.chocando) {
			vel_act -= 5.5f * vel_wal * train_del.frenado_velocidad;
			if (vel_act < 0)
				vel_act = 0;
		} else {
			vel_act += vel_wal;
			if (vel_act > maxSpeed)
				vel_act = maxSpeed;
		}

		train_del.moveNextPoint(vel_act);
		train_tras.moveNextPoint(vel_act);

		if (train_del.descarrilar || train_tras.descarrilar) {
			descarrilar();
			return;
		}

		float angle = Mathf.Atan2(train_del.nextz - train_tras.nextz, train_del.nextx - train_tras.nextx);
		transform.position = new Vector3((train_del.nextx + train_tras.nextx) / 2, transform.position.y, (train_del.nextz + train_tras.nextz) / 2);
		transform.rotation = Quaternion.AxisAngle(Vector3.up, -angle + Mathf.PI / 2);
	}

	public virtual void descarrilar () {
		if (descarrilado == 1)
			return;
		descarrilado = 1;
		vel_act = 0;
		rigidbody.useGravity = true;
		Transform exp = transform.Find("explosion");
		if (exp != null)
			exp.gameObject.SetActiveRecursively(true);
	}
}
