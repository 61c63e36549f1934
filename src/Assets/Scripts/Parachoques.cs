/*
 * Sets the chocando flag while another collider tagged "car" is inside this trigger and clears it
 * when such a collider leaves.
 */
using UnityEngine;

[System.Serializable]
public class Parachoques : MonoBehaviour {

	public bool chocando;

	// Use this for initialization
	public virtual void  Start ()
	{
		chocando = false;
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (other.tag == "car")
			chocando = true;
	}
	
	/// <summary>
	/// The flag is a bool and not a count, so any one car leaving clears it, even if a second car
	/// is still inside.
	/// </summary>
	public virtual void OnTriggerExit(Collider other) {
		if (other.tag == "car")
			chocando = false;
	}


}
