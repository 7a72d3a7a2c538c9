/*
 * Sets up one level-select button from saved grades. It reads the level number from the button's
 * name, shows as many stars as the stored grade, and unlocks the button when allowed. A click
 * starts loading that level only once.
 */
using UnityEngine;

public class LevelButtonControl : MonoBehaviour {
	
	/// <summary>
	/// ButtonObject.
	/// </summary>
	public tk2dUIItem button;
	
	public tk2dSprite lockLevel;
		
	public tk2dTextMesh levelNum;

	public tk2dSprite star1,star2,star3;
	
	int level=-1,grade = -1;
	
	void OnEnable()
	{
		// The level number is whatever follows the first seven characters of the button's name.
		level = System.Convert.ToInt32(button.name.Substring(7));
		if(GameData.isDebugVersioin)
		{
			grade = PlayerPrefs.GetInt("DebugLevel" + level.ToString(),-1);
		}else
		{
			grade = PlayerPrefs.GetInt("Level" + level.ToString(),-1);
		}
		
		
		switch(grade)
		{
		case -1:
			star1.renderer.enabled = false;
			star2.renderer.enabled = false;
			star3.renderer.enabled = false;
			// An unplayed level opens if it is level 1 or the previous level's "Level" grade is
			// above 0. Finishing a level with grade 0 therefore does not unlock the next one.
			if(level == 1 || PlayerPrefs.GetInt("Level" + (level-1).ToString(),-1)>0)
			{
				SetButtonEnable(true);
			}else
			{
				SetButtonEnable(false);
			}
			break;
		case 0:
			SetButtonEnable(true);
			star1.renderer.enabled = false;
			star2.renderer.enabled = false;
			star3.renderer.enabled = false;
			break;
		case 1:
			SetButtonEnable(true);
			star2.renderer.enabled = false;
			star3.renderer.enabled = false;
			break;
		case 2:
			SetButtonEnable(true);
			star3.renderer.enabled = false;
			break;
		case 3:
			SetButtonEnable(true);
			break;
			
		}
		
		if(GameData.isDebugVersioin)
		{
			SetButtonEnable(true);
		}
	}
	
	void OnDisable ()
	{
		button.OnClick -=LoadLevel;
	}
	
	
	private void LoadLevel()
	{
		// Clearing isEnable after the first click blocks further clicks from starting another
		// load.
		if(ChooseLevelControl.GetInstance().isEnable)
		{
			GameData.currentLevel = level;
			GameData.InstantiateLoading();
			StartCoroutine(GameData.WaitAndLoadLevel(2f));
			ChooseLevelControl.GetInstance().isEnable = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void SetButtonEnable(bool flag)
	{
		if(flag)
		{
			lockLevel.renderer.enabled = false;
			// Removing before adding keeps repeated OnEnable calls from attaching LoadLevel twice.
			button.OnClick -= LoadLevel;
			button.OnClick += LoadLevel;
			button.enabled = true;
		}else
		{
			button.enabled = false;
		}
	}
	
}
