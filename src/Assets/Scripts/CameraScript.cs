/*
 * Widens the orthographic view by 0.02 each frame until both marker objects are being rendered,
 * then stops checking for the rest of the scene.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
	public GameObject leftMarker;
	public GameObject topMarker;
	
	private Camera camera;
	private bool visibilityCheck = true;

	void Start () {
		camera = GetComponent<Camera>();
	}
	
	void Update () {
		if(visibilityCheck) {
			if(!leftMarker.GetComponent<Renderer>().isVisible || !topMarker.GetComponent<Renderer>().isVisible) {
				camera.orthographicSize += 0.02f;
			}
			else visibilityCheck = false;
		}
	}
}
