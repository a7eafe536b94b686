/*
 * Runs the main menu. On start it turns sound on in the persistent shared data and shows the "on"
 * indicator. A left-click raycast then opens the instructions scene or switches sound on or off,
 * keeping one of the two indicator objects active.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	public GameObject menuSoundOn;
	public GameObject menuSoundOff;
	
	private SharedDataScript sharedDataScript;

	void Start () {
		GameObject sharedDataObj = GameObject.Find("SharedDataObject");
		sharedDataScript = sharedDataObj.GetComponent<SharedDataScript>();
		
		//sound is on by default
		sharedDataScript.soundOn();
		menuSoundOn.active = true;
		menuSoundOff.active = false;
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.transform != null) {
				switch (hit.transform.gameObject.name) {
					case "playButton": Application.LoadLevel("instructions"); break;
					// Each sound button sets the shared flag first, then swaps which indicator
					// object is active.
					case "onButton": sharedDataScript.soundOn(); menuSoundOn.active = true; menuSoundOff.active = false; break;
					case "offButton": sharedDataScript.soundOff(); menuSoundOff.active = true; menuSoundOn.active = false; break;
				}
			}
		}
	}
}
