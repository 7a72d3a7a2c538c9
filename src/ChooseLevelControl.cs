/*
 * Runs the level-select screen, where the player drags a row of pages horizontally and iTween
 * snaps it to a page. A press records the start point, and dragging moves pagesParent with the
 * pointer while tracking the nearest page. On release, a quick swipe steps one page, and anything
 * else snaps back to the nearest page. Page k sits at x = -pageInterval * k, and SetLayout places
 * level buttons four per page to match.
 */
using UnityEngine;

//选关界面的控制
public class ChooseLevelControl : MonoBehaviour
{
    public GameObject pagesParent;
    /// <summary>
    /// Taps, swipes and drags stop at maxIndex, the last page.
    /// </summary>
    public int maxIndex = 4;
    private int currentPage = 0;
    public float pageInterval = 3.5f;

    private Vector3 begin;
    private Vector3 tempPos;
    private bool isTouch = false;
    public LevelButtonControl[] levelButtons;
    public tk2dUIItem b_Goback;
    public tk2dUIItem b_moregames;
    public GameObject loadingPlayerPrefs;

    public bool isEnable = false;

    public Vector3 tempPosition;

    private static ChooseLevelControl instance;
    float deltaTime = 0.05f;
    int interval = 100;
    /// <summary>
    /// Returns null until this object's Start has run, since instance is set there rather than in
    /// Awake.
    /// </summary>
    public static ChooseLevelControl GetInstance()
    {
        return instance;
    }
    void OnEnable()
    {
        // Handlers added here are removed in OnDisable, so re-enabling the object does not attach
        // them twice.
        b_Goback.OnClick += GameData.LoadStartSurface;
        b_moregames.OnClick += GameData.MoreGames;
    }
    void OnDisable()
    {
        b_Goback.OnClick -= GameData.LoadStartSurface;
        b_moregames.OnClick -= GameData.MoreGames;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        isEnable = true;
        GameData.loadingPlayerPrefs = loadingPlayerPrefs;

        Camera.main.audio.mute = !GameData.isOnBgm;
        Camera.main.audio.volume = GameData.bgmValue;

        if (GameData.isOnBgm)
        {
            Camera.main.audio.Play();
        }
        // Duration 0 places the pages at currentPage immediately.
        iTween.MoveTo(pagesParent, new Vector3(-pageInterval * currentPage, 0, 0), 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("StartSurface");
        }
        if (Input.GetMouseButtonDown(0))
        {
            begin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            tempPos = pagesParent.transform.position;
            isTouch = true;
            deltaTime = 0;
        }
        if (isTouch)
        {
            // Stopping the tween first keeps an unfinished snap from fighting the drag.
            iTween.Stop(pagesParent);
            // Only x follows the pointer, relative to where pointer and pages were at the press; y
            // and z are held at 0.
            pagesParent.transform.position = new Vector3(tempPos.x + Camera.main.ScreenToWorldPoint(Input.mousePosition).x - begin.x, 0, 0);
            currentPage = GetCurrentPage();
            deltaTime += Time.deltaTime;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isTouch = false;
            // deltaTime counts time since the press, so only a release within 0.3 seconds is a
            // swipe, and it must also travel more than 0.5 world units.
            if (deltaTime <= 0.3f)
            {
                float interval = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - begin.x;
                if (interval > 0.5f)
                {
                    PrePage();
                }
                else if (interval < -0.5f)
                {

                    NextPage();
                }
                else
                {
                    iTween.Stop(pagesParent);
                    iTween.MoveTo(pagesParent, new Vector3(-pageInterval * currentPage, 0, 0), 1.2f);
                }
            }
            else
            {
                iTween.Stop(pagesParent);
                iTween.MoveTo(pagesParent, new Vector3(-pageInterval * currentPage, 0, 0), 1.2f);
            }
        }
        FreshCurrenDot();
    }

    void NextPage()
    {
        if (currentPage < maxIndex)
        {
            currentPage++;
        }
        iTween.MoveTo(pagesParent, new Vector3(-pageInterval * currentPage, 0, 0), 1.2f);
    }
    void PrePage()
    {
        if (currentPage > 0)
        {
            currentPage--;
        }
        iTween.MoveTo(pagesParent, new Vector3(-pageInterval * currentPage, 0, 0), 1.2f);
    }

    int GetCurrentPage()
    {
        int cPage = 0;
        // Rounds to the nearest page: with pageInterval 3.5, x = -5.5 divides to 1, then -5.5 <
        // -5.25 raises it to 2; positive x gives 0.
        cPage = (int)(Mathf.Max(0f, -pagesParent.transform.localPosition.x) / pageInterval);
        if (pagesParent.transform.localPosition.x < ((-pageInterval * cPage) - pageInterval / 2))
        {
            cPage++;
        }
        if (cPage > maxIndex)
        {
            cPage = maxIndex;
        }
        return cPage;
    }

    void FreshCurrenDot()
    {
    }

    void OnGUI()
    {
    }

    public void SetLayout()
    {
        Vector3 vertor = Vector3.zero;
        for (int i = 0; i < levelButtons.Length; i++)
        {
            vertor = Vector3.up * 0.16f;
            // Example: i = 6 is page 1, column 2, so x = 3.5 - 1.2 + 1.6 = 3.9; columns 0 and 3
            // sit at -1.15 and 1.15 instead.
            vertor.x = (i / 4) * pageInterval;
            if (i % 4 == 0)
            {
                vertor.x += -1.15f;
            }
            else if (i % 4 == 3)
            {
                vertor.x += 1.15f;
            }
            else
            {
                vertor.x += -1.2f + 0.8f * (i % 4);
            }

            levelButtons[i].gameObject.transform.localPosition = vertor;
        }
    }

}
