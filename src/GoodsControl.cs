using UnityEngine;

/// <summary>
/// 货物的逻辑脚本
/// </summary>
public class GoodsControl : MonoBehaviour {
	
	/// <summary>
	/// 是否在卸货区
	/// </summary>
	public bool	inUnloadArea;
	
	/// <summary>
	/// 是否掉落
	/// </summary>
	public bool drop;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	 void OnCollisionEnter(Collision collision) 
	{
		if(collision.gameObject.name == "Terrain")
		{
			drop = true;
		}else if(
			(collision.gameObject.name.Contains("Rock") ) 
			)
		{
			GoodsControl gc = collision.gameObject.GetComponent<GoodsControl>();
			if(gc.drop)
			{
				drop = true;
			}
			
			if(gc.inUnloadArea)
			{
				inUnloadArea = true;
			}
		}
		
		
	}
}
