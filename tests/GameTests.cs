/*
 * Checks the game end to end by sending it the same typed commands as the console, then reading
 * positions, active objects and the printed sound lines. xUnit creates a new instance per test, so
 * the constructor captures console output and restarts at the menu before each one. Helpers move
 * balls relative to goals paired by index and then run a frame, so the engine's overlap checks
 * fire trigger events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Game.Start clears all objects, the started set and the quit flag, then loads the menu, so no
	/// test sees another's scene.
	/// </summary>
	public GameTests() {
		Console.SetOut(output);
		Game.Start();
	}

	/// <summary>
	/// Asserting Do's result makes an unknown command or a missing target fail the test, with the
	/// line as message.
	/// </summary>
	static void Run(params string[] lines) { foreach (var line in lines) Assert.True(Game.Do(line), line); }
	static Transform[] All(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == name).ToArray();
	static Transform[] Balls => All("ball(Clone)");
	static Transform[] Goals => All("goal(Clone)");
	/// <summary>
	/// Game.Main creates this image at y 0; the tests expect it elsewhere until a level is won.
	/// </summary>
	static bool Won() => GameObject.Find("level_complete_image").transform.position.y == 0;
	/// <summary>
	/// The level chosen by a click loads at the end of that frame, so the final frame lets the main
	/// level's scripts run Start and their first Update.
	/// </summary>
	static void ToMain() => Run("click playButton", "click startButton", "frames 1");
	static void Put(Transform ball, Transform goal, float dx, float dy) { ball.position = new Vector3(goal.position.x + dx, goal.position.y + dy, 0); }
	static void Move(Transform ball, Transform goal, float dx, float dy) {
		Put(ball, goal, dx, dy);
		Run("frames 1");
	}
	/// <summary>
	/// Both arrays follow creation order. With a ball of size 1 and a goal of 0.5, overlap needs
	/// |dy| &lt; (1 + 0.5) / 2 = 0.75, so dy 1 is outside and 0 inside.
	/// </summary>
	static void Place(float dx, float dy) {
		var balls = Balls;
		var goals = Goals;
		for (int i = 0; i < balls.Length; i++) Put(balls[i], goals[i], dx, dy);
		Run("frames 1");
	}
	/// <summary>
	/// Trigger events fire only when overlap changes, so balls are first moved out and then in,
	/// giving every goal an enter event.
	/// </summary>
	static void Win() { Place(0, 1); Place(0, 0); }
	/// <summary>
	/// EveryBallInAGoal shows the old game still present 150 frames after the winning frame and
	/// replaced 2 frames later; 152 covers that.
	/// </summary>
	static void NextLevel() { Win(); Run("frames 152"); }
	/// <summary>
	/// Counts exact lines, so "bgMusic (loop)" has to be asked for with its suffix.
	/// </summary>
	int Played(string clip) => output.ToString().Split('\n').Count(line => line == "sound: " + clip);
	static void SoundIs(bool on) {
		Assert.Equal(on, GameObject.Find("SharedDataObject").GetComponent<SharedDataScript>().canPlaySound());
		// Find sees only active objects, so exactly one indicator must be active.
		Assert.Equal(on, GameObject.Find("menuSoundOn") != null);
		Assert.Equal(!on, GameObject.Find("menuSoundOff") != null);
	}

	[Fact]
	public void MenuSwitchesSoundAndOpensInstructions() {
		Run("frames 1");
		SoundIs(true);
		Run("click offButton");
		SoundIs(false);
		Run("click onButton");
		SoundIs(true);
		Run("click playButton");
		Assert.Equal("instructions", Application.loadedLevelName);
	}

	[Fact]
	public void RevolverTurnsADegreeAFrame() {
		var revolver = GameObject.Find("Revolver").transform;
		for (int frame = 1; frame <= 5; frame++) {
			Run("frames 1");
			var angles = revolver.rotation.eulerAngles;
			// Rounding to two places absorbs float error in the quaternion round trip.
			Assert.Equal(new double[] { frame, frame, frame }, new double[] { angles.x, angles.y, angles.z }.Select(a => Math.Round(a, 2)));
		}
	}

	[Fact]
	public void StartButtonOpensMain() {
		Run("click playButton", "click startButton");
		Assert.Equal("main", Application.loadedLevelName);
	}

	[Fact]
	public void MainHoldsABallAGoalAndASafeboxForEachOfTheCount() {
		ToMain();
		int count = GameObject.Find("SharedDataObject").GetComponent<SharedDataScript>().ballCount();
		Assert.Equal(count, Balls.Length);
		Assert.Equal(count, All("safebox(Clone)").Length);
		// Distinct positions equal to the count means no two goals share a cell.
		Assert.Equal(count, Goals.Select(g => (g.position.x, g.position.y)).Distinct().Count());
		Assert.All(Goals, g => Assert.True(g.position.x % 2 == 0 && Math.Abs(g.position.x) <= 6 && g.position.y % 2 == 0 && Math.Abs(g.position.y) <= 4));
		Assert.False(Won());
		Assert.Equal(1, Played("bgMusic (loop)"));
	}

	[Fact]
	public void ArrowKeysAndButtonsMoveEveryBall() {
		ToMain();
		Place(0, 1);
		var before = Balls.Select(b => b.position).ToArray();
		// 4 frames of RightArrow give +0.2 and 2 held frames of DownButton give -0.1, so each step
		// is 0.05.
		Run("key RightArrow 4", "hold DownButton 2");
		for (int i = 0; i < before.Length; i++) {
			Assert.Equal(before[i].x + 0.2, Balls[i].position.x, 3);
			Assert.Equal(before[i].y - 0.1, Balls[i].position.y, 3);
		}
	}

	[Fact]
	public void ABallMovedIntoAnotherGoesBack() {
		ToMain();
		if (Balls.Length < 2) NextLevel();
		Balls[0].position = new Vector3(20, 0, 0);
		// The balls start 1.02 apart, just beyond their width of 1; once the move closes that gap
		// below 1 they collide and the mover is sent back to 20.
		Balls[1].position = new Vector3(21.02f, 0, 0);
		Balls[0].GetComponent<BallScript>().moveRight();
		Run("frames 1");
		Assert.Equal(20, Balls[0].position.x);
	}

	[Fact]
	public void EveryBallInAGoalWinsAndTheNextLevelHasOneMoreBall() {
		ToMain();
		Place(0, 1);
		// Waits past the 30-frame window so the goal sound is not suppressed.
		Run("frames 31");
		int count = Balls.Length;
		var game = GameObject.Find("MainGame");
		Place(0, 0);
		Assert.Equal(1, Played("goal"));
		Assert.Equal(1, Played("gameWon"));
		Assert.True(Won());
		Run("frames 150");
		Assert.Same(game, GameObject.Find("MainGame"));
		Run("frames 2");
		Assert.NotSame(game, GameObject.Find("MainGame"));
		Assert.Equal(Math.Min(count + 1, 15), Balls.Length);
	}

	[Fact]
	public void RAndRestartButtonStartMainAgain() {
		ToMain();
		int count = Balls.Length;
		foreach (var restart in new[] { "key R", "click RestartButton" }) {
			var game = GameObject.Find("MainGame");
			Run(restart, "frames 1");
			Assert.NotSame(game, GameObject.Find("MainGame"));
			Assert.Equal(count, Balls.Length);
		}
	}

	[Fact]
	public void EscapeAndExitButtonQuit() {
		foreach (var exit in new[] { "key Escape", "click ExitButton" }) {
			// Restarting resets quit, which the previous pass left true.
			Game.Start();
			ToMain();
			Assert.False(Application.quit);
			Run(exit);
			Assert.True(Application.quit);
		}
	}

	[Fact]
	public void CameraGrowsUntilBothMarkersShowThenHolds() {
		ToMain();
		Run("frames 100");
		float size = Camera.main.orthographicSize;
		// The view grows from 3 until both markers show: topMarker at y 4 needs size 4, leftMarker
		// at x -6 needs only 6 / (16 / 9) = 3.375.
		Assert.InRange(size, 4, 4.02f);
		Run("frames 10");
		Assert.Equal(size, Camera.main.orthographicSize);
	}

	[Fact]
	public void WithTheSoundOffMainPlaysNothing() {
		Run("click offButton");
		ToMain();
		Win();
		Assert.True(Won());
		Assert.DoesNotContain("sound:", output.ToString());
	}

	[Fact]
	public void BallCountGrowsByOneAWonLevelUpTo15() {
		ToMain();
		for (int count = Balls.Length; count <= 15; count++) {
			NextLevel();
			Assert.Equal(Math.Min(count + 1, 15), Balls.Length);
		}
	}

	[Fact]
	public void GoalSoundsWithin30FramesOfTheLastAreNotPlayed() {
		ToMain();
		Place(0, 1);
		Run("frames 31");
		var ball = Balls[0];
		var goal = Goals[0];
		// Enter plays goal (1); leaving one frame later is within 30 frames and is silent; after
		// 31 frames the enter plays goal (2) and, 31 frames on, the exit plays ungoal (1).
		Move(ball, goal, 0, 0);
		Move(ball, goal, 0, 1);
		Run("frames 31");
		Move(ball, goal, 0, 0);
		Run("frames 31");
		Move(ball, goal, 0, 1);
		Assert.Equal(2, Played("goal"));
		Assert.Equal(1, Played("ungoal"));
	}

	[Fact]
	public void TheLevelIsWonOnlyWhileEveryBallIsInAGoalOfItsOwn() {
		ToMain();
		if (Balls.Length < 2) NextLevel();
		Place(0, 1);
		var balls = Balls;
		var goals = Goals;
		Move(balls[0], goals[0], 0, 0);
		Assert.False(Won());
		Move(balls[0], goals[0], 0, 1);
		for (int i = 1; i < balls.Length; i++) Put(balls[i], goals[i], 0, 0);
		Run("frames 1");
		Assert.False(Won());
		Move(balls[1], goals[1], 0, 1);
		// Both balls sit 0.7 from goal 0, inside its 0.75 reach, yet 1.4 apart so they do not
		// collide; goal 1 is empty, so one goal cannot count for two balls.
		Move(balls[0], goals[0], -0.7f, 0);
		Move(balls[1], goals[0], 0.7f, 0);
		Assert.False(Won());
	}

	[Fact]
	public void AWonLevelTakesNoMovesNorRestartsButTheExitButtonStillQuits() {
		ToMain();
		Win();
		var game = GameObject.Find("MainGame");
		var before = Balls.Select(b => b.position).ToArray();
		// After a win, moves and restarts are ignored, while the exit button below still quits.
		Run("key RightArrow", "hold RightButton 2", "key R", "click RestartButton");
		Assert.Same(game, GameObject.Find("MainGame"));
		Assert.Equal(before, Balls.Select(b => b.position));
		Run("click ExitButton");
		Assert.True(Application.quit);
	}

	[Fact]
	public void ClicksOffTheButtonsDoNothing() {
		Run("click Revolver");
		SoundIs(true);
		Run("click playButton", "click Instructions");
		Assert.Equal("instructions", Application.loadedLevelName);
		Run("click startButton", "frames 1");
		Place(0, 1);
		var game = GameObject.Find("MainGame");
		var before = Balls.Select(b => b.position).ToArray();
		// None of these targets is a button, so clicking them must change nothing.
		Run("click leftMarker", "click level_complete_image", "click ball(Clone)");
		Assert.Same(game, GameObject.Find("MainGame"));
		Assert.Equal(before, Balls.Select(b => b.position));
		Assert.False(Application.quit);
	}
}
