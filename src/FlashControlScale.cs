/*
 * Start records the object's starting scale and begins an endless loop. Every deltaTime seconds
 * the loop starts a new flash coroutine. Each flash writes two log lines deltaTime apart, so at
 * the default of 0.5 s two flash runs overlap at any moment.
 */
using UnityEngine;
using System.Collections;

public class FlashControlScale : MonoBehaviour {
    
    public Vector3 localScale;                                  //自身格局scale数值
    int i = 5;
    public int flashSpeed = 10;
    public float scale = 0.8f;                                  //缩放效果参数
    public float deltaTime = 0.5f;                              //缩放效果参数

    void Start() {
        localScale = gameObject.transform.localScale;   //获取自身原始scale数值
        StartCoroutine(loop());
    }

    void Update() {
    }
    
    IEnumerator loop() {                        //闪烁循环
        // Never returns; it stops only when Unity stops this object's coroutines, as on disabling
        // or destroying it.
        for (; ; ) {
            yield return new WaitForSeconds(deltaTime);
            Debug.Log("Loop");
            StartCoroutine(flash());
        }
    }
    
    /// <summary>
    /// 闪烁流程：输出日志并等待
    /// </summary>
    /// <returns></returns>
    IEnumerator flash() {
        Debug.Log("scale");
        yield return new WaitForSeconds(deltaTime);/*0.5s*/
        Debug.Log("Local");
        yield return new WaitForSeconds(deltaTime);/*0.5s*/
    }
}
