/*
 * Turns a dial needle and shows a number from the train's speed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speedometer : MonoBehaviour {

  float angle;
  float maxAngle = 270;

  public Train train;
  public Text speed;
	
	// Update is called once per frame
	void Update () {
    // With maxSpeed 10, raw speed 5 gives Speed 60, 60/10 = 6, so 6*270/12 = 135 degrees; full
    // speed gives 270.
    angle = train.Speed / train.maxSpeed * maxAngle / 12;
    // The rotation is reset each frame so the needle sweeps from +135 to -135 instead of
    // accumulating.
    transform.rotation = Quaternion.Euler(0f, 0f, 135f);
    transform.Rotate(new Vector3(0, 0, 1), -angle);
    speed.text = ((int)(train.Speed / train.maxSpeed * 10)).ToString();
	}
}
