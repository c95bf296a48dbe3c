/*
 * Trigger volume that enforces a speed limit on the Player-tagged train. Enter and leave are
 * announced through events, and a ticket is issued for every full interval of continuous speeding.
 * Subscribe wires these events to a SpeedLimitGUI.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SpeedLimitZone : MonoBehaviour {

  [System.Serializable]
  public class SpeedLimitEventType : UnityEngine.Events.UnityEvent { }
  [System.Serializable]
  public class SpeedLimitEnterEventType : UnityEngine.Events.UnityEvent<float> { }

  public SpeedLimitEnterEventType speedLimitEnterEvent = new SpeedLimitEnterEventType();
  public SpeedLimitEventType speedLimitLeaveEvent = new SpeedLimitEventType();
  public SpeedLimitEventType speedLimitExceedEvent = new SpeedLimitEventType();
  public float everyEachSeconds;
  public float limit;

  public void Subscribe(SpeedLimitGUI gui) {
    speedLimitEnterEvent.AddListener(gui.Begin);
    speedLimitLeaveEvent.AddListener(gui.End);
    speedLimitExceedEvent.AddListener(gui.Fail);
  }

  Train train = null;
  float timer;

  void OnTriggerEnter(Collider other) {
    // Only Player-tagged colliders count, and the stored Train is what Update polls.
    if (other.tag == "Player") {
      train = other.GetComponent<Train>();
      speedLimitEnterEvent.Invoke(limit);
      // A fresh countdown on entry, so a ticket needs a full interval of speeding inside the zone.
      timer = everyEachSeconds;
    }
  }

  void OnTriggerExit(Collider other) {
    if (other.tag == "Player") {
      train = null;
      speedLimitLeaveEvent.Invoke();
    }
  }

  void Update() {
    if (train) {
      // limit is compared with Speed, the train's 0..120 scaled value, not its raw speed.
      if (train.Speed > limit) {
        timer -= Time.deltaTime;
        // Example: everyEachSeconds 3 gives one ticket after 3 s of speeding and a second one
        // after 6 s.
        if (timer < 0) {
          timer = everyEachSeconds;
          speedLimitExceedEvent.Invoke();
          GameController.self.Tickets += 1;
        }
      } else {
        // Dropping to or below the limit restarts the whole interval.
        timer = everyEachSeconds;
      }
    }
  }
}
