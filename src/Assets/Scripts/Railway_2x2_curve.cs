/*
 * A 2x2 curved track piece. Start computes the curve centre from the piece's position and yaw and
 * registers the four grid cells it covers. Each wheel point that enters gets via type 2 with that
 * centre and angle, and type 0 when it leaves.
 */
using UnityEngine;

[System.Serializable]
public class Railway_2x2_curve : Railway {
	
	public float ang;
	public float cx;
	public float cz;
	
	
	// Use this for initialization
	public override void Start ()
	{
		ang = transform.rotation.ToEulerAngles().y;
		// The centre lies 7.5 units from the piece's position. For example, with ang = 0 the angle
		// is 5π/4, whose cosine and sine are both about -0.7071, so cx and cz are each about 5.30
		// more than the position.
		cx = transform.position.x + -7.5f*Mathf.Cos( Mathf.PI*0.25f - (ang) + Mathf.PI)	;
		cz = transform.position.z + -7.5f*Mathf.Sin( Mathf.PI*0.25f - (ang) + Mathf.PI );
		
		
		// The half-cell shift finds the lower corner cell of the 2x2 footprint. For example, z =
		// 12.5 gives 2, covering cells 2 and 3.
		int ix = (int)Mathf.Round((transform.position.x-2.5f)/5);
		int iz = (int)Mathf.Round((transform.position.z-2.5f)/5);
		
		ViasIndex.getInstance().addViaIndex(ix, iz , this );
		ViasIndex.getInstance().addViaIndex(ix+1, iz , this );
		ViasIndex.getInstance().addViaIndex(ix+1, iz+1 , this );
		ViasIndex.getInstance().addViaIndex(ix, iz + 1, this );

		
	}
	
	
	public override void OnTriggerEnterNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
		
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			tf.setTipoVia(2, transform.rotation*Vector3.right , cx, cz, ang, false );
			
		}

	}
	
	public override void OnTriggerExitNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
		
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			tf.setTipoVia(0, transform.rotation*Vector3.right, cx, cz, ang, false);
			
		}
	}
}
