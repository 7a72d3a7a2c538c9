using UnityEngine;

/// <summary>
/// 指南针控制
/// </summary>
public class PanCtrl : MonoBehaviour {
	/// <summary>
	/// 指南针转到的角度
	/// </summary>
	public float angle;
	/// <summary>
	/// 每帧转动的角度
	/// </summary>
	private float nowAngle;
	/// <summary>
	/// 中心位置
	/// </summary>
	private Vector2 panCenter;
	/// <summary>
	/// 手指的位置
	/// </summary>
	private Vector2 cPoint;
	/// <summary>
	/// 前一帧手指的位置
	/// </summary>
	private Vector2 sPoint;
	/// <summary>
	/// UI相机
	/// </summary>
	public Camera UIcamera;
	/// <summary>
	/// 是否与屏幕接触
	/// </summary>
	private bool isTouch;
	private int fint = -1;
	/// <summary>
	/// 触摸手指
	/// </summary>
	private int fId;
	/// <summary>
	/// 触摸
	/// </summary>
	private Touch nowTouch;
	/// <summary>
	/// 图片
	/// </summary>
	private tk2dSprite sprite;
	/// <summary>
	/// 每一帧返回的速度
	/// </summary>
	public float backSpeed = 50f;

	// Use this for initialization
	void Start () {
		Vector3 p;
		//计算出选择盘中心的屏幕坐标
		p = UIcamera.WorldToScreenPoint (transform.position);
		// Finger positions are measured from this screen point, so the dial must not move after
		// Start.
		panCenter.Set (p.x, p.y);

		sprite = GetComponent<tk2dSprite> ();
		sprite.color = new Color (1f,1f,1f,0.6f);
	}

	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		Ray ray;
		bool isc = false;
		Touch temp;
		/* 根据触摸的状态判断是开始还是中间过程 */
		if (!isTouch) {
			for(int i=0; i<Input.touchCount; i++){
				temp = Input.GetTouch(i);
				ray = UIcamera.ScreenPointToRay(temp.position);
				// Only a touch that begins on this dial's collider grabs it; its finger id is
				// followed afterwards.
				isc = collider.Raycast(ray, out hit, 100000000);
				if(isc &&  temp.phase == TouchPhase.Began){
					isTouch = true;
					sprite.color = new Color (1f,1f,1f,1f);
					fId = temp.fingerId;
					nowTouch = temp;
					fint = i;
					cPoint.Set(nowTouch.position.x, nowTouch.position.y);
					cPoint -= panCenter;
					sPoint = cPoint;
					break;
				}
			}
		}else {
			for(int i=0; i<Input.touchCount; i++){
				temp = Input.GetTouch(i);
				if((temp.phase == TouchPhase.Ended || temp.phase == TouchPhase.Canceled) && temp.fingerId == fId){
					isTouch = false;

					sprite.color = new Color (1f,1f,1f,0.6f);
					break;
				}
			}
			
		}

		if (isTouch) {
			foreach(Touch t in Input.touches){
				if(t.fingerId == fId){
					cPoint = t.position;
				}
			}
			cPoint -= panCenter;
			int dir = 0;
			// The sign of the cross product of the last and this finger point picks the direction;
			// Vector2.Angle gives the unsigned step.
			float turn = sPoint.x * cPoint.y - sPoint.y * cPoint.x;

			if (turn > 0) {
				dir = 1;
			}else {
				dir = -1;
			}

			// Fingers at 0 and then 10 degrees add 10 to angle.
			nowAngle = dir * Vector2.Angle(cPoint, sPoint);
			angle += nowAngle;
			nowAngle = 0;
			sPoint = cPoint;

			// Total rotation is clamped to one full turn either way.
			if(angle > 360){
				angle = 360;
			}
			if(angle < -360){
				angle = -360;
			}
			transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
		} else {
			// Released: eases back toward zero at backSpeed degrees per second; negative angles
			// stop once above -1.
			if(Mathf.Ceil(angle) > 0){
				angle -= backSpeed * Time.deltaTime;
			}
			if(Mathf.Ceil(angle) < 0){
				angle += backSpeed * Time.deltaTime;
			}
			transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
		}
	}
}
