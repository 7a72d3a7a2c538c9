/*
 * Builds the win screen. Start reads the grade from GameMain, pops in up to three stars at 0.4
 * second steps with a rising chime for each, then scales in the four buttons and saves the grade.
 * Stars and buttons start at zero scale, and delayed iTween tweens act as timers that call Play1,
 * Play2, Play3 and ShowButton by name. Next advances GameData.currentLevel, reset reloads the
 * current scene, and back and choose go through GameData.
 */
using UnityEngine;

/// <summary>
/// 游戏胜利菜单.
/// </summary>
public class GameWinMenu : MonoBehaviour {

	
	public GameObject
		s1,
		s2,
		s3;
	
	public tk2dUIItem nextButton;
	public tk2dUIItem backButton;
	public tk2dUIItem resetButton;
	public tk2dUIItem chooseButton;
	
	/// <summary>
	/// Delay before ShowButton, equal to the last star's delay: 1.2, 0.8, 0.4 or 0 seconds for
	/// grades 3, 2, 1 and 0.
	/// </summary>
	public float showtime;
	
	public AudioSource starSound;
	public AudioSource winSound;
	
	public GameObject loadingPlayerPrefs;
	
	void OnEnable ()
	{
		chooseButton.OnClick += GameData.LoadChooseLevel;
		backButton.OnClick += GameData.LoadStartSurface;
	}
	
	void OnDisable ()
	{
		chooseButton.OnClick -= GameData.LoadChooseLevel;
		backButton.OnClick -= GameData.LoadStartSurface;
	}
	
	void LoadChooseLevel()
	{
		Application.LoadLevel("ChooseLevel");
	}
	
	void LoadStartSuiface()
	{
		Application.LoadLevel("StartSurface");
	}
	
	void SaveGrade()
	{
		int grade = GameMain.GetInstance().GetGrade();
		
		if(GameData.isDebugVersioin)
		{
			// Keeps only the best grade per level. The default -1 means nothing is recorded, so
			// even grade 0 is stored the first time, and debug builds use a separate key prefix.
			if(grade > PlayerPrefs.GetInt("DebugLevel" + GameData.currentLevel,-1))
			{
				PlayerPrefs.SetInt("DebugLevel" + GameData.currentLevel,grade);
			}
		}else
		{
			if(grade > PlayerPrefs.GetInt("Level" + GameData.currentLevel,-1))
			{
				PlayerPrefs.SetInt("Level" + GameData.currentLevel,grade);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		GameObject.Instantiate(Resources.Load("housead"));
		
		
		resetButton.OnClick+= OnReset;
		nextButton.OnClick+= OnNextLevel;
		s1.transform.localScale = new Vector3(0,0,1);
		s2.transform.localScale = new Vector3(0,0,1);
		s3.transform.localScale = new Vector3(0,0,1);
		
		nextButton.transform.localScale = new Vector3(0,0,1);
		backButton.transform.localScale = new Vector3(0,0,1);
		resetButton.transform.localScale = new Vector3(0,0,1);
		chooseButton.transform.localScale = new Vector3(0,0,1);
		
		int grade = GameMain.GetInstance().GetGrade();
		
		// Each star scales up over 0.2 seconds after its delay. A zero-length move with the same
		// delay fires the matching chime.
		if(grade == 3)
		{
			showtime = 1.2f;
			iTween.ScaleTo(s1.gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			iTween.ScaleTo(s2.gameObject,iTween.Hash(
				"delay",0.8f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			iTween.ScaleTo(s3.gameObject,iTween.Hash(
				"delay",1.2f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0,
				"oncomplete","Play1"
				));
			
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",0.8f,
				"time",0,
				"oncomplete","Play2"
				));
			
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",1.2f,
				"time",0,
				"oncomplete","Play3"
				));
		}else if(grade == 2)
		{
			showtime = 0.8f;
			iTween.ScaleTo(s1.gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			iTween.ScaleTo(s2.gameObject,iTween.Hash(
				"delay",0.8f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0,
				"oncomplete","Play1"
				));
			
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",0.8f,
				"time",0,
				"oncomplete","Play2"
				));
		}else if(grade == 1)
		{
			showtime = 0.4f;
			iTween.ScaleTo(s1.gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0.2,
				"x",1,"y",1,
				"EaseType","easeOutBack"
				));
			
			
			iTween.MoveTo(gameObject,iTween.Hash(
				"delay",0.4f,
				"time",0,
				"oncomplete","Play1"
				));
		}else
		{
			showtime = 0f;
		}
		// This tween only serves as a delayed call to ShowButton once the last star has started.
		iTween.ScaleTo(gameObject,iTween.Hash(
			"delay",showtime,
			"oncomplete","ShowButton" 
		));
		
		// Saving runs in Start, so the grade is stored as soon as the menu appears, before any
		// button is pressed.
		SaveGrade();
	}
	
	public void ShowButton()
	{
		iTween.ScaleTo(nextButton.gameObject,iTween.Hash(
			"time",0.2,
			"x",1,"y",1,
			"EaseType","easeOutBack"
			));
		iTween.ScaleTo(resetButton.gameObject,iTween.Hash(
			"time",0.2,
			"x",1,"y",1,
			"EaseType","easeOutBack"
			));
		
		iTween.ScaleTo(backButton.gameObject,iTween.Hash(
			"time",0.2,
			"x",1,"y",1,
			"EaseType","easeOutBack"
			));
		iTween.ScaleTo(chooseButton.gameObject,iTween.Hash(
			"time",0.2,
			"x",1,"y",1,
			"EaseType","easeOutBack"
			));
		
		// The win jingle uses the music volume and plays only when music is on.
		if(GameData.isOnBgm)
		{
			winSound.volume = GameData.bgmValue;
			winSound.Play();
		}
	}
	
	public void OnNextLevel()
	{
		GameData.currentLevel ++ ;
		// Past the last level, the choose-level screen loads instead of another level.
		if(GameData.currentLevel > GameData.totalLevel)
		{
			GameData.LoadChooseLevel();
			return;
		}
		GameData.InstantiateLoading();
		StartCoroutine(GameData.WaitAndLoadLevel(1f));
	}
	
	public void Play1()
	{
		if(GameData.isOnSound)
		{
			// Play1, Play2 and Play3 share one source at pitches 1, 1.2 and 1.6. Stopping first
			// restarts the clip for each star.
			starSound.pitch = 1f;
			starSound.volume = GameData.soundValue;
			starSound.Stop();
			starSound.Play();
		}
	}
	
	public void Play2()
	{
		if(GameData.isOnSound)
		{
			starSound.pitch = 1.2f;
			starSound.volume = GameData.soundValue;
			starSound.Stop();
			starSound.Play();
		}
	}
	
	public void Play3()
	{
		if(GameData.isOnSound)
		{
			starSound.pitch = 1.6f;
			starSound.volume = GameData.soundValue;
			starSound.Stop();
			starSound.Play();
		}
	}
	
	private void OnReset()
	{
		// GameData is reset and the current scene reloaded directly, while the next-level path
		// goes through the loading screen.
		GameData.Reset();
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
