/*
 * Each frame, stretches a track between the first two points. It centers the track on their
 * midpoint at its own height, sets its length to their distance minus 8 and tiles the texture
 * along that length.
 */
using UnityEngine;

/// <summary>
/// 卡车移动的轨道
/// </summary>
public class RoadControl : MonoBehaviour {

	public GameObject[] points;

	public Vector3 targetPosition;
	// Use this for initialization
	void Start () {
		if (points.Length > 0) {
			for(int i = 0;i<points.Length;i++){
				if(points[i].renderer != null){
					points[i].renderer.enabled = false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		FreshPosition ();
	}

	/// <summary>
	/// 更新轨道位置
	/// </summary>
	public void FreshPosition(){
		// points must hold at least two entries, and only indexes 0 and 1 are read.
		targetPosition = (points[0].transform.position + points[1].transform.position) / 2;
		targetPosition.y = transform.position.y;
		transform.position = targetPosition;
		
		targetPosition = Vector3.one * 8;	
		// For example, points 28 apart give a Z scale of 20 and a vertical texture tiling of 2.
		targetPosition.z = Mathf.Abs(Vector3.Distance(points[0].transform.position, points[1].transform.position)) - 8;	//设定轨道长度
		transform.localScale = targetPosition;
		
		renderer.material.mainTextureScale = new Vector2(1,targetPosition.z / 10);
	}
}
