/*
 * Pages the help screen horizontally. While the pointer is held, the page strip follows its
 * horizontal drag in world units. On release, a quick flick turns the page and a slow drag snaps
 * to the nearest page. Page targets sit at x = -pageInterval * page, and paging moves only between
 * pages 0 and 1.
 */
using UnityEngine;

/// <summary>
/// 帮助场景的脚本
/// </summary>
public class HelpControl : MonoBehaviour {

	public GameObject pagesParent;
	
	public float pageInterval = 3.5f;
	
	public Vector3 positionVector3;
	
	public tk2dUIItem b_Goback;
	public tk2dUIItem b_moregames;
	
	public AudioSource b_music;
	
	public Camera UICamera;
	
	//自己是否正在触屏
	private bool isTouch = false;
	//当前页面
	private int currentPage = 0;
	//滑动的时间标记
	private float deltaTime = 0f;
	
	private Vector3 begin;
	
	private Vector3 tempPos;
	
	void OnEnable ()
	{
		b_Goback.OnClick += GameData.LoadStartSurface;
	}
	
	void OnDisable ()
	{
		b_Goback.OnClick -= GameData.LoadStartSurface;
	}
	
	// Use this for initialization
	void Start () {
		b_music.mute = !GameData.isOnBgm;
		b_music.volume = GameData.bgmValue;
		b_moregames.OnClick += GameData.MoreGames;
		
		if(GameData.isOnBgm)
		{
			b_music.Play();
		}
		
		positionVector3 = pagesParent.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			GameData.LoadStartSurface();
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			// Stopping any running snap tween lets a new drag start from the strip's current
			// position.
			iTween.Stop(pagesParent);
			
			begin = UICamera.ScreenToWorldPoint(Input.mousePosition);
			tempPos = pagesParent.transform.position;
			isTouch = true;
			
			deltaTime = 0f;
		}
		
		if(isTouch)
		{
			//记录当前手指的移动的幅度，未进行滑动惯性判定
			positionVector3.x = tempPos.x + ( UICamera.ScreenToWorldPoint(Input.mousePosition).x - begin.x);
			pagesParent.transform.position = positionVector3;
		
			//持续求得当前的页数，防止中间的卡顿
			currentPage = GetCurrentPage();
			// Measures how long the pointer has been held, so the release can tell a flick from a
			// drag.
			deltaTime += Time.deltaTime;
			
			if(Input.GetMouseButtonUp(0))
			{
				isTouch=false;
				//如果滑动的时间小于0.3s，则认为是一个滑动事件
				if(deltaTime<=0.3f)
				{
					//是否大于0.5f的水平滑动
					float x_dis = begin.x - UICamera.ScreenToWorldPoint(Input.mousePosition).x;
					// A flick is a release within 0.3 s after moving more than 0.5 units; dragging
					// left (positive x_dis) goes to the next page.
					if(x_dis>0.5f)
					{
						NextPage();
					}else if(x_dis<-0.5f)
					{
						PrePage();
					}else
					{
						iTween.Stop(pagesParent);
						positionVector3.x = -pageInterval * currentPage;
						iTween.MoveTo(pagesParent,positionVector3,1.2f);
					}
				}else
				{
					iTween.Stop(pagesParent);
					positionVector3.x = -pageInterval * currentPage;
					iTween.MoveTo(pagesParent,positionVector3,1.2f);
				}
			}
		}
	}
	
	private void NextPage()
	{
		// Only advances from page 0, and PrePage only steps back from 1, so currentPage stays
		// within 0 and 1.
		if(currentPage == 0)
			currentPage++;
		
		iTween.Stop(pagesParent);
		positionVector3.x = -pageInterval * currentPage;
		iTween.MoveTo(pagesParent,positionVector3,1.2f);
	}
	
	private void PrePage()
	{
		if(currentPage == 1)
			currentPage--;
		
		iTween.Stop(pagesParent);
		positionVector3.x = -pageInterval * currentPage;
		iTween.MoveTo(pagesParent,positionVector3,1.2f);
	}
	
	private int GetCurrentPage()
	{
		int page = 0;
				
		// The page counts as 1 once the strip has moved past half a page to the left, e.g. with
		// pageInterval 3.5, any x below -1.75.
		if(pagesParent.transform.position.x<-pageInterval/2f)
		{
			page++;
		}
		
		return page;
	}
	
	
}
