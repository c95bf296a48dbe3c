/*
 * Holds prototype cargo cars and clones them on request. Train asks for a car by type index, and
 * the clone is placed behind the given end position.
 */
using UnityEngine;
using System.Collections.Generic;

public class CargoCollection : MonoBehaviour {

  public List<GameObject> cargoTypes = new List<GameObject>();

  void Awake() {
    for (int i = 0; i < transform.childCount; ++i) {
      // Only children that carry a TrainCargo become templates, and their index is their order
      // among such children.
      if (transform.GetChild(i).GetComponent<TrainCargo>()) {
        cargoTypes.Add(transform.GetChild(i).gameObject);
      }
    }
  }

  public TrainCargo CreateCargo(int type, Train train, float last_position) {
    GameObject o = Instantiate(cargoTypes[type]);
    // Activated explicitly, so a template can stay inactive in the scene.
    o.SetActive(true);
    TrainCargo cargo = o.GetComponent<TrainCargo>();
    cargo.Init(train, last_position, type);
    return cargo;
  }
  
}
