using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 游戏菜单,StopMenu.
/// </summary>
public class StopMenu : MonoBehaviour {
	/// <summary>
	/// 继续游戏.
	/// </summary>
	public tk2dUIItem continueButton;				//继续游戏
	/// <summary>
	/// 转到选择关卡.
	/// </summary>
	public tk2dUIItem chooseButton;					//转到选择关卡
	/// <summary>
	/// 重置.
	/// </summary>
	public tk2dUIItem retryButton;					//重置
	/// <summary>
	/// 返回到起始界面.
	/// </summary>
	public tk2dUIItem backButton;					//返回到起始界面
	/// <summary>
	/// 菜单.
	/// </summary>
	public tk2dSprite textSprite;					//菜单
	/// <summary>
	/// 暂停按钮.
	/// </summary>
	public tk2dUIToggleButton stopButton;			//暂停按钮

	/// <summary>
	/// Added on enable and removed on disable, so hiding the menu detaches these two buttons.
	/// </summary>
	void OnEnable(){
		backButton.OnClick += GameData.LoadStartSurface;
		chooseButton.OnClick += GameData.LoadChooseLevel;
	}
	void OnDisable(){
		backButton.OnClick -= GameData.LoadStartSurface;
		chooseButton.OnClick -= GameData.LoadChooseLevel;
	}

	void Start () {
		continueButton.OnClick += ContinueGame;
		retryButton.OnClick += OnReset;
		
		// Starts collapsed and inactive; Show brings it back.
		transform.localScale = new Vector3 (0, 0, 1);
		gameObject.SetActive (false);
	}

	void Update () {
	}

	/// <summary>
	/// Clears game data before reloading the same scene.
	/// </summary>
	void OnReset() {
		GameData.Reset ();
		Application.LoadLevel (Application.loadedLevelName);
	}
	/// <summary>
	/// 显示暂停菜单
	/// </summary>
	public void Show(){
		gameObject.SetActive (true);
		transform.localScale = new Vector3 (0, 0, 1);

		// Sets isStop, which freezes LineControl's refresh.
		GameData.isStop = true;
		iTween.ScaleTo(gameObject, iTween.Hash("name","stopmenu","time",0.3,"x",1,"y",1, "EaseType", "easeOutBack"));
	}
	/// <summary>
	/// 继续游戏
	/// </summary>
	void ContinueGame() {
		
		// Resuming goes through the pause toggle rather than calling Hide here.
		stopButton.IsOn = true;


	}
	/// <summary>
	/// 隐藏暂停菜单
	/// </summary>
	public void Hide(){
		// Stops the pop-in tween so it cannot rescale the menu after hiding.
		iTween.Stop (gameObject);
		transform.localScale = new Vector3 (0, 0, 1);

		GameData.isStop = false;
		gameObject.active = false;
	}
}
