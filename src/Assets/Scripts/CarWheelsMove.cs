using UnityEngine;

// Ruedas de coche: como las del tren, pero sobre las carreteras
[System.Serializable]
public class CarWheelsMove : TrainWheelsMove {

	private Road currentRoad;
	private int currentRoadX = -1000000;
	private int currentRoadZ = -1000000;

	public override void Update () {
		int nx = (int)(Mathf.Round((transform.position.x/5)));
		int nz = (int)(Mathf.Round((transform.position.z/5)));

		if ((nx != currentRoadX) || (nz != currentRoadZ)) {
			Road nextRoad = ViasIndex.getInstance().checkRoadIndex(nx, nz, transform.gameObject, currentRoad);
			if (nextRoad != currentRoad) {
				currentRoad = nextRoad;
				currentRoadX = nx;
				currentRoadZ = nz;
			}

			if (currentRoad == null)
				descarrilar = true;
		}
	}

	// Road_01 ocupa 2x2 celdas: su recta (tipo 1) es la recta de 10 (tipo 4)
	public override void setTipoVia(int tipo, Vector3 dir, float cx0, float cz0, float ang0, bool freno) {
		if (tipo == 1)
			tipo = 4;
		base.setTipoVia(tipo, dir, cx0, cz0, ang0, freno);
	}
}
