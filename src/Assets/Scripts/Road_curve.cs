/*
 * A curved road piece for cars. Start computes a turning centre 10 units from the piece's position
 * and registers a footprint shaped for its quarter-turn rotation. Each car wheel point that enters
 * gets via type 2 with that centre and angle, and type 0 when it leaves.
 */
using UnityEngine;

[System.Serializable]
public class Road_curve : Road {

	public float ang;
	public float cx;
	public float cz;
	public int  iang ;
	
	
	// Use this for initialization
	public override void Start ()
	{
		ang = transform.rotation.ToEulerAngles().y;
		// For example, with ang = 0 the angle is -π/4, so cosine is about 0.7071 and sine about
		// -0.7071. That gives cx about 7.07 less than x and cz about 7.07 more than z.
		cx = transform.position.x + -10*Mathf.Cos( -(ang) + Mathf.PI*0.25f - Mathf.PI*0.5f)	;
		cz = transform.position.z + -10*Mathf.Sin( -(ang) + Mathf.PI*0.25f - Mathf.PI*0.5f );
		
		
		int ix = (int)Mathf.Round((transform.position.x-2.5f)/5);
		int iz = (int)Mathf.Round((transform.position.z-2.5f)/5);
		
		// Yaw in radians becomes quarter turns. For example, ang = π gives round(2) = 2. For a
		// value outside 0 to 3, no branch runs and no cell is registered.
		iang = (int)Mathf.Round((ang)*2/Mathf.PI) % 4;
		// Each branch registers seven distinct cells: three corners of the 2x2 block, leaving out
		// a different corner for each rotation, plus the two cells beyond each of two outer edges.
		// For iang 0, corner (ix, iz+1) is left out, and the extra cells lie at iz-1 and ix+2.
		if (iang == 0) { 
			ViasIndex.getInstance().addRoadIndex(ix, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz+1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz+1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz - 1, this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz - 1, this );
			ViasIndex.getInstance().addRoadIndex(ix+2, iz, this );
			ViasIndex.getInstance().addRoadIndex(ix+2, iz + 1, this );
		} else if (iang == 1) {
			ViasIndex.getInstance().addRoadIndex(ix, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz+1 , this );
			ViasIndex.getInstance().addRoadIndex(ix-1, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix-1, iz + 1, this );
			ViasIndex.getInstance().addRoadIndex(ix, iz - 1, this );
			ViasIndex.getInstance().addRoadIndex(ix + 1, iz - 1, this );
		} else if (iang == 2) {
			ViasIndex.getInstance().addRoadIndex(ix, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz + 1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz + 1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz + 2 , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz + 2 , this );
			ViasIndex.getInstance().addRoadIndex(ix-1, iz + 1, this );
			ViasIndex.getInstance().addRoadIndex(ix-1, iz, this );
		} else if (iang == 3) {
			ViasIndex.getInstance().addRoadIndex(ix+1, iz+1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz + 1 , this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz , this );
			ViasIndex.getInstance().addRoadIndex(ix+2, iz, this );
			ViasIndex.getInstance().addRoadIndex(ix+2, iz + 1 , this );
			ViasIndex.getInstance().addRoadIndex(ix, iz+2, this );
			ViasIndex.getInstance().addRoadIndex(ix+1, iz + 2, this );
		}
	}
	
	
	public override void OnTriggerEnterNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
		
			CarWheelsMove tf = other.GetComponent<CarWheelsMove>() ;
			tf.setTipoVia(2, transform.rotation*Vector3.right , cx, cz, ang, false );
		}

	}
	
	public override void OnTriggerExitNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
		
			CarWheelsMove tf = other.GetComponent<CarWheelsMove>() ;
			// On exit the wheel gets type 0. The same centre and angle are passed, so only the
			// type changes.
			tf.setTipoVia(0, transform.rotation*Vector3.right, cx, cz, ang, false);
			
		}
	}
}
