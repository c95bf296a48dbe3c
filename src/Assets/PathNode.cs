/*
 * Editor-only drawing that marks each path node with a yellow cube and a cyan ray along its
 * forward axis.
 */
using UnityEngine;


public class PathNode : MonoBehaviour {

  void OnDrawGizmos() {
    Gizmos.color = Color.yellow;
    Gizmos.DrawCube(transform.position, new Vector3(1f, 1f, 1f));
    Gizmos.color = Color.cyan;
    // Vector4 with w = 0 turns the local z axis into a world direction that includes rotation and
    // scale but not translation.
    Gizmos.DrawRay(transform.position, transform.localToWorldMatrix * new Vector4(0f, 0f, 1f));
  }

}
