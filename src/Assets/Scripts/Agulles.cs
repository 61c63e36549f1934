using UnityEngine;

// Es controla la transició de la palanca d'una agulla

public class Agulles : MonoBehaviour {
	public GameObject bifurcacion;

	public void Start(){
		// bifurcacion must contain a Railway_2x2_bifurc, otherwise agulla is null and this throws.
		Railway_2x2_bifurc agulla = bifurcacion.GetComponentInChildren<Railway_2x2_bifurc>();
		agulla.setPalanca (this.transform.gameObject);
	}

	// Update is called once per frame
	public void Update () {
	}

	/// <summary>
	/// Unity calls this only if the lever has a collider.
	/// </summary>
	public void OnMouseUp(){//quan fem clic amb el ratolí a la palanca
		Railway_2x2_bifurc agulla = bifurcacion.GetComponentInChildren<Railway_2x2_bifurc>();
		agulla.changeState();
	}
}
