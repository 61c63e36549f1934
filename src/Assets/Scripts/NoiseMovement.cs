/*
 * Shakes the object around a stored rest position with Perlin noise for about one second after
 * StartNoise(true), then puts it back. Update counts the timer down and turns the effect off when
 * it runs out. It stores the rest position on the frame the flag turns on and restores it on the
 * frame it turns off, so each offset is measured from where the object stood when the noise began.
 */
using UnityEngine;

[System.Serializable]
public class NoiseMovement : MonoBehaviour {

	// Public member data

	public bool useNoiseInPosition;
	private bool usedNoiseInPositionInLastFrame;
	public float noiseAmplitude = 2f;
	public float noiseOscillationSpeed = 1f;

	// Private memeber data

	private Perlin noise;
	private Vector3 initPosition;

	//Start message
	
	public virtual void  Start ()
	{
		initPosition = transform.position;
		noise = new Perlin();
	}
	
	//Update message
	
	private float timeNoise;
	public virtual void  Update ()
	{
		timeNoise -= Time.deltaTime;
		// The countdown keeps running while the effect is off, so StartNoise(false) is called on
		// every later frame, which only clears the flag again.
		if (timeNoise <= 0)
			StartNoise(false);
		// This runs after the expiry check, so a timeout that clears the flag restores the
		// position in the same frame.
		if(useNoiseInPosition && !usedNoiseInPositionInLastFrame)
		{
			initPosition = transform.position;
		} else if (!useNoiseInPosition && usedNoiseInPositionInLastFrame) {
			transform.position = initPosition;
		}
		usedNoiseInPositionInLastFrame = useNoiseInPosition;
		
		if(useNoiseInPosition) {
			Vector3 noiseOffset = new Vector3();
		
			// Translation
			float time = Time.time * noiseOscillationSpeed * 0.1365143f;
			float time2 = Time.time * noiseOscillationSpeed * 1.21688f;
			float time3 = Time.time * noiseOscillationSpeed * 2.5564f;
			noiseOffset.x = noise.Noise(time+transform.position.x, time+transform.position.y, time+transform.position.y);
			noiseOffset.y = noise.Noise(time2+transform.position.x, time2+transform.position.y, time2+transform.position.y);
			noiseOffset.z = noise.Noise(time3+transform.position.x, time3+transform.position.y, time3+transform.position.y);
			
			noiseOffset *= noiseAmplitude;
			
			// Assign
			transform.position = initPosition + noiseOffset;
		}

		
	}
	
	/// <summary>
	/// Turning the effect on resets the timer to one second. Turning it off leaves the timer alone,
	/// and Update restores the position.
	/// </summary>
	public virtual void StartNoise(bool value) {
		useNoiseInPosition = value;
		if (useNoiseInPosition)
			timeNoise = 1f;
	}
}
