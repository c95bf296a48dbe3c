/*
 * Moves along a Path by integrating force, quadratic drag and mass each frame, and places every
 * cargo car behind it by distance offsets. The controllable train also drives sound, awards score
 * per distance, and tracks brake heat that can end the game. BeginLoad spawns a temporary
 * non-controllable Train carrying the cars being added or removed and drives it toward or away
 * from the tail. Update watches that train and calls EndLoad once it leaves a 1-unit window at the
 * tail, which transfers the cars and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Train : MonoBehaviour {

  public float maxSpeed = 10f;
  public Path path;
  public CargoCollection cargoCollection;
  public float position;
  [SerializeField]
  private float speed;
  /// <summary>
  /// Scales speed so maxSpeed maps to 120, e.g. maxSpeed 10 and speed 5 give 60.
  /// </summary>
  public float Speed {
    get {
      return speed / maxSpeed * 120;
    }
  }
  public float force;
  public float drag;
  public float mass;
  public float heat;
  public Slider s;
  public bool loading = false;
  public GameObject overheat;
  AudioSource wheelBuf;
  public Transform cameraPoint;
  Train temp;
  GameObject tempObject;
  public GameObject cam_controller;
  bool load;

  [SerializeField]
  List<TrainCargo> cargos = new List<TrainCargo>();

  public TrainCargo this[int i] {
    get {
      return cargos[i];
    }
  }

  /// <summary>
  /// The new car starts at the previous car's end position, or at 0 for the first car.
  /// </summary>
  public void PushCargo(int type) {
    cargos.Add(cargoCollection.CreateCargo(type, this,
                                           cargos.Count <= 0 ? 0 : cargos[cargos.Count - 1].GetEndPosition()));
  }

  /// <summary>
  /// Removes from the tail only; does nothing on an empty list.
  /// </summary>
  public void PopCargo() {
    if (cargos.Count > 0) {
      Destroy(cargos[cargos.Count - 1].gameObject);
      cargos.RemoveAt(cargos.Count - 1);
    }
  }

  public void Unload() {
    // The count is taken first because PopCargo shrinks the list during the loop.
    int c = cargos.Count;
    for (int i = 0; i < c; ++i) {
      PopCargo();
    }
  }

  // Use this for initialization
  public bool controllable = true;
  void Start () {
    wheelBuf = GetComponent<AudioSource>();
    // The temporary trains made by BeginLoad set controllable to false before Start runs, so they
    // get no default car or mass.
    if (!controllable) return;
    PushCargo(3);
    mass = 20;
  }

  /// <summary>
  /// The input is raised to the power 1.5 and scaled by 80, e.g. a = 0.25 gives 80*0.25*0.5 = 10
  /// and a = 1 gives 80.
  /// </summary>
  public void SetAcceleration(float a) {
    force = 80 * a * Mathf.Sqrt(a);
  }
  
  // Update is called once per frame
  float driven = 20;
  /// <summary>
  /// 0.8 is the normal rolling value that BreakEnd restores, and BreakStart raises it to 4.6.
  /// </summary>
  [SerializeField]
  float brakes = 0.8f;
  void Update () {
    // EndLoad fires when the helper train is ahead of the last car's end or more than 1 unit
    // behind it.
    if (loading) {
      if (temp.position > position + cargos[cargos.Count - 1].GetEndPosition() ||
          temp.position < position + cargos[cargos.Count - 1].GetEndPosition() - 1) {
        EndLoad();
      }
    }
    // drag from the previous frame is used here, since it is recomputed further down.
    speed += (force - drag) / mass * Time.deltaTime;
    position += speed * Time.deltaTime;
    // Coasting below 0.09 snaps to a stop, which lets StationLoad detect exactly zero.
    if (force < .0001f && speed < 0.09f) speed = 0f;
    transform.position = path.getPosition(position);
    transform.rotation = path.getRotation(position);
    foreach(TrainCargo t in cargos) {
      t.UpdateTransform();
    }
    // Helper trains stop here: they only move and place cars.
    if (!controllable) return;
    wheelBuf.ignoreListenerVolume = false;
    wheelBuf.volume = speed / maxSpeed;
    wheelBuf.pitch = (speed / maxSpeed < 0.1f) ? 0.5f : (speed / maxSpeed * 1f + 0.4f);
    // Every 20 units travelled add 20 score.
    driven -= speed * Time.deltaTime;
    if (driven < 0) {
      GameController.self.Score += 20;
      driven = 20;
    }
    // Quadratic in speed with the same sign, so it always opposes motion.
    drag = speed * Mathf.Abs(speed) * brakes;
    // Only BreakStart's 4.6 passes this check; it adds extra damping, which is weaker the heavier
    // the train, and heats the brakes in proportion to speed.
    if (brakes > 2) {
      speed *= 1f - .5f / (100f + mass);
      heat += 0.04f * Mathf.Abs(speed) * Time.deltaTime;
    }
    // Heat rises with log(1+|drag|) and cools by 0.01 per second; any negative value is clamped to
    // 0.
    if (heat >= 0) {
      heat += .004f * Mathf.Log(1f + Mathf.Abs(drag)) * Time.deltaTime;
      heat -= 0.01f * Time.deltaTime;
    } else {
      heat = 0;
    }
    // Above 0.95 shows the overheat warning, and above 1 the game is lost.
    if (heat > 0.95f) {
      overheat.SetActive(true);
    } else {
      overheat.SetActive(false);
    }
    if (heat > 1) {
      GameController.self.Lose();
    }
    s.value = heat;
  }

  public void BreakStart() {
    brakes = 4.6f;
  }

  public void BreakEnd() {
    Debug.Log("Ended");
    brakes = 0.8f;
  }

  /// <summary>
  /// If cars were being loaded, their types are copied onto this train and a small speed is set. In
  /// both cases the helper's car objects and the helper itself are destroyed and the normal camera
  /// is restored.
  /// </summary>
  void EndLoad() {
    loading = false;
    cam_controller.gameObject.SetActive(true);
    cameraPoint.gameObject.SetActive(false);
    if (load) {
      foreach (TrainCargo t in temp.cargos) {
        PushCargo(t.cargoType);
      }
      speed = .5f;
    }
    foreach (TrainCargo t in temp.cargos) {
      Destroy(t.gameObject);
    }
    temp.cargos.Clear();
    temp.force = 0;
    Destroy(tempObject);
  }
  
  /// <summary>
  /// Creates the helper train on the same path. load is true with probability about ((20 - cars) /
  /// 20) / 0.949, so with one car it is always true and with ten cars about 53%.
  /// </summary>
  public void BeginLoad() {
    tempObject = new GameObject();
    temp = tempObject.AddComponent<Train>();
    temp.Unload();
    temp.cargoCollection = cargoCollection;
    temp.controllable = false;
    temp.path = path;
    loading = true;
    load = Random.Range(0f, 0.949f) < (20 - cargos.Count) / 20f;
    cam_controller.gameObject.SetActive(false);
    cameraPoint.gameObject.SetActive(true);
    if (load) {
      // count runs from 1 to 20 - cars - 1, e.g. 1 to 18 with one car.
      int max = 20 - cargos.Count - 2;
      // The helper starts 0.7 behind the tail and is pushed forward with a light mass so it
      // catches up.
      temp.position = position + cargos[cargos.Count - 1].GetEndPosition() - .7f;
      temp.force = 1;
      int count = (int)(max * Random.Range(0f, 1f)) + 1;
      temp.mass = 0.25f;
      mass += count;
      GameController.self.Score += 100 * count;
      for (int i = 0; i < count; ++i) {
        temp.PushCargo((int)Random.Range(0f, 2.9999f));
      }
      cameraPoint.transform.position = path.getPosition(position + cargos[cargos.Count - 1].shift);
      cameraPoint.transform.rotation = path.getRotation(position + cargos[cargos.Count - 1].shift);
      Debug.Log (load.ToString() + count.ToString() + " " + temp.cargos.Count);
    } else {
      // count runs from 1 to cars - 1, so at least one car stays for the tail references below;
      // e.g. with 5 cars it is 1 to 4.
      int max = cargos.Count - 2;
      int count = (int)(max * Random.Range(0f, 1f)) + 1;
      for (int i = 0; i < count; ++i) {
        temp.PushCargo(cargos[cargos.Count - count + i].cargoType);
      }
      for (int i = 0; i < count; ++i) {
        PopCargo();
      }
      // The helper starts just behind the new tail with a negative force so it falls back out of
      // the window; each car removed pays 100 cash and 100 score.
      temp.position = position + cargos[cargos.Count - 1].GetEndPosition() - .01f;
      temp.force = -5;
      temp.mass = 0.25f;
      mass -= count;
      GameController.self.Cash += 100 * count;
      GameController.self.Score += 100 * count;
      cameraPoint.transform.position = path.getPosition(position + cargos[cargos.Count - 1].shift);
      cameraPoint.transform.rotation = path.getRotation(position + cargos[cargos.Count - 1].shift);
      Debug.Log(load.ToString() + count.ToString() + " " + temp.cargos.Count);
    }
  }
}
