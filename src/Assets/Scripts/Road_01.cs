/*
 * A 2x2 road piece for cars. It registers its four cells with addRoadIndex and hands its geometry,
 * braking state and colour to each car wheel point that enters. It has two slots for type-0
 * wheels, so two cars can be tracked at once. setFrenando updates the cars already on the piece,
 * getTrain returns one of them, and clicking switches the attached semaphore.
 */
using UnityEngine;

[System.Serializable]
public class Road_01 : Road {
	
	public bool  frenando ;
	public float velocidadFrenado = 1.0f;
	public int  color ;
	
	private CarWheelsMove currentTrainWheel1;
	private CarWheelsMove currentTrainWheel2;
	private Semaforo semaf ;
	private bool  is_semaforo ;
	
	// Use this for initialization
	public override  void Start ()
	{
		currentTrainWheel1 = null;
		currentTrainWheel2 = null;
		
		// The half-cell shift finds the lower corner of the 2x2 footprint. For example, x = 7.5
		// gives (7.5 - 2.5) / 5 = 1, and the piece covers cells 1 and 2 on each axis.
		int ix = (int)Mathf.Round((transform.position.x-2.5f)/5);
		int iz = (int)Mathf.Round((transform.position.z-2.5f)/5);
		
		ViasIndex.getInstance().addRoadIndex(ix, iz , this );
		ViasIndex.getInstance().addRoadIndex(ix+1, iz , this );
		ViasIndex.getInstance().addRoadIndex(ix+1, iz+1 , this );
		ViasIndex.getInstance().addRoadIndex(ix, iz + 1, this );		
	}
	
	
	public override void setSemaforo(Semaforo s) {
		semaf = s;
		is_semaforo = true;
	}
	
	public override void Update ()
	{
		
	}
	
	public override void OnTriggerEnterNew(GameObject  other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			CarWheelsMove tf = other.GetComponent<CarWheelsMove>() ;
			// Via type 1 is given with the piece's right vector, centre and yaw, plus the current
			// braking flag, so a car entering while braking is on slows at once.
			tf.setTipoVia(1, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, frenando );
			
			tf.setFrenadoVelocidad(velocidadFrenado);
			tf.color_via = color;
			if (is_semaforo) {
				tf.is_semaf = true;
			}
			// The first slot is filled first. A third type-0 wheel arriving while both slots are
			// full replaces the second slot.
			if (tf.tipo_rueda == 0) {
				if (currentTrainWheel1 != null) 
					currentTrainWheel2 = tf ;
				else
					currentTrainWheel1 = tf;
			}
		}

	}
	
	
	public override void OnTriggerExitNew(GameObject  other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			CarWheelsMove tf = other.GetComponent<CarWheelsMove>() ;
			tf.setTipoVia(0, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, frenando );
			
			tf.color_via = 0;
			
			if (tf.tipo_rueda == 0)  {
				// Only the slot that holds this exact wheel is cleared, so the other car's
				// reference stays valid.
				if (currentTrainWheel1 != null && currentTrainWheel1 == tf) 
					currentTrainWheel1 = null;
				else if (currentTrainWheel2 != null && currentTrainWheel2 == tf) 
					currentTrainWheel2 = null;
			}
		}
	}
	
	
	
	public override void OnMouseUp() {
		if (semaf != null) {
			semaf.changeSemaforo();
		}
	}

	
	// Frena o deja de frenar
	public override void setFrenando(bool fr) {
		// The flag is stored for cars that arrive later and also pushed to each car already
		// tracked, along with the braking speed.
		frenando = fr;
		if (currentTrainWheel1 != null) {
			currentTrainWheel1.frenando = fr;
			currentTrainWheel1.setFrenadoVelocidad(velocidadFrenado);
		} 
		if (currentTrainWheel2 != null) {
			currentTrainWheel2.frenando = fr;
			currentTrainWheel2.setFrenadoVelocidad(velocidadFrenado);
		} 
	}

	/// <summary>
	/// When both slots are full, the car in the first slot is returned. Null is returned only when
	/// both slots are empty.
	/// </summary>
	public override CarMovement getTrain() {
		if (currentTrainWheel1 != null) {
			return currentTrainWheel1.transform.parent.GetComponent<CarMovement>() ;
		} else if (currentTrainWheel2 != null) {
			return currentTrainWheel2.transform.parent.GetComponent<CarMovement>() ;
		} else {
			return null;
		}
	}
}
