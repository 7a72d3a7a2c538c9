using UnityEngine;

/// <summary>
/// 加载关卡器,AddtiveLevel.
/// </summary>
/// <remarks>
/// 把所有关卡都命名为Level[0..n].
/// 用静态变量currentLevel定位要加载的关卡.
/// </remarks>
public class Loader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Adds the level to the current scene; currentLevel 3 loads the scene "Level3".
		Application.LoadLevelAdditive("Level" + GameData.currentLevel);
	}
}
