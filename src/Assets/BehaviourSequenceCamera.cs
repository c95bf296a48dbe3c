/*
 * Switches the whole game object it sits on on or off, children included.
 */
using UnityEngine;

public class BehaviourSequenceCamera : MonoBehaviour {

  public void Enable() {
    gameObject.SetActive(true);
  }

  public void Disable() {
    gameObject.SetActive(false);
  }
}
