/*
 * Runs one driving level. It wires the on-screen gas, brake, view and pause controls to the shared
 * Car, counts the level timer down in GameData, and turns steering, torque and brake state into
 * wheel-collider values every frame. Start reads Car.GetInstance() into carTarget, and every later
 * method relies on that field. Button callbacks only set motor torque or the stored brake value;
 * Update then applies brakes, lamps and engine sound from those values. Grading reads the time
 * left and thresholds from GameData, and GameWinMenu reaches it through GetInstance.
 */
using UnityEngine;

/// <summary>
/// 游戏的主逻辑
/// </summary>
public class GameMain : MonoBehaviour {

	public Car carTarget;
	
	public tk2dTextMesh Timetext;
	
	public tk2dButton gasButton;
	
	public tk2dButton breakeButton;
	
	public tk2dUIToggleButton controlModeChangeButton;

	public tk2dUIToggleButton TierodButton;
	
	public tk2dUIToggleButton changeViewButton;
	
	public tk2dUIToggleButton stopButton;
	
	public tk2dUIManager uiManager;
	
	public GameObject winMenu;
	
	public StopMenu stopMenu;
	
	public Camera fistCamera;
	
	public CameraFollow godCamera;
	
	public AudioSource bgmSound;
	
	public PanCtrl pan;
	
	public tk2dSprite screwSprite;
	
	public MPJoystick craneJoyStick;
	
	/// <summary>
	/// Start overwrites this default with 200 before the level time is computed from it.
	/// </summary>
	[HideInInspector]
	public float time = 100f;
	
	/// <summary>
	/// The three thresholds are seconds of time left. Start replaces these defaults with 100, 70
	/// and 40 and copies them to GameData, where GetGrade reads them.
	/// </summary>
	[HideInInspector]
	public int winGold = 20;
	[HideInInspector]
	public int winGilver =10;
	[HideInInspector]
	public int winCopper = 5;
	
	public bool isCraneMode = false;
	
	public GameObject truckMenu;
	public GameObject craneMenu;
	
	public GameObject loadingPlayerPrefs;
	
	/// <summary>
	/// Records that a gas press has started the engine clip, so OnGasDown calls Play only once.
	/// Update clears it when it fades the clip to silence and stops it.
	/// </summary>
	private bool isMotoSoundPlaying = false;
	
	void Awake()
	{
		// Set in Awake so that scripts calling GetInstance from their own Start, such as
		// GameWinMenu, already find this object.
		instance = this;
		if(GameData.isDebugVersioin && Application.platform == RuntimePlatform.WindowsEditor
			&& Application.loadedLevelName.Contains("Level"))
		{
			// In debug editor runs, the level number comes from the scene name after its
			// five-letter "Level" prefix, e.g. a scene named "Level12" gives currentLevel 12.
			GameData.currentLevel = int.Parse(Application.loadedLevelName.Substring(5));
		}
	}

