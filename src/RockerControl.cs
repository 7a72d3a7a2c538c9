/*
 * Mirrors two on-screen joysticks onto 3D rocker models and drives crane loading from them. Each
 * frame, the stick tilts rocker by up to rockerRotationLimit degrees on each axis. The disc stick
 * tilts rocker2 and, when pushed up or down, calls crane.OnLoadButtonClick to pick up or put down
 * cargo. The catch and release buttons do the same in crane mode and snap rocker2 to the limit,
 * and releasing a button recenters it.
 */
using UnityEngine;

/// <summary>
/// PC版操作轮盘控制
/// </summary>
public class RockerControl : MonoBehaviour {
	/// <summary>
	/// 移动的平面
	/// </summary>
	public GameObject plane;
	/// <summary>
	/// 平面的位置
	/// </summary>
	public GameObject cubePosition;
	/// <summary>
	/// 摇杆容忍程度，小于多少不算
	/// </summary>
	public int rockerRotationLimit ;
	
	public MPJoystick stick;
	public Vector3 rockerRotation;
	public GameObject rocker;
	
	public GameObject plane2;
	public GameObject cubePosition2;
	public GameObject rocker2;
	
	public MPJoystick discStick;
	
	public tk2dUIItem catchButton;
	public tk2dUIItem releaseButton;

	public CraneControl crane;

	// Use this for initialization
	void Start () {
		// The crane comes from CraneControl's static instance, which replaces any value set in the
		// Inspector. It must exist by now, because Update reads crane.disc.
		this.crane = CraneControl.GetInstance ();
		rockerRotation = Vector3.zero;

		discStick.gameObject.SetActive (true);
		catchButton.gameObject.SetActive (false);
		releaseButton.gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// **手臂**
		plane.transform.position = cubePosition.transform.position;

		// **摇杆**
		rockerRotation.y = -stick.position.x * rockerRotationLimit;
		// For example, with a limit of 30, a stick at (0.5, 1) gives an x rotation of 30 and a y
		// rotation of -15.
		rockerRotation.x = stick.position.y * rockerRotationLimit;
		rocker.transform.localRotation = Quaternion.Euler(rockerRotation);
		
		// **圆盘**
		rocker2.transform.localRotation = Quaternion.Euler(new Vector3(rockerRotationLimit * discStick.position.y , 0, 0));
		
		plane2.transform.position = cubePosition2.transform.position;
		// Any push past 0.001 counts. Pushing up picks up cargo only when both the disc slot and
		// the claw are empty. Pushing down requires both to hold cargo. Neither acts while the
		// disc is moving.
		if (discStick.position.y > 0 && Mathf.Abs (discStick.position.y) > 0.001f)
		{
			if(crane.disc.currentCargo == null && crane.loadedCargo == null && !crane.inMovingDisc)//当前放置点没有货物，并且夹爪里没有货物
			{
				crane.OnLoadButtonClick();
				plane2.transform.position = cubePosition2.transform.position;
			}
		}
		else if(discStick.position.y < 0 && Mathf.Abs (discStick.position.y) > 0.001f)
		{
			if(crane.disc.currentCargo != null && crane.loadedCargo != null && !crane.inMovingDisc)//当前放置点有货物，并且夹爪里面有货物
			{
				crane.OnLoadButtonClick ();
				plane2.transform.position = cubePosition2.transform.position;
			}
		}
	}
	/// <summary>
	/// Ignored unless GameMain is in crane mode. The cargo conditions match the disc stick's, and
	/// rocker2 is then held at +limit or -limit until OnButtonUp.
	/// </summary>
	public void OnButtonDown(tk2dUIItem btn){
		if (!GameMain.GetInstance ().isCraneMode) {
			return;		//不正确模式，返回
		}
		if (btn == catchButton) {
			if(crane.disc.currentCargo == null && crane.loadedCargo == null && !crane.inMovingDisc)//捡起
			{
				crane.OnLoadButtonClick();
				rocker2.transform.localRotation = Quaternion.Euler(new Vector3(rockerRotationLimit, 0, 0));
				plane2.transform.position = cubePosition2.transform.position;
			}
		}
		else if(btn == releaseButton){
			if(crane.disc.currentCargo != null && crane.loadedCargo != null && !crane.inMovingDisc)//放下
			{
				crane.OnLoadButtonClick ();
				rocker2.transform.localRotation = Quaternion.Euler(new Vector3(-rockerRotationLimit, 0, 0));
				plane2.transform.position = cubePosition2.transform.position;
			}
		}
	}
	/// <summary>
	/// Runs for either button and recenters rocker2 whatever the mode.
	/// </summary>
	public void OnButtonUp(tk2dUIItem btn){
		rocker2.transform.localRotation = Quaternion.Euler(Vector3.zero);
		plane2.transform.position = cubePosition2.transform.position;
	}
}
