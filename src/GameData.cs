/*
 * Holds settings and game state for the whole program as static fields, which other scripts read
 * and write directly, plus static helpers for scene loading. isStop, isGameOver and isWin pause
 * the crane and disc updates, and Reset clears them for a new round.
 */
using UnityEngine;
using System.Collections;

public class GameData : MonoBehaviour {

    public static bool isOnSound = true;
    public static bool isOnBgm = true;

    public static float soundValue = 1;
    public static float bgmValue = 1;

    public static bool isPC = true;
    public static float gameTime = 30;

    public static int winGold = 20;
    public static int winGilver = 10;
    public static int winCopper = 5;
    public static int currentLevel = 1;
    public static int totalLevel = 20;


    public static bool isStop = false;
    public static bool isGameOver = false;
    public static bool isWin = false;
    public static bool isDebugVersioin = false;
    public static bool loadedScene=false;

    public static GameObject scene = null;
    public static GameObject loadingPlayerPrefs = null;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static void Reset() {
        isGameOver = false;
        isStop = false;
        isWin = false;
    }

    public static void SetSound(bool isOn) {
        isOnSound = isOn;
    }

    /// <summary>
    /// Static coroutines run only when some MonoBehaviour passes them to StartCoroutine. Wait just
    /// delays a caller that yields on it.
    /// </summary>
    public static IEnumerator WaitAndLoadLevel(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        // Starts loading the Crane scene in the background; the returned operation is not kept.
        Application.LoadLevelAsync("Crane");
    }
    public static IEnumerator Wait(float waitTime) {
        yield return new WaitForSeconds(waitTime);
    }

    public static void InstantiateLoading() {
        // Depends on loadingPlayerPrefs having been assigned first, since it starts as null.
        Instantiate(loadingPlayerPrefs);
    }
    public static void MoreGames() {
        Debug.Log("MoreGame");
    }
    public static void Rate() {
        Debug.Log("Rate");
    }

    public static void LoadChooseLevel() {
        Application.LoadLevel("ChooseLevel");
    }

	public static void LoadStartSurface() {
        Application.LoadLevel("StartSurface");
    }
}
