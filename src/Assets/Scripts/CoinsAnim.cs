/*
 * Loads one clink clip shared by all instances and plays it at this object's position.
 */
using UnityEngine;

public class CoinsAnim : MonoBehaviour {
	static AudioClip clink_clip;

	public void Start(){
		// The static check lets later instances skip reloading the clip.
		if (clink_clip == null)
			clink_clip = (AudioClip) Resources.Load("Audio/Rails/Rail banco", typeof(AudioClip));
	}


	public void PlayClink(){
		AudioSource.PlayClipAtPoint(clink_clip, this.transform.position);
	}

}
