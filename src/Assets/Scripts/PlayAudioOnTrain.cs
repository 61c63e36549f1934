/*
 * Plays this object's audio when a collider tagged "Player" enters, but only if its TrainMovement
 * has is_wagon set to false.
 */
using UnityEngine;

[System.Serializable]
public class PlayAudioOnTrain : MonoBehaviour {

	public virtual void OnTriggerEnter(Collider other) {			
		if (other.tag == "Player") {
			TrainMovement tf = other.GetComponent<TrainMovement>();
			if (tf.is_wagon == false)
				audio.Play();
		}
	}
}
