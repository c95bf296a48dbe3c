// Stand-in for the Unity engine: its objects, components, life cycle, frames, triggers and levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    internal bool destroyed;

    /// <summary>
    /// Only this operator sees destruction. Because == is not overloaded, a destroyed object still
    /// compares unequal to null, unlike in Unity.
    /// </summary>
    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    public static T Instantiate<T>(T original) where T : Object {
      // Only a GameObject can be copied here; any other Object throws InvalidCastException, while
      // Unity clones components too.
      GameObject copy = ((GameObject)(Object)original).Copy();
      copy.Wake();
      return (T)(Object)copy;
    }

    // The scripts destroy only GameObjects: the object goes with its children and components.
    public static void Destroy(Object o) {
      // Takes effect at once rather than at the end of the frame as in Unity, and sends OnDisable
      // but never OnDestroy.
      GameObject g = (GameObject)o;
      foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
      g.destroyed = true;
      g.components.ForEach(c => c.destroyed = true);
      g.Wake();
      g.transform.SetParent(null);
      GameObject.all.Remove(g);
    }

    public static T[] FindObjectsOfType<T>() where T : Component =>
      GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
  }

  public class GameObject : Object {
    internal static List<GameObject> all = new List<GameObject>();
    internal static bool loading;
    internal List<Component> components = new List<Component>();
    public string name;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeInHierarchy =>
      !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name = "New Game Object") {
      this.name = name;
      all.Add(this);
      transform = AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component, new() {
      T c = new T();
      c.gameObject = this;
      components.Add(c);
      foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
        Type t = f.FieldType;
        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && !t.IsSubclassOf(typeof(Object))
            && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) {
          f.SetValue(c, Activator.CreateInstance(t));
        }
      }
      (c as MonoBehaviour)?.Refresh();
      return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value) {
      activeSelf = value;
      Wake();
    }

    // Awake, OnEnable and OnDisable for this object and its children, as their activity changed.
    internal void Wake() {
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Refresh();
      foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
    }

    internal void Send(string method, params object[] args) {
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
        if (b.live) b.Send(method, args);
      }
    }

    internal GameObject Copy() {
      GameObject copy = new GameObject(name);
      copy.tag = tag;
      copy.activeSelf = activeSelf;
      copy.transform.localPosition = transform.localPosition;
      copy.transform.localRotation = transform.localRotation;
      foreach (Component c in components.Skip(1)) {
        // A shallow copy: fields keep pointing at the original's objects, whereas Unity remaps
        // references inside the copied hierarchy to the copies.
        Component clone = c.Clone();
        clone.gameObject = copy;
        if (clone is MonoBehaviour b) b.awake = b.live = b.started = false;
        copy.components.Add(clone);
      }
      foreach (Transform child in transform.children) child.gameObject.Copy().transform.SetParent(copy.transform, false);
      return copy;
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
  }

  public class Behaviour : Component {
  }

  public class MonoBehaviour : Behaviour {
    internal bool awake, live, started;

    internal void Refresh() {
      if (GameObject.loading) return;
      bool on = gameObject.activeInHierarchy;
      if (on && !awake) {
        awake = true;
        Send("Awake");
      }
      if (on != live) {
        live = on;
        Send(on ? "OnEnable" : "OnDisable");
      }
    }

    internal void Send(string method, params object[] args) {
      MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
  }

  public class Transform : Component {
    internal List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public int childCount => children.Count;
    public Matrix4x4 localToWorldMatrix => new Matrix4x4(position, rotation);

    public Vector3 position {
      get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
      set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
    }

    public Quaternion rotation {
      get { return parent == null ? localRotation : parent.rotation * localRotation; }
      set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Matches direct children by name only; Unity also accepts a path such as a/b.
    /// </summary>
    public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
    public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

    public void SetParent(Transform p, bool worldPositionStays = true) {
      Vector3 pos = position;
      Quaternion rot = rotation;
      parent?.children.Remove(this);
      parent = p;
      p?.children.Add(this);
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
      }
    }
  }

  public class Collider : Component {
    public bool isTrigger;
  }

  public class SphereCollider : Collider {
    public float radius = 0.5f;
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class RequireComponent : Attribute {
    /// <summary>
    /// The type is ignored, so adding a component never adds the one it requires, as Unity does.
    /// </summary>
    public RequireComponent(Type type) { }
  }

  public static class Application {
    public static List<Action> levels = new List<Action>();
    public static int loadedLevel = -1;
    public static bool isPlaying = true;
    static int levelToLoad = -1;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static void LoadLevel(int index) => levelToLoad = index;
    public static void Quit() => isPlaying = false;

    // One frame of the given length, as the host asks for it.
    public static void Frame(float seconds) {
      Time.deltaTime = seconds * Time.timeScale;
      MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
      foreach (MonoBehaviour b in behaviours) {
        if (b.live && !b.started) {
          b.started = true;
          b.Send("Start");
        }
      }
      foreach (MonoBehaviour b in behaviours) {
        if (b.live && b.started) b.Send("Update");
      }
      HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
      SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
      foreach (SphereCollider a in colliders) {
        foreach (SphereCollider b in colliders) {
          // Overlap is a plain distance test between sphere colliders. Unity also needs a
          // Rigidbody on one of the pair before it sends trigger messages.
          if (a != b && (a.isTrigger || b.isTrigger)
              && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius) now.Add((a, b));
        }
      }
      foreach ((Collider a, Collider b) in now.Except(touching)) a.gameObject.Send("OnTriggerEnter", b);
      foreach ((Collider a, Collider b) in touching.Except(now)) a.gameObject.Send("OnTriggerExit", b);
      touching = now;
      Input.keysDown.Clear();
      if (levelToLoad < 0) return;
      foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToArray()) Object.Destroy(g);
      touching.Clear();
      loadedLevel = levelToLoad;
      levelToLoad = -1;
      GameObject.loading = true;
      levels[loadedLevel]();
      GameObject.loading = false;
      foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToArray()) g.Wake();
    }
  }
}
