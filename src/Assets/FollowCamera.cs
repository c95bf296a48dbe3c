/*
 * Moves and turns the camera a little each frame toward a target point while facing a second
 * target, giving smooth lagging follow.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FollowCamera : MonoBehaviour {

  public Transform position;
  public Transform look_at;
	
	// Update is called once per frame
	void Update () {
    // Each frame closes 1.5*deltaTime of the remaining gap, e.g. 0.025 at 60 fps; Lerp clamps this
    // at 1.
    transform.position = Vector3.Lerp(transform.position, position.position, 1.5f * Time.deltaTime);
    transform.rotation = Quaternion.Lerp(
      transform.rotation,
      Quaternion.LookRotation(look_at.position - transform.position, Vector3.up),
      1.5f * Time.deltaTime);
	}
}
