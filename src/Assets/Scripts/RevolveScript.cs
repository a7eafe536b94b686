using UnityEngine;

public class RevolveScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Adds 1° per axis every frame, so the spin speed depends on the frame rate.
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(gameObject.transform.rotation.eulerAngles.x+1, gameObject.transform.rotation.eulerAngles.y+1, gameObject.transform.rotation.eulerAngles.z+1));
	}
}
