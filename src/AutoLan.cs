/*
 * Swings the object's local yaw back and forth between 220 and 300 degrees at speed degrees per
 * second, starting from a random whole angle from 220 to 299.
 */
using UnityEngine;

//控制障碍物自动移动
public class AutoLan : MonoBehaviour {

    public float speed = 20f;
    private float angle = 220;
    private int dir = 1;
	// Use this for initialization
	void Start () {
        angle = Random.Range(220, 300);
	}

    void Update()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
        if (angle < 220)
        {
            dir = 1;
            angle = 220;
        }
        if (angle > 300)
        {
            dir = -1;
            angle = 300;
        }
        angle += dir * speed * Time.deltaTime;
    }

}
