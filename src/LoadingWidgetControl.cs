/*
 * Keeps a loading widget across scene loads and exposes it through a static instance. Its Awake
 * destroys the objects named housead and moregames, and its OnDestroy asks AdsHandler to load an
 * ad.
 */
using UnityEngine;

public class LoadingWidgetControl : MonoBehaviour {
	static LoadingWidgetControl instance = null;
	public static LoadingWidgetControl GetInstance(){
		return instance;
	}

	void Awake(){
		Destroy(GameObject.Find ("housead"));
		Destroy(GameObject.Find ("moregames"));

		DontDestroyOnLoad(this.gameObject);
		// Each new widget overwrites instance, and GetInstance returns null before any Awake has
		// run.
		instance = this;
	}

	void OnDestroy(){
		AdsHandler.Instance.LoadAd ();
	}
	public void DestroyLoading(){
		Destroy (this.gameObject);

	}
}
