/*
 * Empty virtual hooks shared by track pieces, so callers such as Semaforo can call them on any
 * piece. A piece that overrides none ignores every call, and its getTrain gives null.
 */
using UnityEngine;

// Base de las piezas de via
[System.Serializable]
public class Railway : MonoBehaviour {

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void FixedUpdate () {
	}

	public virtual void OnMouseUp() {
	}

	public virtual void OnTriggerEnterNew(GameObject other) {
	}

	public virtual void OnTriggerExitNew(GameObject other) {
	}

	public virtual void setSemaforo(Semaforo s) {
	}

	public virtual void setFrenando(bool fr) {
	}

	public virtual void changeState() {
	}

	public virtual void setPalanca(GameObject pal) {
	}

	public virtual TrainMovement getTrain() {
		return null;
	}
}
