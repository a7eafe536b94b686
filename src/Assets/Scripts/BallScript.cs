/*
 * Moves a ball by a fixed step when told to, and puts it back if that step runs into another ball.
 * It also reports entering and leaving a goal trigger to the main game script and the sound
 * player. Its velocity is cleared every frame, so only these direct position changes move it.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {
	public GameObject glow_prefab;
	
	private float x;
	private float y;
	/// <summary>
	/// Step size in world units for each move call; callers repeat the call every frame a key or
	/// button is held.
	/// </summary>
	private float MOVE_VAL = 0.05f;
	private Vector3 previousPosition;
	private bool underCollision;
	private bool keyDown;
	
	private MainGameScript mainGameScript;
	private SoundPlayerScript soundPlayerScript;
	private GameObject glow;
	
	void Start () {
		GameObject mainGameObject = GameObject.FindWithTag("main_tag");
		mainGameScript = mainGameObject.GetComponent<MainGameScript>();
		
		GameObject soundPlayerObj = GameObject.Find("SoundPlayer");
		soundPlayerScript = soundPlayerObj.GetComponent<SoundPlayerScript>();
	}
	
	void Update () {
		// Cleared each frame so collision responses never leave the ball drifting; movement comes
		// only from move.
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	public void moveLeft() {
		x = -MOVE_VAL;
		y = 0;
		move(x, y);
	}
	
	public void moveRight() {
		x = MOVE_VAL;
		y = 0;
		move(x, y);
	}
	
	public void moveUp() {
		x = 0;
		y = MOVE_VAL;
		move(x, y);
	}
	
	public void moveDown() {
		x = 0;
		y = -MOVE_VAL;
		move(x, y);
	}
	
	private void move(float x, float y) {
		Vector3 currentPosition = transform.position;
		// Saved so OnCollisionEnter can undo this step. Example: moveLeft from (2,0) goes to
		// (1.95,0), and touching a ball returns it to (2,0).
		previousPosition = currentPosition;
		Vector3 newPosition = new Vector3(currentPosition.x + x, currentPosition.y + y, currentPosition.z);
		transform.position = newPosition;
		underCollision = false;
	}
	
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag.Equals("ball_tag")) {
			transform.position = previousPosition;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag.Equals("goal_tag")) {
			soundPlayerScript.playGoal();
			// The ball ID is this component's instance ID, which matches the keys MainGameScript
			// puts in ballsIdMap.
			mainGameScript.OnGoal(GetInstanceID(), other.gameObject.GetInstanceID());
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.gameObject.tag.Equals("goal_tag")) {
			soundPlayerScript.playUnGoal();
			mainGameScript.OffGoal(GetInstanceID(), other.gameObject.GetInstanceID());
		}
	}
}
