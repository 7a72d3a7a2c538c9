using UnityEngine;

public class CameraConfig : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Forces roughly a 5:3 aspect whatever the screen shape.
        this.camera.aspect = 1.6666f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
