/*
 * Shows a label that fades from opaque to clear over glowTime seconds and then hides itself. Show
 * sets new text unless it is empty and restarts the fade, even on a label that is already showing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GlowingText : MonoBehaviour {

  public float glowTime = 2f;
  float timer;

  public void Show(string text) {
    if (text != string.Empty) GetComponent<Text>().text = text;
    OnEnable();
    gameObject.SetActive(true);
  }

  void OnEnable() {
    timer = glowTime;
  }

  void Update() {
    timer -= Time.deltaTime;
    Text label = GetComponent<Text>();
    Color c = label.color;
    c.a = timer / glowTime;
    label.color = c;
    if (timer < 0) gameObject.SetActive(false);
  }
}
