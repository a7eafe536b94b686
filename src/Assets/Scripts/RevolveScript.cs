using UnityEngine;

public class RevolveScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(gameObject.transform.rotation.x+1, gameObject.transform.rotation.y+1, gameObject.transform.rotation.z+1));
	}
}
