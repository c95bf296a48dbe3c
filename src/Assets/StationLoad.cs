/*
 * Station stop logic. Income records an arriving train and activates the station. When that train
 * comes to a full stop, the station offers its Load action to listeners; if it moves off, the
 * offer is withdrawn. Load starts the train's loading and leaves through Excome, which deactivates
 * the station and fires loadEndEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StationLoad : MonoBehaviour {

  [System.Serializable]
  public class StationLoadSpecialEventType : UnityEvent<UnityAction> { }
  [System.Serializable]
  public class StationLoadEventType : UnityEvent { }

  public StationLoadSpecialEventType canLoadEvent;
  public StationLoadEventType loadEndEvent;

  bool can_load = false;
  bool loading = false;

  Train train = null;

  public void Income(Train t) {
    train = t;
    // Reset so the offer is made again on each arrival.
    can_load = false;
    gameObject.SetActive(true);
  }

  public void Excome() {
    train = null;
    gameObject.SetActive(false);
    loadEndEvent.Invoke();
  }

  public void Load() {
    train.BeginLoad();
    Excome();
  }

  public void Subscribe(StationGUI s) {
    canLoadEvent.AddListener(s.Begin);
    loadEndEvent.AddListener(s.End);
  }

  void Update() {
    // Without a train the station switches itself off, which also stops further Update calls.
    if (!train) {
      gameObject.SetActive(false);
      return;
    }
    // Exact zero is reached because Train snaps slow coasting speed to 0.
    if (!can_load && train.Speed == 0) {
      can_load = true;
      // Hands over the Load method itself, which StationGUI binds to its button.
      canLoadEvent.Invoke(Load);
    }
    if (can_load && train.Speed > 0) {
      can_load = false;
      loadEndEvent.Invoke();
    }
  }
}
