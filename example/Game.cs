/*
 * Runs the game as a console program: the top-level lines start the menu level, print the scene,
 * then read typed lines until input ends or the game quits, printing again after each accepted
 * command. Game puts one builder per level into Application.levels; Application.Frame calls it
 * when a level loads, so each builder creates that level's objects at fixed positions. Do turns a
 * command into Input state or Input.keys, advances frames, then clears the input. Print lists
 * every active Transform, with rotation for revolvers and size for cameras.
 */
using System;
using UnityEngine;

Game.Start();
Game.Print();
// Quit is checked before reading, so a quit ends the loop without taking further lines; ReadLine
// gives null at the end of input.
for (string line; !Application.quit && (line = Console.ReadLine()) != null; )
	if (Game.Do(line)) Game.Print();

// The host: builds each level's objects in place of its scene, runs frames and turns typed lines into input.
public static class Game {
	public static void Start() {
		Application.levels["menu"] = Menu;
		Application.levels["instructions"] = Instructions;
		Application.levels["main"] = Main;
		Application.Play("menu");
	}

	public static bool Do(string line) {
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		KeyCode key = 0;
		// A command needs at least two words; because && binds tighter than ||, the KeyCode parse
		// applies only to "key", so an unknown key name is rejected.
		bool known = w.Length > 1 && (w[0] == "click" || w[0] == "hold" || w[0] == "frames" || w[0] == "key" && Enum.TryParse(w[1], out key));
		// The frame count is the third word if there is one, the second for "frames", else 1:
		// "hold DownButton 2" runs 2 frames, "frames 31" runs 31, "click playButton" runs 1; a
		// count that is not a number prints the usage.
		if (!known || !int.TryParse(w.Length > 2 ? w[2] : w[0] == "frames" ? w[1] : "1", out frames)) {
			Console.WriteLine("commands: click NAME, hold NAME N, key KEY N, frames N");
			return false;
		}
		if (w[0] == "key") Input.keys.Add(key);
		else if (w[0] != "frames") {
			// Find skips inactive objects, so prefabs cannot be clicked; clones can.
			var target = GameObject.Find(w[1]);
			if (target == null) { Console.WriteLine($"no {w[1]} in {Application.loadedLevelName}"); return false; }
			Input.mousePosition = target.transform.position;
			// Click and hold differ only in frame count: pressed is cleared after the first frame,
			// so a button-down is seen once while held lasts every frame.
			Input.mousePressed = Input.mouseHeld = true;
		}
		// Stops early once a frame sets quit.
		for (int i = 0; i < frames && !Application.quit; i++) { Application.Frame(); Input.mousePressed = false; }
		// Cleared so a command's input does not carry into the next one.
		Input.mouseHeld = false;
		Input.keys.Clear();
		return true;
	}

	public static void Print() {
		Console.WriteLine("level " + Application.loadedLevelName + (Application.quit ? " (quit)" : ""));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
			var line = $"  {t.gameObject.name} {Text(t.position)}";
			if (t.GetComponent<RevolveScript>() != null) line += " rotation " + Text(t.rotation.eulerAngles);
			if (t.GetComponent<Camera>() is Camera camera) line += $" size {camera.orthographicSize:F2}";
			Console.WriteLine(line);
		}
	}
	static string Text(Vector3 v) => $"({v.x:F2}, {v.y:F2}, {v.z:F2})";

	/// <summary>
	/// Creates a named object at (x, y, 0) with one component of type T and returns that component.
	/// </summary>
	static T Add<T>(string name, float x, float y) where T : Component, new() {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		return g.AddComponent<T>();
	}
	static Camera AddCamera(float size) {
		var camera = Add<Camera>("Main Camera", 0, 0);
		// Camera.main looks the camera up by this tag.
		camera.gameObject.tag = "MainCamera";
		camera.orthographicSize = size;
		return camera;
	}
	/// <summary>
	/// Deactivating keeps the template out of Find, FindObjectsOfType and frame updates, while
	/// Instantiate still copies it and activates the copy.
	/// </summary>
	static GameObject Prefab(Component part, string tag) {
		part.gameObject.active = false;
		part.gameObject.tag = tag;
		return part.gameObject;
	}

	static void Menu() {
		AddCamera(5);
		Add<SharedDataScript>("SharedDataObject", 0, 0);
		var menu = Add<MenuScript>("Menu", 0, 0);
		menu.menuSoundOn = Add<Renderer>("menuSoundOn", 0, -4).gameObject;
		menu.menuSoundOff = Add<Renderer>("menuSoundOff", 0, -4).gameObject;
		Add<Collider>("playButton", 0, 0);
		Add<Collider>("onButton", -2, -2);
		Add<Collider>("offButton", 2, -2);
		Add<RevolveScript>("Revolver", 0, 3);
	}

	static void Instructions() {
		AddCamera(5);
		Add<InstructionsScript>("Instructions", 0, 0);
		Add<Collider>("startButton", 0, -3);
	}

	static void Main() {
		var view = AddCamera(3).gameObject.AddComponent<CameraScript>();
		view.leftMarker = Add<Renderer>("leftMarker", -6, 0).gameObject;
		view.topMarker = Add<Renderer>("topMarker", 0, 4).gameObject;
		var sound = Add<SoundPlayerScript>("SoundPlayer", 0, 0);
		sound.gameObject.AddComponent<AudioSource>();
		sound.bgMusic = new AudioClip { name = "bgMusic" };
		sound.goalAudio = new AudioClip { name = "goal" };
		sound.ungoalAudio = new AudioClip { name = "ungoal" };
		sound.gameWonAudio = new AudioClip { name = "gameWon" };
		Add<Renderer>("level_complete_image", 0, 0);
		Add<Collider>("UpButton", 9, 1);
		Add<Collider>("DownButton", 9, -3);
		Add<Collider>("LeftButton", 8, -1);
		Add<Collider>("RightButton", 10, -1);
		Add<Collider>("RestartButton", -9, 1);
		Add<Collider>("ExitButton", -9, -1);
		var game = Add<MainGameScript>("MainGame", 0, 0);
		game.gameObject.tag = "main_tag";
		var ball = Add<BallScript>("ball", 0, 0);
		ball.gameObject.AddComponent<Collider>();
		ball.gameObject.AddComponent<Rigidbody>();
		game.ball_prefab = Prefab(ball, "ball_tag");
		game.safebox_prefab = Prefab(Add<Renderer>("safebox", 0, 0), "Untagged");
		var goal = Add<Collider>("goal", 0, 0);
		goal.isTrigger = true;
		// Half-unit trigger box: a ball of size 1 overlaps it only while its centre is within 0.75
		// on both axes.
		goal.size = new Vector3(0.5f, 0.5f, 1);
		game.goal_prefab = Prefab(goal, "goal_tag");
	}
}
