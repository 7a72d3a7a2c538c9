/*
 * Shows the lose menu once, when another script sets GameData.isGameOver or when the level timer
 * runs out. Showing scales the panel up from zero and pauses play through GameData.isStop. The
 * back and choose buttons are bound only while the menu is enabled, and retry shows the loading
 * screen and reloads after one second.
 */
using UnityEngine;

/// <summary>
/// 输赢菜单.
/// </summary>
public class GameOverMenu : MonoBehaviour {

	public tk2dUIItem chooseButton;
	public tk2dUIItem retryButton;
	public tk2dUIItem backButton;

	public tk2dSprite textSprit;

	public AudioSource gameOverSound;
	
	public bool isOn = false;
	
	void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps the static handlers from
		// stacking when the menu is re-enabled.
		backButton.OnClick += GameData.LoadStartSurface;
		chooseButton.OnClick += GameData.LoadChooseLevel;
	}
	
	void OnDisable ()
	{
		backButton.OnClick -= GameData.LoadStartSurface;
		chooseButton.OnClick -= GameData.LoadChooseLevel;
	}

	// Use this for initialization
	void Start () {
		transform.localScale =new Vector3(0f,0f,1f);
		retryButton.OnClick += OnReSet;
	}
	
	private void OnReSet()
	{
		GameData.InstantiateLoading();
		StartCoroutine(GameData.WaitAndLoadLevel(1f));
	}
	
	// Update is called once per frame
	void Update () {
		
		// isOn makes the panel show only once. The 0.5 second iTween move acts as a timer that
		// calls PlayGameOverSound through its oncomplete name.
		if(GameData.isGameOver && !isOn)
		{
			Show();
			isOn = true;
			
			if(GameData.isOnBgm)
			{
				iTween.MoveTo(gameObject,iTween.Hash(
					"name","playGameOverSound",
					"time",0.5,
					"oncomplete","PlayGameOverSound"
					));
			}
		}
		
		
		// A timer at or below zero also ends the game, and this is where isGameOver is set for
		// that case.
		if(GameData.gameTime <= 0f && !isOn)
		{
			Show();
			isOn = true;
			
			GameData.isGameOver = true;
			Debug.Log("GameOver : Time Over");
			
			if(GameData.isOnBgm)
			{
				iTween.MoveTo(gameObject,iTween.Hash(
					"name","playGameOverSound",
					"time",0.5,
					"oncomplete","PlayGameOverSound"
					));
			}
		}
	}
	
	public void PlayGameOverSound()
	{
		gameOverSound.volume = GameData.bgmValue;
		gameOverSound.loop = false;
		gameOverSound.Play();
	}
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		GameObject.Instantiate(Resources.Load("housead"));
		
		transform.localScale =new Vector3(0f,0f,1f);
		GameData.isStop = true;
		iTween.ScaleTo(gameObject,iTween.Hash(
			"name","gameovermenu",
			"time",0.5,
			"x",1,"y",1,
			"EaseType","easeOutBack"
			));
	}
	
	public void Hide()
	{
		iTween.StopByName("gameovermenu");
		
		transform.localScale =new Vector3(0f,0f,1f);
		GameData.isStop = false;
	}
}
