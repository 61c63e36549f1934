/*
 * Start finds the Railway and Road under via, registers this light with each one found and pushes
 * rojo to them as their braking state. changeSemaforo flips rojo, counts the click and pushes the
 * new state again.
 */
using UnityEngine;

// Semaforo de una via o carretera; las rocas son un semaforo cuya via cuelga de "Railway_rocks"
[System.Serializable]
public class Semaforo : MonoBehaviour {

	public GameObject via;
	public bool rojo = true;

	private Railway rail;
	private Road road;

	public virtual void Start () {
		rail = via.GetComponentInChildren<Railway>();
		road = via.GetComponentInChildren<Road>();
		if (rail != null)
			rail.setSemaforo(this);
		if (road != null)
			road.setSemaforo(this);
		setFrenando();
	}

	private void setFrenando() {
		if (rail != null)
			rail.setFrenando(rojo);
		if (road != null)
			road.setFrenando(rojo);
	}

	public virtual void changeSemaforo() {
		if (rail != null && rail.transform.parent != null && rail.transform.parent.name == "Railway_rocks") {
			// Rocks can only be opened: when they are already open or no TNT is left, the click is
			// neither counted nor applied.
			if (!rojo || WorldUpdater.num_tnt_restantes <= 0)
				return;
			WorldUpdater.num_tnt_restantes--;
			WorldUpdater.time_last_bomb = Time.realtimeSinceStartup;
		}
		WorldUpdater.num_clicks++;
		rojo = !rojo;
		setFrenando();
	}
}
