/*
 * Loads the "main" scene when a left click raycasts onto an object named "startButton"; any other
 * click is ignored.
 */
using UnityEngine;

public class InstructionsScript : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.transform != null) {
				switch (hit.transform.gameObject.name) {
					case "startButton": Application.LoadLevel("main"); break;
				}
			}
		}
	}
}
