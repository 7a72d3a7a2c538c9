/*
 * Holds a prefab reference and writes a debug log line every frame.
 */
using UnityEngine;

public class LoadingWidgetInstance : MonoBehaviour {
	public GameObject loadingPlayerPrefs;
	void Start () {

	}

	void Update () {
		Debug.Log ("Update Instantiate");
	}
}
