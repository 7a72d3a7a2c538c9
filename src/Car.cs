/*
 * Singleton for the player vehicle: Awake detaches it from its parent, registers it and renames it
 * Car. Update ends the game when it falls below y 0. It silences the support sound while the game
 * is stopped, and otherwise plays that sound only while loadOrUnloadEnable is false. Touching
 * anything tagged Danger or Trailer plays the hit sound at the saved volume and ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour {
    public WheelCollider wfl;
    public WheelCollider wfr;
    public WheelCollider wbl;
    public WheelCollider wbr;


    private static Car instance;
    public float maxSteer = 30f;
    public float maxMoto = 10f;

    public float carBreakToque = 5f;

    public Light rightLight;
    public Light leftLight;

    public float nowCarBreakToque = 0;


    public float[] animationTimes = new float[]{0.583f,0.625f};

    public AudioSource motoSound;
    public AudioSource supportSound;

    public GameObject godPoint;

    public Camera fistCamera;

    public bool loadOrUnloadEnable = false;

    public AudioSource hitSound;

    

    // Use this for initialization
	void  Awake(){
        // Instance is set in Awake, so other scripts can reach it from their own Start onward.
        transform.parent = null; 
        instance = this;
        name = "Car";
	}

    public static Car GetInstance()
    {
        return instance;
    }

	void Start () {
        nowCarBreakToque = carBreakToque;
        loadOrUnloadEnable = true;

        supportSound.mute = !GameData.isOnSound;
    }
	
	// Update is called once per frame
	void Update () {
        if (transform.position.y < 0)
        {
            GameData.isGameOver = true;
        }
        if (GameData.isStop)
        {
            if (supportSound.isPlaying)
            {
                supportSound.Stop();
            }
            // Returning here skips the loadOrUnloadEnable check, so the sound cannot restart while
            // stopped.
            return;
        }
        if (loadOrUnloadEnable)
        {
            if (supportSound.isPlaying)
            {
                supportSound.Stop();
            }
        }
        else
        {
            if (!supportSound.isPlaying)
            {
                supportSound.Play();
            }
        }
	}

    public IEnumerator getPicture()
    {
        // Waiting for the end of the frame holds back the buttons until the current frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();
        GameMain.GetInstance().SetButtonVisibility(true);
    }

   
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Danger") || collision.gameObject.tag.Equals("Trailer"))
        {
            HitDanger();
        }
    }

    public void HitDanger()
    {
        
        hitSound.mute = !GameData.isOnSound;
        hitSound.volume = GameData.soundValue;
        hitSound.Play();
        GameData.isGameOver = true;
    }
}
