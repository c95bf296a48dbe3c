/*
 * Cycles through this object's children so that only the selected one is switched on, advancing
 * and wrapping around on each SwitchMode call.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraMode : MonoBehaviour {

  List<GameObject> cameras = new List<GameObject>();
  int currentMode;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < transform.childCount; ++i) {
			cameras.Add(transform.GetChild(i).gameObject);
		}
		currentMode = 0;
	}

  /// <summary>
  /// Requires Start to have run and at least one child; with an empty list the modulo divides by
  /// zero.
  /// </summary>
  public void SwitchMode() {
    cameras[currentMode].SetActive(false);
    currentMode = (currentMode + 1) % cameras.Count;
    cameras[currentMode].SetActive(true);
  }

}
