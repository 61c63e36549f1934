using UnityEngine;

// Plano bajo la agulla: oculto con tren o animacion, verde al hacer clic, rojo si no se puede
[System.Serializable]
public class HighlightPlane : MonoBehaviour {

	private Color color;

	public virtual void Start () {
		color = renderer.material.color;
	}

	public virtual void setDisabled() {
		renderer.enabled = false;
	}

	public virtual void setEnabled() {
		setColor(color);
	}

	public virtual void setError() {
		setColor(Color.red);
	}

	public virtual void setClick() {
		setColor(Color.green);
	}

	private void setColor(Color c) {
		renderer.enabled = true;
		renderer.material.color = c;
	}
}
