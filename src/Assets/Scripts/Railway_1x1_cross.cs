/*
 * A one-cell crossing piece. It registers its grid cell in ViasIndex and tells each wheel point
 * that enters to use via type 3 with this piece's centre and yaw, then type 0 when it leaves. It
 * never brakes, because false is always passed for braking, and it keeps no reference to the
 * trains crossing it.
 */
using UnityEngine;

[System.Serializable]
public class Railway_1x1_cross : Railway {
	
	private TrainMovement mov;
	
	
	public override void Start ()
	{
		int ix = (int)Mathf.Round(transform.position.x/5);
		int iz = (int)Mathf.Round(transform.position.z/5);
		
		ViasIndex.getInstance().addViaIndex(ix, iz , this);
	}
	
	
	public override void Update ()
	{
		
	}
	
	
	public override void OnTriggerEnterNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			tf.setTipoVia(3, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, false );
		}

	}
	
	public override void OnTriggerExitNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			tf.setTipoVia(0, transform.rotation*Vector3.right, transform.position.x, transform.position.z, transform.rotation.ToEulerAngles().y, false );
		}
		
	}
	
}