	// Use this for initialization
	void Start () {
		this.transform.parent = null;
		carTarget = Car.GetInstance();
		
		
		
		carTarget.motoSound.mute = !GameData.isOnSound;
		// Lowers the car's centre of mass to y = -1 while keeping its x and z.
		carTarget.rigidbody.centerOfMass = new Vector3( carTarget.rigidbody.centerOfMass.x,
			-1f,carTarget.rigidbody.centerOfMass.z);
		
		// Down callbacks set torque or the brake value and up callbacks clear them; Update turns
		// these into wheel values each frame.
		gasButton.ButtonUpEvent+=OnGasUp;
		gasButton.ButtonDownEvent+=OnGasDown;
		breakeButton.ButtonUpEvent+=OnBreakUp;
		breakeButton.ButtonDownEvent+=OnBreakDown;
		
		changeViewButton.OnToggle+=ChangeView;
		
		craneMenu.SetActive(isCraneMode);
		
		stopButton.OnToggle+=StopGame;
		
		// Idle buttons are drawn at 60% alpha; the press callbacks raise them to full alpha and
		// the release callbacks restore 0.6.
		gasButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);
		breakeButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);
		TierodButton.offStateGO.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);
		TierodButton.onStateGO.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);
		
		godCamera.target = carTarget.gameObject;
		godCamera.godPoint = carTarget.godPoint;
		godCamera.changeValue = 5f;
		godCamera.isGod = true;
		
		// The follow camera is set up and enabled while the first-person camera is switched off,
		// so the level starts in the follow view.
		godCamera.SetIn();
		fistCamera = carTarget.fistCamera;
		
		godCamera.enabled = true;
		fistCamera.enabled = false;
		
		
		if(GameData.isOnBgm)
		{
			bgmSound.volume = GameData.bgmValue;
			bgmSound.loop = true;
			bgmSound.Play();
		}
		
		if(carTarget.rightLight != null)
		{
			carTarget.rightLight.enabled = false;
			carTarget.leftLight.enabled = false;
		}


		time = 200;
		winGold = 100;
		winGilver =70;
		winCopper = 40;

		
		
		GameData.winGold = winGold;
		GameData.winGilver = winGilver;
		GameData.winCopper = winCopper;
		
		GameData.Reset();
		
		GameData.loadingPlayerPrefs = loadingPlayerPrefs;
		// Level time is set after GameData.Reset(), so it replaces whatever Reset leaves in
		// gameTime. Every five levels add 50 seconds through integer division, e.g. level 7 gives
		// 200 + 50 * (6 / 5) = 250 and level 5 gives 200.
		GameData.gameTime = time + (50 * ((GameData.currentLevel-1) / 5));
		if(LoadingWidgetControl.GetInstance() != null)
		{
			LoadingWidgetControl.GetInstance().DestroyLoading();
		}
	}
	
	/// <summary>
	/// 停止游戏
	/// </summary>
	/// <param name="obj">Object.</param>
	void StopGame(tk2dUIToggleButton obj)
	{
		// Uses the toggle's state after the click: off shows the pause menu, on hides it.
		if(!stopButton.IsOn)
		{
			stopMenu.Show();
		}else
		{
			stopMenu.Hide();
		}
	}
	
	/// <summary>
	/// 改变视角
	/// </summary>
	/// <param name="obj">Object.</param>
	void ChangeView(tk2dUIToggleButton obj)
	{
		// Swaps both the camera component and its GameObject so only one of the two views is live.
		// The follow camera's enabled flag decides the direction.
		if(godCamera.enabled)
		{
			godCamera.enabled = false;
			fistCamera.enabled = true;
			fistCamera.gameObject.SetActive(true);
			godCamera.gameObject.SetActive(false);
		}else
		{
			godCamera.enabled = true;
			fistCamera.enabled = false;
			fistCamera.gameObject.SetActive(false);
			godCamera.gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// 按下“前进”|“后退”按钮回调
	/// </summary>
	/// <param name="soure">Button.</param>
	void OnGasDown(tk2dButton soure)
	{
		gasButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);;
		
		// The tie-rod toggle chooses the direction: on drives both front wheels with +maxMoto, off
		// with -maxMoto, e.g. maxMoto 50 gives -50 torque.
		int dir = 1;
		if(!TierodButton.IsOn)
		{
			dir = -1;
		}
		carTarget.wfr.motorTorque = dir * carTarget.maxMoto;
		carTarget.wfl.motorTorque = dir * carTarget.maxMoto;
		
		if(!isMotoSoundPlaying)
		{
			carTarget.motoSound.Play();
			isMotoSoundPlaying = true;
		}
	}
	
	/// <summary>
	/// 松开“前进”按钮回调
	/// </summary>
	/// <param name="soure">Button.</param>
	void OnGasUp(tk2dButton soure)
	{
		gasButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);;
		// Zero torque on the front-right wheel is what Update checks before applying the stored
		// brake value and fading the engine sound.
		carTarget.wfr.motorTorque = 0;
		carTarget.wfl.motorTorque = 0f;
	}
	
	/// <summary>
	/// 按下“刹车”按钮回调
	/// </summary>
	/// <param name="soure">Button.</param>
	void OnBreakDown(tk2dButton soure)
	{
		// 20 is the pressed-brake value; Update also treats nowCarBreakToque == 20 as the signal
		// to light both lamps.
		carTarget.nowCarBreakToque = 20;
		breakeButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);;
	}
	
	/// <summary>
	/// 松开“刹车”按钮回调
	/// </summary>
	/// <param name="soure">Button.</param>
	void OnBreakUp (tk2dButton soure)
	{
		// Releasing restores the car's own carBreakToque, which Update still applies whenever no
		// torque is set.
		carTarget.nowCarBreakToque = carTarget.carBreakToque;
		breakeButton.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0.6f);;
	}
	
	
	// Update is called once per frame
	void Update () {
		// The crane joystick is hidden once the level is lost or won, and otherwise follows the
		// pause flag.
		if(GameData.isGameOver)
		{
			bgmSound.Stop();
			craneJoyStick.gameObject.SetActive(false);
		}else if(GameData.isWin)
		{
			bgmSound.Stop();
			craneJoyStick.gameObject.SetActive(false);
		}else 
		{
			craneJoyStick.gameObject.SetActive(!GameData.isStop);
		}
		if(!isCraneMode)
		{
			// A squared speed above 10 (about 3.16 units per second) disables the mode switch
			// button, so the car must nearly stop before switching.
			if(carTarget.rigidbody.velocity.sqrMagnitude > 10f)
			{
				controlModeChangeButton.enabled = false;
			}else
			{
				controlModeChangeButton.enabled = true;
			}
		}
		// The countdown pauses while stopped, won or over. The shown value is truncated to whole
		// seconds and clamped at 0, while GameData.gameTime itself can go below zero, which
		// GameOverMenu checks.
		if(!GameData.isStop && !GameData.isWin && !GameData.isGameOver)
		{
			GameData.gameTime -= Time.deltaTime;
			int time = (int)GameData.gameTime;
			if(time < 0)
			{
				time = 0;
			}
			Timetext.text = "Time:"+time+"s";
			Timetext.Commit();
		}
		
		
		// The steering wheel angle maps linearly to steer angle with opposite sign, e.g. pan.angle
		// 90 gives -0.25 * maxSteer. On PC the Horizontal axis then overwrites this every frame.
		carTarget.wfl.steerAngle = -(pan.angle/360)*carTarget.maxSteer;
		carTarget.wfr.steerAngle = -(pan.angle/360)*carTarget.maxSteer;
		if(GameData.isPC)
		{
			carTarget.wfl.steerAngle = Input.GetAxis("Horizontal") * carTarget.maxSteer;
			carTarget.wfr.steerAngle = Input.GetAxis("Horizontal") * carTarget.maxSteer;
		}
		
		if(carTarget.leftLight != null)
		{
			// Both lamps light while braking. While the front-left wheel has positive torque, a
			// steer angle above 5 lights only the right lamp and one below -5 only the left,
			// overriding the brake result.
			if(carTarget.nowCarBreakToque == 20)
			{
				carTarget.leftLight.enabled = true;
				carTarget.rightLight.enabled = true;
			}else
			{
				carTarget.leftLight.enabled = false;
				carTarget.rightLight.enabled = false;
			}
			
			if(carTarget.wfl.motorTorque > 0)
			{
				
				if(carTarget.wfl.steerAngle > 5)
				{
					carTarget.rightLight.enabled = true;
					carTarget.leftLight.enabled = false;
				}
				
				
				if(carTarget.wfl.steerAngle < -5)
				{
					carTarget.rightLight.enabled = false;
					carTarget.leftLight.enabled = true;
				}
			}	
		}
		
		// With no torque, the stored brake value goes to all four wheels. The engine sound then
		// loses 0.01 pitch per frame down to about 0.5, and 0.01 volume per frame until the clip
		// is stopped at 0.01 or less. With torque, brakes are released and the sound climbs toward
		// pitch 0.95 and GameData.soundValue.
		if(carTarget.wfr.motorTorque == 0)
		{
			carTarget.wfl.brakeTorque = carTarget.nowCarBreakToque;
			carTarget.wfr.brakeTorque = carTarget.nowCarBreakToque;
			carTarget.wbl.brakeTorque = carTarget.nowCarBreakToque;
			carTarget.wbr.brakeTorque = carTarget.nowCarBreakToque;
			
			if(carTarget.motoSound.pitch > 0.5f )
			{
				carTarget.motoSound.pitch -= 0.01f;
			}
			
			if(carTarget.motoSound.volume > 0.01f)
			{
				carTarget.motoSound.volume -= 0.01f;
			}else
			{
				carTarget.motoSound.volume = 0;
				isMotoSoundPlaying = false;
				carTarget.motoSound.Stop();
			}
			
		}else
		{
			carTarget.wfl.brakeTorque = 0f;
			carTarget.wfr.brakeTorque = 0f;
			carTarget.wbl.brakeTorque = 0;
			carTarget.wbr.brakeTorque = 0;
			if(carTarget.motoSound.pitch < 0.95f)
			{
				carTarget.motoSound.pitch += 0.01f;
			}
			
			if(carTarget.motoSound.volume < GameData.soundValue)
			{
				carTarget.motoSound.volume += 0.01f;
			}
			
		}
	}
	#region 显示或者隐藏控制面板
	/// <summary>
	/// Shows or hides all driving controls together, including the timer text and the steering
	/// wheel.
	/// </summary>
	public void SetButtonVisibility(bool visiblity)
	{
		stopButton.gameObject.SetActive(visiblity);
		Timetext.gameObject.SetActive(visiblity);
		changeViewButton.gameObject.SetActive(visiblity);
		breakeButton.gameObject.SetActive(visiblity);
		gasButton.gameObject.SetActive(visiblity);
		pan.gameObject.SetActive(visiblity);
		TierodButton.gameObject.SetActive(visiblity);
		
	}
	#endregion
	
	/// <summary>
	/// 转换模式
	/// </summary>
	public void OnChangeDrivingMode()
	{
		// Only flips the flag and forwards it to CraneControl; ChangeControlView reads isCraneMode
		// to swap menus and cameras.
		isCraneMode = !isCraneMode;
		CraneControl.GetInstance().ChangeControl(isCraneMode);
	}
	
	/// <summary>
	/// 改变控制的UI视图
	/// </summary>
	public void ChangeControlView()
	{
		truckMenu.SetActive(!isCraneMode);
		craneMenu.SetActive(isCraneMode);
		// Crane mode freezes the car's rigidbody and hides one camera, chosen by the view toggle's
		// state. Leaving crane mode removes the constraints and shows that same camera again.
		if(isCraneMode)
		{
			carTarget.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			if(!changeViewButton.IsOn)
			{
				this.fistCamera.enabled = false;
				this.fistCamera.gameObject.SetActive(false);
				
			}else
			{
				this.godCamera.enabled = false;
				this.godCamera.gameObject.SetActive(false);
			}
		}else
		{
			carTarget.rigidbody.constraints = RigidbodyConstraints.None;
			if(!changeViewButton.IsOn)
			{
				this.fistCamera.enabled = true;
				this.fistCamera.gameObject.SetActive(true);
				
			}else
			{
				this.godCamera.enabled = true;
				this.godCamera.gameObject.SetActive(true);
			}
		}
	}
	
	
	public void SetWin()
	{
		// The isWin guard means repeated calls create only one win menu.
		if(!GameData.isWin)
		{
			GameData.isWin = true;
			
			GameObject GUICamera = GameObject.Find("tk2dUIManager");
			GameObject LevelMenu = (GameObject)Instantiate(Resources.Load("Prefab/WinMenu"));
			// The loaded win menu is parented under the object named "tk2dUIManager".
			LevelMenu.transform.parent = GUICamera.transform;
			craneJoyStick.gameObject.SetActive(false);
		}
	}
	
	public int GetGrade()
	{
		int grade = 0;
		// Compares seconds left with the thresholds: gold and silver use >=, copper uses strict >.
		// With 100/70/40, 75 s gives grade 2 and exactly 40 s gives 0.
		if(GameData.gameTime >= GameData.winGold)
		{
			grade = 3;
		}else if(GameData.gameTime >= GameData.winGilver)
		{
			grade = 2;
		}else if(GameData.gameTime > GameData.winCopper)
		{
			grade = 1;
		}else
		{
			grade = 0;
		}
		Debug.Log("left Time : " + GameData.gameTime
		          + ",  Grade : "
		          + grade);
		return grade;
	}
	
	private static GameMain instance = null;
	public static GameMain GetInstance()
	{
		return instance;
	}
	
	
}
