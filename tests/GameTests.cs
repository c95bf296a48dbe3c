/*
 * Drives the game end to end through text commands passed to Host, then checks what the scene
 * shows: train motion and sound, brake heat and loss, station unloading, speed tickets, cash and
 * record kept in PlayerPrefs, pause and menus, camera views, screenshots and path wrap-around.
 * Each test gets a new instance whose constructor wipes prefs, starts the host and enters play
 * before caching the controller and its train. Parallel runs are turned off because every test
 * reads and writes the same static GameController.self, global PlayerPrefs and Time.timeScale.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the track level as the example builds it, from a first game with no prefs kept.
public class GameTests {
  /// <summary>
  /// Caught right after the first play; tests that reload the level go through GameController.self
  /// instead.
  /// </summary>
  GameController game;
  Train train;

  /// <summary>
  /// Prefs are cleared before Host.Start so each test begins as a first game with no cash or
  /// record; GameController.self is read only after play and a short wait.
  /// </summary>
  public GameTests() {
    PlayerPrefs.DeleteAll();
    Host.Start();
    Run("play", "wait 0.1");
    game = GameController.self;
    train = game.train;
  }

  /// <summary>
  /// Commands run in order, one Host.Run each, so a wait covers everything issued before it.
  /// </summary>
  static void Run(params string[] commands) {
    Array.ForEach(commands, Host.Run);
  }

  /// <summary>
  /// The train starts with one cargo, so in the full-train test 19 pushes bring it to 20.
  /// </summary>
  int Wagons => UnityEngine.Object.FindObjectsOfType<TrainCargo>().Count(c => c.train == train);

  /// <summary>
  /// FindObjectsOfType sees only active cameras, so a single name means only that view is live.
  /// </summary>
  static string Cameras => string.Join(",", UnityEngine.Object.FindObjectsOfType<Camera>().Select(c => c.gameObject.name));

  /// <summary>
  /// Throttle 0.4 for 6 s, then 15 s of braking, halts the train where the unload button shows; the
  /// station tests rely on that button being visible.
  /// </summary>
  void StopInTheStation() {
    Run("throttle 0.4", "wait 6", "throttle 0", "brake", "wait 15", "release");
    Assert.True(Host.unload.gameObject.activeInHierarchy);
  }

  [Fact]
  public void ThrottleDrivesTheTrainRoundTheLoopWithItsWagons() {
    Run("throttle 0.6", "wait 35");
    Assert.True(train.position > 200f);
    // Precision 0 rounds both values to whole units before comparing.
    Assert.Equal(30f, train.transform.position.magnitude, 0);
    Assert.Equal(train.path.getPosition(train.position + train[0].shift), train[0].transform.position);
    AudioSource wheels = train.GetComponent<AudioSource>();
    // Volume is speed / 120 and pitch is volume + 0.4; at speed 60 that is 0.5 and 0.9.
    Assert.Equal(train.Speed / 120f, wheels.volume, 4);
    Assert.Equal(wheels.volume + 0.4f, wheels.pitch, 4);
    Assert.Equal("81", UnityEngine.Object.FindObjectOfType<Speedometer>().speed.text);
    Assert.True(int.Parse(game.scoreLabel.text) >= 200);
  }

  [Fact]
  public void BrakingSlowsAndHeatsUntilTheBrakesOverheatAndTheGameIsLost() {
    Run("throttle 1", "wait 5", "brake", "wait 2");
    Assert.True(train.Speed < 60f && train.s.value > 0.3f);
    Run("release", "wait 2");
    Assert.True(train.Speed > 90f);
    // Ten more seconds of braking overheats; losing freezes time at scale 0 and hides the input
    // controls.
    Run("brake", "wait 10");
    Assert.True(train.overheat.activeSelf);
    Assert.Equal("YOUR SCORE IS:" + game.Score, game.scoreboard.text);
    Assert.True(game.loseMenu.activeSelf);
    Assert.False(game.inputGUI.activeSelf);
    Assert.Equal(0f, Time.timeScale);
  }

  [Fact]
  public void StandingInTheStationTakesOnWagonsFromAShuntingTrain() {
    StopInTheStation();
    int score = game.Score;
    Run("unload");
    Assert.Equal("loading camera", Cameras);
    Assert.True(train.cameraPoint.GetComponent<GameObjectHandler>().instance.activeSelf);
    Assert.False(Host.unload.gameObject.activeInHierarchy);
    Run("wait 2");
    Assert.True(Wagons > 1);
    // Each wagon beyond the starting one adds 100; three wagons give score + 200.
    Assert.Equal(score + 100 * (Wagons - 1), game.Score);
    Assert.Equal("follow camera", Cameras);
    Assert.False(train.cameraPoint.GetComponent<GameObjectHandler>().instance.activeSelf);
  }

  [Fact]
  public void AFullTrainDropsWagonsForCashAndScore() {
    for (int i = 0; i < 19; ++i) train.PushCargo(0);
    StopInTheStation();
    int score = game.Score;
    Run("unload");
    // Dropped is 20 minus what remains, e.g. 18 left means 2 dropped.
    int dropped = 20 - Wagons;
    Assert.True(dropped > 0);
    // Cash starts at 0 after DeleteAll, so 2 dropped shows "200$" and "+200".
    Assert.Equal(100 * dropped + "$", game.cashLabel.text);
    Assert.Equal("+" + 100 * dropped, game.cashModificator.GetComponent<Text>().text);
    Assert.Equal(score + 100 * dropped, game.Score);
  }

  [Fact]
  public void MovingOffBeforeTheClickHidesTheButton() {
    StopInTheStation();
    Run("throttle 0.4", "wait 0.5");
    Assert.False(Host.unload.gameObject.activeInHierarchy);
  }

  [Fact]
  public void SpeedingThroughAZoneCostsATicketEachSecond() {
    GameObject board = UnityEngine.Object.FindObjectOfType<SpeedLimitGUI>().speedBoard;
    Run("throttle 1");
    // Polls in 0.1 s steps, at most 300 times (30 s), until the speed board appears.
    for (int i = 0; i < 300 && !board.activeSelf; ++i) Run("wait 0.1");
    Assert.Equal("60", board.transform.GetChild(0).GetComponent<Text>().text);
    Run("wait 1.5");
    Assert.Equal("1 / 10", game.ticketsLabel.text);
    Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<GlowingText>().Count(g => g.GetComponent<Text>().text == "FINE!"));
    Run("wait 3");
    Assert.False(board.activeSelf);
  }

  [Fact]
  public void TheEleventhTicketLosesTheGame() {
    // Ten tickets still play on; the setter shows the lose menu only on the eleventh.
    game.Tickets = 10;
    Assert.False(game.loseMenu.activeSelf);
    game.Tickets += 1;
    Assert.True(game.loseMenu.activeSelf);
  }

  [Fact]
  public void CashAndRecordAreKeptBetweenGames() {
    game.Cash += 100;
    Assert.Equal("+100", game.cashModificator.GetComponent<Text>().text);
    Run("wait 3");
    Assert.False(game.cashModificator.gameObject.activeSelf);
    game.Score = 40;
    Run("menu");
    Assert.Equal("100$", GameController.self.cashLabel.text);
    Run("play");
    // The 40 reached before the menu is the record to beat; 60 beats it, so the badge shows and
    // MaxScore becomes 60.
    GameController.self.Score = 60;
    Assert.True(GameController.self.scoreBeaten.gameObject.activeSelf);
    Assert.Equal(60, PlayerPrefs.GetInt("MaxScore"));
  }

  [Fact]
  public void ARecordOfZeroBeatenDoesNotGlowAndALowerScoreIsNotKept() {
    // A record of 0 beaten by 20 shows no badge, and a later 10 leaves MaxScore at 20.
    game.Score = 0;
    Run("menu", "play");
    GameController.self.Score = 20;
    Assert.False(GameController.self.scoreBeaten.gameObject.activeSelf);
    Run("menu", "play");
    GameController.self.Score = 10;
    Assert.Equal(20, PlayerPrefs.GetInt("MaxScore"));
  }

  [Fact]
  public void PauseStopsTimeAndTheMenusLoadAndQuit() {
    Run("throttle 1", "pause");
    float position = train.position;
    Run("wait 1");
    // Time stands still while paused, so the position matches exactly.
    Assert.Equal(position, train.position);
    Run("resume", "wait 1");
    Assert.True(train.position > position);
    Run("menu");
    Assert.Equal(0, Application.loadedLevel);
    Run("quit");
    Assert.False(Application.isPlaying);
  }

  [Fact]
  public void CameraViewsCycleAndTheFollowCameraChasesTheTrain() {
    Run("throttle 1", "wait 5");
    Transform follow = UnityEngine.Object.FindObjectOfType<FollowCamera>().transform;
    Assert.True((follow.position - train.transform.position).magnitude < 20f);
    // The camera's forward axis must point at the train to within 0.2.
    Assert.True((follow.rotation * new Vector3(0f, 0f, 1f) - (train.transform.position - follow.position).normalized).magnitude < 0.2f);
    Run("camera");
    Assert.Equal("side camera", Cameras);
    Run("view");
    Assert.Equal("top camera", Cameras);
    Run("camera", "view", "camera");
    Assert.Equal("side camera", Cameras);
  }

  [Fact]
  public void F11WritesA2048x1536Png() {
    string name = "d:\\Source\\Dropbox\\Public\\screen0.png";
    File.Delete(name);
    Run("shot");
    byte[] png = File.ReadAllBytes(name);
    // A PNG has an 8-byte signature, then the IHDR length and type, so width sits big-endian at
    // byte 16 and height at 20.
    Assert.Equal(2048, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
    Assert.Equal(1536, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
    Assert.Equal(1, PlayerPrefs.GetInt("LastScreenshot"));
  }

  [Fact]
  public void PathWrapsPastEitherEndOfTheLoop() {
    Transform nodes = train.path.transform;
    // Loop length is the sum of the 24 segments between path children 0 to 24.
    float loop = Enumerable.Range(1, 24).Sum(i => (nodes.GetChild(i).position - nodes.GetChild(i - 1).position).magnitude);
    Vector3 at = train.path.getPosition(10f);
    // Positions wrap modulo the loop, so 10 + 2·loop and 10 − 2·loop land on the point at 10.
    Assert.True((train.path.getPosition(10f + 2 * loop) - at).magnitude < 0.01f);
    Assert.True((train.path.getPosition(10f - 2 * loop) - at).magnitude < 0.01f);
    Assert.True((train.path.getPosition(-loop) - train.path.getPosition(0f)).magnitude < 0.01f);
  }
}
