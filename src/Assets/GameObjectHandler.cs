/*
 * Mirrors its own enabled state onto another object, turning instance on and off with it and
 * ignoring a null instance.
 */
using UnityEngine;

public class GameObjectHandler : MonoBehaviour {
  public GameObject instance;

  void OnEnable() {
    if (instance) {
      instance.SetActive(true);
    }
  }

  void OnDisable() {
    if (instance) {
      instance.SetActive(false);
    }
  }
}
