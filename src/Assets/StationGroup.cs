/*
 * At start, links every direct child station to one shared station GUI. With no GUI set, it wires
 * nothing.
 */
using UnityEngine;

public class StationGroup : MonoBehaviour {

  public StationGUI stationGUI;

	// Use this for initialization
	void Start () {
    if (!stationGUI) return;
    for (int i = 0; i < transform.childCount; ++i) {
      StationLoad load = transform.GetChild(i).GetComponent<StationLoad>();
      if (load) load.Subscribe(stationGUI);
    }
	}

}
