// The host's part, which Unity plays in the game: it builds the two levels as their scenes hold them,
// runs the frames and passes the player's commands in, one a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One frame, in seconds: Run passes it to each Application.Frame it drives, and wait turns its
/// seconds into a count of these frames.
/// </summary>
public static class Host {
  const float frame = 1f / 30;
  public static CameraMode cameraMode;
  public static BehaviourSequence sequence;
  public static Button unload;

  /// <summary>
  /// Builds the first level, then runs one command a line until the game calls Quit or input ends.
  /// Each line is echoed so the transcript shows it beside its output.
  /// </summary>
  static void Main() {
    Start();
    string line;
    while (Application.isPlaying && (line = Console.ReadLine()) != null) {
      Console.WriteLine("> " + line);
      Run(line);
    }
  }

  public static void Start() {
    // Level 0 builds the menu objects and level 1 the track. The lambda drops the GameController
    // that Menu returns so that it fits Action.
    Application.levels = new List<Action> { () => Menu(), Track };
    // LoadLevel only records the index. The zero-length Frame after it does the loading at its
    // end, so the menu exists and is awake before the first Print.
    Application.LoadLevel(0);
    Application.Frame(0f);
    Print();
  }

  // One command of the player's, then the frames it takes, then what the screen shows.
  public static void Run(string line) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float n = 0f;
    // A second word that parses as a number fills n, read with the invariant culture so that 0.5
    // parses on any locale; otherwise number is false and n stays 0.
    bool number = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out n);
    GameController game = GameController.self;
    bool track = Application.loadedLevel == 1;
    bool controls = track && game.inputGUI.activeSelf;
    int frames = 1;
    // A known command whose guard fails drops to default like an unknown one, so nothing happens
    // and no frame runs.
    switch (words.Length > 0 ? words[0] : string.Empty) {
      case "throttle" when controls && number: game.train.SetAcceleration(n); break;
      case "brake" when controls: game.train.BreakStart(); break;
      case "release" when controls: game.train.BreakEnd(); break;
      case "camera" when controls: cameraMode.SwitchMode(); break;
      case "view" when controls: sequence.Switch(); break;
      case "pause" when controls: game.Pause(); break;
      case "unload" when track && unload.gameObject.activeInHierarchy: unload.onClick.Invoke(); break;
      case "resume" when track: game.UnPause(); break;
      case "menu" when track: game.Menu(); break;
      case "play": game.Play(); break;
      case "quit": game.Quit(); break;
      // The key counts as down only for the next frame, since Frame clears keysDown at its end.
      case "shot": Input.keysDown.Add(KeyCode.F11); break;
      // The quotient is truncated, so wait 0.02 runs 0 frames (0.02 / 0.0333 = 0.6) and a negative
      // wait runs none.
      case "wait" when number: frames = (int)(n / frame); break;
      default:
        Console.WriteLine("not shown now, or no such command: " + line);
        return;
    }
    for (int i = 0; i < frames; ++i) Application.Frame(frame);
    Print();
  }

  static void Print() {
    // Builds one status line joined by bars: the level, each active Text as name: text, heat and
    // wagon count while a train lives, the active cameras and a stopped-time mark.
    List<string> shown = new List<string> { "level " + Application.loadedLevel };
    foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) shown.Add(t.gameObject.name + ": " + t.text);
    Train train = GameController.self.train;
    // Train's bool conversion is false while the field is unset or its object destroyed.
    if (train) {
      shown.Add("heat: " + train.s.value.ToString("0.00", CultureInfo.InvariantCulture));
      // Counts only wagons on active objects that belong to this train, so the inactive wagon
      // types made in Track are left out.
      shown.Add("wagons: " + UnityEngine.Object.FindObjectsOfType<TrainCargo>().Count(c => c.train == train));
    }
    foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>()) shown.Add("camera: " + c.gameObject.name);
    if (Time.timeScale == 0f) shown.Add("time stopped");
    Console.WriteLine(string.Join(" | ", shown));
  }

  /// <summary>
  /// Position is set before parenting, and SetParent keeps world position, so the given position is
  /// a world one. SetActive comes last; while a level loads, Awake and OnEnable wait for the Wake
  /// at the end of Frame.
  /// </summary>
  static GameObject Make(string name, Transform parent = null, bool active = true, Vector3 position = default) {
    GameObject g = new GameObject(name);
    g.transform.position = position;
    g.transform.SetParent(parent);
    g.SetActive(active);
    return g;
  }

  static Text Label(string name, string text, Transform parent = null, bool active = true) {
    Text label = Make(name, parent, active).AddComponent<Text>();
    label.text = text;
    return label;
  }

  /// <summary>
  /// The label starts inactive, so it shows nothing until GlowingText.Show turns it on.
  /// </summary>
  static GlowingText Glow(string name, string text) {
    return Label(name, text, null, false).gameObject.AddComponent<GlowingText>();
  }

  // A point of the track, a circle of radius 30, at the given angle.
  static Vector3 At(double angle) {
    return new Vector3(30f * (float)Math.Cos(angle), 0f, 30f * (float)Math.Sin(angle));
  }

  /// <summary>
  /// Frame counts a collider as inside this trigger when the two centres are nearer than the sum of
  /// their radii.
  /// </summary>
  static GameObject Area(string name, Transform parent, double angle, float radius) {
    GameObject area = Make(name, parent, true, At(angle));
    SphereCollider trigger = area.AddComponent<SphereCollider>();
    trigger.isTrigger = true;
    trigger.radius = radius;
    return area;
  }

  static GameController Menu() {
    GameController game = Make("game").AddComponent<GameController>();
    game.cashLabel = Label("cash", "0$");
    game.cashModificator = Glow("cash change", string.Empty);
    return game;
  }

  static void Track() {
    GameController game = Menu();
    game.scoreLabel = Label("score", "0");
    game.ticketsLabel = Label("tickets", "0 / 10");
    game.scoreBeaten = Glow("record", "NEW RECORD!");
    game.loseMenu = Make("lose menu", null, false);
    game.scoreboard = Label("scoreboard", string.Empty, game.loseMenu.transform);
    game.inputGUI = Make("controls");

    Path path = Make("path").AddComponent<Path>();
    // Makes 25 nodes 15 degrees apart; node 24 lies at 2π, on node 0's spot, which closes the
    // circle.
    for (int i = 0; i <= 24; ++i) {
      double angle = i * Math.PI / 12;
      GameObject node = Make("node" + i, path.transform, true, At(angle));
      node.AddComponent<PathNode>();
      // Faces along the tangent (-sin, 0, cos), the way the angle grows. At angle 0 that is (0, 0,
      // 1), a yaw of 0.
      node.transform.rotation = Quaternion.LookRotation(new Vector3(-(float)Math.Sin(angle), 0f, (float)Math.Cos(angle)), Vector3.up);
    }
    CargoCollection cargo = Make("wagon types").AddComponent<CargoCollection>();
    for (int i = 0; i < 4; ++i) {
      // Inactive wagon types: size1 sits 4 units ahead for even i and 5 for odd i, and size0 sits
      // at the wagon's origin.
      GameObject wagon = Make("wagon" + i, cargo.transform, false);
      wagon.AddComponent<TrainCargo>();
      Make("size0", wagon.transform);
      Make("size1", wagon.transform, true, new Vector3(0f, 0f, 4f + i % 2));
    }

    GameObject engine = Make("train");
    engine.tag = "Player";
    engine.AddComponent<SphereCollider>().radius = 1f;
    engine.AddComponent<AudioSource>();
    Train train = game.train = engine.AddComponent<Train>();
    train.path = path;
    train.cargoCollection = cargo;
    train.s = Make("heat").AddComponent<Slider>();
    train.overheat = Label("overheat", "BRAKES OVERHEAT!", null, false).gameObject;
    GameObject loadingCamera = Make("loading camera", null, false);
    loadingCamera.AddComponent<Camera>();
    loadingCamera.AddComponent<GameObjectHandler>().instance = Label("shunting", "SHUNTING", null, false).gameObject;
    train.cameraPoint = loadingCamera.transform;

    GameObject rig = train.cam_controller = Make("cameras");
    GameObject follow = Make("follow camera", rig.transform, true, new Vector3(0f, 5f, -12f));
    follow.AddComponent<Camera>();
    follow.AddComponent<SelfScreen>();
    FollowCamera followCamera = follow.AddComponent<FollowCamera>();
    // The follow target is a child of the engine, 5 above and 12 behind while the engine sits
    // unturned at the origin.
    followCamera.position = Make("camera point", engine.transform, true, new Vector3(0f, 5f, -12f)).transform;
    followCamera.look_at = engine.transform;
    sequence = Make("camera sequence", rig.transform, false).AddComponent<BehaviourSequence>();
    for (int i = 0; i < 2; ++i) {
      // The side camera sits at At(0) * 1.3 = (39, 0, 0) and the top camera at At(π) * 1.3, about
      // (-39, 0, 0).
      GameObject view = Make(i == 0 ? "side camera" : "top camera", sequence.transform, false, At(i * Math.PI) * 1.3f);
      view.AddComponent<Camera>();
      sequence.cameras.Add(view.AddComponent<BehaviourSequenceCamera>());
    }
    cameraMode = rig.AddComponent<CameraMode>();

    StationGroup stations = Make("stations").AddComponent<StationGroup>();
    StationLoad station = Make("station", stations.transform, false).AddComponent<StationLoad>();
    TriggerEnter platform = Area("platform", null, 0.8, 8f).AddComponent<TriggerEnter>();
    // The callbacks ignore which collider entered or left.
    platform.SubscribeEnter(other => station.Income(train));
    platform.SubscribeExit(other => station.Excome());
    stations.stationGUI = Make("station gui").AddComponent<StationGUI>();
    // Run's unload command checks activeInHierarchy, so it works only once something shows this
    // inactive button.
    unload = stations.stationGUI.unload = Label("unload", "UNLOAD", game.inputGUI.transform, false).gameObject.AddComponent<Button>();

    SpeedLimitGroup limits = Make("speed limits").AddComponent<SpeedLimitGroup>();
    SpeedLimitGUI limitGUI = limits.speedLimitGui = Make("speed limit gui").AddComponent<SpeedLimitGUI>();
    limitGUI.speedBoard = Make("limit board", null, false);
    limitGUI.speed = Label("limit", string.Empty, limitGUI.speedBoard.transform);
    limitGUI.failureEvent = Glow("fine", "FINE!").gameObject;
    // A limit zone at 4 radians with radius 10, nearly opposite the platform at 0.8 radians on the
    // circle.
    SpeedLimitZone zone = Area("speed zone", limits.transform, 4.0, 10f).AddComponent<SpeedLimitZone>();
    zone.limit = 60f;
    zone.everyEachSeconds = 1f;

    Speedometer speedometer = Make("needle").AddComponent<Speedometer>();
    speedometer.train = train;
    speedometer.speed = Label("speedometer", "0");
  }
}
