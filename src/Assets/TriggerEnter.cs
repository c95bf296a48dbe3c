/*
 * Forwards every trigger enter and exit, with no tag filter, as UnityEvents carrying the other
 * object's GameObject; listeners can be added in code through the Subscribe methods.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class TriggerEnter : MonoBehaviour {

  [System.Serializable]
  public class TriggerEventType : UnityEvent<GameObject> { }
  public TriggerEventType triggerEnterEvent;
  public TriggerEventType triggerExitEvent;

  public void SubscribeEnter(UnityAction<GameObject> g) {
    triggerEnterEvent.AddListener(g);
  }
  public void SubscribeExit(UnityAction<GameObject> g) {
    triggerExitEvent.AddListener(g);
  }

  void OnTriggerEnter(Collider c) {
    triggerEnterEvent.Invoke(c.gameObject);
  }

  void OnTriggerExit(Collider c) {
    triggerExitEvent.Invoke(c.gameObject);
  }
}
