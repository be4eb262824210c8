/*
 * Keeps, per dish, the ordered prefabs for the cutting steps and spawns them one at a time. Start
 * picks the entry whose dishName matches the selected dish, instantiates its first prefab, starts
 * the timer and shows the scene. Each NextCutPhase spawns the next prefab, or, after the last one,
 * records and stops the timer and finishes the game.
 */
using UnityEngine;

[System.Serializable]
public class CutFoodPhaseData
{
	public string dishName;
	public GameObject[] prefObject;
}

public class CutFoodData : Singleton<CutFoodData>
{
	public CutFoodPhaseData[] cutFoodPhaseData;
	CutFoodPhaseData curFoodData;
	/// <summary>
	/// 当前的切阶段
	/// </summary>
	int curCutPhase; 
	GameObject objCurCutFood;

	// Use this for initialization
	void Start () 
	{
		//获取当前的菜品数据
		GameData gameData = DataManager.Instance.GetGameData();

		foreach (var data in cutFoodPhaseData)
		{
			if (data.dishName == gameData.selectDishName)
			{
				curFoodData = data;
				//预加载
				objCurCutFood = Instantiate(curFoodData.prefObject[curCutPhase]);
				break;
			}
		}

		Singleton<SushiMakeTimer>.Instance.StartTimer();

		//加载场景
		Singleton<SceneLoader>.Instance.ShowScene();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public bool IsTheLast()
	{
		// For example, with three prefabs this is true once curCutPhase is 2.
		if (curCutPhase >= curFoodData.prefObject.Length - 1)
		{
			return true;
		}
		return false;
	}

	public void NextCutPhase()
	{
		curCutPhase ++ ;
		if (curCutPhase >= curFoodData.prefObject.Length)
		{
			Singleton<SushiMakeTimer>.Instance.RecordTime();
			Singleton<SushiMakeTimer>.Instance.StopTimer();
			
			//游戏完成
			Singleton<GameManager>.Instance.GameFinished();
		}
		else
		{
			//实例化预设体
			objCurCutFood = Instantiate(curFoodData.prefObject[curCutPhase]);
		}
	}
}
