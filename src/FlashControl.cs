/*
 * Blinks a sprite between full and half alpha while inFlashing is set. Other code reaches the
 * single instance through GetInstance to start, stop or reposition it.
 */
using UnityEngine;

public class FlashControl : MonoBehaviour {

    public tk2dSprite flashSprite;
    public bool inFlashing;
    int i = 5;
    public int FlashSpeed = 10;
    private Color lightColor;
    private Color darkColor;

    private static FlashControl instance = null;


    public static FlashControl GetInstance() {
        return instance;
    }

    /// <summary>
    /// 闪烁控制用的类 用于实现闪烁效果
    /// </summary>
    void Awake() {
        instance = this;
        lightColor = new Color(1, 1, 1, 1);
        darkColor = new Color(1, 1, 1, 0.5f);
    }

    /// <summary>
    /// 闪烁效果的实现 调节i的值 可以调节闪烁速度 对应的FlashSpeed的变量可以调节极限速度 
    /// </summary>
    void Update() {
        if (inFlashing) {
            // i counts frames modulo FlashSpeed, and the colour changes at 0 and at the halfway
            // point. With FlashSpeed 10 the sprite is bright for 5 frames and dim for 5, so the
            // blink speed depends on frame rate.
            if (i == 0) {
                flashSprite.color = lightColor;
            } else if (i == FlashSpeed / 2) {
                flashSprite.color = darkColor;
            }
            i++;
            i = i % FlashSpeed;
        }
    }

    /// <summary>
    /// 开始闪烁
    /// </summary>
    public void StartFlash() {
        i = 0;
        inFlashing = true;
    }

    /// <summary>
    /// 停止闪烁
    /// </summary>
    public void StopFlash() {
        i = 0;
        // The sprite keeps whichever colour was set last.
        inFlashing = false;
    }

    public void SetAttachState(bool isAttach) {
        // Moves the object along local x to one of two fixed offsets, keeping y and z.
        if (isAttach) {
            gameObject.transform.localPosition = new Vector3(0.1f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        } else {
            gameObject.transform.localPosition = new Vector3(0.19f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
    }

    public void SetAttachState() {

    }
   
}
