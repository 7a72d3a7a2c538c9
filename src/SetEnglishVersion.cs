using UnityEngine;

/// <summary>
/// 国际版、中国版本
/// </summary>
public class SetEnglishVersion : MonoBehaviour {
	/// <summary>
	/// Both Unity callbacks are empty; attaching this component changes nothing at runtime.
	/// </summary>
	private tk2dSprite sprite;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
