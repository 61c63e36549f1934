/*
 * A one-cell straight track piece. It registers itself in the shared ViasIndex and hands its
 * geometry to each wheel point that enters or leaves. It remembers the wheel whose tipo_rueda is
 * 0, so setFrenando can pass braking on to a train already on the piece and getTrain can find that
 * train. Clicking the piece switches the attached semaphore.
 */
using UnityEngine;

[System.Serializable]
public class Railway_1x1 : Railway {
	
	public GameObject bola;
	
	public bool  frenando ;
	public float velocidadFrenado = 1.0f;
	public int  color ;
	
	private TrainWheelsMove currentTrainWheel;
	private Semaforo semaf ;
	private bool  is_semaforo ;
	
	// Use this for initialization
	
	public override void Start ()
	{
		currentTrainWheel = null;
		
		// Converts the world position to grid coordinates at 5 units per cell. For example, x =
		// 12.4 gives 2.48, which rounds to cell 2.
		int ix = (int)Mathf.Round(transform.position.x/5);
		int iz = (int)Mathf.Round(transform.position.z/5);
		
		ViasIndex.getInstance().addViaIndex(ix, iz , this);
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
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			// Passes via type 1 with this piece's right vector, centre and yaw, along with its
			// current braking flag, so a wheel that enters while braking is on starts braking at
			// once.
			tf.setTipoVia(1, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, frenando );
			
			tf.setFrenadoVelocidad(velocidadFrenado);
			tf.color_via = color;
			if (is_semaforo) {
				tf.is_semaf = true;
				// The is_rocks mark depends on the parent object's name, so renaming that parent
				// in the scene changes this behaviour.
				if (transform.parent.name == "Railway_rocks")
					tf.is_rocks = true;
			}
			if (tf.tipo_rueda == 0)
				currentTrainWheel = tf;
		}

	}
	
	
	public override void OnTriggerExitNew(GameObject  other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			// On exit the wheel gets type 0 and colour 0. The geometry values are still passed but
			// use the same values as on entry.
			tf.setTipoVia(0, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, frenando );
			
			tf.color_via = 0;
			
			// A type-0 wheel leaving clears the reference even if a second type-0 wheel entered
			// later, and getTrain then returns null.
			if (tf.tipo_rueda == 0)
				currentTrainWheel = null;
		}
	}
	
	
	
	public override void OnMouseUp() {
		if (semaf != null) {
			semaf.changeSemaforo();
		}
	}

	
	// Frena o deja de frenar
	public override void setFrenando(bool fr) {
		frenando = fr;
		if (currentTrainWheel != null) {
			currentTrainWheel.frenando = fr;
			currentTrainWheel.setFrenadoVelocidad(velocidadFrenado);
		}
	}

	public override TrainMovement getTrain() {
		if (currentTrainWheel != null) {
			return currentTrainWheel.transform.parent.GetComponent<TrainMovement>() ;
		} else {
			return null;
		}
	}
}
