/*
 * Cycles through a list of cameras in order, keeping exactly one index current. If this object is
 * inactive, Switch only advances the index; OnEnable later enables that camera, and OnDisable
 * deactivates every child object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviourSequence : MonoBehaviour {
  int current = 0;
  public List<BehaviourSequenceCamera> cameras;

  public void Switch() {
    if (!gameObject.activeSelf) {
      // Inactive case: advance the index only, so OnEnable enables the new camera when this object
      // becomes active again.
      current = (current + 1) % cameras.Count;
      return;
    }
    cameras[current].Disable();
    current = (current + 1) % cameras.Count;
    cameras[current].Enable();
    return;
  }
    

  public void OnEnable() {
    cameras[current].Enable();
  }

  public void OnDisable() {
    for (int i = 0; i < transform.childCount; ++i) {
      transform.GetChild(i).gameObject.SetActive(false);
    }
  }
}
