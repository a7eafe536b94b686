/*
 * Runs one round of the puzzle. For the current ball count it places goals, each paired with a
 * safe box, and balls on distinct grid cells, then scrambles every ball with 100 shared random
 * moves. Arrow keys or on-screen buttons then move all balls together. BallScript reports goal
 * entry and exit through OnGoal and OffGoal, which track which balls sit on distinct goals. When
 * every ball is on a goal, the shared ball count rises, a win popup shows and, after more than 150
 * frames, the "main" scene reloads.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainGameScript : MonoBehaviour {
	public GameObject ball_prefab;
	public GameObject safebox_prefab;
	public GameObject goal_prefab;
	
	private List<int> goalIds = new List<int>();
	private List<BallScript> balls = new List<BallScript>();
	private Dictionary<int, BallScript> ballsIdMap = new Dictionary<int, BallScript>();	//key is ballInstanceID, value is actual ball object
	private Dictionary<int, BallScript> goaledBallsIdMap = new Dictionary<int, BallScript>();	//key is ballInstanceID, value is actual ball object
	/// <summary>
	/// Instance IDs of goals currently holding a ball; a goal in this list is not counted for a
	/// second ball.
	/// </summary>
	private List<int> usedGoals = new List<int>();
	private SharedDataScript sharedDataScript;
	private SoundPlayerScript soundPlayerScript;
	
	private bool gameOver;
	/// <summary>
	/// Frames since the win; during this time only the exit button is read.
	/// </summary>
	private int gameOverFrameCount;
	
	void Start() {
		GameObject sharedDataObj = GameObject.Find("SharedDataObject");
		sharedDataScript = sharedDataObj.GetComponent<SharedDataScript>();
		
		GameObject soundPlayerObj = GameObject.Find("SoundPlayer");
		soundPlayerScript = soundPlayerObj.GetComponent<SoundPlayerScript>();
		
		hideLevelCompletePopup();
		initializeGoals();
	}
	
	void Update () {
		if(!gameOver) {
			getRestartButtonInput();
			getArrowButtonInputs();
			getKeyboardInputs();
		}
		else {
			gameOverFrameCount++;
			// The wait is counted in frames, so its length in seconds depends on the frame rate.
			if(gameOverFrameCount > 150) startNewGame();
		}
		getExitButtonInput();
	}
	
	private void getExitButtonInput() {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.transform != null) {
				switch (hit.transform.gameObject.name) {
					case "ExitButton": Application.Quit(); break;
				}
			}
		}
	}
	
	private void getRestartButtonInput() {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.transform != null) {
				switch (hit.transform.gameObject.name) {
					case "RestartButton": startNewGame(); break;
				}
			}
		}
	}

	//get inputs from the screen press
	private void getArrowButtonInputs() {
		// Uses the held state rather than the press, so keeping an on-screen arrow pressed moves
		// every ball 0.05 each frame.
		if (Input.GetMouseButton(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.transform != null) {
				switch (hit.transform.gameObject.name) {
					case "UpButton": {
							foreach(BallScript ball in balls) {
								ball.moveUp();
							}
						}
						break;
					case "LeftButton": {
							foreach(BallScript ball in balls) {
								ball.moveLeft();
							}
						}
						break;
					case "RightButton": {
							foreach(BallScript ball in balls) {
								ball.moveRight();
							}
						}
						break;
					case "DownButton": {
							foreach(BallScript ball in balls) {
								ball.moveDown();
							}
						}
						break;
				}
			}
		}
	}
	
	//get inputs from the keyboard's arrow keys
	private void getKeyboardInputs() {
		// Only one direction is applied per frame; Up wins over Down, then Left, then Right.
		if(Input.GetKey(KeyCode.UpArrow)) {
			foreach(BallScript ball in balls) {
				ball.moveUp();
			}
		}else if(Input.GetKey(KeyCode.DownArrow)) {
			foreach(BallScript ball in balls) {
				ball.moveDown();
			}
		}else if(Input.GetKey(KeyCode.LeftArrow)) {
			foreach(BallScript ball in balls) {
				ball.moveLeft();
			}
		}else if(Input.GetKey(KeyCode.RightArrow)) {
			foreach(BallScript ball in balls) {
				ball.moveRight();
			}
		}
		
		// Checked every frame the key is held, independent of the arrow keys.
		if(Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
		else if(Input.GetKey(KeyCode.R)) {
			startNewGame();
		}
	}
	
	
	/// <summary>
	/// Initializes the goals and also generates balls
	/// </summary>
	private void initializeGoals() {
		PointDB db = new PointDB();
		RandomOrientation orient = new RandomOrientation();
		// Each pass takes two of PointDB's 35 cells, so the capped maximum of 15 balls uses 30
		// cells and never runs out.
		for(float i = 0; i < sharedDataScript.ballCount(); i++) {
			//create a square goal which is also red
			Point p = db.newPoint();
			Vector3 location = new Vector3(p.X, p.Y, 0);
			float orientation = orient.value();
			var randomRotation = Quaternion.Euler(0.0f, 0.0f, orientation);
			
			// Safe box and goal are placed at the same cell with the same rotation.
			GameObject safeBox = Instantiate(safebox_prefab, location, randomRotation) as GameObject;
			GameObject goal = Instantiate(goal_prefab, location, randomRotation) as GameObject;
			goalIds.Add(goal.GetInstanceID());
			//--- -- ---
			
			//create a random ball
			p = db.newPoint();
			location = new Vector3(p.X, p.Y, 0);
			randomRotation = Quaternion.Euler(0.0f, 0.0f, 0);
			GameObject ballObj = Instantiate(ball_prefab, location, randomRotation) as GameObject;
			BallScript myball = ballObj.GetComponent<BallScript>();
			balls.Add(myball);
			ballsIdMap.Add(myball.GetInstanceID(), myball);
			//--- -- ---
		}
		
		// All balls get the same random direction on each step, so each ball ends at most 5 units
		// (100 × 0.05) from its spawn cell on each axis.
		makeRandomMoves(100);
	}
	
	//make moves randomly for the number of balls specified
	private void makeRandomMoves(int times) {
		while(times-- > 0) {
			int rnd = UnityEngine.Random.Range(1, 5); // creates a number between 1 and 4
			switch (rnd) { 
			case 1: 
				foreach(BallScript ball in balls) {
					ball.moveUp();
				}
				break;
			case 2: 
				foreach(BallScript ball in balls) {
					ball.moveDown();
				}
				break;
			case 3: 
				foreach(BallScript ball in balls) {
					ball.moveLeft();
				}
				break;
			case 4: 
				foreach(BallScript ball in balls) {
					ball.moveRight();
				}
				break;
			}
		}
	}
	
	public void OnGoal(int ballInstanceID, int goalID) {
		// A goal already in use is skipped, so one goal never counts for two balls.
		if (!usedGoals.Contains(goalID)) {
			goaledBallsIdMap.Add(ballInstanceID, ballsIdMap[ballInstanceID]);
			usedGoals.Add(goalID);
			
			// Example: with 3 balls, the third ball landing on a free goal makes 3 equal 3 and
			// ends the round.
			if(goaledBallsIdMap.Count == ballsIdMap.Count) {
				sharedDataScript.increaseBallCount();
				gameWon();
			}
		}
	}
	
	public void gameWon() {
		soundPlayerScript.playGameWon();
		showLevelCompletePopup();
		gameOver = true;
	}
	
	public void startNewGame() {
		Application.LoadLevel("main");
	}
	
	public void OffGoal(int ballInstanceID, int goalID) {
		// Both removals are unconditional; removing an entry that is absent leaves the list and
		// the dictionary unchanged.
		usedGoals.Remove(goalID);
		goaledBallsIdMap.Remove(ballInstanceID);
	}
	
	private void hideLevelCompletePopup() {
		GameObject lvlComImage = GameObject.Find("level_complete_image");
		Vector3 location = lvlComImage.transform.position;
		// Parks the image at y 100; showLevelCompletePopup brings it back to y 0 while keeping x
		// and z.
		lvlComImage.transform.position = new Vector3(location.x, 100, location.z);
	}
	private void showLevelCompletePopup() {
		GameObject lvlComImage = GameObject.Find("level_complete_image");
		Vector3 location = lvlComImage.transform.position;
		lvlComImage.transform.position = new Vector3(location.x, 0, location.z);
	}
	
	
	
	/// <summary>
	/// Chooses one pair per instance, {0,1} or {2,3}, so every goal in a round is rotated either
	/// 0/90 or 180/270 degrees. Example: with the second pair and index 1, value returns 360/4 × 3
	/// = 270.
	/// </summary>
	class RandomOrientation {
		private List<int> firstSet;
		private List<int> secondSet;
		private List<int> currentSet;
		
		public RandomOrientation() {
			firstSet = new List<int>{0, 1};
			secondSet = new List<int>{2, 3};
			
			currentSet = new List<int>();
			if(UnityEngine.Random.Range(0, 2) == 0) currentSet = firstSet;
			else currentSet = secondSet;
		}
		
		public float value() {
			int index = UnityEngine.Random.Range(0, 2);
			return 360.0f/4*currentSet[index];
		}
	}
	
	
	/// <summary>
	/// Holds a 7 × 5 grid (x from -6 to 6, y from -4 to 4, step 2), 35 cells in all; newPoint
	/// removes the cell it returns, so no two objects share a cell.
	/// </summary>
	class PointDB {
		private List<Point> allPoints = new List<Point>();
		
		public PointDB() {
			for(int x = -6; x <= 6; x+= 2) {
				for(int y = -4; y <= 4; y+= 2) {
					Point point = new Point(x, y);
					allPoints.Add(point);
				}
			}
		}
		
		public Point newPoint() {
			Point point = allPoints[UnityEngine.Random.Range(0, allPoints.Count)];
			allPoints.Remove(point);
			return point;
		}
	}
	
	class Point {
		public int X;
		public int Y;
		
		public Point(int X, int Y) {
			this.X = X;
			this.Y = Y;
		}
	}
}
