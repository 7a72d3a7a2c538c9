/*
 * Starts an asynchronous load of the scene named by the static changeSceneName and shows its
 * progress, from 0 to 1, in a text mesh each frame.
 */
using System.Collections;
using UnityEngine;

public class changeScene : MonoBehaviour {
	public static string changeSceneName = "sad";

	private AsyncOperation async;

	public tk2dTextMesh text; 
	void Start() {
		StartCoroutine(loadScene());
	} 



	IEnumerator loadScene() {
		async = Application.LoadLevelAsync(changeSceneName);

		yield return async;
	} 
	void Update() {
		text.text = "" + async.progress;
		text.Commit();
	}
}
