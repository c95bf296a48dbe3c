/*
 * Displays a speed-limit sign, shows a failure marker when the limit is exceeded, and hides the
 * sign when the zone is left.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedLimitGUI : MonoBehaviour {
  public Text speed;
  public GameObject failureEvent;
  public GameObject speedBoard;

  public void Begin(float limit) {
    // Truncates, e.g. 59.9 shows as 59.
    speed.text = ((int)limit).ToString();
    speedBoard.SetActive(true);
  }

  public void Fail() {
    failureEvent.SetActive(true);
  }

  public void End() {
    speedBoard.SetActive(false);
  }
}
