using UnityEngine;

[System.Serializable]
public class Cow : MonoBehaviour {

	// la explosion de un tren la lanza por los aires
	public virtual void blow(Vector3 force) {
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		rigidbody.AddForce(force);
	}
}
