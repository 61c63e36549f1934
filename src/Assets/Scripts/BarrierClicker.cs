using UnityEngine;

/// <summary>
/// Even an empty Update costs one engine call per frame.
/// </summary>
public class BarrierClicker : MonoBehaviour {

	// Update is called once per frame
	public void Update () {
	}
}
