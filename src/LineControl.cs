/*
 * Stretches this object between two transforms like a limb. Start hides both end markers'
 * renderers. Unless the game is won, stopped or over, each frame centers it on their midpoint,
 * sets its Y scale to half their distance and points its up axis from point2 toward point1.
 */
using UnityEngine;

/// <summary>
/// 手臂控制脚本
/// </summary>
public class LineControl : MonoBehaviour {

	/// <summary>
	/// 起始点
	/// </summary>
	public Transform point1;
	/// <summary>
	/// 结束点
	/// </summary>
	public Transform point2;

	/// <summary>
	/// 位置，缩放
	/// </summary>
	Vector3 positionVector, scaleVector;

	void Start(){
		if (point1.gameObject.renderer != null) {
			point1.gameObject.renderer.enabled = false;
		}
		else {
			// If either end marker has no renderer, the component disables itself, so Update never
			// runs.
			enabled = false;
		}

		if (point2.gameObject.renderer != null) {
			point2.gameObject.renderer.enabled = false;
		}else {
			enabled = false;
		}
	}

	void Update () {
		if (GameData.isWin || GameData.isStop || GameData.isGameOver) {
			return;
		}
		Refresh ();
	}
	/// <summary>
	/// 刷新手臂长度比例
	/// </summary>
	public void Refresh(){
		positionVector = (point1.position + point2.position) / 2;

		scaleVector.x = 0.04f;
		scaleVector.z = 0.04f;
		// For example, end points 3 units apart give a Y scale of 1.5, while X and Z stay at 0.04.
		scaleVector.y = (point1.position - point2.position).magnitude/2;

		transform.position = positionVector;
		transform.localScale = scaleVector;
		transform.up = (point1.position - point2.position).normalized;
	}
}
