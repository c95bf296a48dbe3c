/*
 * Turns the ordered child transforms into a polyline keyed by cumulative distance. Given a
 * distance t, it interpolates position or rotation between the two surrounding nodes. Out-of-range
 * t wraps modulo the total length, so the last node jumps back to the first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Path : MonoBehaviour {

  SortedList<float, Transform> chain = new SortedList<float, Transform> ();
  float total_length;

	// Use this for initialization
	void Start () {
    float cur_length = 0;
    // Start needs at least two children; coincident consecutive nodes share a key, so the later
    // one replaces the earlier.
    chain[0f] = transform.GetChild(0);
    for (int i = 1; i < transform.childCount; ++i) {
      cur_length += (transform.GetChild(i).position - transform.GetChild(i-1).position).magnitude;
      chain[cur_length] = transform.GetChild(i);
    }
    total_length = cur_length;
	}

  public Vector3 getPosition(float t) {
    // Negative wrap: total 100, t = -30 gives (int)(-0.3) = 0, so t = 70; t = -200 gives 100,
    // which the next check turns into 0.
    if (t < 0) {
      t = t - total_length * (int)(t / total_length) + total_length;
    }
    if (t >= total_length) {
      // Example: total 100, t = 250 becomes 50.
      t -= total_length * (int)(t / total_length);
    }
    float cur_t = t;
    // first is the node at or before t, second the first node past it; because t < total_length
    // and the last key is total_length, second exists.
    KeyValuePair<float, Transform> first = chain.LastOrDefault(x => x.Key <= cur_t);
    KeyValuePair<float, Transform> second = chain.FirstOrDefault(x => x.Key > cur_t);
    cur_t -= first.Key;
    // Converts distance into the segment into a 0..1 fraction, e.g. keys 10 and 30 with t = 15
    // give 0.25.
    cur_t /= (second.Value.position - first.Value.position).magnitude;
    return Vector3.Lerp(first.Value.position, second.Value.position, cur_t);
  }

  /// <summary>
  /// Same wrapping and segment search as getPosition, but blends the node rotations.
  /// </summary>
  public Quaternion getRotation(float t) {
    if (t < 0) {
      t = t - total_length * (int)(t / total_length) + total_length;
    }
    if (t >= total_length) {
      t -= total_length * (int)(t / total_length);
    }
    float cur_t = t;
    KeyValuePair<float, Transform> first = chain.LastOrDefault(x => x.Key <= cur_t);
    KeyValuePair<float, Transform> second = chain.FirstOrDefault(x => x.Key > cur_t);
    cur_t -= first.Key;
    cur_t /= (second.Value.position - first.Value.position).magnitude;
    return Quaternion.Lerp(first.Value.rotation, second.Value.rotation, cur_t);
  }
}
