using UnityEngine;

public class Out : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hides this object's renderer at start; the object itself stays active.
		gameObject.renderer.enabled=false;
	}
}
