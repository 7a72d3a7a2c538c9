/*
 * Scrolls the texture of a shared arrow material vertically each frame, wrapping the offset back
 * to 0 once it reaches 1. Only the first instance to wake becomes the singleton and turns
 * scrolling on.
 */
using UnityEngine;

//该类挂载在箭头上
public class ArrowControl : MonoBehaviour {
    private static ArrowControl instance = null;
    public Material arrow;
    public float offsetSpeed;
    public Vector2 materialOffset;


    private bool moveMaterial;
    
    public static ArrowControl GetInstance()
    {
        return instance;
    }

	// Use this for initialization
	void Awake () {
        if(instance == null)
        {
            instance = this;
            moveMaterial = true;
            materialOffset = Vector2.zero;
            arrow.mainTextureOffset = materialOffset;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (moveMaterial)
        {
            materialOffset.y += offsetSpeed;
            // Example: offsetSpeed 0.3 gives 0.3, 0.6, 0.9, then 1.2 resets to 0.
            if (materialOffset.y >= 1)
            {
                materialOffset.y = 0;
            }
            arrow.mainTextureOffset = materialOffset;
        }
	}
}
