/*
 * Shows an unload button and binds it to a given action; End hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StationGUI : MonoBehaviour {

  public Button unload;

  public void Begin(UnityAction action) {
    unload.gameObject.SetActive(true);
    unload.onClick.AddListener(action);
  }

  public void End() {
    unload.gameObject.SetActive(false);
    // Clears every listener so actions from earlier stops do not pile up on the button.
    unload.onClick.RemoveAllListeners();
  }
}
