/*
 * Keeps settings across scene loads: a sound flag on this object, which survives loading, and a
 * ball count that starts at 1 and rises by one per win up to 15.
 */
using UnityEngine;

public class SharedDataScript : MonoBehaviour {
	/// <summary>
	/// Static, so one value is shared by every instance and carries from one round to the next.
	/// </summary>
	private static int BALL_COUNT = 1;
	private bool playSound = true;
	
	void Start () {
		DontDestroyOnLoad(this);
	}
	
	void Update () {
	
	}
	
	public void soundOn() {
		playSound = true;
	}
	public void soundOff() {
		playSound = false;
	}
	public bool canPlaySound() {
		return playSound;
	}
	
	public void increaseBallCount() {
		BALL_COUNT++;
		if(BALL_COUNT > 15) BALL_COUNT = 15;
	}
	public int ballCount() {
		return BALL_COUNT;
	}
}
