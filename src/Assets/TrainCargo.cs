/*
 * A single cargo car that keeps its length and a negative offset behind its train's path position,
 * and places itself on the path when the train updates it.
 */
using UnityEngine;

public class TrainCargo : MonoBehaviour {

  public Train train;
  public float size;
  public float shift;
  public int cargoType;

  void Awake() {
    // The length is the distance between the child markers size0 and size1.
    size = (transform.Find("size0").position - transform.Find("size1").position).magnitude;
  }

  public void Init(Train t, float last_place, int type) {
    train = t;
    // Centres the car half a length behind the previous end, e.g. size 2 after end 0 gives shift
    // -1 and end -2; the next car of size 2 then gets shift -3 and end -4.
    shift = last_place - size / 2;
    cargoType = type;
  }

  public float GetEndPosition() {
    return shift - size / 2;
  }

  public void UpdateTransform() {
    transform.position = train.path.getPosition(train.position + shift);
    transform.rotation = train.path.getRotation(train.position + shift);
  }
}
