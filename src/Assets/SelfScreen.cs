/*
 * Pressing F11 renders the attached camera offscreen at xres by yyres and saves the result as a
 * numbered PNG. A PlayerPrefs counter keeps the numbering across sessions.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof(Camera))]
public class SelfScreen : MonoBehaviour {
  Camera cam;

	// Use this for initialization
	void Start () {
    cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
    if (Input.GetKeyDown(KeyCode.F11)) {
      CaptureScreenshot(cam, xres, yres);
    }
	}

  public int xres = 2048;
  public int yres = 1536;
  /// <summary>
  /// Renders into a temporary RenderTexture with a 24-bit depth buffer and reads the pixels into an
  /// RGB24 texture. It then resets RenderTexture.active and the camera target so normal rendering
  /// resumes, encodes PNG and writes to a fixed directory.
  /// </summary>
  private void CaptureScreenshot(Camera c, int? resx, int? resy) {
    if (!PlayerPrefs.HasKey("LastScreenshot")) {
      PlayerPrefs.SetInt("LastScreenshot", 0);
    }
    int curnum = PlayerPrefs.GetInt("LastScreenshot");
    // The 2048 by 1536 fallback applies only to null, which Update never passes.
    int actx = resx == null ? 2048 : (int)resx;
    int acty = resy == null ? 1536 : (int)resy;
    RenderTexture rt = new RenderTexture(actx, acty, 24);
    c.targetTexture = rt;
    c.Render();
    RenderTexture.active = rt;
    Texture2D screenshot = new Texture2D(actx, acty, TextureFormat.RGB24, false);
    screenshot.ReadPixels(new Rect(0, 0, actx, acty), 0, 0);
    RenderTexture.active = null;
    c.targetTexture = null;
    byte[] bytes = screenshot.EncodeToPNG();
    File.WriteAllBytes("d:\\Source\\Dropbox\\Public\\screen" + curnum + ".png", bytes);
    // The counter advances after each write, so files are not overwritten.
    PlayerPrefs.SetInt("LastScreenshot", curnum + 1);
  }
}
