/*
 * Runs the start screen. It loads saved sound and music settings into GameData, wires the menu
 * buttons, slides a settings panel in and out with iTween, and moves the on/off switch knobs with
 * HOTween. Escape closes the settings panel if it is open and otherwise quits. Each toggle flips
 * its GameData flag, moves its knob and saves 1 or 0 to PlayerPrefs. Music changes also mute or
 * unmute the main camera's audio.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StartSurfaceControl : MonoBehaviour {
	public tk2dUIItem b_StartGame;
	public tk2dUIItem b_Setting;
	public tk2dUIItem b_Help;

	[HideInInspector]
	public float scaleSpeed = 0.005f;	//缩放速度
	[HideInInspector]
	public bool isUp = false;			//是否放大中
	[HideInInspector]
	public Vector3 scaleVector;			//缩放向量
	
	bool inShowSetting;
	
	public GameObject loadingPlayerPrefs;

	public GameObject menuGameObject;		//按钮界面
	public GameObject settingGameObject;	//设置面板

	public tk2dUIItem sound;
	public tk2dUIItem Bgm;
	public tk2dUIItem back;
	public float m_time = 0.5f;
	
	public Hashtable showSettingParam;
	public Hashtable hideSettingParam;
	void Awake(){

	}
	void Start () {
		// ReadPlayerPrefs must run before SetPointer, because the knob positions come from the
		// GameData flags it sets.
		GameData.loadingPlayerPrefs = loadingPlayerPrefs;
		ReadPlayerPrefs ();

		// Places each knob once: true for the sound switch, false for the music switch.
		SetPointer (true);
		SetPointer (false);


		iTween.Init (menuGameObject);
		iTween.Init (settingGameObject);
		float time = 0.5f;
		// Both hashes use the tween name settingGameObject, so StopByName can cancel either one.
		// The panel is shown at x -1.02 and hidden at x -3, each move taking 0.5 seconds.
		showSettingParam = iTween.Hash ("name", "settingGameObject", "position", new Vector3 (-1.02f, 0.32f, 7), "time", time, "easetype", iTween.EaseType.easeOutExpo);
			
		hideSettingParam = iTween.Hash ("name", "settingGameObject", "position", new Vector3 (-3, 0.32f, 7), "time", time);


		if (GameData.isOnBgm) {
			Camera.main.audio.Play ();	
		}
	}

	void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			
			if(inShowSetting){
				HideSetting();
			}else{
				Application.Quit();
			}
			
		}
		// scaleVector grows by scaleSpeed each frame up to 1.2, then shrinks to 0.9, and repeats.
		// It starts at zero, so the first frame flips isUp and the first climb runs from 0. At
		// 0.005 per frame, each later swing takes 60 frames.
		if (isUp) {
			
			if (scaleVector.x < 1.2f) {
				scaleVector += Vector3.one * scaleSpeed;
			}else {
				isUp = false;
			}
				
		}else {

			if (scaleVector.x > 0.9f) {
				scaleVector -= Vector3.one * scaleSpeed;
			}else {
				isUp = true;
			}
		}

	}
		
	/// <summary>
	/// Connects button clicks to their handlers each time this component is enabled.
	/// </summary>
	void OnEnable(){
		//按钮响应
		b_StartGame.OnClick += StartGame;
		b_Setting.OnClick += Setting;
		b_Help.OnClick += OnHelp;
		back.OnClick += HideSetting;
		sound.OnClick += SetSoundState;
		Bgm.OnClick += SetBGMState;
	}

	void StartGame(){
		StartCoroutine(WaitAndLoadChooseLevel(0));
	}

	/// <summary>
	/// Waits sec seconds, then loads the ChooseLevel scene. StartGame passes 0.
	/// </summary>
	public IEnumerator WaitAndLoadChooseLevel(float sec){
		yield return new WaitForSeconds(sec);
		Application.LoadLevel ("ChooseLevel");
	}

	void Setting(){
		inShowSetting = true;
		// Cancels any panel tween still running so a quick show then hide does not leave two moves
		// competing.
		if (settingGameObject.GetComponent<iTween> () != null) {
			iTween.StopByName(settingGameObject,"settingGameObject");
		}	
		iTween.MoveTo (settingGameObject, showSettingParam);
		
		Debug.Log ("Setting");
	}

	void HideSetting(){
		inShowSetting = false;
		if (settingGameObject.GetComponent<iTween> () != null) {
			iTween.StopByName(settingGameObject,"settingGameObject");
		}	
		iTween.MoveTo (settingGameObject, hideSettingParam);
	}

	//帮助
	void OnHelp(){
		Debug.Log("Help");
		Application.LoadLevel ("Help");
	}
	//退出
	void Quit(){
		Debug.Log("Quit");
		Application.Quit();
	}
	void ReadPlayerPrefs(){
		// isPC is only cleared here, on Android. Other platforms keep their existing value.
		if (Application.platform == RuntimePlatform.Android) {
			GameData.isPC = false;
		}

		#region sound
		// Missing keys default to 1, so a first run starts with sound and music on. Any positive
		// stored value counts as on.
		GameData.soundValue = PlayerPrefs.GetFloat ("SoundValue", 1);
		if (GameData.soundValue > 0) {
			GameData.isOnSound	= true;
		}else {
			GameData.isOnSound	= false;
		}
		#endregion
		#region bgm
		GameData.bgmValue = PlayerPrefs.GetFloat ("BgmValue", 1);
		if (GameData.bgmValue > 0) {
			GameData.isOnBgm	= true;
		}else {
			GameData.isOnBgm	= false;
		}

		Camera.main.audio.mute = !GameData.isOnBgm;
		Camera.main.audio.volume = GameData.bgmValue;

		#endregion
	}

	/// <summary>
	/// true moves the sound knob and false the music knob: to x -0.14 when on or 0.155 when off,
	/// over m_time seconds, after HOTween.Kill is called on that knob's GameObject. The music
	/// branch also reapplies mute and volume.
	/// </summary>
	void SetPointer(bool isSound){
		if (isSound) {
			HOTween.Kill(sound.gameObject);
			if (GameData.isOnSound) {
				HOTween.To (sound.gameObject.transform,m_time,new TweenParms ().Prop ("localPosition",new Vector3 (-0.14f, 0, 0)).Ease (EaseType.Linear));
			}else {
				HOTween.To (sound.gameObject.transform,m_time,new TweenParms ().Prop ("localPosition",new Vector3 (0.155f, 0, 0)).Ease (EaseType.Linear));
			}
		}else {
			HOTween.Kill(Bgm.gameObject);
			if (GameData.isOnBgm) {
				HOTween.To (Bgm.gameObject.transform,m_time,new TweenParms ().Prop ("localPosition",new Vector3 (-0.14f, 0, 0)).Ease (EaseType.Linear));
			}else {
				HOTween.To (Bgm.gameObject.transform,m_time,new TweenParms ().Prop ("localPosition",new Vector3 (0.155f, 0, 0)).Ease (EaseType.Linear));
			}
			
			Camera.main.audio.mute = !GameData.isOnBgm;
			Camera.main.audio.volume = GameData.bgmValue;
		}

	}

	/// <summary>
	/// 保存背景音乐与否
	/// </summary>
	void SaveBgmSetting(){
		// Only 1 or 0 is stored, so a fractional volume read at startup becomes 1 once music is
		// toggled on and saved.
		if (GameData.isOnBgm) {
			GameData.bgmValue = 1;
			PlayerPrefs.SetFloat("BgmValue",GameData.bgmValue);
		}else {
			GameData.bgmValue = 0;
			PlayerPrefs.SetFloat("BgmValue",GameData.bgmValue);
		}

	}
	/// <summary>
	/// 保存声音与否
	/// </summary>
	void SaveSoundSetting(){
		if (GameData.isOnSound) {
			GameData.soundValue = 1;
			PlayerPrefs.SetFloat("SoundValue",GameData.soundValue);
		}else {
			GameData.soundValue = 0;
			PlayerPrefs.SetFloat("SoundValue",GameData.soundValue);
		}
	}
	/// <summary>
	/// 音效展示
	/// </summary>
	void SetSoundState(){
		// GameData.SetSound updates the flag, and SaveSoundSetting then stores the new value.
		GameData.SetSound (!GameData.isOnSound);
		SetPointer (true);
		SaveSoundSetting ();
	}
	/// <summary>
	/// 音乐展示
	/// </summary>
	void SetBGMState(){
		// The flag is flipped before saving, so SetPointer then applies the bgmValue just written,
		// 1 or 0, as the camera volume.
		GameData.isOnBgm = !GameData.isOnBgm;
		Camera.main.audio.mute = !GameData.isOnBgm;
		SaveBgmSetting ();
		SetPointer (false);
	}
}
