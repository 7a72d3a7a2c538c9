using UnityEngine;
using System.Collections;


/// <summary>
/// Start surface button control.
/// </summary>
public class StartSurfaceButtonControl : MonoBehaviour {
	//图片
	public tk2dSprite t_Pic;
	//要移动的图块
	public tk2dSprite t_txt;
	//动画
	public tk2dSpriteAnimator animator;

	public float deltaTime = 1f;


	//开启时执行，初始化工作
	void Start () {

		//初始隐藏图片
		HidePic ();
	}

	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// 隐藏图片
	/// </summary>
	public void HidePic(){

		//暂停动画
		this.animator.GetComponent<tk2dSpriteAnimator>().Stop();

		//设置要动态放大的图块大小为0
		t_Pic.transform.localScale = new Vector3(0, 0, 0);
		// Scale zero hides both sprites until ShowPic restores them.
		t_txt.transform.localScale = new Vector3(0, 0, 0);
	}

	//展示
	/// <summary>
	/// 打开箱子.
	/// if not send arg ,it can be binde in UI.
	/// </summary>
	/// <returns>动画时间.</returns>
	/// <param name="time">Time.</param>
	public float OpenBox(float time = 1){
		// The default lets a UI event call this with no argument; the same duration is returned to
		// the caller.
		this.deltaTime = time;
		//开启动画
		this.animator.GetComponent<tk2dSpriteAnimator>().Play("Open");
		//开启图片展示定时器
		StartCoroutine(ShowPic(deltaTime));
		return this.deltaTime;
	}


	/// <summary>
	/// Waits half the time, then both tweens run the full time; a time of 1 finishes at 1.5
	/// seconds.
	/// </summary>
	IEnumerator ShowPic(float sec){

		//定时
		yield return new WaitForSeconds(sec*0.5f);
		//设置要移动的图块大小为1
		t_txt.transform.localScale = new Vector3(1, 1, 1);
		//通过iTween使其从上方0.08处移动回原位
		iTween.MoveFrom(t_txt.gameObject,new Vector3( t_txt.transform.position.x, t_txt.transform.position.y + 0.08f, t_txt.transform.position.z),sec);

		//设置要动态放大的图块大小为1
		t_Pic.transform.localScale = new Vector3(1, 1, 1);

		// The scale must be set first; ScaleFrom animates from zero back to the scale just
		// assigned.
		iTween.ScaleFrom(t_Pic.gameObject,new Vector3( 0, 0, 0),sec);
	}
}
