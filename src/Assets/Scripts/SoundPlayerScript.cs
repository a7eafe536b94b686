/*
 * Plays looping background music and one-shot clips through this object's AudioSource, each only
 * while the shared sound flag is on. Goal and un-goal sounds share a frame counter that Update
 * raises to at most 100. Either sound plays only when more than 30 frames have passed since the
 * last one, and playing resets the counter.
 */
using UnityEngine;

public class SoundPlayerScript : MonoBehaviour {
	public AudioClip bgMusic;
	public AudioClip goalAudio;
	public AudioClip ungoalAudio;
	public AudioClip gameWonAudio;
	
	private SharedDataScript sharedDataScript;
	/// <summary>
	/// Starts at 0, so goal sounds in roughly the first 30 frames after loading are suppressed.
	/// </summary>
	private int goalSoundsPlayedFrameCount;

	void Start () {
		GameObject sharedDataObj = GameObject.Find("SharedDataObject");
		sharedDataScript = sharedDataObj.GetComponent<SharedDataScript>();
		
		playBgMusic();
	}
	
	void Update () {
		// Capped at 100 so the counter stays bounded during long play.
		if(goalSoundsPlayedFrameCount < 100) goalSoundsPlayedFrameCount++;
	}
	
	public void playBgMusic() {
		if(sharedDataScript.canPlaySound()) {
			// Stopping before swapping the clip restarts the music from the beginning.
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().clip = bgMusic;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
	}
	
	public void playGameWon() {
		playSound(gameWonAudio);
	}
	public void playGoal() {
		if(goalSoundsPlayedFrameCount > 30) {
			goalSoundsPlayedFrameCount = 0;
			playSound(goalAudio);
		}
	}
	public void playUnGoal() {
		if(goalSoundsPlayedFrameCount > 30) {
			goalSoundsPlayedFrameCount = 0;
			playSound(ungoalAudio);
		}
	}
	
	private void playSound(AudioClip audioClip) {
		if(sharedDataScript.canPlaySound()) {
			GetComponent<AudioSource>().PlayOneShot(audioClip);
		}
	}
}
