/*
 * Once SetIn has been called and isGod is set, each LateUpdate keeps the camera at godPoint's
 * height, within changeValue of it on x and z, and aims it at the target. If a solid collider lies
 * between that spot and the target, the camera moves to the blocking point. Blockers that belong
 * to the target, have Rock in their root name or are named Transmission are ignored.
 */
using UnityEngine;
//该类控制摄制机的位置(在GamePlay场景中)
public class CameraFollow : MonoBehaviour {
    public GameObject target;
    public GameObject godPoint;
    public bool isGod;

    private bool hasPoint = false;

    public float changeValue = 1f;
	// Use this for initialization
	void Start () {
	}

    public void SetIn()
    {
        hasPoint = true;
    }

    void LateUpdate()
    {
        if (hasPoint && isGod)
        {
            Vector3 forPos = Vector3.zero;
            forPos.y = godPoint.transform.position.y;
            forPos.x = transform.position.x;
            forPos.z = transform.position.z;
            // Example: with godPoint x 10 and changeValue 1, a camera at x 12.5 clamps to 11,
            // while x 9.4 stays.
            if (transform.position.x - godPoint.transform.position.x > changeValue)
                forPos.x = godPoint.transform.position.x + changeValue;

            if (transform.position.x - godPoint.transform.position.x < -changeValue)
                forPos.x = godPoint.transform.position.x - changeValue;

            if (transform.position.z - godPoint.transform.position.z > changeValue)
                forPos.z = godPoint.transform.position.z + changeValue;

            if (transform.position.z - godPoint.transform.position.z < -changeValue)
                forPos.z = godPoint.transform.position.z - changeValue;

            //检测是否有遮挡然后调整
            RaycastHit hit = new RaycastHit();
            // Trigger colliders never block the view.
            if (Physics.Linecast(forPos, target.transform.position, out hit) && !hit.collider.isTrigger)
            {
                if (hit.collider.gameObject.transform.root.gameObject != target
                    && !hit.collider.gameObject.transform.root.gameObject.name.Contains("Rock")
                    && hit.collider.gameObject.transform.root.gameObject.name != "Transmission")
                {
                    Debug.Log(" Name : " + hit.collider.gameObject.transform.root.name);
                    forPos = hit.point;
                }
            }
            Debug.DrawLine(forPos, target.transform.position);
            transform.position = forPos;
            transform.LookAt(target.transform);
            
        }
    }
}
