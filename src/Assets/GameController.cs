/*
 * Central game state, reachable through the static self. Cash persists in PlayerPrefs and pops up
 * its change. Score saves a new maximum once the stored best is passed. Tickets end the game when
 * they exceed ten. Scene changes, pausing and quitting try to show a video ad first, and Lose
 * freezes time and shows the lose menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {

  public Train train;
  public int Cash {
    get {
      // Reads through to PlayerPrefs, so the serialized field does not affect the getter.
      if (!PlayerPrefs.HasKey ("Cash")) return 0;
      return PlayerPrefs.GetInt("Cash");
    }
    set {
      PlayerPrefs.SetInt("Cash", value);
      // The delta is taken against the serialized field, not the stored value; Awake's Cash = Cash
      // therefore shows stored minus serialized once and then syncs them.
      int delta = value - cash;
      if (delta != 0)
        cashModificator.Show((delta > 0 ? "+" : string.Empty) + delta.ToString());
      cashLabel.text = value.ToString() + "$";
      cash = value;
    }
  }

  [SerializeField]
  private int cash;
  public GlowingText cashModificator;
  public GlowingText scoreBeaten;

  public Text cashLabel;
  public Text scoreboard;
  public Text ticketsLabel;
  public Text scoreLabel;

  public GameObject loseMenu;
  public GameObject inputGUI;
  int score;
  public int Score {
    get {
      return score;
    }
    set {
      // With no stored maximum, every score is written as the new maximum.
      if (!PlayerPrefs.HasKey ("MaxScore")) {
        score_beaten = true;
      }
      // Once beaten, the flag stays set for this controller, so each later score overwrites
      // MaxScore without comparing again.
      if (!score_beaten && PlayerPrefs.HasKey ("MaxScore")) {
        int maxscore = PlayerPrefs.GetInt("MaxScore");
        if (maxscore < value) {
          score_beaten = true;
          if (maxscore != 0)
            scoreBeaten.Show(string.Empty);
        }
      }
      // Example: stored best 500, score goes to 520, so the popup shows and 520 is saved.
      if (score_beaten) PlayerPrefs.SetInt("MaxScore", value);
      scoreLabel.text = value.ToString();
      score = value;
    }
  }
  bool score_beaten = false;

  int tickets;
  public int Tickets {
    get { return tickets; }
    set {
      ticketsLabel.text = value.ToString() + " / 10";
      tickets = value;
      // The eleventh ticket triggers Lose.
      if (tickets > 10)
        Lose();
    }
  }

  public static GameController self;

  void Awake() {
    Time.timeScale = 1.0f;
    self = this;
    // Pushes the stored cash into the label and the serialized field.
    Cash = Cash;
  }

  public void Pause() {
    ShowAds();
    Time.timeScale = 0f;
  }

  public void UnPause() {
    Time.timeScale = 1f;
  }

  public void Play() {
    ShowAds();
    Time.timeScale = 1f;
    Application.LoadLevel (1);
  }

  public void Menu() {
    ShowAds();
    Time.timeScale = 1f;
    Application.LoadLevel (0);
  }

  /// <summary>
  /// Quits only if no ad was shown.
  /// </summary>
  public void Quit() {
    if (!ShowAds()) {
      Application.Quit();
    }
  }

  /// <summary>
  /// Returns true only when the "video" placement was ready and Show was called.
  /// </summary>
  public bool ShowAds() {
    if (Advertisement.IsReady("video")) {
      Advertisement.Show("video");
      return true;
    }
    return false;
  }

  /// <summary>
  /// Setting timeScale to zero stops the frame-scaled game logic, and hiding inputGUI removes the
  /// controls.
  /// </summary>
  public void Lose() {
    Time.timeScale = 0f;
    scoreboard.text = "YOUR SCORE IS:" + score.ToString();
    loseMenu.SetActive(true);
    inputGUI.SetActive(false);
  }
}
