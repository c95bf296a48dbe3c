/*
 * At start, links every direct child speed-limit zone to one shared GUI. With no GUI set, it wires
 * nothing.
 */
using UnityEngine;

public class SpeedLimitGroup : MonoBehaviour {

  public SpeedLimitGUI speedLimitGui;

	// Use this for initialization
	void Start () {
    if (!speedLimitGui) return;
    for (int i = 0; i < transform.childCount; ++i) {
      SpeedLimitZone zone = transform.GetChild(i).GetComponent<SpeedLimitZone>();
      if (zone) zone.Subscribe(speedLimitGui);
    }
	}

}
