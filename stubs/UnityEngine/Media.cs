// Stand-in for the Unity engine: sound, cameras and textures, gizmos, events, UI and ads.
// No sound device, renderer, editor or ad service is here: a camera draws nothing, gizmos are not drawn, no ad is ever ready.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine {
  public class AudioSource : Behaviour {
    public float volume = 1f;
    public float pitch = 1f;
    public bool ignoreListenerVolume;
  }

  public class Camera : MonoBehaviour {
    public RenderTexture targetTexture;
    /// <summary>
    /// Only zeroes the target's pixels. With no target texture it throws, where Unity would render
    /// to the screen.
    /// </summary>
    public void Render() => Array.Clear(targetTexture.pixels);
  }

  public enum TextureFormat { RGB24 }

  public class Texture {
    public int width, height;
    internal byte[] pixels;

    protected Texture(int width, int height) {
      this.width = width;
      this.height = height;
      // Uses three bytes a pixel whatever the format is.
      pixels = new byte[width * height * 3];
    }
  }

  public class RenderTexture : Texture {
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) : base(width, height) { }
  }

  public class Texture2D : Texture {
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height) { }

    public void ReadPixels(Rect source, int destX, int destY) {
      RenderTexture from = RenderTexture.active;
      for (int row = 0; row < (int)source.height; ++row) {
        Array.Copy(from.pixels, (((int)source.y + row) * from.width + (int)source.x) * 3,
                   pixels, ((destY + row) * width + destX) * 3, (int)source.width * 3);
      }
    }

    public byte[] EncodeToPNG() {
      MemoryStream png = new MemoryStream();
      new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
      return png.ToArray();
    }
  }

  public static class Gizmos {
    public static Color color;
    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawRay(Vector3 from, Vector3 direction) { }
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  public abstract class UnityEventBase<TAction> {
    List<TAction> calls = new List<TAction>();
    public void AddListener(TAction call) => calls.Add(call);
    public void RemoveAllListeners() => calls.Clear();
    protected TAction[] Calls => calls.ToArray();
  }

  public class UnityEvent : UnityEventBase<UnityAction> {
    public void Invoke() => Array.ForEach(Calls, call => call());
  }

  public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
    public void Invoke(T0 arg0) => Array.ForEach(Calls, call => call(arg0));
  }
}

namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text = string.Empty;
    public Color color = Color.white;
  }

  public class Button : MonoBehaviour {
    public Events.UnityEvent onClick = new Events.UnityEvent();
  }

  public class Slider : MonoBehaviour {
    public float value;
  }
}

namespace UnityEngine.Advertisements {
  public static class Advertisement {
    public static bool IsReady(string placementId) => false;
    public static void Show(string placementId) { }
  }
}
