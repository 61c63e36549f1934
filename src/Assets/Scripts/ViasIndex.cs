using System.Collections.Generic;
using UnityEngine;

// Indice de las piezas de via y carretera en celdas de 5x5: sustituye los triggers de las ruedas
public class ViasIndex {

	private static ViasIndex instance;

	private Dictionary<string, List<Railway>> vias = new Dictionary<string, List<Railway>>();
	private Dictionary<string, List<Road>> roads = new Dictionary<string, List<Road>>();

	public static ViasIndex getInstance() {
		if (instance == null)
			instance = new ViasIndex();
		return instance;
	}

	public void addViaIndex(int ix, int iz, Railway via) {
		addIndex(vias, ix, iz, via);
	}

	public void addRoadIndex(int ix, int iz, Road road) {
		addIndex(roads, ix, iz, road);
	}

	public Railway checkViaIndex(int nx, int nz, GameObject wheel, Railway current) {
		return checkIndex(vias, nx, nz, current, v => v.OnTriggerExitNew(wheel), v => v.OnTriggerEnterNew(wheel));
	}

	public Road checkRoadIndex(int nx, int nz, GameObject wheel, Road current) {
		return checkIndex(roads, nx, nz, current, r => r.OnTriggerExitNew(wheel), r => r.OnTriggerEnterNew(wheel));
	}

	private static void addIndex<T>(Dictionary<string, List<T>> index, int ix, int iz, T pieza) where T : MonoBehaviour {
		string key = ix + "_" + iz;
		if (!index.ContainsKey(key))
			index[key] = new List<T>();
		index[key].RemoveAll(p => p == null);
		if (!index[key].Contains(pieza))
			index[key].Add(pieza);
	}

	// la pieza de la celda: la actual si esta entre ellas, si no la primera; al cambiar, la rueda sale de una y entra en la otra
	private static T checkIndex<T>(Dictionary<string, List<T>> index, int nx, int nz, T current, System.Action<T> exit, System.Action<T> enter) where T : MonoBehaviour {
		List<T> piezas;
		T next = null;
		if (index.TryGetValue(nx + "_" + nz, out piezas)) {
			foreach (T p in piezas) {
				if (p != null && (p == current || next == null))
					next = p;
			}
		}
		if (next != current) {
			if (current != null)
				exit(current);
			if (next != null)
				enter(next);
		}
		return next;
	}
}
